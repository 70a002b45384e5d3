// Stand-in for the host product's installation, which cannot be had here: it creates the
// tariff database and the optimiser's interface database (SQLite files, from the schemas that
// ship with the main code) with a few sample rows, and writes the registry values the program
// reads (HKEY_CURRENT_USER; Mono keeps it under $HOME/.mono/registry).
// Usage: mono InstallHost.exe <data folder> <TariffSchema.sql> <InterfaceSchema.sql>
using System;
using System.IO;
using Microsoft.Win32;
using Mono.Data.Sqlite;

class InstallHost
{
    static void Main(string[] args)
    {
        if (args.Length != 3)
        {
            Console.Error.WriteLine("usage: InstallHost.exe <data folder> <TariffSchema.sql> <InterfaceSchema.sql>");
            Environment.Exit(2);
        }
        string folder = Path.GetFullPath(args[0]);
        Directory.CreateDirectory(folder);
        string tariff = Path.Combine(folder, "Tariff.mdb");
        string iface = Path.Combine(folder, "Interface.mdb");

        using (SqliteConnection c = Create(tariff, args[1]))
        {
            object[][] contracts = {
                new object[] { "GAS-01", "MWh", 1250.0, 5400.0 },
                new object[] { "POWER-02", "kWh", 385000.0, 1520000.0 },
                new object[] { "STEAM-03", "t", 820.0, 3350.0 } };
            foreach (object[] r in contracts)
                Exec(c, "INSERT INTO tblContracts (UtilityRef, DisplayUnit, UsedToDate, Forecast) VALUES (@p0, @p1, @p2, @p3)", r);

            object[][] tiers = {
                new object[] { "GAS-01-T1", "GAS-01", 0.0, 3000.0, "Take or Pay" },
                new object[] { "GAS-01-T2", "GAS-01", 3000.0, 8000.0, "Standard" },
                new object[] { "POWER-02-T1", "POWER-02", 0.0, 1000000.0, "Standard" },
                new object[] { "POWER-02-T2", "POWER-02", 1000000.0, 2000000.0, "Excess" },
                new object[] { "STEAM-03-T1", "STEAM-03", 0.0, 2000.0, "Take or Pay" },
                new object[] { "STEAM-03-T2", "STEAM-03", 2000.0, 3000.0, "Standard" },
                new object[] { "STEAM-03-T3", "STEAM-03", 3000.0, 5000.0, "Excess" } };
            foreach (object[] r in tiers)
                Exec(c, "INSERT INTO Tiers (TierID, UtilityRef, MinUsage, MaxUsage, ContractType) VALUES (@p0, @p1, @p2, @p3, @p4)", r);

            object[][] regimes = {
                new object[] { "Peak", "Weekdays 07:00 to 19:00", "(any)", "Jan", 1, "07:00:00", "Dec", 31, "19:00:00" },
                new object[] { "OffPeak", "Weekdays 19:00 to 07:00", "(any)", "Jan", 1, "19:00:00", "Dec", 31, "07:00:00" },
                new object[] { "Weekend", "Saturdays and Sundays", "Weekend", "Jan", 1, "00:00:00", "Dec", 31, "23:59:59" } };
            foreach (object[] r in regimes)
                Exec(c, "INSERT INTO tblRegimes (RegimeID, Description, DayType, StartMonth, StartDay, StartTime, EndMonth, EndDay, EndTime) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", r);

            // Each tier is priced in two or three regimes; a price's ID is "tierID.regimeID".
            int n = 0;
            foreach (object[] t in tiers)
            {
                string tier = (string)t[0];
                string[] used = tier.StartsWith("POWER") ? new[] { "Peak", "OffPeak", "Weekend" } : new[] { "Peak", "OffPeak" };
                for (int i = 0; i < used.Length; i++)
                {
                    string id = tier + "." + used[i];
                    double price = Math.Round(12.5 + 3.25 * (n++ % 7) - 2.0 * i, 2);
                    Exec(c, "INSERT INTO tblTierPrices (ID, TierID, Price, Precedence, Legend) VALUES (@p0, @p1, @p2, @p3, @p4)",
                        id, tier, price, i + 1, used[i] + " price");
                    Exec(c, "INSERT INTO tblTierPriceRegime (ID, TierID, RegimeID) VALUES (@p0, @p1, @p2)", id, tier, used[i]);
                }
            }
        }

        using (SqliteConnection c = Create(iface, args[2]))
        {
            // The tariff data's three contracts and one it lacks.
            string[] refs = { "GAS-01", "POWER-02", "STEAM-03", "WATER-04" };
            double[] used = { 1250, 385000, 820, 4100 };
            double[] monthly = { 650, 190000, 410, 2100 };
            for (int i = 0; i < refs.Length; i++)
                Exec(c, "INSERT INTO OptimiserContracts (UtilityRef, UsedToDate) VALUES (@p0, @p1)", refs[i], used[i]);
            DateTime start = new DateTime(2027, 1, 1);
            for (int p = 1; p <= 6; p++)
            {
                DateTime s = start.AddMonths(p - 1), e = start.AddMonths(p);
                Exec(c, "INSERT INTO OptimiserPeriods (PeriodNo, StartTime, EndTime) VALUES (@p0, @p1, @p2)",
                    p, s.ToString("yyyy-MM-dd HH:mm:ss"), e.ToString("yyyy-MM-dd HH:mm:ss"));
                for (int i = 0; i < refs.Length; i++)
                    Exec(c, "INSERT INTO OptimiserResults (UtilityRef, PeriodNo, Value) VALUES (@p0, @p1, @p2)",
                        refs[i], p, monthly[i] * (1 + 0.05 * ((p + i) % 4)));
            }
        }

        string root = ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion;
        using (RegistryKey k = Registry.CurrentUser.CreateSubKey(root + "\\Databases"))
        {
            k.SetValue("TariffProvider", "Mono.Data.Sqlite;");
            k.SetValue("TariffData", tariff);
            k.SetValue("InterfaceProvider", "Mono.Data.Sqlite;");
            k.SetValue("Interface", iface);
            k.SetValue("ForecastFile", Path.Combine(folder, "Forecasts.xml"));
        }
        using (RegistryKey k = Registry.CurrentUser.CreateSubKey(root + "\\DataEditors\\ContractManager"))
            k.SetValue("LogFile", folder);

        Console.WriteLine("Tariff database:    " + tariff);
        Console.WriteLine("Interface database: " + iface);
        Console.WriteLine("Registry (HKCU):    " + root + "\\{Databases, DataEditors\\ContractManager}");
    }

    // A new database file (any old one is removed) with the schema applied.
    static SqliteConnection Create(string file, string schema)
    {
        if (File.Exists(file))
            File.Delete(file);
        SqliteConnection c = new SqliteConnection("Data Source=" + file);
        c.Open();
        using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(schema), c))
            cmd.ExecuteNonQuery();
        return c;
    }

    static void Exec(SqliteConnection c, string sql, params object[] values)
    {
        using (SqliteCommand cmd = new SqliteCommand(sql, c))
        {
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cmd.ExecuteNonQuery();
        }
    }
}
