/*
 * Tests ForecastFunctions against the installation files that a TestHost sets up. Each test
 * connects with no path given and most build their forecast through CreateForecastForC1, which
 * ticks C1 in InterfaceDB and runs UpdateFromOptimiser. The asserted numbers follow one data set
 * across the document. C1 gives 1, 2 and 3 in optimiser periods 1 to 3, C2 gives 10, 20 and 30,
 * and the interface file reports 2.5 of C1 used to date.
 */
using System.Data;
using System.IO;
using BelneLia.AUCMManager;
using BelneLia.AUCMManager.Forecast;
using Xunit;

namespace BelneLia.AUContractManagement.Tests
{
	public class ForecastFunctionsTests
	{
		/// <summary>
		/// Returns a new ForecastFunctions connected with no arguments; the reload in the save test
		/// relies on a later instance loading the file that an earlier one saved.
		/// </summary>
		private static ForecastFunctions Connect(TestHost host)
		{
			ForecastFunctions functions = new ForecastFunctions();
			functions.Connect();
			return functions;
		}

		/// <summary>
		/// Ticks C1 and updates over optimiser periods 2 and 3.
		/// </summary>
		private static ForecastData.ForecastRow CreateForecastForC1(ForecastFunctions functions)
		{
			functions.InterfaceDB.ContractIDs.Add("C1");
			functions.InterfaceDB.StartPeriod = 2;
			functions.InterfaceDB.EndPeriod = 3;
			// The update uses up the ticked ID (the list is empty afterwards) and gives C1's
			// forecast two values, 2 and 3, one for each chosen period.
			functions.UpdateFromOptimiser();
			// The new forecast is looked up through the Contract row that links C1 to it.
			return functions.Forecast.Forecast.FindByID(functions.Forecast.Contract.FindByUtilityRef("C1").ForecastID);
		}

		[Fact]
		public void ConnectWithoutAForecastFileOffersTheUnlinkedOptimiserContracts()
		{
			ForecastFunctions functions = Connect(new TestHost());
			Assert.Equal("", functions.ForecastFile);
			// With the flag set, X9 is dropped and only the two unlinked contracts C1 and C2 are
			// offered.
			Assert.Equal(new object[] { "C1", "C2", "X9" }, functions.GetAvailableContracts(false).ToArray());
			Assert.Equal(new object[] { "C1", "C2" }, functions.GetAvailableContracts(true).ToArray());
			Assert.Equal("MWh", functions.GetUnitForContract("C2"));
			Assert.Equal(3, functions.OptimiserPeriods().Length);
		}

		[Fact]
		public void UpdateFromOptimiserMakesTickedContractsForecastsOverTheChosenPeriods()
		{
			ForecastFunctions functions = Connect(new TestHost());
			ForecastData.ForecastRow forecast = CreateForecastForC1(functions);
			Assert.Equal("C1", forecast.Legend);
			Assert.Empty(functions.InterfaceDB.ContractIDs);
			// Once linked to a forecast, C1 is no longer offered.
			Assert.Equal(new object[] { "C2" }, functions.GetAvailableContracts(true).ToArray());
			DataRow[] values = functions.Forecast.ForecastValues.Select("ForecastID = '" + forecast.ID + "'", "PeriodNumber");
			Assert.Equal(new[] { 2.0, 3.0 }, new[] { (double)values[0]["Value"], (double)values[1]["Value"] });
			// Period IDs are numbered from 1 within their set, so optimiser period 2 becomes
			// period .1 of the new set.
			Assert.Equal(forecast.PeriodSetID + ".1", values[0]["PeriodID"]);
			Assert.Equal(new System.DateTime(2027, 2, 1), forecast.PeriodSetRow.StartTime);

			// a ticked forecast takes the sum of its contracts' results, over every period
			functions.Forecast.Contract.AddContractRow("C2", forecast);
			functions.InterfaceDB.ForecastIDs.Add(forecast.ID);
			functions.InterfaceDB.StartPeriod = 1;
			functions.InterfaceDB.EndPeriod = 3;
			functions.UpdateFromOptimiser();
			values = functions.Forecast.ForecastValues.Select("ForecastID = '" + forecast.ID + "'", "PeriodNumber");
			// With C2 linked and the forecast ID ticked, each period holds C1 plus C2. Period 1
			// gives 1 + 10 = 11 and period 3 gives 3 + 30 = 33.
			Assert.Equal(new[] { 11.0, 22.0, 33.0 }, new[] { (double)values[0]["Value"], (double)values[1]["Value"], (double)values[2]["Value"] });
			Assert.False(functions.IsPSetShared(forecast.PeriodSetID));
		}

		[Fact]
		public void SaveWritesTheCurrentFileThatTheNextStartLoads()
		{
			TestHost host = new TestHost();
			ForecastFunctions functions = Connect(host);
			// While ForecastFile is still empty there is no file to write to, so
			// UpdateForecastData throws until SaveFile names one.
			Assert.Throws<ATCMException>(() => functions.UpdateForecastData());
			CreateForecastForC1(functions);
			functions.SaveFile(host.ForecastFile);
			((ForecastData.ForecastRow)functions.Forecast.Forecast.Rows[0]).Description = "edited";
			// Writes the edited description to the file SaveFile just named; the reload below
			// reads it back.
			functions.UpdateForecastData();

			ForecastFunctions reloaded = Connect(host);
			Assert.Equal(host.ForecastFile, reloaded.ForecastFile);
			Assert.Equal("edited", ((ForecastData.ForecastRow)reloaded.Forecast.Forecast.Rows[0]).Description);
			// Two values, one for each of optimiser periods 2 and 3.
			Assert.Equal(2, reloaded.Forecast.ForecastValues.Rows.Count);
			Assert.Equal(new object[] { "C2" }, reloaded.GetAvailableContracts(true).ToArray());
		}

		[Fact]
		public void CalculateForecastsAddsTheLinkedForecastToTheUseToDate()
		{
			TestHost host = new TestHost();
			ForecastFunctions functions = Connect(host);
			CreateForecastForC1(functions);
			Assert.Equal("OK", functions.CalculateForecasts("Provider=Mono.Data.Sqlite;Data Source=" + host.InterfaceFile));
			Assert.Equal(2.5, functions.ContractsTable.FindByUtilityRef("C1").UsedToDate);
			// 7.5 is C1's used to date of 2.5 plus its forecast values 2 + 3.
			Assert.Equal(7.5, functions.ContractsTable.FindByUtilityRef("C1").Forecast);
			Assert.Equal(11.0, functions.ContractsTable.FindByUtilityRef("C2").Forecast);
			// A missing interface file raises ATCMException instead of returning a status.
			Assert.Throws<ATCMException>(() => functions.CalculateForecasts("Data Source=" + Path.Combine(host.Folder, "none.mdb")));
		}

		[Fact]
		public void ConvertValueReexpressesOneStoredValue()
		{
			ForecastFunctions functions = Connect(new TestHost());
			ForecastData.ForecastRow forecast = CreateForecastForC1(functions);
			// Set period .2 is optimiser period 3, so only its value of 3 t becomes 3000 kg while
			// period 2 keeps 2.
			functions.ConvertValue("t", "kg", forecast.PeriodSetID + ".2", forecast.ID);
			DataRow[] values = functions.Forecast.ForecastValues.Select("ForecastID = '" + forecast.ID + "'", "PeriodNumber");
			Assert.Equal(new[] { 2.0, 3000.0 }, new[] { (double)values[0]["Value"], (double)values[1]["Value"] });
		}

		[Fact]
		public void NewPeriodSetsAreNumberedAndSharingIsSeen()
		{
			ForecastFunctions functions = Connect(new TestHost());
			ForecastData.ForecastRow forecast = CreateForecastForC1(functions);
			ForecastData.PeriodRow period = functions.Forecast.Period.NewPeriodRow();
			period.PeriodNumber = 1;
			period.StartTime = new System.DateTime(2027, 5, 1);
			period.EndTime = new System.DateTime(2027, 6, 1);
			// A set made from a single period gets a new set ID and renames the period setID.1.
			string setID = functions.CreateNewPeriodSet(new DataRow[] { period });
			Assert.Equal(setID + ".1", period.ID);
			Assert.NotEqual(forecast.PeriodSetID, setID);
			functions.InterfaceDB.ContractIDs.Add("C2");
			functions.UpdateFromOptimiser();
			ForecastData.ForecastRow second = functions.Forecast.Forecast.FindByID(functions.Forecast.Contract.FindByUtilityRef("C2").ForecastID);
			second.PeriodSetID = forecast.PeriodSetID;
			// Pointing a second forecast at the first one's period set makes that set shared.
			Assert.True(functions.IsPSetShared(forecast.PeriodSetID));
		}

		[Fact]
		public void DeletingAForecastDeletesItsLinksLimitTiersAndValues()
		{
			ForecastFunctions functions = Connect(new TestHost());
			ForecastData.ForecastRow forecast = CreateForecastForC1(functions);
			functions.Forecast.LimitTiers.AddLimitTiersRow("T1a", forecast, true, false);
			// Removing the forecast row also removes its contract link, its limiting tier and its
			// values.
			functions.Forecast.Forecast.Rows.Remove(forecast);
			Assert.Null(functions.Forecast.Contract.FindByUtilityRef("C1"));
			Assert.Null(functions.Forecast.LimitTiers.FindByTierID("T1a"));
			Assert.Empty(functions.Forecast.ForecastValues.Select());
		}
	}
}
