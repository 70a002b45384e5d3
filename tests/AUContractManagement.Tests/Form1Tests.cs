/*
 * Drives the main window through FormDriver. It reads private fields by reflection, clicks buttons
 * and menu items, and queues answers for the modal dialogs those clicks open. Each test gets a
 * fresh TestHost, starts a shown Form1, and checks the tree, the views, the datasets or the files
 * written, reading tables through TestHost.Scalar. An Answer call has to come before the click
 * that opens its dialog: the click does not return until the dialog closes, and the queued timer
 * fires inside the dialog's message loop.
 */
using System.IO;
using System.Windows.Forms;
using BelneLia.AUCMManager.Forecast;
using BelneLia.AUCMManager.Regimes;
using Xunit;
using static BelneLia.AUContractManagement.Tests.FormDriver;

namespace BelneLia.AUContractManagement.Tests
{
	/// <summary>
	/// The main window's jobs, from its start against a small installation.
	/// </summary>
	public class Form1Tests
	{
		private readonly TestHost m_Host = new TestHost();

		/// <summary>
		/// Starts the program's main window, shown so that its buttons can be clicked.
		/// </summary>
		private static Form1 Start()
		{
			// The window is shown so that its controls are created and their clicks take effect.
			Form1 form = new Form1("38.0");
			form.Show();
			return form;
		}

		[Fact]
		public void StartBuildsTheTreeAndStartsTheLog()
		{
			Form1 form = Start();
			Assert.NotNull(Node(form, "Contract Forecasting", "Optimiser Contracts", "C1", "T1a", "Regime Pricing", "Peak"));
			Assert.NotNull(Node(form, "Contract Forecasting", "Forecasts"));
			// X9, which the optimiser contracts view does not offer, still appears in the tree but
			// with its own image.
			Assert.Equal(Form1.TVIMG_CONTRACT_EXC_NRM, Node(form, "Contract Forecasting", "Optimiser Contracts", "X9").ImageIndex);
			Assert.Equal(2, Node(form, "Regime Pricing", "Defined Dates").Nodes.Count);
			// The host starts with no forecast file, so loading fails and the status bar reports
			// it.
			Assert.Contains("Unable to load forecast", Get<StatusBar>(form, "sbStatusBar").Panels[0].Text);
			Assert.Contains("Contract Management Initialised", File.ReadAllText(Get<string>(form, "m_sLogFileLocation")));
		}

		[Fact]
		public void StartWithAnUnreadableForecastFileBuildsTheTreeWithoutForecasts()
		{
			// Garbage in the forecast file must not stop the regime part of the tree from being
			// built.
			File.WriteAllText(m_Host.ForecastFile, "not a forecast file");
			Form1 form = Start();
			Assert.Empty(Node(form, "Contract Forecasting", "Forecasts").Nodes);
			Assert.NotNull(Node(form, "Regime Pricing", "Defined Dates", "Peak"));
		}

		[Fact]
		public void SelectingAContractOrATierShowsIt()
		{
			Form1 form = Start();
			Select(form, "Regime Pricing", "Optimiser Contracts", "C2");
			Assert.Equal("C2", Get<ucContractsView>(form, "ucContractsView1").ContractID);
			Select(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1b");
			Assert.Equal("T1b", Get<ucTierView>(form, "ucTierView1").DisplayTier.TierID);
		}

		[Fact]
		public void TierRegimesAddAPriceThatSaveRegimesWrites()
		{
			Form1 form = Start();
			Select(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1a", "Regime Pricing");
			ucTierRegimes view = Get<ucTierRegimes>(form, "ucTierRegimes1");
			DataGrid prices = Get<DataGrid>(view, "dataGridTierPrices");
			// T1a starts with two prices, Peak and OffPeak.
			Assert.Equal(2, ((System.Data.DataView)prices.DataSource).Count);
			((System.Data.DataView)prices.DataSource).Table.Select("RegimeID = 'Peak'")[0]["Legend"] = "Peak edited";
			Click(view, "buttonSave");

			// T1b has no regimes: Remove finds no row to remove
			Select(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1b", "Regime Pricing");
			Click(view, "buttonRemove");
			// This Answer is queued only after Remove has returned, so it can only answer a dialog
			// opened by a later click, here Add.
			Answer("OK");
			Click(view, "buttonAdd");
			Assert.NotNull(Node(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1b", "Regime Pricing", "OffPeak"));
			Assert.Equal(1, ((System.Data.DataView)prices.DataSource).Count);
			Click(view, "buttonSave");
			Click(form, "menuSaveRegime");
			// Three prices in the file: T1a's two plus the new T1b.OffPeak.
			Assert.Equal(3L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblTierPrices"));
			Assert.Equal("T1b", TestHost.Scalar(m_Host.TariffFile, "SELECT TierID FROM tblTierPriceRegime WHERE ID = 'T1b.OffPeak'"));
			Assert.Equal("Peak edited", TestHost.Scalar(m_Host.TariffFile, "SELECT Legend FROM tblTierPrices WHERE ID = 'T1a.Peak'"));
		}

		[Fact]
		public void TierRegimesShowTheHourAfterMidnightAndTheLastDayOfAShortMonth()
		{
			Form1 form = Start();
			TariffData.tblRegimesRow peak = Get<TariffData>(form, "td").tblRegimes.FindByRegimeID("Peak");
			// A start time just after midnight and a day past the end of February check how the
			// view turns stored regime fields into times.
			peak.StartTime = "12:30:00 AM";
			peak.EndMonth = "Feb";
			peak.EndDay = 31;
			Select(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1a", "Regime Pricing");
			System.Data.DataRow shown = ((System.Data.DataView)Get<DataGrid>(Get<ucTierRegimes>(form, "ucTierRegimes1"), "dataGridTierPrices").DataSource).Table.Select("RegimeID = 'Peak'")[0];
			Assert.Equal(new System.DateTime(2005, 1, 1, 0, 30, 0).ToString(), shown["StartTime"]);
			// Day 31 of February is shown as the month's last day, 28, because the year the view
			// uses is not a leap year.
			Assert.Equal(new System.DateTime(2005, 2, 28, 19, 0, 0).ToString(), shown["EndTime"]);
		}

		[Fact]
		public void RegimesAreCreatedEditedDeletedAndSaved()
		{
			Form1 form = Start();
			Click(form, "menuCreateRegime");
			ucRegimeDefinition definition = Get<ucRegimeDefinition>(form, "ucRegimeDefinition1");
			Get<TextBox>(definition, "txtRegimeName").Text = "Night";
			Click(definition, "buttonApply");
			Assert.NotNull(Node(form, "Regime Pricing", "Defined Dates", "Night"));

			Select(form, "Regime Pricing", "Defined Dates", "Peak");
			Assert.Equal("Peak", definition.DisplayRegime.RegimeID);
			// Deletes the regime that is selected in the tree.
			Click(form, "menuDeleteRegime");
			Assert.Null(Node(form, "Regime Pricing", "Defined Dates", "Peak"));
			Click(form, "menuSaveRegime");
			Assert.Equal(2L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblRegimes WHERE RegimeID IN ('Night', 'OffPeak')"));
			// Deleting Peak also removed T1a.Peak, which leaves only T1a.OffPeak.
			Assert.Equal(1L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblTierPrices"));

			Select(form, "Regime Pricing", "Defined Dates");
			Assert.Equal("tblRegimes", ((System.Data.DataTable)Get<DataGrid>(form, "dataGrid1").DataSource).TableName);
			// the "Regime Pricing" root, which has no parent, lists the regimes too
			Get<DataGrid>(form, "dataGrid1").DataSource = null;
			Select(form, "Regime Pricing");
			Assert.Equal("tblRegimes", ((System.Data.DataTable)Get<DataGrid>(form, "dataGrid1").DataSource).TableName);
		}

		/// <summary>
		/// Ticks C1 in the optimiser contracts view and presses Update.
		/// </summary>
		private static void UpdateC1FromOptimiser(Form1 form)
		{
			// The view is selected first so that its controls are filled before C1 is ticked.
			Select(form, "Contract Forecasting", "Optimiser Contracts");
			BelneLia.ucOptimiserContractsView.ucOptimiserContractsView view = Get<BelneLia.ucOptimiserContractsView.ucOptimiserContractsView>(form, "ucOptimiserContractsView1");
			CheckedListBox contracts = Get<CheckedListBox>(view, "clbOptimserContracts");
			contracts.SetItemChecked(contracts.Items.IndexOf("C1"), true);
			Click(view, "btnUpdate");
		}

		[Fact]
		public void OptimiserUpdateMakesATickedContractAForecast()
		{
			Form1 form = Start();
			Select(form, "Contract Forecasting", "Optimiser Contracts");
			BelneLia.ucOptimiserContractsView.ucOptimiserContractsView view = Get<BelneLia.ucOptimiserContractsView.ucOptimiserContractsView>(form, "ucOptimiserContractsView1");
			// X9 is not offered for ticking.
			Assert.Equal(new object[] { "C1", "C2" }, new System.Collections.ArrayList(Get<CheckedListBox>(view, "clbOptimserContracts").Items).ToArray());
			ComboBox ends = Get<ComboBox>(view, "cmbEndPeriod");
			Assert.Equal(3, ends.Items.Count);
			// Items in the end-period list show the period number, then its start formatted with
			// the view's own date format.
			Assert.Equal("3 : " + new System.DateTime(2027, 4, 1).ToString(Get<string>(view, "m_DateTimeFormat")), ends.Items[2]);
			UpdateC1FromOptimiser(form);
			// The new forecast is named after C1 and lists C1 beneath it as its contract.
			Assert.NotNull(Node(form, "Contract Forecasting", "Forecasts", "C1", "C1"));
			Assert.Null(Node(form, "Contract Forecasting", "Optimiser Contracts", "C1"));
			// The update leaves unsaved forecast data, so Save is enabled.
			Assert.True(Get<MenuItem>(form, "mnuSave").Enabled);
			// The default period range covers all three optimiser periods.
			Assert.Equal(3, Get<ForecastData>(form, "fd").ForecastValues.Rows.Count);
		}

		[Fact]
		public void OptimiserViewWithoutPeriodsStillTakesTicks()
		{
			// With no optimiser periods the period lists are empty, but a tick must still reach
			// InterfaceDB.
			TestHost.Scalar(m_Host.InterfaceFile, "DELETE FROM OptimiserPeriods");
			Form1 form = Start();
			Select(form, "Contract Forecasting", "Optimiser Contracts");
			CheckedListBox contracts = Get<CheckedListBox>(Get<BelneLia.ucOptimiserContractsView.ucOptimiserContractsView>(form, "ucOptimiserContractsView1"), "clbOptimserContracts");
			contracts.SetItemChecked(contracts.Items.IndexOf("C1"), true);
			Assert.Contains("C1", Get<ForecastFunctions>(form, "oFCFuncs").InterfaceDB.ContractIDs.ToArray());
		}

		[Fact]
		public void ForecastsNodeSummarisesTheForecasts()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Forecasts");
			System.Data.DataView summary = (System.Data.DataView)Get<DataGrid>(Get<ucForecastSummary>(form, "ucForecastSummary1"), "dgForecasts").DataSource;
			Assert.Equal(1, summary.Count);
			// The sum of C1's values is 1 + 2 + 3 = 6.
			Assert.Equal(6.0, summary[0]["Sum"]);
		}

		/// <summary>
		/// Makes C1 a forecast and shows it in the forecast view.
		/// </summary>
		private static BelneLia.ucForecastView.ucForecastView ShowForecastOfC1(Form1 form)
		{
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Forecasts", "C1");
			return Get<BelneLia.ucForecastView.ucForecastView>(form, "ucForecastView1");
		}

		[Fact]
		public void ForecastViewEditsAppliesAndDeletesPeriodValues()
		{
			Form1 form = Start();
			BelneLia.ucForecastView.ucForecastView view = ShowForecastOfC1(form);
			System.Data.DataTable periods = Get<System.Data.DataTable>(view, "m_ForecastTable");
			Assert.Equal(3, periods.Rows.Count);
			periods.Select("PeriodNumber = 2")[0]["Forecast"] = 7.5;
			// Edits to the view's table reach ForecastData only when Apply is pressed.
			Click(view, "btnApply");
			ForecastData fd = Get<ForecastData>(form, "fd");
			Assert.Equal(7.5, (double)fd.ForecastValues.Select("PeriodNumber = 2")[0]["Value"]);

			ComboBox units = Get<ComboBox>(view, "cmbUnits");
			units.SelectedIndex = units.Items.IndexOf("kg");
			// A unit change converts stored values at once: 7.5 t becomes 7500 kg. It also sets
			// the contract's display unit and used to date in the tariff data.
			Assert.Equal(7500.0, (double)fd.ForecastValues.Select("PeriodNumber = 2")[0]["Value"]);
			Assert.Equal("kg", Get<TariffData>(form, "td").tblContracts.FindByUtilityRef("C1").DisplayUnit);
			Assert.Equal(2000.0, Get<TariffData>(form, "td").tblContracts.FindByUtilityRef("C1").UsedToDate);

			Get<CheckBox>(view, "chkUpdateFromAU").Checked = true;
			// Ticking "update from AU" queues this forecast, ID 1, for the next optimiser update.
			Assert.Contains("1", Get<BelneLia.AUCMManager.Forecast.ForecastFunctions>(form, "oFCFuncs").InterfaceDB.ForecastIDs.ToArray());
			CheckedListBox contracts = Get<CheckedListBox>(view, "chklbSelectedContracts");
			contracts.SetItemChecked(contracts.Items.IndexOf("C2"), true);
			// Ticking C2 in the forecast view links it to forecast 1 and adds it to the tree.
			Assert.NotNull(Node(form, "Contract Forecasting", "Forecasts", "C1", "C2"));
			Assert.Equal("1", fd.Contract.FindByUtilityRef("C2").ForecastID);

			// The limiting tiers list follows the contract that is selected, so C1 must be
			// selected before T1a can be ticked.
			contracts.SelectedIndex = contracts.Items.IndexOf("C1");
			CheckedListBox tiers = Get<CheckedListBox>(view, "chklbLimitingTiers");
			tiers.SetItemChecked(tiers.Items.IndexOf("T1a"), true);
			Assert.True(fd.LimitTiers.FindByTierID("T1a").Sum);
			// A summed limiting tier is drawn with its own image in the tree.
			Assert.Equal(Form1.TVIMG_TIER_SUM_NRM, Node(form, "Contract Forecasting", "Forecasts", "C1", "C1", "T1a").ImageIndex);

			DataGrid grid = Get<DataGrid>(view, "dgPeriodValues");
			grid.Select(2);
			Answer("Yes");
			// OnKeyDown is protected, so reflection sends the Delete key. The queued Yes answers
			// the confirmation, and the selected period row is deleted.
			typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.Delete) });
			Assert.Equal(2, periods.Rows.Count);
		}

		[Fact]
		public void ForecastViewRefusesAPeriodWithoutAnEndAndAppliesValuesInStartOrder()
		{
			Form1 form = Start();
			BelneLia.ucForecastView.ucForecastView view = ShowForecastOfC1(form);
			System.Data.DataTable periods = Get<System.Data.DataTable>(view, "m_ForecastTable");
			// The new row has a start and a value of 9 but no end.
			System.Data.DataRow added = periods.Rows.Add(null, null, new System.DateTime(2026, 12, 1), null, 9.0);
			Assert.False(view.ValidateData());
			// Failed validation also disables Apply.
			Assert.False(Get<Button>(view, "btnApply").Enabled);

			added["EndTime"] = new System.DateTime(2027, 1, 1);
			Assert.True(view.ValidateData());
			Click(view, "btnApply");
			System.Data.DataRow[] values = Get<ForecastData>(form, "fd").ForecastValues.Select("", "PeriodNumber");
			// The new period starts earliest, so it is numbered first and the three optimiser
			// periods shift to 2, 3 and 4.
			Assert.Equal(new[] { 9.0, 1.0, 2.0, 3.0 }, System.Array.ConvertAll(values, v => (double)v["Value"]));
		}

		[Fact]
		public void SaveRegimesWritesAUnitChangeWithItsConvertedValues()
		{
			Form1 form = Start();
			ComboBox units = Get<ComboBox>(ShowForecastOfC1(form), "cmbUnits");
			units.SelectedIndex = units.Items.IndexOf("kg");
			Click(form, "menuSaveRegime");
			// Reads the tariff file back through a new connection to check what Save Regimes
			// wrote.
			TariffData saved = new RegimeFunctions(new Mono.Data.Sqlite.SqliteConnection("Data Source=" + m_Host.TariffFile), "38.0").Connect();
			Assert.Equal("kg", saved.tblContracts.FindByUtilityRef("C1").DisplayUnit);
			Assert.Equal(2000.0, saved.tblContracts.FindByUtilityRef("C1").UsedToDate, 6);
			// T1b's limit is saved in converted form too, not only C1's own values.
			Assert.Equal(10000.0, saved.Tiers.FindByTierID("T1b").MaxUsage, 6);
		}

		[Fact]
		public void FileMenuSavesClearsLoadsAndAsksOnExit()
		{
			Form1 form = Start();
			bool closed = false;
			form.Closed += delegate { closed = true; };
			UpdateC1FromOptimiser(form);
			// closing, choosing to save and then cancelling the file dialog keeps the window
			Answer("Yes", delegate { Answer("Cancel"); });
			Click(form, "mnuExit");
			Assert.False(closed);
			Click(form, "mnuSave");
			// No file has been named yet, so Save only points the user to Save as.
			Assert.Contains("use Save as", Get<StatusBar>(form, "sbStatusBar").Panels[0].Text);
			string file = Path.Combine(m_Host.Folder, "Other.xml");
			// Types the path into the file dialog, then answers Yes to the dialog that follows it.
			Answer("Save", FileName(file, delegate { Answer("Yes"); }));
			Click(form, "mnuSaveas");
			Assert.True(File.Exists(file));
			Assert.False(Get<MenuItem>(form, "mnuSave").Enabled);
			// Save as records the new file in the user's registry settings, and a later connection
			// with no path reads it from there.
			Assert.Equal(file, Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion + "\\Databases").GetValue("ForecastFile"));
			// a load cancelled keeps the forecasts and the file they save to
			Answer("Cancel");
			Click(form, "mnuLdForecast");
			Assert.Equal(file, Get<ForecastFunctions>(form, "oFCFuncs").ForecastFile);
			// A cancelled load keeps the very same ForecastData object that the window and the
			// functions share.
			Assert.Same(Get<ForecastFunctions>(form, "oFCFuncs").Forecast, Get<ForecastData>(form, "fd"));

			Answer("Yes");
			Click(form, "mnuClearData");
			// Clearing empties the forecasts and counts as an unsaved change.
			Assert.Empty(Node(form, "Contract Forecasting", "Forecasts").Nodes);
			Assert.True(Get<MenuItem>(form, "mnuSave").Enabled);

			// Opens the saved file and answers No to the dialog that follows it.
			Answer("Open", FileName(file, delegate { Answer("No"); }));
			Click(form, "mnuLdForecast");
			Assert.NotNull(Node(form, "Contract Forecasting", "Forecasts", "C1", "C1"));

			Answer("Yes");
			Click(form, "mnuClearData");
			Answer("Cancel");
			// After the clear there are unsaved changes, so Exit asks again; Cancel keeps the
			// window, and No at the next Exit closes it without saving.
			Click(form, "mnuExit");
			Assert.False(closed);
			Answer("No");
			Click(form, "mnuExit");
			Assert.True(form.IsDisposed);
			// A fresh connection with no path still finds forecast 1 in the file saved earlier.
			Assert.NotNull(new ForecastFunctions().Connect().Forecast.FindByID("1"));
		}

		[Fact]
		public void DeleteForecastPutsItsContractBackAmongTheOptimiserContracts()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Forecasts", "C1");
			Answer("Yes");
			// Yes confirms the delete of the forecast selected in the tree.
			Click(form, "mnuDeleteForecast");
			Assert.Null(Node(form, "Contract Forecasting", "Forecasts", "C1"));
			Assert.NotNull(Node(form, "Contract Forecasting", "Optimiser Contracts", "C1"));
			// Deleting the forecast removes its contract link, so C1 returns to the optimiser
			// contracts.
			Assert.Empty(Get<ForecastData>(form, "fd").Contract.Select());
		}

		[Fact]
		public void ToolsSetFormatsOptionsAndCalculateForecasts()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			// The Formatting dialog sets the number format to one decimal place, which the
			// contract view then uses.
			Answer("OK", delegate(Form dialog) { ((FormFormatting)dialog).NumberFormat = "n1"; });
			Click(form, "menuFormatting");
			Select(form, "Regime Pricing", "Optimiser Contracts", "C2");
			Assert.Equal("10.0", Get<TextBox>(Get<ucContractsView>(form, "ucContractsView1"), "txtUsedToDate").Text);

			// Calculate Forecasts asks for the interface file through an open dialog.
			Answer("Open", FileName(m_Host.InterfaceFile));
			Click(form, "menuCalculateForecasts");
			// 8.5 is C1's used to date of 2.5 plus its forecast values 1 + 2 + 3.
			Assert.Equal(8.5, Get<TariffData>(form, "td").tblContracts.FindByUtilityRef("C1").Forecast);
			Assert.Equal("11.0", Get<TextBox>(Get<ucContractsView>(form, "ucContractsView1"), "txtForecast").Text);

			string copy = Path.Combine(m_Host.Folder, "Copy.mdb");
			File.Copy(m_Host.InterfaceFile, copy);
			TestHost.Scalar(copy, "DELETE FROM OptimiserContracts WHERE UtilityRef = 'X9'");
			Answer("OK", delegate(Form dialog) { Get<TextBox>(dialog, "txtInterface").Text = copy; });
			// Pointing the options at a copy without X9 reloads the optimiser contracts from that
			// copy.
			Click(form, "menuItem3");
			Assert.Null(Node(form, "Contract Forecasting", "Optimiser Contracts", "X9"));
		}

		[Fact]
		public void SelectingANodeAfterClearDataLeavesTheClearedForecast()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Forecasts", "C1");
			Answer("Yes");
			// The forecast view is showing when the data is cleared; selecting another node
			// afterwards must still work.
			Click(form, "mnuClearData");
			Select(form, "Regime Pricing", "Optimiser Contracts", "C2");
			Assert.Equal("C2", Get<ucContractsView>(form, "ucContractsView1").ContractID);
		}

		[Fact]
		public void OptionsReloadAfterAForecastWasShownRebuildsTheTree()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Forecasts", "C1");
			Answer("Yes");
			Click(form, "mnuClearData");
			Answer("OK", delegate(Form dialog) { Get<TextBox>(dialog, "txtForecastFile").Text = Path.Combine(m_Host.Folder, "Other.xml"); });
			Click(form, "menuItem3");
			// The rebuilt tree has the same two roots, with no stale forecast nodes left over.
			Assert.Equal(2, Get<TreeView>(form, "treeView1").Nodes.Count);
			Assert.NotNull(Node(form, "Regime Pricing", "Defined Dates"));
		}

		[Fact]
		public void UpdateMakesNoNewForecastOfAContractLinkedSinceItWasTicked()
		{
			Form1 form = Start();
			UpdateC1FromOptimiser(form);
			Select(form, "Contract Forecasting", "Optimiser Contracts");
			CheckedListBox ticked = Get<CheckedListBox>(Get<BelneLia.ucOptimiserContractsView.ucOptimiserContractsView>(form, "ucOptimiserContractsView1"), "clbOptimserContracts");
			ticked.SetItemChecked(ticked.Items.IndexOf("C2"), true);
			Select(form, "Contract Forecasting", "Forecasts", "C1");
			CheckedListBox linked = Get<CheckedListBox>(Get<BelneLia.ucForecastView.ucForecastView>(form, "ucForecastView1"), "chklbSelectedContracts");
			// C2 is linked to forecast 1 after it was ticked for the optimiser update.
			linked.SetItemChecked(linked.Items.IndexOf("C2"), true);
			Select(form, "Contract Forecasting", "Optimiser Contracts");
			Click(Get<BelneLia.ucOptimiserContractsView.ucOptimiserContractsView>(form, "ucOptimiserContractsView1"), "btnUpdate");
			// The update makes no second forecast for C2, because C2 is already linked to forecast
			// 1.
			Assert.Equal(1, Get<ForecastData>(form, "fd").Forecast.Rows.Count);
			Assert.Equal("1", Get<ForecastData>(form, "fd").Contract.FindByUtilityRef("C2").ForecastID);
		}

		[Fact]
		public void LogPanelOpensTheLogInNotepad()
		{
			Form1 form = Start();
			// The script, named notepad.exe, writes its arguments into opened.txt beside it, so
			// the test can see which file the program asked to open.
			File.WriteAllText(Path.Combine(m_Host.Folder, "notepad.exe"), "#!/bin/sh\nprintf '%s' \"$*\" > \"$(dirname \"$0\")/opened.txt\"\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(m_Host.Folder, "notepad.exe")).WaitForExit();
			// The host folder goes first in PATH so that this script is found before any other
			// notepad.
			System.Environment.SetEnvironmentVariable("PATH", m_Host.Folder + ":" + System.Environment.GetEnvironmentVariable("PATH"));
			StatusBar bar = Get<StatusBar>(form, "sbStatusBar");
			// OnPanelClick is protected, so reflection clicks panel 1, the log panel.
			typeof(StatusBar).GetMethod("OnPanelClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(bar, new object[] { new StatusBarPanelClickEventArgs(bar.Panels[1], MouseButtons.Left, 1, 0, 0) });
			string opened = Path.Combine(m_Host.Folder, "opened.txt");
			// The script runs in its own process, so the test polls for up to 100 × 100 ms, 10
			// seconds, for its output.
			for (int i = 0; i < 100 && !File.Exists(opened); i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal(Get<string>(form, "m_sLogFileLocation"), File.ReadAllText(opened));
		}
	}
}
