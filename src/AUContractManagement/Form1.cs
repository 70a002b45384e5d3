/*
 * Runs the main window of a Windows Forms tool that edits contract forecasts and regime pricing.
 * It reads the product version from the command line and looks up database, log file and format
 * settings under registry keys for that version. It connects to the tariff database through
 * RegimeFunctions and to forecast data through ForecastFunctions, then shows both in a tree beside
 * a stack of docked detail views. InitialiseForecastTree rebuilds the tree from td and fd after
 * every load, clear or optimiser update, and each node's kind is read back from its image index,
 * so icons and branch texts carry the tree's meaning. Selecting a node feeds the matching view and
 * brings it to the front, while events from the forecast and optimiser-contract views move nodes,
 * change icons and write the log. The Save menu item's Enabled state serves as the unsaved-changes
 * flag that closing the window checks.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;

using BelneLia.AUUnitConverter; 
using BelneLia.AUCMManager;
using BelneLia.AUCMManager.Forecast;
using BelneLia.AUCMManager.Regimes;


namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : Form
    {
#region "private members"
        /// <summary>
        /// This version is used in every registry path below, so settings are kept separately for
        /// each product version. The constructor sets it to the version the program was started
        /// with.
        /// </summary>
        private static string PRODUCTVERSION = "38.0";
        /// <summary>
        /// Registry path pieces that are joined around PRODUCTVERSION, e.g. ATUTILTYKEY + "38.0" +
        /// ATDBKEY gives "Software\\Belnelia\\Aspen Utilities\\38.0\\Databases", the key that holds
        /// database locations; ATCMANAGERKEY gives the key that holds the log folder and formats.
        /// </summary>
        private const string ATUTILTYKEY = "Software\\Belnelia\\Aspen Utilities\\";
        private const string ATDBKEY = "\\Databases";
        private const string ATCMANAGERKEY = "\\DataEditors\\ContractManager";
        private const string ATCMNUMBERFORMAT = "NumberFormat";
        private const string ATCMDATEFORMAT = "DateFormat";

        /// <summary>
        /// Node texts for the fixed branches; nodes are found and told apart by comparing their
        /// Text with these values (GetNode, AfterSelect, rmbMenu_Popup), so changing a text here
        /// changes which branch every lookup reaches.
        /// </summary>
        private const string C_FORECASTING_BRANCH = "Contract Forecasting";
        private const string C_REGIME_BRANCH = "Regime Pricing";
        private const string C_OPTIMISERCONTRACTS_BRANCH = "Optimiser Contracts";
        private const string C_FORECASTS_BRANCH = "Forecasts";
        private const string C_UPDATEFROMAU_NODE = "Update Options";
        private const string C_LOG_VIEW_NODE = "Log";
        private const string C_TIERS_NODE = "Tiers";
        private const string C_REGIMES_NODE = "Defined Dates";
		
		//There are the lines of code to use the ImageList
		public const int TVIMG_CONTRACT_NRM			= 0;
		/// <summary>
		/// Indices into ilTreeViewIcons, which has 26 images (0 to 25); NRM is the image a node
		/// shows normally and SEL the image it shows while selected. GetNodeType turns these
		/// indices back into node kinds, so a node's icon also decides how the form treats it.
		/// </summary>
		public const int TVIMG_CONTRACT_SEL			= 1;
		public const int TVIMG_CONTRACT_UPDATE_NRM	= 2;
		public const int TVIMG_CONTRACT_UPDATE_SEL	= 3;
		public const int TVIMG_TIER_NRM				= 4;
		public const int TVIMG_TIER_SEL				= 5;
		public const int TVIMG_TIERPRICE_NRM		= 6;
		public const int TVIMG_TIERPRICE_SEL		= 7;
		public const int TVIMG_REGIME_NRM			= 8;
		public const int TVIMG_REGIME_SEL			= 9;
		public const int TVIMG_FORECAST_NRM			= 10;
		public const int TVIMG_FORECAST_SEL			= 11;
		public const int TVIMG_FORECAST_UPDATE_SEL	= 12;
		public const int TVIMG_FORECAST_UPDATE_NRM	= 13;
		public const int TVIMG_CONTRACT_EXC_NRM		= 14;
		public const int TVIMG_CONTRACT_EXC_SEL		= 15;
		public const int TVIMG_FORECAST_EXC_NRM		= 16;
		public const int TVIMG_FORECAST_EXC_SEL		= 17;
		public const int TVIMG_TIER_GREY_NRM		= 18;
		public const int TVIMG_TIER_GREY_SEL		= 19;
		public const int TVIMG_TIER_SUM_NRM			= 20;
		public const int TVIMG_TIER_SUM_SEL			= 21;
		public const int TVIMG_TIER_TAKEPAY_NRM		= 22;
		public const int TVIMG_TIER_TAKEPAY_SEL		= 23;
		public const int TVIMG_TIER_TKPSUM_NRM		= 24;
		public const int TVIMG_TIER_TKPSUM_SEL		= 25;	
		/// <summary>
		/// Tags on branch nodes used by the tag-based GetNode lookups; TVTAG_FORECASTS equals
		/// C_FORECASTS_BRANCH, which AddForecasts stores as the Forecasts node's tag, so both
		/// lookup styles reach the same node.
		/// </summary>
		private const string TVTAG_CONTRACT_BRANCH	= "OptimiserContracts";
		private const string TVTAG_FORECASTING_BRANCH	= "ForecastingBranch";
		private const string TVTAG_FORECASTS	= "Forecasts";		

		//declare the database connection, tariff interface and forecast interface objects		
        private Mono.Data.Sqlite.SqliteConnection m_oTariffConnection;
        /// <summary>
        /// td is the tariff data being edited and shown; oOriginal_Tariff_Data is a DataSet Copy
        /// taken right after connecting, handed to the contract view as the original contract to
        /// compare against.
        /// </summary>
        private BelneLia.AUCMManager.Regimes.TariffData td;
        private BelneLia.AUCMManager.Regimes.TariffData oOriginal_Tariff_Data;
        /// <summary>
        /// Forecast data from the forecast interface; it is reassigned when a forecast file is
        /// loaded or the data is cleared, and the tree is always rebuilt from the current value.
        /// </summary>
        private BelneLia.AUCMManager.Forecast.ForecastData fd;
        private BelneLia.AUCMManager.Forecast.ForecastFunctions oFCFuncs;
        private BelneLia.AUCMManager.Regimes.RegimeFunctions oRGFuncs;
        //declare all controls within tool
        private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.DataGrid dataGrid1;
        private System.Windows.Forms.ImageList ilTreeViewIcons;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.OpenFileDialog ofd1;
        private System.Windows.Forms.SaveFileDialog sfd1;
        private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuLoad;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.MenuItem mnuLdForecast;
		private System.Windows.Forms.MenuItem mnuSaveas;
		private System.Windows.Forms.MenuItem mnuClearData;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuCut;
		private System.Windows.Forms.MenuItem mnuCopy;
		private System.Windows.Forms.MenuItem mnuPaste;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnuNewForecast;
		private System.Windows.Forms.MenuItem mnuDeleteForecast;
		private System.Windows.Forms.StatusBar sbStatusBar;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel2;
		private System.Windows.Forms.MenuItem mnuCalcForecasts;
		private System.Windows.Forms.MenuItem mnuCalcFCFromTariff;
		private ucContractsView ucContractsView1;
        private BelneLia.ucOptimiserContractsView.ucOptimiserContractsView ucOptimiserContractsView1;
        private BelneLia.ucForecastView.ucForecastView ucForecastView1;
        private System.Windows.Forms.ContextMenu rmbMenu;
        private System.Windows.Forms.MenuItem mnuDelete;
        private ucTierView ucTierView1;
        private ucForecastSummary ucForecastSummary1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuFormatting;
		private System.ComponentModel.IContainer components;
        /// <summary>
        /// Full path of the log file, set by InitialiseLogFile and by the Options dialog, and read
        /// by WriteToLog and the status-bar log viewer.
        /// </summary>
        private string m_sLogFileLocation;
		/// <summary>
		/// Format strings passed to the views; GetFormatStrings gives them the defaults "g" and
		/// "n4" before any registry value replaces them.
		/// </summary>
		private string m_DateTimeFormatString;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuCalculateForecasts;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
        private ucRegimeDefinition ucRegimeDefinition1;
        private System.Windows.Forms.MenuItem menuCreateRegime;
        private System.Windows.Forms.MenuItem menuSaveRegime;
        private System.Windows.Forms.MenuItem menuDeleteRegime;
        private System.Windows.Forms.MenuItem menuRegimes;
        private ContextMenu contextMenu1;
        private MenuItem menuItem9;
        private MenuItem rmbMenuCreateRegime;
        private MenuItem rmbMenuDeleteRegime;
        private MenuItem rmbMenuSaveRegimes;
        private ucTierRegimes ucTierRegimes1;
        /// <summary>
        /// Number format string; like m_DateTimeFormatString it is stored back under the
        /// ContractManager registry key by the Formatting dialog.
        /// </summary>
        private string m_NumberFormatString;


        protected enum eFilter
        {
            All = 0,
            Selected = 1
        }
#endregion

#region "public members"
        /// <summary>
        /// Node kinds as GetNodeType derives them from a node's ImageIndex; unknown is returned for
        /// null nodes and for icons that match no case.
        /// </summary>
        public enum eNodeTypes
        {
            unknown = -1,
            Contract = 0,
            Tier,
            Price,
            Regime,
            Forecast
        }

#endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Form1(string sProductVersion)
        {
            // The version is stored before anything else because every registry path read by the
            // log, format and connection code is built from PRODUCTVERSION.
            PRODUCTVERSION = ProductAttributes.sProductVersion = sProductVersion;
            // The log file is set up before the GUI, since InitialiseGUI and GetFormatStrings call
            // WriteToLog, which needs m_sLogFileLocation.
            InitializeComponent();

            InitialiseLogFile();
            try
            {
                InitialiseGUI();
            }
            catch (ATCMException e)
            {
                // Shows the inner exception's message in brackets after the outer one, e.g.
                // "Missing data(file not found)".
                string sMessage = null;
                if (e.InnerException != null)
                    sMessage = e.Message + "(" + e.InnerException.Message + ")";
                else
                    sMessage = e.Message;
                sbStatusBar.Panels[0].Text = sMessage;
                WriteToLog(sMessage, e.Severity);
            }
            catch (Exception e)
            {
                sbStatusBar.Panels[0].Text = e.Message;
                WriteToLog(e.Message, ATCMException.ATEseverity.CRITICAL);
            }
            // Event handlers are hooked up even if initialisation failed, since the catches above
            // let the constructor finish.
            Register();
        }

		/// <summary>
		/// Offers to save unsaved changes before the window closes.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
                // if the user has made any change without saving then offer them the option to save
                if (this.mnuSave.Enabled)
                {
                    // Closing with unsaved changes offers to save. Cancel keeps the window open.
                    switch (MessageBox.Show("Would you like to save your changes?", "Save Changes?", MessageBoxButtons.YesNoCancel))
                    {
                        // Declining the save closes the window without writing anything.
                        case DialogResult.No:
                            // carry on regardless!
                            // could reinstate the original data here for optimiser contracts, but no point as program is closing
                            break;
                        // With no forecast file yet, the user must choose one; cancelling that
                        // dialog keeps the window open, because closing now would lose the
                        // changes.
                        case DialogResult.Yes:
                            // Initiate a save dialog
                            if (this.oFCFuncs.ForecastFile == "")
                            {
                                sfd1.Title = "Save Forecast";
                                sfd1.Filter = " XML | *.xml";
                                if (sfd1.ShowDialog() == DialogResult.OK)
                                    oFCFuncs.SaveFile(sfd1.FileName);
                                else
                                    // nothing was saved, so the window stays open
                                    e.Cancel = true;
                            }
                            else
                                oFCFuncs.SaveFile(this.oFCFuncs.ForecastFile);
                            // The window closes after a save, whichever file it went to.
                            break;
                        // Cancel, or any other result, stops the close and skips base.OnClosing.
                        default:
                            // Cancel
                            e.Cancel = true;
                            return;
                    }
                }
			// Reached only for No, for Yes, or when Save was already disabled, i.e. no unsaved
			// changes.
			base.OnClosing(e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components (the image list and main menu created with this.components)
			// are disposed here; base.Dispose releases the form's own handle and child controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region                     !!! DO NOT REMOVE OR MODIFY CODE INSIDE THIS REGION !!!
		/// <summary>
		/// Builds the controls: the tree docked left, a splitter, the status bar, and a stack of
		/// views each docked to Fill in the same area, so only the one last brought to front is
		/// seen. The right-click menu's item list set here is replaced by rmbMenu_Popup each time
		/// it opens, and Edit &gt; Delete Forecast shares mnuDelete_Click with the right-click
		/// Delete.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.rmbMenu = new System.Windows.Forms.ContextMenu();
            this.mnuDelete = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.rmbMenuCreateRegime = new System.Windows.Forms.MenuItem();
            this.rmbMenuDeleteRegime = new System.Windows.Forms.MenuItem();
            this.rmbMenuSaveRegimes = new System.Windows.Forms.MenuItem();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dataGrid1 = new System.Windows.Forms.DataGrid();
            this.ilTreeViewIcons = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.mnuFile = new System.Windows.Forms.MenuItem();
            this.mnuLoad = new System.Windows.Forms.MenuItem();
            this.mnuLdForecast = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.mnuSave = new System.Windows.Forms.MenuItem();
            this.mnuSaveas = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.mnuClearData = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mnuExit = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnuCut = new System.Windows.Forms.MenuItem();
            this.mnuCopy = new System.Windows.Forms.MenuItem();
            this.mnuPaste = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.mnuNewForecast = new System.Windows.Forms.MenuItem();
            this.mnuDeleteForecast = new System.Windows.Forms.MenuItem();
            this.mnuCalcForecasts = new System.Windows.Forms.MenuItem();
            this.mnuCalcFCFromTariff = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuFormatting = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuCalculateForecasts = new System.Windows.Forms.MenuItem();
            this.menuRegimes = new System.Windows.Forms.MenuItem();
            this.menuCreateRegime = new System.Windows.Forms.MenuItem();
            this.menuDeleteRegime = new System.Windows.Forms.MenuItem();
            this.menuSaveRegime = new System.Windows.Forms.MenuItem();
            this.ofd1 = new System.Windows.Forms.OpenFileDialog();
            this.sfd1 = new System.Windows.Forms.SaveFileDialog();
            this.sbStatusBar = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.ucContractsView1 = new ucContractsView();
            this.ucOptimiserContractsView1 = new BelneLia.ucOptimiserContractsView.ucOptimiserContractsView();
            this.ucForecastView1 = new BelneLia.ucForecastView.ucForecastView();
            this.ucTierView1 = new ucTierView();
            this.ucForecastSummary1 = new ucForecastSummary();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ucRegimeDefinition1 = new ucRegimeDefinition();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.ucTierRegimes1 = new ucTierRegimes();
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.ContextMenu = this.rmbMenu;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(216, 361);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // rmbMenu
            // 
            this.rmbMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mnuDelete,
                                                                                    this.menuItem9,
                                                                                    this.rmbMenuCreateRegime,
                                                                                    this.rmbMenuDeleteRegime,
                                                                                    this.rmbMenuSaveRegimes});
            this.rmbMenu.Popup += new System.EventHandler(this.rmbMenu_Popup);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Index = 0;
            this.mnuDelete.Text = "Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 1;
            this.menuItem9.Text = "-";
            // 
            // rmbMenuCreateRegime
            // 
            this.rmbMenuCreateRegime.Index = 2;
            this.rmbMenuCreateRegime.Text = "Create New Regime";
            this.rmbMenuCreateRegime.Click += new System.EventHandler(this.menuCreateRegime_Click);
            // 
            // rmbMenuDeleteRegime
            // 
            this.rmbMenuDeleteRegime.Index = 3;
            this.rmbMenuDeleteRegime.Text = "Delete Selected Regime";
            this.rmbMenuDeleteRegime.Click += new System.EventHandler(this.menuDeleteRegime_Click);
            // 
            // rmbMenuSaveRegimes
            // 
            this.rmbMenuSaveRegimes.Index = 4;
            this.rmbMenuSaveRegimes.Text = "Save Regimes";
            this.rmbMenuSaveRegimes.Click += new System.EventHandler(this.menuSaveRegime_Click);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter1.Location = new System.Drawing.Point(216, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(8, 361);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // dataGrid1
            // 
            this.dataGrid1.DataMember = "";
            this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGrid1.Location = new System.Drawing.Point(0, 0);
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.Size = new System.Drawing.Size(688, 361);
            this.dataGrid1.TabIndex = 2;
            // 
            // ilTreeViewIcons
            // 
            this.ilTreeViewIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeViewIcons.ImageStream")));
            this.ilTreeViewIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTreeViewIcons.Images.SetKeyName(0, "");
            this.ilTreeViewIcons.Images.SetKeyName(1, "");
            this.ilTreeViewIcons.Images.SetKeyName(2, "");
            this.ilTreeViewIcons.Images.SetKeyName(3, "");
            this.ilTreeViewIcons.Images.SetKeyName(4, "");
            this.ilTreeViewIcons.Images.SetKeyName(5, "");
            this.ilTreeViewIcons.Images.SetKeyName(6, "");
            this.ilTreeViewIcons.Images.SetKeyName(7, "");
            this.ilTreeViewIcons.Images.SetKeyName(8, "");
            this.ilTreeViewIcons.Images.SetKeyName(9, "");
            this.ilTreeViewIcons.Images.SetKeyName(10, "");
            this.ilTreeViewIcons.Images.SetKeyName(11, "");
            this.ilTreeViewIcons.Images.SetKeyName(12, "");
            this.ilTreeViewIcons.Images.SetKeyName(13, "");
            this.ilTreeViewIcons.Images.SetKeyName(14, "");
            this.ilTreeViewIcons.Images.SetKeyName(15, "");
            this.ilTreeViewIcons.Images.SetKeyName(16, "");
            this.ilTreeViewIcons.Images.SetKeyName(17, "");
            this.ilTreeViewIcons.Images.SetKeyName(18, "");
            this.ilTreeViewIcons.Images.SetKeyName(19, "");
            this.ilTreeViewIcons.Images.SetKeyName(20, "");
            this.ilTreeViewIcons.Images.SetKeyName(21, "");
            this.ilTreeViewIcons.Images.SetKeyName(22, "");
            this.ilTreeViewIcons.Images.SetKeyName(23, "");
            this.ilTreeViewIcons.Images.SetKeyName(24, "");
            this.ilTreeViewIcons.Images.SetKeyName(25, "");
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.mnuFile,
                                                                                      this.menuItem1,
                                                                                      this.mnuCalcForecasts,
                                                                                      this.menuItem2,
                                                                                      this.menuRegimes});
            // 
            // mnuFile
            // 
            this.mnuFile.Index = 0;
            this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mnuLoad,
                                                                                    this.menuItem5,
                                                                                    this.mnuSave,
                                                                                    this.mnuSaveas,
                                                                                    this.menuItem7,
                                                                                    this.mnuClearData,
                                                                                    this.menuItem8,
                                                                                    this.mnuExit});
            this.mnuFile.Text = "&File";
            // 
            // mnuLoad
            // 
            this.mnuLoad.Index = 0;
            this.mnuLoad.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mnuLdForecast});
            this.mnuLoad.Text = "&Load";
            // 
            // mnuLdForecast
            // 
            this.mnuLdForecast.Index = 0;
            this.mnuLdForecast.Text = "Forecast";
            this.mnuLdForecast.Click += new System.EventHandler(this.mnuLdForecast_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // mnuSave
            // 
            this.mnuSave.Index = 2;
            this.mnuSave.Text = "&Save";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuSaveas
            // 
            this.mnuSaveas.Index = 3;
            this.mnuSaveas.Text = "S&ave as...";
            this.mnuSaveas.Click += new System.EventHandler(this.mnuSaveas_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 4;
            this.menuItem7.Text = "-";
            // 
            // mnuClearData
            // 
            this.mnuClearData.Index = 5;
            this.mnuClearData.Text = "&Clear Data";
            this.mnuClearData.Click += new System.EventHandler(this.mnuClearData_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 6;
            this.menuItem8.Text = "-";
            // 
            // mnuExit
            // 
            this.mnuExit.Index = 7;
            this.mnuExit.Text = "&Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 1;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.mnuCut,
                                                                                      this.mnuCopy,
                                                                                      this.mnuPaste,
                                                                                      this.menuItem6,
                                                                                      this.mnuNewForecast,
                                                                                      this.mnuDeleteForecast});
            this.menuItem1.Text = "Edit";
            // 
            // mnuCut
            // 
            this.mnuCut.Index = 0;
            this.mnuCut.Text = "Cut";
            // 
            // mnuCopy
            // 
            this.mnuCopy.Index = 1;
            this.mnuCopy.Text = "&Copy";
            // 
            // mnuPaste
            // 
            this.mnuPaste.Index = 2;
            this.mnuPaste.Text = "Paste";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 3;
            this.menuItem6.Text = "-";
            // 
            // mnuNewForecast
            // 
            this.mnuNewForecast.Enabled = false;
            this.mnuNewForecast.Index = 4;
            this.mnuNewForecast.Text = "&New Forecast";
            this.mnuNewForecast.Visible = false;
            // 
            // mnuDeleteForecast
            // 
            this.mnuDeleteForecast.Enabled = false;
            this.mnuDeleteForecast.Index = 5;
            this.mnuDeleteForecast.Text = "&Delete Forecast";
            this.mnuDeleteForecast.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // mnuCalcForecasts
            // 
            this.mnuCalcForecasts.Index = 2;
            this.mnuCalcForecasts.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                             this.mnuCalcFCFromTariff});
            this.mnuCalcForecasts.Text = "Calculate Forecast";
            this.mnuCalcForecasts.Visible = false;
            // 
            // mnuCalcFCFromTariff
            // 
            this.mnuCalcFCFromTariff.Index = 0;
            this.mnuCalcFCFromTariff.Text = "Use Tariff data";
            this.mnuCalcFCFromTariff.Click += new System.EventHandler(this.mnuCalcFCFromTariff_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.menuItem3,
                                                                                      this.menuFormatting,
                                                                                      this.menuItem4,
                                                                                      this.menuCalculateForecasts});
            this.menuItem2.Text = "Tools";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 0;
            this.menuItem3.Text = "Options...";
            this.menuItem3.Click += new System.EventHandler(this.mnuOptions_Click);
            // 
            // menuFormatting
            // 
            this.menuFormatting.Index = 1;
            this.menuFormatting.Text = "Formatting...";
            this.menuFormatting.Click += new System.EventHandler(this.menuFormatting_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // menuCalculateForecasts
            // 
            this.menuCalculateForecasts.Index = 3;
            this.menuCalculateForecasts.Text = "Calculate forecasts";
            this.menuCalculateForecasts.Click += new System.EventHandler(this.menuCalculateForecasts_Click);
            // 
            // menuRegimes
            // 
            this.menuRegimes.Index = 4;
            this.menuRegimes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                        this.menuCreateRegime,
                                                                                        this.menuDeleteRegime,
                                                                                        this.menuSaveRegime});
            this.menuRegimes.Text = "Regimes";
            // 
            // menuCreateRegime
            // 
            this.menuCreateRegime.Index = 0;
            this.menuCreateRegime.Text = "Create New Regime";
            this.menuCreateRegime.Click += new System.EventHandler(this.menuCreateRegime_Click);
            // 
            // menuDeleteRegime
            // 
            this.menuDeleteRegime.Index = 1;
            this.menuDeleteRegime.Text = "Delete Selected Regime";
            this.menuDeleteRegime.Click += new System.EventHandler(this.menuDeleteRegime_Click);
            // 
            // menuSaveRegime
            // 
            this.menuSaveRegime.Index = 2;
            this.menuSaveRegime.Text = "Save Regimes";
            this.menuSaveRegime.Click += new System.EventHandler(this.menuSaveRegime_Click);
            // 
            // sbStatusBar
            // 
            this.sbStatusBar.Location = new System.Drawing.Point(224, 339);
            this.sbStatusBar.Name = "sbStatusBar";
            this.sbStatusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
                                                                                            this.statusBarPanel1,
                                                                                            this.statusBarPanel2});
            this.sbStatusBar.ShowPanels = true;
            this.sbStatusBar.Size = new System.Drawing.Size(464, 22);
            this.sbStatusBar.TabIndex = 6;
            this.sbStatusBar.Text = "statusBar1";
            this.sbStatusBar.PanelClick += new System.Windows.Forms.StatusBarPanelClickEventHandler(this.sbStatusBar_PanelClick);
            // 
            // statusBarPanel1
            // 
            this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanel1.Name = "statusBarPanel1";
            this.statusBarPanel1.Text = "sbTextPanel";
            this.statusBarPanel1.Width = 417;
            // 
            // statusBarPanel2
            // 
            this.statusBarPanel2.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusBarPanel2.Icon = ((System.Drawing.Icon)(resources.GetObject("statusBarPanel2.Icon")));
            this.statusBarPanel2.Name = "statusBarPanel2";
            this.statusBarPanel2.Width = 30;
            // 
            // ucContractsView1
            // 
            this.ucContractsView1.ContractEditable = false;
            this.ucContractsView1.DisplayContract = null;
            this.ucContractsView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucContractsView1.Location = new System.Drawing.Point(0, 0);
            this.ucContractsView1.Name = "ucContractsView1";
            this.ucContractsView1.Size = new System.Drawing.Size(688, 361);
            this.ucContractsView1.TabIndex = 7;
            // 
            // ucOptimiserContractsView1
            // 
            this.ucOptimiserContractsView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucOptimiserContractsView1.ForecastFunctionsObject = null;
            this.ucOptimiserContractsView1.Location = new System.Drawing.Point(0, 0);
            this.ucOptimiserContractsView1.Name = "ucOptimiserContractsView1";
            this.ucOptimiserContractsView1.Size = new System.Drawing.Size(688, 361);
            this.ucOptimiserContractsView1.TabIndex = 8;
            this.ucOptimiserContractsView1.Message += new BelneLia.ucOptimiserContractsView.MessageEventHandler(this.oFCFuncs_Message);
            // 
            // ucForecastView1
            // 
            this.ucForecastView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucForecastView1.ForecastID = null;
            this.ucForecastView1.ForeCasts = null;
            this.ucForecastView1.Location = new System.Drawing.Point(0, 0);
            this.ucForecastView1.Name = "ucForecastView1";
            this.ucForecastView1.Size = new System.Drawing.Size(688, 361);
            this.ucForecastView1.TabIndex = 9;
            this.ucForecastView1.Unit = null;
            this.ucForecastView1.Load += new System.EventHandler(this.ucForecastView1_Load);
            // 
            // ucTierView1
            // 
            this.ucTierView1.DisplayTier = null;
            this.ucTierView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucTierView1.Location = new System.Drawing.Point(0, 0);
            this.ucTierView1.Name = "ucTierView1";
            this.ucTierView1.Size = new System.Drawing.Size(688, 361);
            this.ucTierView1.TabIndex = 10;
            this.ucTierView1.TierEditable = false;
            // 
            // ucForecastSummary1
            // 
            this.ucForecastSummary1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucForecastSummary1.ForeCasts = null;
            this.ucForecastSummary1.Location = new System.Drawing.Point(0, 0);
            this.ucForecastSummary1.Name = "ucForecastSummary1";
            this.ucForecastSummary1.Size = new System.Drawing.Size(688, 361);
            this.ucForecastSummary1.TabIndex = 10;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(688, 361);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            // 
            // ucRegimeDefinition1
            // 
            this.ucRegimeDefinition1.DisplayRegime = null;
            this.ucRegimeDefinition1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucRegimeDefinition1.Location = new System.Drawing.Point(0, 0);
            this.ucRegimeDefinition1.Name = "ucRegimeDefinition1";
            this.ucRegimeDefinition1.Size = new System.Drawing.Size(688, 361);
            this.ucRegimeDefinition1.TabIndex = 12;
            this.ucRegimeDefinition1.TariffData = null;
            // 
            // ucTierRegimes1
            // 
            this.ucTierRegimes1.Location = new System.Drawing.Point(224, 0);
            this.ucTierRegimes1.Name = "ucTierRegimes1";
            this.ucTierRegimes1.Size = new System.Drawing.Size(464, 336);
            this.ucTierRegimes1.TabIndex = 13;
            this.ucTierRegimes1.TariffData = null;
            this.ucTierRegimes1.TierID = null;
            this.ucTierRegimes1.TierNode = null;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(688, 361);
            this.Controls.Add(this.sbStatusBar);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.ucForecastView1);
            this.Controls.Add(this.ucOptimiserContractsView1);
            this.Controls.Add(this.ucContractsView1);
            this.Controls.Add(this.dataGrid1);
            this.Controls.Add(this.ucTierView1);
            this.Controls.Add(this.ucForecastSummary1);
            this.Controls.Add(this.ucRegimeDefinition1);
            this.Controls.Add(this.ucTierRegimes1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "Aspen Utilities Contract Management";
            ((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
	
        /// <summary>
        /// 
        /// </summary>
        /// <param name="args"></param>
        [STAThread]
        static void Main(string[] args)
        {
            // check the command line parameters for a -V which will force the use of
            // a product version other than the current
            string sVersion = PRODUCTVERSION;
            // Scans every argument for -V or /V in any case followed by a value; e.g. "-v 37.0"
            // gives sVersion "37.0". A -V as the last argument has no value and is ignored, and a
            // later -V overrides an earlier one.
            for (int i = 0; i < args.Length; i++)
            {

                string s = args[i].ToUpper();
                if ((s == "-V" || s == "/V") && (i + 1 < args.Length))
                {
                    i++;
                    sVersion = args[i];
                }
            }

            // Application.Run shows the form and pumps messages until the form closes; STAThread
            // is needed by the WinForms dialogs and the clipboard-style controls.
            Form1 form1 = new Form1(sVersion);
            System.Windows.Forms.Application.Run(form1);
        }

        /// <summary>
        /// Function to create the Forecasting branch of the TreeView
        /// </summary>
        /// <param name="ParentNode"></param>
		private TreeNode CreateForecastingBranch(TreeNode ParentNode)
		{
			// BeginUpdate stops the tree from repainting while the contract and forecast nodes are
			// added; EndUpdate below repaints once.
			this.treeView1.BeginUpdate();
            // Adds a top-level node when no parent is given, otherwise a child of ParentNode.
            TreeNode forecastingNode;
            if (ParentNode == null)
                forecastingNode = treeView1.Nodes.Add(C_FORECASTING_BRANCH);
            else
                forecastingNode = ParentNode.Nodes.Add(C_FORECASTING_BRANCH);
            // Forecast icons make GetNodeType report this branch as a Forecast node; AfterSelect
            // then tells it apart by its text.
            forecastingNode.ImageIndex = TVIMG_FORECAST_NRM;
            forecastingNode.SelectedImageIndex = TVIMG_FORECAST_SEL;
            forecastingNode.Tag = TVTAG_FORECASTING_BRANCH;
            // The Optimiser Contracts node is added before Forecasts, so under this branch it is
            // child 0 and Forecasts is child 1.
            AddOptContracts(forecastingNode);
            AddForecasts(forecastingNode);

            forecastingNode.Expand();
            this.treeView1.EndUpdate();
            return forecastingNode;
        }
        /// <summary>
        /// Add forecasts to the tree
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <returns></returns>
        private TreeNode AddForecasts(TreeNode ParentNode)
        {
            // tr holds the latest tier node added under a contract.
            TreeNode forecastsNode, forecastNode, contractNode;
            TreeNode tr = null;
            if (ParentNode == null)
                forecastsNode = treeView1.Nodes.Add(C_FORECASTS_BRANCH);
            else
                forecastsNode = ParentNode.Nodes.Add(C_FORECASTS_BRANCH);
            forecastsNode.ImageIndex = TVIMG_FORECAST_NRM;
            forecastsNode.SelectedImageIndex = TVIMG_FORECAST_SEL;
            // The tag equals TVTAG_FORECASTS, so ucForecastView1_TierSelected can find this node
            // by tag.
            forecastsNode.Tag = C_FORECASTS_BRANCH;
            //loop through all the rows of the fc.fd.forecast table
            //and add each one as a child to the Used By node
            //add each of the forecasted contracts below
            ArrayList badData = new ArrayList();
            // One node per forecast row, labelled with its Legend, or with its ID when the Legend
            // is empty; the Tag always holds the ID, which later lookups by tag depend on.
            foreach (ForecastData.ForecastRow fcRow in this.fd.Forecast)
            {
                if (fcRow.Legend.Length > 0)
                    forecastNode = forecastsNode.Nodes.Add(fcRow.Legend);
                else
                    forecastNode = forecastsNode.Nodes.Add(fcRow.ID);
                forecastNode.Tag = fcRow.ID;
                forecastNode.ImageIndex = TVIMG_FORECAST_NRM;
                forecastNode.SelectedImageIndex = TVIMG_FORECAST_SEL;
                //now for each child
                foreach (ForecastData.ContractRow fcChild in this.fd.Contract)
                {
                    string sUtilityRef = fcChild.UtilityRef;
                    //check if this forecasted contract is also in the parent regimes database
                    DataRow mR = td.tblContracts.FindByUtilityRef(sUtilityRef);
                    if (mR == null)
                    {
                        // The Contains check keeps a contract from being queued twice, since the
                        // inner loop visits it once per forecast.
                        if (!badData.Contains(fcChild))
                            badData.Add(fcChild);
                    }
                    else
                    {
                        try
                        {
                            // Tag holds the forecast ID as set above, so only contracts belonging
                            // to this forecast get nodes.
                            if (fcChild.ForecastID == forecastNode.Tag.ToString())
                            {
                                // Contracts known to the optimiser keep their UtilityRef as tag
                                // and black text; others are shown grey with the tag "unknown".
                                if (oFCFuncs.InterfaceDB.OptimiserContractIDs().Contains(fcChild.UtilityRef))
                                {
                                    contractNode = forecastNode.Nodes.Add(fcChild.UtilityRef);
                                    contractNode.SelectedImageIndex = TVIMG_CONTRACT_SEL;
                                    contractNode.ImageIndex = TVIMG_CONTRACT_NRM;
                                    contractNode.Tag = fcChild.UtilityRef;
                                    contractNode.ForeColor = Color.Black;
                                }
                                else
                                {
                                    contractNode = forecastNode.Nodes.Add(fcChild.UtilityRef);
                                    contractNode.SelectedImageIndex = TVIMG_CONTRACT_SEL;
                                    contractNode.ImageIndex = TVIMG_CONTRACT_NRM;
                                    contractNode.Tag = "unknown";
                                    contractNode.ForeColor = Color.Gray;
                                }
                                // cRow is found in oRGFuncs.Regimes; the UtilityRef was just found
                                // in td, so the same key is looked up in the regime data.
                                BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow cRow = oRGFuncs.Regimes.tblContracts.FindByUtilityRef(fcChild.UtilityRef);
                                DataRow[] cRows = cRow.GetChildRows("tblContractsTiers");
                                foreach (DataRow childRow in cRows)
                                {
                                    BelneLia.AUCMManager.Regimes.TariffData.TiersRow tRow = (BelneLia.AUCMManager.Regimes.TariffData.TiersRow)childRow;
                                    tr = contractNode.Nodes.Add(tRow.TierID);
                                    // Tiers start grey and are coloured only when a limit row
                                    // exists for them; the icon shows which limits are set, e.g.
                                    // Sum false and TakeOrPay true gives the take-or-pay icon,
                                    // both true gives the combined one.
                                    int imageid = TVIMG_TIER_GREY_NRM;
                                    int selimageid = TVIMG_TIER_GREY_SEL;
                                    tr.ForeColor = Color.Gray;
                                    BelneLia.AUCMManager.Forecast.ForecastData.LimitTiersRow litrow = fd.LimitTiers.FindByTierID(tRow.TierID);
                                    // A limit row with both flags false keeps the grey icon and
                                    // colour.
                                    if (!(litrow == null))
                                    {
                                        if (litrow.Sum == false & litrow.TakeOrPay == true)
                                        {
                                            imageid = TVIMG_TIER_TAKEPAY_NRM;
                                            selimageid = TVIMG_TIER_TAKEPAY_SEL;
                                            tr.ForeColor = Color.Black;
                                        }
                                        else if (litrow.TakeOrPay == false & litrow.Sum == true)
                                        {
                                            imageid = TVIMG_TIER_SUM_NRM;
                                            selimageid = TVIMG_TIER_SUM_SEL;
                                            tr.ForeColor = Color.Black;
                                        }
                                        else if (litrow.TakeOrPay == true & litrow.Sum == true)
                                        {
                                            imageid = TVIMG_TIER_TKPSUM_NRM;
                                            selimageid = TVIMG_TIER_TKPSUM_SEL;
                                            tr.ForeColor = Color.Black;
                                        }
                                    }
                                    tr.ImageIndex = imageid;
                                    tr.SelectedImageIndex = selimageid;
                                }
                                
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure for one contract is reported and logged, and the loop goes
                            // on with the next contract row.
                            Console.WriteLine(e.Message);
                            sbStatusBar.Panels[0].Text = e.Message;
                            WriteToLog(e.Message, ATCMException.ATEseverity.ERROR);
                        }
                    }
                }
            }
            // The deferred deletions from the loop above; DataRow.Delete marks existing rows
            // Deleted and removes rows added since the last AcceptChanges.
            for (int i = 0; i < badData.Count; i++)
            {
                DataRow skip = (DataRow)badData[i];
                skip.Delete();
            }
            forecastsNode.Expand();
            return forecastsNode;
        }

        /// <summary>
        /// Function to add the Optimiser Contracts node to the treeview
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <returns></returns>
        private TreeNode AddOptContracts(TreeNode ParentNode)
        {
            // get the contracts that are use by the Optimiser
            TreeNode contractNode, contractsNode, tierNode;
            // Builds Optimiser Contracts with one node per available contract, then under each
            // contract its tiers, and under each tier a Regime Pricing node listing the regimes
            // that price it.
            BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow contractRow;
            BelneLia.AUCMManager.Regimes.TariffData.TiersRow[] TierRows;
            // The list comes from the forecast interface; the false argument is passed through as
            // given.
            System.Collections.ArrayList availableContracts = oFCFuncs.GetAvailableContracts(false);
            if (ParentNode == null)
                contractsNode = treeView1.Nodes.Add(C_OPTIMISERCONTRACTS_BRANCH);
            else
                contractsNode = ParentNode.Nodes.Add(C_OPTIMISERCONTRACTS_BRANCH);

            // Contract icons make GetNodeType report these nodes as Contract; AfterSelect picks
            // the optimiser-contracts view when the node text is the branch name, and a single
            // contract's view otherwise.
            contractsNode.ImageIndex = TVIMG_CONTRACT_NRM;
            contractsNode.SelectedImageIndex = TVIMG_CONTRACT_SEL;
            contractsNode.Tag = TVTAG_CONTRACT_BRANCH;
            
            //loop through and add the required contracts to the list
            foreach (string s in availableContracts)
            {
                contractNode = contractsNode.Nodes.Add(s);
                contractNode.ImageIndex = TVIMG_CONTRACT_NRM;
                contractNode.SelectedImageIndex = TVIMG_CONTRACT_SEL;
                // add nodes to reflect the regimes used by this contract, tiers go below contracts

                //find the contract in the tariff database
                contractRow = oRGFuncs.Regimes.tblContracts.FindByUtilityRef(s);
                //check the row
                if (!(contractRow == null))
                {


                    // loop through the tiers for this contract and then find the regimes used for pricing
                    TierRows = (BelneLia.AUCMManager.Regimes.TariffData.TiersRow[])contractRow.GetChildRows("tblContractsTiers");
                    // Tier rows are the contract's children through the tblContractsTiers relation
                    // of the tariff data set.
                    foreach (BelneLia.AUCMManager.Regimes.TariffData.TiersRow TierRow in TierRows)
                    {
                        tierNode = contractNode.Nodes.Add(TierRow.TierID.ToString());
                        tierNode.ImageIndex = TVIMG_TIER_NRM;
                        tierNode.SelectedImageIndex = TVIMG_TIER_SEL;
                        // add the non-conditional node
                        TreeNode regimeNode;
                        // This per-tier node has the same text as the top-level Regime Pricing
                        // branch; AfterSelect tells them apart by checking whether the parent has
                        // the TVIMG_TIER_NRM icon.
                        TreeNode regimesNode = tierNode.Nodes.Add(C_REGIME_BRANCH);
                        regimesNode.ImageIndex = TVIMG_REGIME_NRM;
                        regimesNode.SelectedImageIndex = TVIMG_REGIME_SEL;
                        // get the regimes for this tier
                        BelneLia.AUCMManager.Regimes.TariffData.tblTierPriceRegimeRow[] tierPriceRegRows;
                        // Quotes in the ID are doubled for the DataTable filter syntax; e.g.
                        // TierID A'1 gives the filter TierID='A''1'.
                        tierPriceRegRows = (BelneLia.AUCMManager.Regimes.TariffData.tblTierPriceRegimeRow[])td.tblTierPriceRegime.Select("TierID='" + TierRow.TierID.ToString().Replace("'", "''") + "'");
                        foreach (BelneLia.AUCMManager.Regimes.TariffData.tblTierPriceRegimeRow tierPriceRegRow in tierPriceRegRows)
                        {
                            // Regime nodes here use regime icons, so selecting one opens the
                            // regime definition view for that RegimeID.
                            regimeNode = regimesNode.Nodes.Add(tierPriceRegRow.RegimeID.ToString());
                            regimeNode.ImageIndex = TVIMG_REGIME_NRM;
                            regimeNode.SelectedImageIndex = TVIMG_REGIME_SEL;
                        }
                    }
                }
                else
                {
                    // A contract that the tariff database no longer holds is removed from the
                    // interface database and left in the tree as a grey node with the exclamation
                    // icon; its Tag is set to the integer TVIMG_CONTRACT_EXC_NRM.
                    oFCFuncs.InterfaceDB.RemoveContractRecord(s);
                    contractNode.ImageIndex = TVIMG_CONTRACT_EXC_NRM;
                    contractNode.SelectedImageIndex = TVIMG_CONTRACT_EXC_SEL;
                    contractNode.Tag = TVIMG_CONTRACT_EXC_NRM;
                    contractNode.ForeColor = Color.Gray;
                }
            }

            // Returns the Optimiser Contracts node so callers can add to it or expand it.
            return contractsNode;
        }

        /// <summary>
        ///  Function to create the regime pricing branch of the TreeView
        /// </summary>
        /// <param name="ParentNode"></param>
        private TreeNode CreateRegimePricingBranch(TreeNode ParentNode)
        {
            // Builds the second top-level branch: its own copy of the optimiser contracts with
            // their tiers and regimes, then Defined Dates listing every regime.
            TreeNode regimeBranch;
            if (ParentNode == null)
                regimeBranch = treeView1.Nodes.Add(C_REGIME_BRANCH);
            else
                regimeBranch = ParentNode.Nodes.Add(C_REGIME_BRANCH);

            // Regime icons make GetNodeType report this root as a Regime node; AfterSelect matches
            // its text C_REGIME_BRANCH and binds the regimes table to the grid.
            regimeBranch.Tag = "Forecast Root";
            regimeBranch.Expand();
            regimeBranch.SelectedImageIndex = TVIMG_REGIME_SEL;
            regimeBranch.ImageIndex = TVIMG_REGIME_NRM;
            AddOptContracts(regimeBranch);
            // AddRegimes comes second, so Defined Dates is child 1 of this branch;
            // menuCreateRegime_Click reaches it as Nodes[1].Nodes[1].
            AddRegimes(regimeBranch);

            // Repaints the tree after both branches have been added.
            treeView1.EndUpdate();
            return regimeBranch;
        }
        /// <summary>
        /// Function to add regimes to the tree
        /// </summary>
        /// <param name="ParentNode"></param>
        /// <returns></returns>
        private TreeNode AddRegimes(TreeNode ParentNode)
        {
            // Defined Dates gets regime icons, and AfterSelect shows the whole regimes table when
            // its text C_REGIMES_NODE is matched.
            TreeNode parentNode = ParentNode.Nodes.Add(C_REGIMES_NODE);
            parentNode.ImageIndex = TVIMG_REGIME_NRM;
            parentNode.SelectedImageIndex = TVIMG_REGIME_SEL;

            //iterate through the regimes in the file, adding them to the tree
            TreeNode regimeNode;

            // One node per row in td.tblRegimes, labelled by RegimeID; the label is the key used
            // to look the regime up again when the node is selected.
            foreach (BelneLia.AUCMManager.Regimes.TariffData.tblRegimesRow regimeRow in td.tblRegimes)
            {
                regimeNode = parentNode.Nodes.Add(regimeRow.RegimeID);
                regimeNode.SelectedImageIndex = TVIMG_REGIME_SEL;
                regimeNode.ImageIndex = TVIMG_REGIME_NRM;
                
            }
            return parentNode;
        }
		
        /// <summary>
        /// Function to build the parent branches of the forecast tree
        /// </summary>
        /// <param name="rf"></param>
        /// <param name="ff"></param>
        private void InitialiseForecastTree(RegimeFunctions rf, ForecastFunctions ff)
        {
            //Now populate the tree
            // With no node selected, Mono's Clear selects no other node while it removes them.
            treeView1.SelectedNode = null;
            // Drops every node, so any node references held elsewhere (view MyNode, TierNode) no
            // longer belong to the tree.
            treeView1.Nodes.Clear();
            // The image list is set before nodes are added, since node kinds depend on their image
            // indices.
            treeView1.ImageList = this.ilTreeViewIcons;
            // Order fixes the root indices: Contract Forecasting is root 0 and Regime Pricing is
            // root 1, which menuCreateRegime_Click relies on.
            CreateForecastingBranch(null);
            CreateRegimePricingBranch(null);
        }

        /// <summary>
        ///load the corresponding datagrid
        /// </summary>
        private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {

            // Picks a view by node kind and, within a kind, by node text, fills it with data and
            // format strings, then brings it to the front of the docked stack.
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // The forecast view's period data and the Delete Regime menu item are reset on every
            // selection; the regime case below turns the item back on only for a single regime.
            eNodeTypes enodeType = GetNodeType(e.Node);
            this.ucForecastView1.ResetPeriodData();
            this.menuDeleteRegime.Enabled = false;
            switch (enodeType)
            {
                // contract node selected display grid with details of selected contract
                case eNodeTypes.Contract:
                    this.mnuDeleteForecast.Enabled = false;
                    this.mnuNewForecast.Enabled = false;

                    // The Optimiser Contracts branch node shares the contract icon, so its text
                    // separates it from a single contract.
                    if (e.Node.Text == C_OPTIMISERCONTRACTS_BRANCH)
                    {
                        this.ucOptimiserContractsView1.ForecastFunctionsObject = oFCFuncs;
                        this.ucOptimiserContractsView1.DateTimeFormat = m_DateTimeFormatString;
                        this.ucOptimiserContractsView1.NumberFormat = m_NumberFormatString;
                        this.ucOptimiserContractsView1.DisplayRecords(false);
                        this.ucOptimiserContractsView1.BringToFront();
                    }
                    else
                    {
                        // get the id of the contract to be displayed
                        string sContractID = e.Node.Text.ToString();
                        //Find the row in the regimeData for this Node
                        BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow myContractRow = this.oRGFuncs.Regimes.tblContracts.FindByUtilityRef(sContractID);
                        // tell the contract view what the relevant base and display unit for the contract is (which can only come from regimes object)
                        ucContractsView1.NumberFormat = m_NumberFormatString;
                        // Contract data is shown read-only, alongside the matching row from the
                        // copy taken at startup.
                        ucContractsView1.ContractEditable = false;
                        ucContractsView1.DisplayContract = myContractRow;
                        ucContractsView1.OriginalContract = this.oOriginal_Tariff_Data.tblContracts.FindByUtilityRef(sContractID);
                        ucContractsView1.InitialiseDisplay();
                        ucContractsView1.BringToFront();
                    }
                    break;
                // Tier nodes are matched by text; a node named Tiers shows the parent contract as
                // a whole, any other tier node shows that tier alone.
                case eNodeTypes.Tier:
                    // display the "flat" version of the tier
                    if (e.Node.Text == C_TIERS_NODE)
                    {
                        string utilityRef = e.Node.Parent.Text.ToString();
                        BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow myContractRow = this.oRGFuncs.Regimes.tblContracts.FindByUtilityRef(utilityRef);
                        ucContractsView1.ContractEditable = false;
                        ucContractsView1.DisplayContract = myContractRow;
                        ucContractsView1.OriginalContract = this.oOriginal_Tariff_Data.tblContracts.FindByUtilityRef(utilityRef);
                        ucContractsView1.InitialiseDisplay();
                        ucContractsView1.BringToFront();
                        break;
                    }// display the tier once for each possible applicable regime.
                    //get the id of the tier.
                    else
                    {
                        // The node text is the TierID used when the tree was built.
                        string sTierID = e.Node.Text.ToString();
                        BelneLia.AUCMManager.Regimes.TariffData.TiersRow myTierRow = this.oRGFuncs.Regimes.Tiers.FindByTierID(sTierID);
                        ucTierView1.NumberFormat = this.m_NumberFormatString;
                        ucTierView1.TierEditable = false;
                        ucTierView1.DisplayTier = myTierRow;
                        ucTierView1.InitialiseDisplay();
                        ucTierView1.BringToFront();
                        break;
                    }
                // Filters tier prices by the parent node's text as TierID and this node's text as
                // Legend; e.g. parent T1 and node Peak give TierID = 'T1' AND Legend = 'Peak'.
                // AllowNew false stops the grid from adding rows.
                case eNodeTypes.Price:
                    string sFilterOnTier = "TierID = '" + e.Node.Parent.Text.ToString().Replace("'", "''") + "' AND Legend = '" + e.Node.Text.ToString().Replace("'", "''") + "'";
                    DataView dv = new DataView(this.td.tblTierPrices, sFilterOnTier, "", DataViewRowState.CurrentRows);
                    dv.AllowNew = false;
                    this.dataGrid1.SetDataBinding(dv, "");
                    this.dataGrid1.BringToFront();
                    break;
                // Three kinds of regime node: the per-tier Regime Pricing node (parent has the
                // tier icon) opens the tier's regime list, the Defined Dates and root branch nodes
                // show the regimes table, and any other regime node opens that regime's
                // definition.
                case eNodeTypes.Regime:
                    // show the ucTierRegimes control; the "Regime Pricing" root has no parent
                    if (e.Node.Parent != null && e.Node.Parent.ImageIndex == TVIMG_TIER_NRM)
                    {
                        ucTierRegimes1.TierNode = e.Node.Parent;
                        ucTierRegimes1.TierID = e.Node.Parent.Text;
                        ucTierRegimes1.TariffData = td;
                        ucTierRegimes1.initialiseDisplay();
                        ucTierRegimes1.BringToFront();
                        break;
                    }
                    // if region select, then display in datagrid
                    else if (e.Node.Text == C_REGIMES_NODE || e.Node.Text == C_REGIME_BRANCH)
                    {
                        this.dataGrid1.SetDataBinding(this.td.tblRegimes, "");
                        this.dataGrid1.BringToFront();
                        break;
                    }
                    else
                    {
                        // Only a single regime node enables Delete Regime; every other selection
                        // leaves it disabled from the reset above.
                        this.menuDeleteRegime.Enabled = true;
                        // Found by the node text, which is the RegimeID set when the node was
                        // created.
                        BelneLia.AUCMManager.Regimes.TariffData.tblRegimesRow myRegimeRow = this.oRGFuncs.Regimes.tblRegimes.FindByRegimeID(e.Node.Text);
                        this.ucRegimeDefinition1.MyNode = e.Node;
                        this.ucRegimeDefinition1.TariffData = td;
                        this.ucRegimeDefinition1.DisplayRegime = myRegimeRow;
                        this.ucRegimeDefinition1.InitialiseDisplay();
                        this.ucRegimeDefinition1.BringToFront();
                        break;
                    }
                // Forecast-icon nodes: the Forecasts node shows the summary of all forecasts, the
                // Contract Forecasting root shows the optimiser contracts view, and any other is a
                // single forecast.
                case eNodeTypes.Forecast:
                    if (e.Node.Text == C_FORECASTS_BRANCH)
                    {
                        this.mnuDeleteForecast.Enabled = false;
                        this.mnuNewForecast.Enabled = true;
                        this.ucForecastSummary1.ForeCasts = this.fd;
                        this.ucForecastSummary1.DateTimeFormat = m_DateTimeFormatString;
                        ucForecastSummary1.NumberFormat = m_NumberFormatString;
                        this.ucForecastSummary1.Initialize();
                        this.ucForecastSummary1.BringToFront();
                        break;
                    }
                    else if (e.Node.Text == C_FORECASTING_BRANCH)
                    {
                        // The Contract Forecasting root shows the same optimiser contracts view as
                        // the Optimiser Contracts node.
                        this.ucOptimiserContractsView1.ForecastFunctionsObject = oFCFuncs;
                        this.ucForecastSummary1.DateTimeFormat = m_DateTimeFormatString;
                        this.ucForecastSummary1.NumberFormat = m_NumberFormatString;
                        this.ucOptimiserContractsView1.DisplayRecords(false);
                        this.ucOptimiserContractsView1.BringToFront();
                        break;
                    }
                    else
                    {
                        // A single forecast node's Tag holds the forecast ID, which selects the
                        // record the view displays.
                        this.mnuDeleteForecast.Enabled = true;
                        this.mnuNewForecast.Enabled = true;
                        this.ucForecastView1.ForeCasts = this.fd;
                        this.ucForecastView1.ForecastFunctionObject = oFCFuncs;
                        this.ucForecastView1.RegimeFunctionObject = oRGFuncs;
                        this.ucForecastView1.ForecastID = e.Node.Tag.ToString();
                        this.ucForecastView1.MyNode = e.Node;
                        this.ucForecastView1.DateTimeFormat = this.m_DateTimeFormatString;
                        this.ucForecastView1.NumberFormat = this.m_NumberFormatString;
                        this.ucForecastView1.DisplayRecord();
                        this.ucForecastView1.BringToFront();
                        break;
                    }
                // Nodes with no matching icon show nothing new; the previous view stays in front.
                case eNodeTypes.unknown:
                    break;
            }
            // Cursor.Current is reset whichever branch was taken; an exception thrown above would
            // skip this line.
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
		
        /// <summary>
        /// if right mouse click then reset selected node
        /// </summary>
        private void treeView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A right click moves the selection to the node under the pointer, so rmbMenu_Popup
            // and the delete handlers act on that node; clicking empty space gives a null
            // selection.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                this.treeView1.SelectedNode = treeView1.GetNodeAt(e.X, e.Y);
            }
        }
		
        /// <summary>
        /// Fn to determine the type of node selected
        /// this may be handy when adding a new node.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private eNodeTypes GetNodeType(TreeNode node)
        {
            // The node kind comes only from the ImageIndex; a node whose icon changes (e.g. a
            // forecast marked invalid) keeps its kind only if the new index is listed here.
            if (node == null)
                return eNodeTypes.unknown;
            eNodeTypes nType = eNodeTypes.unknown;
            int stype;
            try
            {
                stype = node.ImageIndex;
                switch (stype)
                {
                    case TVIMG_CONTRACT_NRM:
                        // could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
                    case TVIMG_CONTRACT_SEL:
                        // could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
                    case TVIMG_CONTRACT_UPDATE_NRM:
                        // could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
                    case TVIMG_CONTRACT_UPDATE_SEL:
                        // could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
					case TVIMG_CONTRACT_EXC_NRM:
						// could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
					case TVIMG_CONTRACT_EXC_SEL:
						// could be all-tiers node or selected optimiser contract, the latter is better handled by ucOptimiserContractsView object
                        nType = eNodeTypes.Contract;
                        break;

                    case TVIMG_TIER_NRM:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
                    case TVIMG_TIER_SEL:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_GREY_NRM:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
                    case TVIMG_TIER_GREY_SEL:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_SUM_NRM:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
                    case TVIMG_TIER_SUM_SEL:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_TAKEPAY_NRM:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_TAKEPAY_SEL:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_TKPSUM_NRM:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
					case TVIMG_TIER_TKPSUM_SEL:
                        //tier for a selected contract, this is better handled here as ucContractsView object does not display multiple selected tiers.
                        nType = eNodeTypes.Tier;
                        break;
                    case TVIMG_TIERPRICE_NRM:
                    case TVIMG_TIERPRICE_SEL:
                        nType = eNodeTypes.Price;
                        break;
                    case TVIMG_REGIME_NRM:
                    case TVIMG_REGIME_SEL:
                        nType = eNodeTypes.Regime;
                        break;
                    case TVIMG_FORECAST_NRM:
                    case TVIMG_FORECAST_SEL:
                    case TVIMG_FORECAST_UPDATE_SEL:
                    case TVIMG_FORECAST_UPDATE_NRM:
					case TVIMG_FORECAST_EXC_NRM:
					case TVIMG_FORECAST_EXC_SEL:
                        nType = eNodeTypes.Forecast;
                        break;
                }
            }
            catch (Exception)
            {
            }
            return nType;
        }

        /// <summary>
        /// Finds Contract Forecasting among the root nodes by text, then its Forecasts child by
        /// text; returns null when no such child exists.
        /// </summary>
        private TreeNode GetForecastRootNode()
        {
           TreeNode forecastingNode = GetNode(C_FORECASTING_BRANCH, false);
           //look in the forecasting branch for the "Forecasts" node
           foreach(TreeNode childNode in forecastingNode.Nodes)
           {
               if(childNode.Text == C_FORECASTS_BRANCH)
                   return childNode;
           }
           return null;
        }

		/// <summary>
		/// Search through each top-level node for a tag of sString.
		/// </summary>
		/// <param name="sString"></param>
		/// <returns></returns>
        private TreeNode GetNode(string sString, bool bTag)
        {
            // Searches only the direct children of the tree, comparing the tag as a string when
            // bTag is true and the text otherwise; returns the first match or null.
            foreach (TreeNode node in treeView1.Nodes)
            {
                if (bTag)
                {
                    if ((string)node.Tag == sString)
                        return node;
                }
                else
                {
                    if (node.Text == sString)
                        return node;
                }
			}
			return null;
        }

        /// <summary>
        /// Same search over the direct children of ParentNode; calls are chained to walk down the
        /// tree one level at a time.
        /// </summary>
        private TreeNode GetNode(string sString, bool bTag, TreeNode ParentNode)
        {
            foreach (TreeNode node in ParentNode.Nodes)
            {
                if (bTag)
                {
                    if ((string)node.Tag == sString)
                        return node;
                }
                else
                {
                    if (node.Text == sString)
                        return node;
                }
            }
            return null;
        }

        /// <summary>
        /// handle the click event.
        /// </summary>
        private void mnuLdForecast_Click(object sender, System.EventArgs e)
        {
            // After a file is chosen, offers to store its path as the ForecastFile value under the
            // Databases key so the next start loads it.
            this.ofd1.Title = "Load Forecast";
            this.ofd1.Filter = " XML | *.xml";
            if (ofd1.ShowDialog() == DialogResult.OK)
            {
                if (MessageBox.Show("You have chosen to load a Forecast File different than the one set in Options, would you like to change Options to use this file?\n(Doing so will cause this file to be loaded the next time you start Contract Management.)", "Update Options?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Opens the key writable, creating it when it does not exist yet.
                    RegistryKey adkey = Registry.CurrentUser.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY, true);
                    if (adkey == null)
                        adkey = Registry.CurrentUser.CreateSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY);
                    adkey.SetValue("ForecastFile", ofd1.FileName);
                    adkey.Close();
                }
                // A fresh ForecastFunctions object, with its message handler, loads the chosen
                // file only once one is chosen. The loaded file's data replaces fd, and the tree
                // is rebuilt from it.
                this.oFCFuncs = new ForecastFunctions();
                this.oFCFuncs.Message += new BelneLia.AUCMManager.Forecast.MessageHandler(oFCFuncs_Message);
                this.fd = this.oFCFuncs.Connect(m_oTariffConnection, ofd1.FileName);
                // The whole forecast data set is bound to the grid.
                this.dataGrid1.SetDataBinding(this.fd, "");
                this.InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
                // Freshly loaded data counts as saved, so closing will not ask about changes.
                this.mnuSave.Enabled = false;
            }
        }
		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuSvForecast_Click(object sender, System.EventArgs e)
		{
            // Saves the forecast to the name from the dialog and rebuilds the tree from the
            // current data.
            this.sfd1.Title = "Save Forecast";
            this.sfd1.ShowDialog();
            this.oFCFuncs.SaveFile(this.sfd1.FileName);
            InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuVwForecast_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the tree, then binds the forecast data to the grid; with no forecast data
			// an ATCMException is thrown to the caller.
			InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
			if (this.fd != null)
			{
				this.dataGrid1.SetDataBinding(this.fd, "");
			}
			else
				throw new ATCMException("No Forecast Data!", ATCMException.ATEseverity.CRITICAL);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuVwUsed_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the tree, then binds the used-to-date data to the grid, or throws
			// ATCMException when there is none.
			InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
			if (oFCFuncs.UsedToDate != null)
			{
				this.dataGrid1.SetDataBinding(this.oFCFuncs.UsedToDate, "");
			}
			else
				throw new ATCMException("No Input Data!", ATCMException.ATEseverity.CRITICAL);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuSvUsed_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the tree, then writes the used-to-date data set as XML to the chosen file.
			InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
			this.sfd1.Title = "Save Used To Date values";
			this.sfd1.ShowDialog();
			this.oFCFuncs.UsedToDate.WriteXml(this.sfd1.FileName);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuLdUsed_Click(object sender, System.EventArgs e)
		{
			// Rebuilds the tree, then reads used-to-date values from the chosen XML file into the
			// existing data set.
			InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
			this.ofd1.Title = "Load Used To Date Values";
			this.ofd1.ShowDialog();
			this.oFCFuncs.UsedToDate.ReadXml(this.ofd1.FileName);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuUpdateForecastDB_Click(object sender, System.EventArgs e)
		{
			// Passes the forecast data to the forecast interface's update without changing the
			// tree.
			this.oFCFuncs.UpdateForecastData();
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnoGetOptResults_Click(object sender, System.EventArgs e)
		{
			// Pulls results from the optimiser into the forecast data, then rebuilds the tree so
			// it shows them.
			oFCFuncs.UpdateFromOptimiser();
			this.InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuSave_Click(object sender, System.EventArgs e)
		{
            try
            {
                // Save is disabled only once the update returns; on ATCMException the flag stays
                // on and the error is shown and logged.
                this.oFCFuncs.UpdateForecastData();
                mnuSave.Enabled = false;
                this.sbStatusBar.Panels[0].Text = "Save completed";
                this.mnuSave.Enabled = false;
            }
            catch (ATCMException ex)
            {
                sbStatusBar.Panels[0].Text = ex.Message;
                WriteToLog(ex.Message, ex.Severity);
            }
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuSaveas_Click(object sender, System.EventArgs e)
		{
			// Like loading, a save to a new file offers to make it the ForecastFile in the
			// registry for the next start.
			this.sfd1.Title = "Save Forecast";
			this.sfd1.Filter = " XML | *.xml";
			if (sfd1.ShowDialog() == DialogResult.OK)
            {
                if (MessageBox.Show("You have chosen to save the Forecast to a different file or location than the one set in Options, would you like to change Options to use this file?\n(Doing so will cause this file to be loaded the next time you start Contract Management.)", "Update Options?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    RegistryKey adkey = Registry.CurrentUser.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY, true);
                    if (adkey == null)
                        adkey = Registry.CurrentUser.CreateSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY);
                    adkey.SetValue("ForecastFile", sfd1.FileName);
                }
                // Writes the file, rebuilds the tree and clears the unsaved-changes flag.
                this.oFCFuncs.SaveFile(this.sfd1.FileName);
                InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
                this.mnuSave.Enabled = false;
            }
		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuClearData_Click(object sender, System.EventArgs e)
		{
			// After confirmation, replaces the forecast interface's data with an empty
			// ForecastData and points fd at the same object, so the tree and views read the empty
			// set.
			string warningMessage = "Are you sure you want to delete all forecasts?";
			DialogResult dr;
			dr = MessageBox.Show(warningMessage, "Confirm Delete",MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if (dr == DialogResult.No)
				return;
			else
			{
				oFCFuncs.Forecast = new ForecastData();
				fd = oFCFuncs.Forecast;
				this.InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
                // The optimiser contracts view is told to redisplay, with true passed through.
                if (this.ucOptimiserContractsView1 != null)
                    ucOptimiserContractsView1.DisplayRecords(true);
                // Clearing counts as an unsaved change, so Save is enabled and closing asks about
                // it.
                this.mnuSave.Enabled = true;
			}

		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void mnuCalcFCFromTariff_Click(object sender, System.EventArgs e)
		{
            // calculate the forecasts from the tariff database
			try 
			{
				// When the calculation returns "OK" and a contract is on show, that contract's
				// UsedToDate and Forecast are copied from the interface's contracts table into the
				// view.
				string sResult = oFCFuncs.CalculateForecasts();
				if (sResult.Equals("OK") && this.ucContractsView1 != null && this.ucContractsView1.ContractID.Length > 0)
				{
					BelneLia.AUCMManager.Regimes.TariffData.tblContractsDataTable oContractsDataTable = this.oFCFuncs.ContractsTable;
                    string s = this.ucContractsView1.ContractID;
                    BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow cf_row = oContractsDataTable.FindByUtilityRef(s);
                    if (!(cf_row == null))
                    {
                        this.ucContractsView1.UsedToDate = cf_row.UsedToDate;
                        this.ucContractsView1.ForecastValue = cf_row.Forecast;
                    }
                }
            }
            catch (ATCMException exc) 
			{
				this.sbStatusBar.Panels[0].Text = exc.Message;
				this.sbStatusBar.Panels[1].Text = exc.Severity.ToString();
			}
		}

        /// <summary>
        /// Initialise the regime items of the middle-tier object with datasets
        /// from the calculate forecasts node of the app.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuCalculateForecasts_Click(object sender, System.EventArgs e)
        {
            // calculate the forecasts from the tariff database
            try
            {
                // Asks for the interface database file, builds a connection string from it, runs
                // the calculation and copies each contract's new Forecast into td where the
                // UtilityRef matches.
                WriteToLog("Calculating Forecast {GUI}", ATCMException.ATEseverity.INFORMATION);

                string sCaption = "Load Interface database for Forecast calculations";
                string dbPath;
                // Cancel in the file dialog ends the handler before anything is calculated.
                DialogResult dr = BrowseToDatabase("Interface.mdb", "Interface", sCaption, out dbPath);
                if (dr == DialogResult.Cancel)
                    return;
                // dbPath is the chosen file; only the provider comes from the InterfaceProvider
                // registry value.
                string sConnStr = ConnectionString(PRODUCTVERSION, dbPath, "InterfaceProvider", "Interface");

                string sResult = oFCFuncs.CalculateForecasts(sConnStr);
                if (sResult.Equals("OK"))
                {
                    BelneLia.AUCMManager.Regimes.TariffData.tblContractsDataTable contractTable = oFCFuncs.ContractsTable;
                    BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow tRow;
                    string utilityRef;
                    // Contracts missing from td are skipped, so only contracts present in both
                    // tables get a new forecast.
                    foreach (BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow contractRow in contractTable.Rows)
                    {
                        utilityRef = contractRow.UtilityRef;
                        tRow = td.tblContracts.FindByUtilityRef(utilityRef);
                        if (!(tRow == null))
                            tRow.Forecast = contractRow.Forecast;
                    }
                }
                // The contract on show gets its refreshed forecast from td, which was updated just
                // above.
                if (sResult.Equals("OK") && this.ucContractsView1 != null && this.ucContractsView1.ContractID.Length > 0)
                {
                    string s = this.ucContractsView1.ContractID;
                    BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow tcf_row = td.tblContracts.FindByUtilityRef(s);
                    if (!(tcf_row == null))
                    {
                        this.ucContractsView1.ForecastValue = tcf_row.Forecast;
                    }
                }
            }
            catch (ATCMException exc)
            {
                // Only ATCMException is caught; other exceptions pass up to the menu click.
                sbStatusBar.Panels[0].Text = exc.Message;
                WriteToLog(exc.Message, exc.Severity);
            }
        }
        
        /// <summary>
		/// handle the popup event
		/// </summary>
        private void rmbMenu_Popup(object sender, System.EventArgs e)
        {
            // The menu's items are rebuilt on each opening from the selected node's kind; any kind
            // other than Regime or Forecast leaves the menu empty.
            bool bAdd = false;
            this.rmbMenu.MenuItems.Clear();
            eNodeTypes eNodeType = GetNodeType(this.treeView1.SelectedNode);
            Console.WriteLine(eNodeType.ToString());
            // Regime nodes always get Save and Create; Delete is added only for a single regime,
            // not for the Regime Pricing or Defined Dates nodes.
            if (eNodeType == eNodeTypes.Regime)
            {
                this.rmbMenu.MenuItems.Add(this.rmbMenuSaveRegimes);
                this.rmbMenu.MenuItems.Add(this.rmbMenuCreateRegime);

                if (treeView1.SelectedNode.Text == C_REGIME_BRANCH)
                    Console.WriteLine("Selected node was not a regime");
                else if (treeView1.SelectedNode.Text == C_REGIMES_NODE)
                    Console.WriteLine("Selected node was not a regime");
                else
                {
                    Console.WriteLine("### Selected node WAS a regime");
                    this.rmbMenu.MenuItems.Add(this.rmbMenuDeleteRegime);
                }

            }
            else if (eNodeType == eNodeTypes.Forecast)
            {
                if (treeView1.SelectedNode.Text == C_FORECASTS_BRANCH)
                    Console.WriteLine("Selected node was not a forecast");
                else if (treeView1.SelectedNode.Text == C_FORECASTING_BRANCH)
                    Console.WriteLine("Selected node was not a forecast");
                else
                {
                    Console.WriteLine("### Selected node WAS a forecast");
                    bAdd = true;
                }
                if (bAdd)
                    this.rmbMenu.MenuItems.Add(this.mnuDelete);
                

            }
        }


        /// <summary>
		/// Same delete forecast item as in the menu!
		/// </summary>
		private void mnuDelete_Click(object sender, System.EventArgs e)
		{

            // Deletes the selected forecast: its contract nodes return to Optimiser Contracts with
            // normal tier icons, then the forecast row and its node are removed.
            string warningMessage = "Are you sure you want to delete this forecast?";
            DialogResult dr;
            dr = MessageBox.Show(warningMessage, "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dr == DialogResult.No)
                return;
            // remove the forecast, then the contracts
            string fcID = this.treeView1.SelectedNode.Tag.ToString();
            // Two lookups reach Contract Forecasting > Optimiser Contracts, where released
            // contracts are put back.
            TreeNode fcNodeParent = GetNode(C_FORECASTING_BRANCH, false);
            //now get the optimiser contracts node
            fcNodeParent = GetNode(C_OPTIMISERCONTRACTS_BRANCH, false, fcNodeParent);
            TreeNode fcRootNode = GetForecastRootNode();
            // Although there is only 1 level to a forecast node they don't always appear together
            // so need to go throw the whole forecast root node to look for a forecast
            string contractID;
            TreeNode forNode;
            TreeNode contrNode;
            // Every contract row with this forecast ID has its node moved; the contract rows
            // themselves are left in fd.Contract.
            foreach (ForecastData.ContractRow fcChildRow in this.fd.Contract.Rows)
            {
                if (fcChildRow.ForecastID.Equals(fcID))
                {
                    contractID = fcChildRow.UtilityRef;
                    //take the contract child node and move it up a level
                    forNode = GetNode(fcID, true, fcRootNode);
                    contrNode = GetNode(contractID, false, forNode);
                    // The node is removed before being added to the other parent, since a TreeNode
                    // can belong to only one collection at a time.
                    forNode.Nodes.Remove(contrNode);
                    fcNodeParent.Nodes.Add(contrNode);
					foreach (TreeNode tierNode in contrNode.Nodes)
					{
						// Tier icons go back to the plain tier image, which shows no limit
						// setting.
						tierNode.ImageIndex = TVIMG_TIER_NRM;
						tierNode.SelectedImageIndex = TVIMG_TIER_SEL;
					} 
                }
            }
            // The forecast row is looked up by its ID and taken out of the Forecast table.
            ForecastData.ForecastRow forecastRow = fd.Forecast.FindByID(fcID);
            fd.Forecast.Rows.Remove(forecastRow);
            this.treeView1.SelectedNode.Remove();
            // Turning on Save also makes closing ask about unsaved changes.
            mnuSave.Enabled = true;

		}

		/// <summary>
		/// handle the click event.
		/// </summary>
		private void menuFormatting_Click(object sender, System.EventArgs e)
		{
			// On OK, non-empty formats from the dialog replace the current ones; empty answers
			// keep the old value.
			FormFormatting formatDialogue = new FormFormatting(PRODUCTVERSION);
			formatDialogue.DateTimeFormat = this.m_DateTimeFormatString;
			formatDialogue.NumberFormat = this.m_NumberFormatString;
			DialogResult dr = formatDialogue.ShowDialog();
			if (dr == DialogResult.OK)
			{
				if (formatDialogue.DateTimeFormat.Length > 0)
					this.m_DateTimeFormatString = formatDialogue.DateTimeFormat;
				if (formatDialogue.NumberFormat.Length > 0)
					this.m_NumberFormatString = formatDialogue.NumberFormat;
                // CreateSubKey opens the key writable, or creates it, so the formats are kept for
                // the next start.
                RegistryKey adkey = Registry.CurrentUser.CreateSubKey(ATUTILTYKEY + PRODUCTVERSION + ATCMANAGERKEY);
				adkey.SetValue(ATCMDATEFORMAT, this.m_DateTimeFormatString);
				adkey.SetValue(ATCMNUMBERFORMAT, this.m_NumberFormatString);
                // tell the gui components to refresh
                this.ucForecastSummary1.ChangeFormat(this.m_NumberFormatString, this.m_DateTimeFormatString);
                this.ucForecastView1.ChangeFormat(this.m_NumberFormatString, this.m_DateTimeFormatString);
                this.ucOptimiserContractsView1.ChangeFormat(this.m_NumberFormatString, this.m_DateTimeFormatString);
                // The contract and tier views are refreshed only when one of them is showing for
                // the current selection, judged by node kind and text.
                if (GetNodeType(this.treeView1.SelectedNode) == eNodeTypes.Contract && this.treeView1.SelectedNode.Text != C_OPTIMISERCONTRACTS_BRANCH)
                {
                    this.ucContractsView1.ChangeFormat(this.m_NumberFormatString);
                }
                if (GetNodeType(this.treeView1.SelectedNode) == eNodeTypes.Tier && this.treeView1.SelectedNode.Text != C_TIERS_NODE)
                {
                    this.ucTierView1.ChangeFormat(this.m_NumberFormatString);
                }
			}
		}

        /* Return a connection string from registry data. Throw an exception if a required registry item is missing. */
        private string ConnectionString(string sProductVersion, string ProviderValue, string DataValue)
        {
            // Reads the provider and data source named by ProviderValue and DataValue from the
            // Databases key of the current user, falling back to the local machine when the user
            // key is missing or either value is empty.
            string ProviderString = "";
            string DataString = "";
            // The key path is built from the PRODUCTVERSION field.
            string keyname = ATUTILTYKEY + PRODUCTVERSION + ATDBKEY;
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname);
            if (rkey == null) // No "Software\\Belnelia\\Aspen Utilities\\version" key in current user registry...
            {
                // With no current-user key, both values come from the local machine key when it
                // exists.
                rkey = Registry.LocalMachine.OpenSubKey(keyname);
                if (rkey != null) // has key in the local machine? We don't need test DataString or ProviderString again since old behaviour was of ignoring HKCU strings if they didn't exist
                {
                    DataString = (string)rkey.GetValue(DataValue);
                    ProviderString = (string)rkey.GetValue(ProviderValue);
                }
            }
            else
            {
                DataString = (string)rkey.GetValue(DataValue);
                ProviderString = (string)rkey.GetValue(ProviderValue);
                // A user key with one value missing is ignored as a whole; both values are read
                // again from the local machine key.
                if (DataString == null || DataString.Length == 0 || ProviderString == null || ProviderString.Length == 0)
                {
                    rkey = Registry.LocalMachine.OpenSubKey(keyname);
                    if (rkey != null)
                    {
                        DataString = (string)rkey.GetValue(DataValue);
                        ProviderString = (string)rkey.GetValue(ProviderValue);
                    }
                }
            }
            // Both values must end up non-empty; otherwise ATCMException with CRITICAL severity
            // names the missing DataValue.
            if (DataString == null || DataString.Length == 0 || ProviderString == null || ProviderString.Length == 0)
            {
                throw new ATCMException("Missing registry key - unable to connect to " + DataValue + ".", ATCMException.ATEseverity.CRITICAL);
            }
            // The result joins "Provider=", the provider value, "Data Source=" and the data value
            // exactly as read.
            return "Provider=" + ProviderString + "Data Source=" + DataString;
        }
        /* Return a connection string from registry data. If sDBPath is given and registry key for data source is missing
         * then return a connection string that uses sDBPath as source. If registry data is missing throw an exception.
         */
        private string ConnectionString(string sProductVersion, string sDBPath, string ProviderValue, string DataValue)
        {
            // The data source is the given path, and only the provider is read from the registry,
            // with the same user-then-machine fallback.
            string DataString = sDBPath;
            string ProviderString = "";
            // If no db path was given, use original ConnectionString(sProductVersion, ProviderValue, DataValue) implementation
            if (sDBPath.Length == 0)
            {
                // An empty path falls back to the registry-only overload above, which also reads
                // the data source.
                return ConnectionString(sProductVersion, ProviderValue, DataValue);
            }
            string keyname = ATUTILTYKEY + PRODUCTVERSION + ATDBKEY;
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(keyname);
            if (rkey == null) // No "Software\\Belnelia\\Aspen Utilities\\version" key in current user registry...
            {
                rkey = Registry.LocalMachine.OpenSubKey(keyname);
                // DataString stays as sDBPath since sDBPath is not tested further
                if (rkey != null) // has key in the local machine? We don't need test DataString or ProviderString again since old behaviour was of ignoring HKCU strings if they didn't exist
                {
                    // With no current-user key, the provider comes from the local machine key when
                    // it exists.
                    ProviderString = (string)rkey.GetValue(ProviderValue);
                }
            }
            else
            {
                // An empty or missing provider under the current user is read again from the local
                // machine key.
                ProviderString = (string)rkey.GetValue(ProviderValue);
                // DataString stays as sDBPath since sDBPath is not tested further
                if (ProviderString == null || ProviderString.Length == 0)
                {
                    rkey = Registry.LocalMachine.OpenSubKey(keyname);
                    if (rkey != null)
                    {
                        ProviderString = (string)rkey.GetValue(ProviderValue);
                    }
                }
            }
            // A missing provider throws the same CRITICAL ATCMException as the other overload.
            if (DataString == null || DataString.Length == 0 || ProviderString == null || ProviderString.Length == 0)
            {
                throw new ATCMException("Missing registry key - unable to connect to " + DataValue + ".", ATCMException.ATEseverity.CRITICAL);
            }
            return "Provider=" + ProviderString + "Data Source=" + DataString;
        }
        /// <summary>
        /// initialiseGUI builds all the tabs and the tree so that
        /// there is a GUI to use
        /// </summary>
        private void InitialiseGUI()
        {
            // Sets up formats, connections, data and tree; it is called from the constructor and
            // again from Options when a location changes.
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            //get the format strings for dates and numbers from the data source
			this.GetFormatStrings();
            // Freshly loaded data has no unsaved changes.
            this.mnuSave.Enabled = false;
			// make the necessary database connections
			try
            {
                // The tariff connection string comes from the TariffProvider and TariffData
                // registry values; a missing value throws ATCMException, caught at the end of this
                // method.
                m_oTariffConnection = new Mono.Data.Sqlite.SqliteConnection(ConnectionString(PRODUCTVERSION, "TariffProvider", "TariffData"));
				// create an instance of the tariff interface
                this.oRGFuncs = new RegimeFunctions(m_oTariffConnection, PRODUCTVERSION);
				// connect to the Tariff interface and populate the data
                this.td = oRGFuncs.Connect();
				// Copy duplicates both schema and rows, so later edits to td do not reach this
				// copy.
				this.oOriginal_Tariff_Data = (TariffData)this.td.Copy();
				// create an istance of the forecast interface
                this.oFCFuncs = new ForecastFunctions();
				// register the interface with it's appropriate event handler
                this.oFCFuncs.Message += new BelneLia.AUCMManager.Forecast.MessageHandler(oFCFuncs_Message);
				// connect to the forecast database
                try
                {
                    // Connect reads the forecast data, and the tree is built straight away.
                    this.fd = this.oFCFuncs.Connect();
                    // this is the call which fills the treeview
                    this.InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
                    this.treeView1.SelectedNode = this.treeView1.TopNode;
                }
				catch (ATCMException e)
				{
					// Forecast load failures are shown and logged, and set-up continues without
					// them.
					this.sbStatusBar.Panels[0].Text = e.Message;
                    WriteToLog(e.Message, e.Severity);
                }
                catch (Exception e)
                {
                    string s = "Error of Type " + e.GetType().Name + " Instantiating ForecastFunctions: " + e.Message;
                    this.sbStatusBar.Panels[0].Text = s;
                    WriteToLog(s, ATCMException.ATEseverity.CRITICAL);
                }
                // When loading failed, fd still takes the forecast object's data (none, or what
                // could be read), so that the tree below has forecasts to walk.
                this.fd = this.oFCFuncs.Forecast;
				// An empty or null forecast file name means no forecast was loaded; the user is
				// told to check settings.
				if (this.oFCFuncs.ForecastFile == "" || this.oFCFuncs.ForecastFile == null)
				{
					this.sbStatusBar.Panels[0].Text = "Unable to load forecast, please check settings or create a new forecast.";
                    WriteToLog("Unable to load forecast, please check settings or create a new forecast", ATCMException.ATEseverity.WARNING);
				}
                // fill the optimiser contracts control and populate the tree
                this.ucOptimiserContractsView1.DateTimeFormat = this.m_DateTimeFormatString;
                this.ucOptimiserContractsView1.NumberFormat = this.m_NumberFormatString;
                // this is a second call to load the optimiser contracts alas
                this.InitialiseForecastTree(this.oRGFuncs, this.oFCFuncs);
                this.treeView1.SelectedNode = this.treeView1.TopNode;
            }
            catch (ATCMException e)
            {
                // Only ATCMException is caught here; other exceptions go to the constructor's
                // general catch.
                sbStatusBar.Panels[0].Text = e.Message;
                WriteToLog(e.Message, e.Severity);
            }
            // Not reached when an exception other than ATCMException leaves this method.
            Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

		/// <summary>
		/// Function to write the supplied string to the log file.
		/// </summary>
		/// <param name="msg"></param>
        private void WriteToLog(string msg, ATCMException.ATEseverity eSeverity)
        {
            // Opens the file in append mode for each message, so every line is on disk before the
            // call returns; a line reads e.g. "WARNING : Unable to load forecast".
            System.IO.StreamWriter sw = new System.IO.StreamWriter(m_sLogFileLocation, true);
            sw.WriteLine("{0} : {1} ", eSeverity.ToString(), msg);
            sw.Close();
        }

        /// <summary>
        ///register events with their appropriate handlers
        /// </summary>
        private void Register()
        {
            // Links the forecast and optimiser views' events to the handlers below, which keep the
            // tree, the log and the Save flag in step with the views.
            this.ucForecastView1.ForecastSelected += new BelneLia.ucForecastView.ForecastSelectedForUpdateHandler(ucForecastView1_ForecastSelected);
            this.ucForecastView1.ContractAssociated += new BelneLia.ucForecastView.ForecastAssociatedWithContractEventHandler(ucForecastView1_ContractAssociated);
            this.ucOptimiserContractsView1.ContractSelected += new BelneLia.ucOptimiserContractsView.ContractSelectedEventHandler(ucOptimiserContractsView1_ContractSelected);
            this.ucOptimiserContractsView1.ForecastSelected += new BelneLia.ucOptimiserContractsView.ForecastSelectedEventHandler(ucOptimiserContractsView1_ForecastSelected);
            this.ucOptimiserContractsView1.UpdateFromOptimiser += new BelneLia.ucOptimiserContractsView.UpdateFromOptimiserEventHandler(ucOptimiserContractsView1_UpdateFromOptimiser);
            this.ucForecastView1.Message += new BelneLia.ucForecastView.MessageHandler(ucForecastView1_Message);
            this.ucForecastView1.TierSelected += new BelneLia.ucForecastView.TierSelectedForLimitEventHandler(ucForecastView1_TierSelected);
            this.ucForecastView1.ForecastValidate += new BelneLia.ucForecastView.ForecastValidateEventhandler(ucForecastView1_ForecastValidate);
            this.ucForecastView1.SaveRequired += new BelneLia.ucForecastView.SaveRequiredEventHandler(ucForecastView1_SaveRequired);
            this.ucForecastView1.UnitChanged += new BelneLia.ucForecastView.UnitChangedEventHandler(ucForecastView1_UnitChanged);
        }


        /// <summary>
        /// Returns the named value from the Databases key of the current user, or of the local
        /// machine when the user key is missing; a missing value gives null.
        /// </summary>
        private string GetDBPath(string dbRegName)
        {
            string dbPath = "";
            // see if we have a registry entry
            RegistryKey adkey = Registry.CurrentUser.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY, false);
            if (adkey == null)
                adkey = Registry.LocalMachine.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATDBKEY, false);
            if (adkey != null)
                dbPath = (string)adkey.GetValue(dbRegName);
            return dbPath;
        }

        /// <summary>
        /// Browse to the specified database using a prefered directory obtained from
        /// a registry key.
        /// </summary>
        /// <param name="dbName">Name of the database to open</param>
        /// <param name="dbRegName">Name of the registry key containing the directory</param>
        /// <param name="dlgTitle">Title of the dialog</param>
        /// <param name="dbPath">Returns the filename and path selected</param>
        /// <returns></returns>
        private DialogResult BrowseToDatabase(string dbName, string dbRegName, string dlgTitle, out string dbPath)
        {
            // dbPath is set before anything else because out parameters must be assigned on every
            // path.
            dbPath = "";
            string dbDir = GetDBPath(dbRegName);
            string sInitialDir = "";
            // The stored value is a file path, so the dialog starts in its folder; e.g.
            // dir\\Interface.mdb gives dir. A value with no backslash, or one only at the start,
            // leaves the start folder empty.
            if (dbDir != null && dbDir.Length > 0)
            {
                // have to get the directory path separately
                int slashIndex = dbDir.LastIndexOf('\\');
                if (slashIndex > 0)
                    sInitialDir = dbDir.Substring(0, slashIndex);
            }
           
            // An empty title falls back to "Open database".
            if (dlgTitle.Length > 0)
                ofd1.Title = dlgTitle;
            else
                ofd1.Title = "Open database";
            // The dialog accepts only existing files and suggests dbName as the file name.
            ofd1.CheckFileExists = true;
            ofd1.InitialDirectory = sInitialDir;
            ofd1.FileName = dbName;
            ofd1.Filter = "Database files (*.mdb) | *.mdb";
            DialogResult dr = ofd1.ShowDialog();
            // dbPath is filled only on OK; the caller checks the result for Cancel.
            if (dr == DialogResult.OK)
                dbPath = ofd1.FileName;
            return dr;            
        }

        private void InitialiseLogFile()
        {
            // try common first
            System.IO.StreamWriter sw;
            // The LogFile value is read from the ContractManager key of the current user, else the
            // local machine, using the machine key when the user value is empty.
            RegistryKey adkey = Registry.CurrentUser.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATCMANAGERKEY);
            if (adkey == null)
            {
                adkey = Registry.LocalMachine.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATCMANAGERKEY);
                if (adkey != null)
                    this.m_sLogFileLocation = (string)adkey.GetValue("LogFile");
            }
            else
            {
                this.m_sLogFileLocation = (string)adkey.GetValue("LogFile");
                if (m_sLogFileLocation == null || m_sLogFileLocation.Length == 0)
                {
                    adkey = Registry.LocalMachine.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATCMANAGERKEY);
                    if (adkey != null)
                        this.m_sLogFileLocation = (string)adkey.GetValue("LogFile");
                }
            }
            // No folder found means the log goes in the TMP folder as "Contract Management.log".
            if (m_sLogFileLocation == null || m_sLogFileLocation.Length == 0)
            {
                m_sLogFileLocation = Environment.GetEnvironmentVariable("TMP") + "\\Contract Management.log";
            }
            else
            {
                // The registry value is a folder, so the file name is appended to it.
                m_sLogFileLocation = m_sLogFileLocation + "\\Contract Management.log";
                try
                {
                    // Opening the file once in append mode tests that it can be written; any
                    // exception switches the log to the TMP folder.
                    sw = new System.IO.StreamWriter(m_sLogFileLocation, true);
                    sw.Close();
                }
                catch (Exception e)
                {
                    Console.Write("Exception of Type {0} caught:", e.GetType().Name);
                    Console.WriteLine(e.Message);
                    m_sLogFileLocation = Environment.GetEnvironmentVariable("TMP") + "\\Contract Management.log";
                }
            }
            // append is false, so the log is started afresh on each start, with a header naming
            // the version, the time and the log's path.
            sw = new System.IO.StreamWriter(m_sLogFileLocation, false);
            sw.WriteLine(" Aspen Utilities {1} Contract Management Initialised : {0} ", System.DateTime.Now, PRODUCTVERSION);
            sw.WriteLine("The location of this logfile is {0} ", m_sLogFileLocation);
            sw.WriteLine("");
            sw.Close();
        }

		


		/// <summary>
		/// Load the register entries for number and date formatting
		/// </summary>
		private void GetFormatStrings()
		{
			// Defaults are set first so they stay when a value is missing: "g" is the general date
			// with short time, "n4" a number with group separators and four decimals.
			this.m_DateTimeFormatString = "g";
			this.m_NumberFormatString = "n4";
            RegistryKey adkey = Registry.CurrentUser.OpenSubKey(ATUTILTYKEY + PRODUCTVERSION + ATCMANAGERKEY);
			if (adkey != null)
			{
                try
                {
                    // A missing value makes GetValue return null, and ToString on it throws; the
                    // catch keeps the default and logs it.
                    this.m_DateTimeFormatString = adkey.GetValue(ATCMDATEFORMAT).ToString();
                }
                catch
                {
                    WriteToLog("No entry found in registry for DateFormat, using default g", ATCMException.ATEseverity.INFORMATION);
                }
				try
				{
					this.m_NumberFormatString = adkey.GetValue(ATCMNUMBERFORMAT).ToString();
				}
				catch
				{
                    WriteToLog("No entry found in registry for NumberFormat, using the default n4", ATCMException.ATEseverity.INFORMATION);
                }
			}
		}

#region "event handlers"
        /// <summary>
        /// Finds the forecast node whose tag is the event's forecast ID and switches between the
        /// update icons and the normal forecast icons, logging the forecast's legend.
        /// </summary>
        private void ucForecastView1_ForecastSelected(object sender, BelneLia.ucForecastView.ForecastSelectedForUpdateEventArgs e)
        {
            this.treeView1.BeginUpdate();
            string msg = "";
            string sFCName = "";
            TreeNode forecastBranch = GetForecastRootNode();
            foreach(TreeNode forecastNode in forecastBranch.Nodes)
            {
                if ((string)forecastNode.Tag == e.ForecastID)
                {
                    sFCName = oFCFuncs.Forecast.Forecast.FindByID(e.ForecastID).Legend;
                    if (e.Selected)
					{
						// Both update icons are listed under Forecast in GetNodeType, so the node
						// stays a Forecast node.
						forecastNode.ImageIndex = TVIMG_FORECAST_UPDATE_SEL;
						forecastNode.SelectedImageIndex = TVIMG_FORECAST_UPDATE_NRM;
                        msg = sFCName + " selected for update from optimiser";
					}
                    else
					{
						forecastNode.ImageIndex = TVIMG_FORECAST_NRM;
						forecastNode.SelectedImageIndex = TVIMG_FORECAST_SEL;
                        msg = sFCName + " deselected from update";
					}
                    WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
                }
            }
            this.treeView1.EndUpdate();
        }

        private void ucForecastView1_ContractAssociated(object sender, BelneLia.ucForecastView.ForecastAssociatedWithContractEventArgs e)
        {
            // Moves a contract node between Optimiser Contracts and the forecast node when it is
            // associated with or released from a forecast.
            string msg = null;
            TreeNode forecastBranch = GetForecastRootNode();
            TreeNode fcNode = GetNode(e.ForecastID,true, forecastBranch);
            TreeNode contrNode;
            //get the optimiser contracts
            TreeNode parentNode = GetNode(C_FORECASTING_BRANCH, false);
            parentNode = GetNode(C_OPTIMISERCONTRACTS_BRANCH, false, parentNode);

            if (e.Selected)
            {
                msg = "Contract " + e.ContractID + " associated with Forecast " + e.ForecastID;
                contrNode = GetNode(e.ContractID, false, parentNode);
                parentNode.Nodes.Remove(contrNode);
                fcNode.Nodes.Add(contrNode);
                foreach (TreeNode tierNode in contrNode.Nodes)
                {
					// A newly associated contract's tiers are grey until a limit is chosen in
					// ucForecastView1_TierSelected.
					tierNode.ImageIndex = TVIMG_TIER_GREY_NRM;
					tierNode.SelectedImageIndex = TVIMG_TIER_GREY_SEL;
                }
            }
            else
            {
                msg = "Contract " + e.ContractID + " disassociated from Forecast " + e.ForecastID;
                contrNode = GetNode(e.ContractID, false, fcNode);
                fcNode.Nodes.Remove(contrNode);
                parentNode.Nodes.Add(contrNode);
                foreach (TreeNode tierNode in contrNode.Nodes)
                {
                    // A released contract's tiers get the plain tier icon again.
                    tierNode.ImageIndex = TVIMG_TIER_NRM;
                    tierNode.SelectedImageIndex = TVIMG_TIER_SEL;
                }
            }
            WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
        }

        private void ucOptimiserContractsView1_ContractSelected(object sender, BelneLia.ucOptimiserContractsView.ContractSelectedEventArgs e)
        {
            // Marks the optimiser contract node whose text matches the event's ID with the update
            // icons, and adds its ID to or removes it from the list returned by
            // InterfaceDB.ContractIDs.
            string msg = null;
            this.treeView1.BeginUpdate();

            TreeNode parentNode = GetNode(C_FORECASTING_BRANCH, false);
            parentNode = GetNode(C_OPTIMISERCONTRACTS_BRANCH, false, parentNode);

            //Get a current list of the contracts being optimised
            ArrayList contractIDs = oFCFuncs.InterfaceDB.ContractIDs;
            foreach (TreeNode contractNode in parentNode.Nodes)
            {
                //for each node see if it's tag is the id of the node passed from the control
                if (contractNode.Text == e.ID)
                {
                    //if it is select or unselect it based on the selected property of the
                    //event passed.
				    if (e.Selected)
					{
						contractNode.ImageIndex = TVIMG_CONTRACT_UPDATE_SEL;
						contractNode.SelectedImageIndex = TVIMG_CONTRACT_UPDATE_NRM;
                        contractIDs.Add(contractNode.Text);
                        msg = "Contract " + e.ID + " selected for update from optmiser";
                    }
                    else
                    {
                        contractNode.ImageIndex = TVIMG_CONTRACT_NRM;
                        contractNode.SelectedImageIndex = TVIMG_CONTRACT_SEL;
                        contractIDs.Remove(contractNode.Text);
                        msg = "Contract " + e.ID + " deselected for update from optmiser";
                    }
                    WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
                }
            }

            this.treeView1.EndUpdate();
        }

        /// <summary>
        /// Forecast nodes are matched by their text but the tag, the forecast ID, is what goes into
        /// the ForecastIDs list; these differ when a forecast has a legend.
        /// </summary>
        private void ucOptimiserContractsView1_ForecastSelected(object sender, BelneLia.ucOptimiserContractsView.ForecastSelectedEventArgs e)
        {
            string msg = null;
            this.treeView1.BeginUpdate();
            //Get a current list of the forecasts being applied on update
            ArrayList forecastIDs = oFCFuncs.InterfaceDB.ForecastIDs;
            TreeNode forecastBranch = GetForecastRootNode();
            foreach (TreeNode forecastNode in forecastBranch.Nodes)
            {
                //for each node see if it's tag is the id of the node passed from the control
                if (forecastNode.Text == e.ID)
                {
                    //if it is select or unselect it based on the selected property of the
                    //event passed.
				    if (e.Selected)
					{
						forecastNode.ImageIndex = TVIMG_FORECAST_UPDATE_SEL;
						forecastNode.SelectedImageIndex = TVIMG_FORECAST_UPDATE_NRM;
						forecastIDs.Add(forecastNode.Tag);
                        msg = "Forecast " + e.ID + " selected for update from optmiser";
                    }
                    else
                    {
                        forecastNode.ImageIndex = TVIMG_FORECAST_NRM;
                        forecastNode.SelectedImageIndex = TVIMG_FORECAST_SEL;
                        forecastIDs.Remove(forecastNode.Tag);
                        msg = "Forecast " + e.ID + " deselected for update from optmiser";
                    }
                    WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
                }
            }
            this.treeView1.EndUpdate();
        }

        /// <summary>
        /// The chosen period is set on the interface database before the update, then the tree is
        /// rebuilt and the change is marked unsaved.
        /// </summary>
        private void ucOptimiserContractsView1_UpdateFromOptimiser(object sender, BelneLia.ucOptimiserContractsView.UpdateFromAUEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            oFCFuncs.InterfaceDB.StartPeriod = e.StartPeriod;
            oFCFuncs.InterfaceDB.EndPeriod = e.EndPeriod;
            oFCFuncs.UpdateFromOptimiser();
            InitialiseForecastTree(oRGFuncs, oFCFuncs);
            this.mnuSave.Enabled = true;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// The status bar shows every message, even an empty one, which clears it; only non-empty
        /// messages are logged.
        /// </summary>
        private void ucForecastView1_Message(object Sender, MessageEventArgs e)
        {
            this.sbStatusBar.Panels[0].Text = e.Message;
            if(e.Message.Length > 0)
                WriteToLog(e.Message, e.Severity);

        }

        /// <summary>
        /// Logs the limit choice, then walks by tag from Contract Forecasting to Forecasts and the
        /// forecast ID, and by text to the contract and tier nodes.
        /// </summary>
        private void ucForecastView1_TierSelected(object sender, BelneLia.ucForecastView.TierSelectedForLimitEventArgs e)
        {
            string msg = null;
            string sFCName = oFCFuncs.Forecast.Forecast.FindByID(e.ForecastID).Legend;
            msg = "Tier " + e.TierID + " selected as a limit Tier for Forecast " + sFCName;
            WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
            msg = "\t\tTakeOrPay Limit : " + e.TakePay.ToString();
            WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
            msg = "\t\tMasUsage  Limit : " + e.Sum.ToString();
            WriteToLog(msg, ATCMException.ATEseverity.INFORMATION);
            TreeNode tierNode;
            TreeNode parentNode = GetNode(TVTAG_FORECASTING_BRANCH, true);
            parentNode = GetNode(TVTAG_FORECASTS, true, parentNode);
            parentNode = GetNode(e.ForecastID, true, parentNode);
            parentNode = GetNode(e.ContractID, false, parentNode);
            tierNode = GetNode(e.TierID, false, parentNode);
            // Same icon rules as AddForecasts: both flags give the combined icon, one flag its own
            // icon, neither the grey icon and text.
            if (e.Sum && e.TakePay)
            {
                tierNode.ImageIndex = TVIMG_TIER_TKPSUM_NRM;
                tierNode.SelectedImageIndex = TVIMG_TIER_TKPSUM_SEL;
                tierNode.ForeColor = Color.Black;
            }
            else if (e.Sum && e.TakePay == false)
            {
                tierNode.ImageIndex = TVIMG_TIER_SUM_NRM;
                tierNode.SelectedImageIndex = TVIMG_TIER_SUM_SEL;
                tierNode.ForeColor = Color.Black;
            }
            else if (e.Sum == false && e.TakePay)
            {
                tierNode.ImageIndex = TVIMG_TIER_TAKEPAY_NRM;
                tierNode.SelectedImageIndex = TVIMG_TIER_TAKEPAY_SEL;
                
                tierNode.ForeColor = Color.Black;
            }
            else
            {
                tierNode.ImageIndex = TVIMG_TIER_GREY_NRM;
                tierNode.SelectedImageIndex = TVIMG_TIER_GREY_SEL;
                tierNode.ForeColor = Color.Gray;
            }
        }

        /// <summary>
        /// A valid forecast gets the update icons or the normal ones depending on UpdateFromAU; an
        /// invalid one gets the exclamation icons, still a Forecast in GetNodeType.
        /// </summary>
        private void ucForecastView1_ForecastValidate(object sender, BelneLia.ucForecastView.ForecastValidateEventArgs e)
        {
            TreeNode forecastBranch = GetForecastRootNode();
            TreeNode node = GetNode(e.ForecastID, true, forecastBranch);
            // A forecast cleared or replaced since it was shown has no node to mark.
            if (node == null)
                return;
            if (e.Valid)
            {
                if (e.UpdateFromAU)
                {
                    node.ImageIndex = TVIMG_FORECAST_UPDATE_SEL;
                    node.SelectedImageIndex = TVIMG_FORECAST_UPDATE_NRM;
                }
                else
                {
                    node.ImageIndex = TVIMG_FORECAST_NRM;
                    node.SelectedImageIndex = TVIMG_FORECAST_SEL;
                }
            }
            else
            {
                node.ImageIndex = TVIMG_FORECAST_EXC_NRM;
                node.SelectedImageIndex = TVIMG_FORECAST_EXC_SEL;
            }
        }

        // saveRequired event handler 
        private void ucForecastView1_SaveRequired(object sender, bool bSaveRequired)
        {
            // turn on the Save menu
            if (bSaveRequired)
                this.mnuSave.Enabled = true;
            else
                this.mnuSave.Enabled = false;

        }
        // unitChanged event handler
        private void ucForecastView1_UnitChanged(object sender, BelneLia.ucForecastView.UnitChangedEventArgs e)
        {
            // The display unit is changed between the two conversions, so the tariff values are
            // converted from the old unit and back out in the new one.
            this.oRGFuncs.ConvertToBaseUnits();
            BelneLia.AUCMManager.Regimes.TariffData.tblContractsRow tRow = this.oRGFuncs.Regimes.tblContracts.FindByUtilityRef(e.ContractID);
            tRow.DisplayUnit = e.newUnit;
            this.oRGFuncs.ConvertToDisplayUnits();
        }
#endregion
 
        /// <summary>
        /// mnuOptions_Click - main menu option to show dialog to enter new options:
        /// Database locations
        /// Log file location
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuOptions_Click(object sender, System.EventArgs e)
        {
            // The dialog starts with the current log location; a changed location is used from the
            // next WriteToLog, with a first line marking when it began.
            Options options = new Options();
            options.LogFileLocation = this.m_sLogFileLocation;
            options.InitialiseDisplay();
            options.ShowDialog();
            if (m_sLogFileLocation != options.LogFileLocation)
            {
                m_sLogFileLocation = options.LogFileLocation;
                WriteToLog("Log file began at " + System.DateTime.Now, ATCMException.ATEseverity.DEBUGGING);
            }
            // restart of the interface to load the correct databases
            if (options.RefreshNeeded)
            {
                // A changed database location reloads the connections, data and tree.
                this.InitialiseGUI();
                Console.WriteLine("Need to refresh gui as critical location has been changed");
            }
        }

        /// <summary>
        /// Attached to the forecast view's Load event; it does nothing.
        /// </summary>
        private void ucForecastView1_Load(object sender, EventArgs e)
        {

        }

        private void sbStatusBar_PanelClick(object sender, StatusBarPanelClickEventArgs e)
        {
            // Clicking the second status bar panel opens the log file in Notepad.
            if (e.StatusBarPanel == sbStatusBar.Panels[1])
            {
                Process p = new Process();
                p.StartInfo.FileName = "notepad.exe";
                // Quoted, so that the backslash before the file name stays when Mono splits the
                // arguments.
                p.StartInfo.Arguments = "\"" + m_sLogFileLocation + "\"";
                p.Start();
            }
        }
        // handle the message event from the forecast interface 
        // show status in the message bar
        // log messages
        private void oFCFuncs_Message(object sender, MessageEventArgs e)
        {
            // LogOnly messages skip the status bar; every message is written to the log.
            if (!e.LogOnly)
                sbStatusBar.Panels[0].Text = e.Severity.ToString() + " : " + e.Message;
            WriteToLog(e.Message, e.Severity);

        }

        
        /// <summary>
        /// handle menu item exit
        /// the check for unsaved items is done in the OnClosing method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            // Close runs OnClosing, which offers to save unsaved changes.
            Close();
        }

        /// <summary>
        /// Handle the button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuCreateRegime_Click(object sender, EventArgs e)
        {
            // Adds a regime named New Regime, or New Regime (n) with the lowest free n from 2;
            // e.g. with New Regime and New Regime (2) taken, n rises to 3 and gives New Regime
            // (3).
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // add the new regime to the data
                string sRegime = "New Regime";
                // to give the new regime a unique id
                int indexInt = 2;
                if (this.td.tblRegimes.FindByRegimeID(sRegime) != null)
                {
                    while (this.td.tblRegimes.FindByRegimeID(sRegime + " (" + indexInt.ToString() + ")") != null)
                        indexInt++;

                    sRegime = sRegime + " (" + indexInt.ToString() + ")";
                }

                // show the new regime as a tree selection
                TreeNode regimeNode = this.treeView1.Nodes[1].Nodes[1].Nodes.Add(sRegime);
                regimeNode.ImageIndex = TVIMG_REGIME_NRM;
                regimeNode.SelectedImageIndex = TVIMG_REGIME_SEL;
                // Selecting the node fires AfterSelect, which may show a view; the definition view
                // is filled and brought to front below.
                this.treeView1.SelectedNode = regimeNode;

                // The new row gets "(any)" texts, zero seasons and hours, and an empty
                // description; it exists only in td until Save Regimes writes it.
                BelneLia.AUCMManager.Regimes.TariffData.tblRegimesRow regRow = this.td.tblRegimes.AddtblRegimesRow(
                    sRegime, // RegimeID 
                    // almost all the default values here are completely arbitrary, seem to be required for
                    // data integrity reasons, but there may be better default values
                    "(any)", // WorkingDaysText
                    0, // FromSeason
                    0, // ToSeason
                    "(any)", // FromNatHols
                    "(any)", // ToNatHols
                    "(any)", // TimePeriodOfDay
                    0, // FromHourOfDay
                    0, //ToHourOfDay
                    "(any)", // DayType 
                    "(any)", // DayOfWeek
                    ""); // Description
                // The definition view gets the node, the data and the new row, so edits made there
                // reach this regime.
                this.ucRegimeDefinition1.MyNode = regimeNode;
                this.ucRegimeDefinition1.TariffData = this.td;
                this.ucRegimeDefinition1.DisplayRegime = regRow;
                this.ucRegimeDefinition1.InitialiseDisplay();
                this.ucRegimeDefinition1.BringToFront();
                sbStatusBar.Panels[0].Text = "Regime '" + sRegime + "' - has been created";
                WriteToLog("Regime '" + sRegime + "' - has been created", ATCMException.ATEseverity.DEBUGGING);
            }
            catch (Exception err)
            {
                // Any exception is shown briefly and logged in full.
                sbStatusBar.Panels[0].Text = "An error occurred creating the new regime, see log";
                WriteToLog("Error occurred creating new regime in menuCreateRegime_click - " + err.ToString(), ATCMException.ATEseverity.ERROR);
            }
            finally
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Handle the delete regime command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuDeleteRegime_Click(object sender, EventArgs e)
        {
            // Deletes only a single regime node; the Regime Pricing and Defined Dates nodes share
            // the regime icon and are excluded by text.
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                if (GetNodeType(this.treeView1.SelectedNode) == eNodeTypes.Regime && this.treeView1.SelectedNode.Text != C_REGIMES_NODE && this.treeView1.SelectedNode.Text != C_REGIME_BRANCH)
                {
                    string sRegimeName = this.treeView1.SelectedNode.Text;
                    // The RegimeID filter doubles quotes, e.g. Peak's gives RegimeID='Peak''s';
                    // every matching row is deleted in td and the change stays unsaved until Save
                    // Regimes.
                    DataRow[] drFound = this.td.tblRegimes.Select("RegimeID='" + sRegimeName.Replace("'", "''") + "'");
                    foreach (DataRow invalidRow in drFound)
                    {
                        invalidRow.Delete();
                    }
                    // TreeNodeCollection.Remove on the root collection does nothing for a nested
                    // node, so the node takes itself out of its parent's collection.
                    this.treeView1.SelectedNode.Remove();
                    sbStatusBar.Panels[0].Text = "The regime '" + sRegimeName + "' was deleted succesfully";
                    WriteToLog("The regime '" + sRegimeName + "' was deleted succesfully", ATCMException.ATEseverity.DEBUGGING);
                }
                else
                {
                    // Any other selection changes nothing and only reports and logs a warning.
                    sbStatusBar.Panels[0].Text = "No regime was selected so could not be deleted";
                    WriteToLog("No regime was selected so could not be deleted", ATCMException.ATEseverity.WARNING);
                }
            }
            catch (Exception err)
            {
                sbStatusBar.Panels[0].Text = "An error occurred deleting the selected regime, see log";
                WriteToLog("Error occurred deleting the selected regime in menuDeleteRegime_click - " + err.ToString(), ATCMException.ATEseverity.ERROR);
            }
            finally
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Handle the option to save changes to regime in the tariff database
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuSaveRegime_Click(object sender, EventArgs e)
        {
            Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The edited td is handed back to the regime interface before its values are
                // written to the tariff database.
                this.oRGFuncs.Regimes = this.td;
                this.oRGFuncs.UpdateRegimeValues();
                sbStatusBar.Panels[0].Text = "Regimes saved successfully";
                WriteToLog("Regimes saved successfully", ATCMException.ATEseverity.DEBUGGING);
            }
            catch (Exception err)
            {
                // A failed save is shown briefly and logged with the whole exception text.
                sbStatusBar.Panels[0].Text = "An error occurred saving regime data, see log";
                WriteToLog("Error occurred saving regime data in menuSaveRegime_click - " + err.ToString(), ATCMException.ATEseverity.ERROR);
            }
            finally
            {
                Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

    }
}
