/*
 * Builds a throwaway installation for one test: a new temp folder, two SQLite files created by
 * running the repository's schema scripts and seeded with a few rows, and current-user registry
 * values that point at those files. Open finds each schema through Root. Insert and Execute send
 * every statement through Command, which binds the values in order as @p0, @p1 and so on. Scalar
 * lets a test read back a single value from either file afterwards.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Mono.Data.Sqlite;

namespace BelneLia.AUContractManagement.Tests
{
	/// <summary>
	/// A small installation for each test: the tariff and interface databases made from the
	/// shipped schemas in a new folder, and the registry values pointing at them.
	/// </summary>
	internal class TestHost
	{
		/// <summary>
		/// A GUID in "N" form, 32 hex digits with no hyphens, gives each instance its own folder,
		/// so tests don't share files.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "aucm-" + Guid.NewGuid().ToString("N"));
		public string TariffFile { get { return Path.Combine(Folder, "Tariff.mdb"); } }
		public string InterfaceFile { get { return Path.Combine(Folder, "Interface.mdb"); } }
		public string ForecastFile { get { return Path.Combine(Folder, "Forecasts.xml"); } }

		public TestHost()
		{
			// Must run before Open, because SQLite creates the database file but not its folder.
			Directory.CreateDirectory(Folder);
			using (SqliteConnection tariff = Open(TariffFile, "src/AUCMManager/Regimes/TariffSchema.sql"))
			{
				// Insert fills columns by position, so each row must give a value for every column
				// in schema order.
				Insert(tariff, "tblContracts", "C1", "t", 2.0, 5.0);
				Insert(tariff, "tblContracts", "C2", "MWh", 10.0, 20.0);
				Insert(tariff, "Tiers", "T1a", "C1", 0.0, 3.0, "Base");
				Insert(tariff, "Tiers", "T1b", "C1", 3.0, 10.0, "Peak");
				Insert(tariff, "Tiers", "T2a", "C2", 0.0, 50.0, "Base");
				Execute(tariff, "INSERT INTO tblRegimes (RegimeID, StartMonth, StartDay, StartTime, EndMonth, EndDay, EndTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", "Peak", "Jan", 1, "07:00:00", "Dec", 31, "19:00:00");
				// Only RegimeID is set here, so the other columns get whatever the schema gives
				// them.
				Execute(tariff, "INSERT INTO tblRegimes (RegimeID) VALUES (@p0)", "OffPeak");
				Insert(tariff, "tblTierPrices", "T1a.Peak", "T1a", 12.5, 1, "Peak for T1a");
				Insert(tariff, "tblTierPrices", "T1a.OffPeak", "T1a", 8.0, 2, "OffPeak for T1a");
				Insert(tariff, "tblTierPriceRegime", "T1a.Peak", "T1a", "Peak");
				Insert(tariff, "tblTierPriceRegime", "T1a.OffPeak", "T1a", "OffPeak");
			}
			using (SqliteConnection optimiser = Open(InterfaceFile, "src/AUCMManager/Forecast/InterfaceSchema.sql"))
			{
				// X9 has optimiser data but no matching row in tblContracts.
				Insert(optimiser, "OptimiserContracts", "C1", 2.5);
				Insert(optimiser, "OptimiserContracts", "C2", 11.0);
				Insert(optimiser, "OptimiserContracts", "X9", 0.5);
				// Seeds three monthly periods; for example, i = 2 gives 1 Feb to 1 Mar 2027, with
				// results 2.0 for C1 and 20.0 for C2; i + 1 reaches at most 4, so the month stays
				// valid.
				for (int i = 1; i <= 3; i++)
				{
					Insert(optimiser, "OptimiserPeriods", i, new DateTime(2027, i, 1), new DateTime(2027, i + 1, 1));
					Insert(optimiser, "OptimiserResults", "C1", i, 1.0 * i);
					Insert(optimiser, "OptimiserResults", "C2", i, 10.0 * i);
				}
			}
			string key = ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion;
			RegistryKey databases = Registry.CurrentUser.CreateSubKey(key + "\\Databases");
			databases.SetValue("TariffProvider", "Mono.Data.Sqlite;");
			databases.SetValue("TariffData", TariffFile);
			databases.SetValue("InterfaceProvider", "Mono.Data.Sqlite;");
			databases.SetValue("Interface", InterfaceFile);
			databases.SetValue("ForecastFile", ForecastFile);
			Registry.CurrentUser.CreateSubKey(key + "\\DataEditors\\ContractManager").SetValue("LogFile", Folder);
		}

		/// <summary>
		/// The repository's root, above the test assembly's folder.
		/// </summary>
		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				// Walks up parent folders until one contains "src"; if none does, GetDirectoryName
				// eventually returns null and Path.Combine throws.
				while (!Directory.Exists(Path.Combine(dir, "src")))
					dir = Path.GetDirectoryName(dir);
				return dir;
			}
		}

		private static SqliteConnection Open(string file, string schema)
		{
			SqliteConnection connection = new SqliteConnection("Data Source=" + file);
			connection.Open();
			// The schema path is resolved against Root, so it doesn't depend on the working
			// directory.
			Execute(connection, File.ReadAllText(Path.Combine(Root, schema)));
			return connection;
		}

		private static void Insert(SqliteConnection connection, string table, params object[] values)
		{
			// For three values the statement becomes "INSERT INTO t VALUES (@p0, @p1, @p2)".
			string[] names = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
				names[i] = "@p" + i;
			Execute(connection, "INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")", values);
		}

		public static object Scalar(string file, string sql, params object[] values)
		{
			// A fresh connection reads whatever has been written to the file by then.
			using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
			{
				connection.Open();
				return Command(connection, sql, values).ExecuteScalar();
			}
		}

		private static void Execute(SqliteConnection connection, string sql, params object[] values)
		{
			Command(connection, sql, values).ExecuteNonQuery();
		}

		private static SqliteCommand Command(SqliteConnection connection, string sql, object[] values)
		{
			SqliteCommand command = new SqliteCommand(sql, connection);
			// These names must match the @pN placeholders that the SQL text uses.
			for (int i = 0; i < values.Length; i++)
				command.Parameters.AddWithValue("@p" + i, values[i]);
			return command;
		}
	}
}
