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
			Assert.Equal(Form1.TVIMG_CONTRACT_EXC_NRM, Node(form, "Contract Forecasting", "Optimiser Contracts", "X9").ImageIndex);
			Assert.Equal(2, Node(form, "Regime Pricing", "Defined Dates").Nodes.Count);
			Assert.Contains("Unable to load forecast", Get<StatusBar>(form, "sbStatusBar").Panels[0].Text);
			Assert.Contains("Contract Management Initialised", File.ReadAllText(Get<string>(form, "m_sLogFileLocation")));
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
			DataGrid prices = Get<DataGrid>(Get<ucTierRegimes>(form, "ucTierRegimes1"), "dataGridTierPrices");
			Assert.Equal(2, ((System.Data.DataView)prices.DataSource).Count);

			Select(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1b", "Regime Pricing");
			ucTierRegimes view = Get<ucTierRegimes>(form, "ucTierRegimes1");
			Answer("OK");
			Click(view, "buttonAdd");
			Assert.NotNull(Node(form, "Regime Pricing", "Optimiser Contracts", "C1", "T1b", "Regime Pricing", "OffPeak"));
			Assert.Equal(1, ((System.Data.DataView)prices.DataSource).Count);
			Click(view, "buttonSave");
			Click(form, "menuSaveRegime");
			Assert.Equal(3L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblTierPrices"));
			Assert.Equal("T1b", TestHost.Scalar(m_Host.TariffFile, "SELECT TierID FROM tblTierPriceRegime WHERE ID = 'T1b.OffPeak'"));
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
			Click(form, "menuDeleteRegime");
			Assert.Null(Node(form, "Regime Pricing", "Defined Dates", "Peak"));
			Click(form, "menuSaveRegime");
			Assert.Equal(2L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblRegimes WHERE RegimeID IN ('Night', 'OffPeak')"));
			Assert.Equal(1L, TestHost.Scalar(m_Host.TariffFile, "SELECT COUNT(*) FROM tblTierPrices"));

			Select(form, "Regime Pricing", "Defined Dates");
			Assert.Equal("tblRegimes", ((System.Data.DataTable)Get<DataGrid>(form, "dataGrid1").DataSource).TableName);
		}
	}
}
