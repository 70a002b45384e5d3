/*
 * Tests RegimeFunctions on the tariff file of a TestHost, opened through a SQLite connection. They
 * cover the related tables that Connect fills, the conversion of usage values between base and
 * display units, the saving of created and deleted regimes with their prices, and the error raised
 * for a file without the tables. The assembly attribute runs all tests in this assembly one at a
 * time, since they share process-wide state such as PATH, the registry settings, the open forms
 * and FormDriver's static list.
 */
using System.IO;
using BelneLia.AUCMManager;
using BelneLia.AUCMManager.Regimes;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneLia.AUContractManagement.Tests
{
	public class RegimeFunctionsTests
	{
		private static RegimeFunctions Connect(TestHost host)
		{
			RegimeFunctions functions = new RegimeFunctions(new SqliteConnection("Data Source=" + host.TariffFile), "38.0");
			functions.Connect();
			return functions;
		}

		[Fact]
		public void ConnectFillsRelatedTables()
		{
			TariffData data = Connect(new TestHost()).Regimes;
			// C1 has two tiers through the contract-tier relation.
			Assert.Equal(2, data.tblContracts.FindByUtilityRef("C1").GetChildRows("tblContractsTiers").Length);
			Assert.Equal("T1a", data.tblTierPriceRegime.FindByTierIDRegimeID("T1a", "Peak").TierID);
			Assert.Equal("07:00:00", data.tblRegimes.FindByRegimeID("Peak").StartTime);
		}

		[Fact]
		public void UnitConversionToBaseAndBackRestoresTheValues()
		{
			RegimeFunctions functions = Connect(new TestHost());
			functions.ConvertToBaseUnits();
			Assert.Equal(2000, functions.Regimes.tblContracts.FindByUtilityRef("C1").UsedToDate, 6);
			Assert.Equal(10000, functions.Regimes.Tiers.FindByTierID("T1b").MaxUsage, 6);
			// In base units C1 holds 2000, T1b's limit 10000 and C2 10000.
			Assert.Equal(10000, functions.Regimes.tblContracts.FindByUtilityRef("C2").UsedToDate, 6);
			functions.Regimes.tblContracts.FindByUtilityRef("C1").DisplayUnit = "kg";
			functions.ConvertToDisplayUnits();
			Assert.Equal(2000, functions.Regimes.tblContracts.FindByUtilityRef("C1").UsedToDate, 6);
			// After C1's display unit is set to kg, C1 keeps 2000 while C2 returns to 10, a factor
			// of 1000.
			Assert.Equal(10, functions.Regimes.tblContracts.FindByUtilityRef("C2").UsedToDate, 6);
		}

		[Fact]
		public void SaveRegimesWritesCreatedAndDeletedRegimesWithTheirPrices()
		{
			TestHost host = new TestHost();
			RegimeFunctions functions = Connect(host);
			TariffData data = functions.Regimes;
			data.tblRegimes.AddtblRegimesRow("New Regime", "(any)", 0, 0, "(any)", "(any)", "(any)", 0, 0, "(any)", "(any)", "");
			// Deleting OffPeak also removes its T1a price and price link.
			data.tblRegimes.FindByRegimeID("OffPeak").Delete();
			Assert.Null(data.tblTierPrices.FindByID("T1a.OffPeak"));
			Assert.Null(data.tblTierPriceRegime.FindByTierIDRegimeID("T1a", "OffPeak"));
			// the tier regimes view accepts its changes before Save Regimes runs
			data.tblTierPrices.AcceptChanges();
			data.tblTierPriceRegime.AcceptChanges();
			// Writes the created regime and the deletions to the tariff file.
			functions.UpdateRegimeValues();

			TariffData saved = Connect(host).Regimes;
			Assert.Equal(2, saved.tblRegimes.Rows.Count);
			Assert.Null(saved.tblRegimes.FindByRegimeID("OffPeak"));
			// An end month given as "(any)" is saved as Dec.
			Assert.Equal("Dec", saved.tblRegimes.FindByRegimeID("New Regime").EndMonth);
			Assert.Equal(1L, TestHost.Scalar(host.TariffFile, "SELECT COUNT(*) FROM tblTierPrices"));
			// Only T1a.Peak remains, with one price and one link.
			Assert.Equal(1L, TestHost.Scalar(host.TariffFile, "SELECT COUNT(*) FROM tblTierPriceRegime"));
		}

		[Fact]
		public void ConnectToAFileWithoutTheTablesIsAnError()
		{
			TestHost host = new TestHost();
			string empty = Path.Combine(host.Folder, "empty.mdb");
			RegimeFunctions functions = new RegimeFunctions(new SqliteConnection("Data Source=" + empty), "38.0");
			// Connecting to a file with none of the tables fails with a critical ATCMException.
			ATCMException error = Assert.Throws<ATCMException>(() => functions.Connect());
			Assert.Equal(ATCMException.ATEseverity.CRITICAL, error.Severity);
		}
	}
}
