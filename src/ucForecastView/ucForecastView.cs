/*
 * Shows one forecast's values in an editable grid and lets the user link the forecast to
 * contracts, tick tiers for limit warnings, pick one take-or-pay tier, change units and mark it
 * for update from optimisation. The host sets ForeCasts, ForecastFunctionObject,
 * RegimeFunctionObject, ForecastID and MyNode, then calls DisplayRecord, which fills the controls,
 * binds the grid and only then wires the change handlers. Grid edits stay in a private DataTable
 * until Apply writes a new period set and value rows into the forecast dataset; Cancel reloads
 * from it. The m_bReadingData and m_bRepopulatingLB flags keep handlers from reacting to the
 * control's own refills.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using BelneLia.AUCMManager;
using BelneLia.AUCMManager.Forecast;
using BelneLia.AUCMManager.Regimes;
using BelneLia.ATULogger;


using BelneLia.AUContractManagement;

namespace BelneLia.ucForecastView
{
	/// <summary>
	/// The ucForecastView provides a display of a single Forecast.
	/// It allows the user to inspect the forecast values, and add 
	/// forecasts to or remove forecasts from the optimiser.
	/// It also allows the user to indicate which contracts should 
	/// be penalised to limit specified tiers when done (ie at the 
	/// period ending at the forecast horizon) or to meet usage 
	/// limits imposed by contract terms or operational requirements.
	/// </summary>
	public class ucForecastView:UserControl
	{
		/// <summary>
		/// Grid column positions follow the order of the column styles added in CreateGridStyles: 0
		/// PeriodNumber and 1 PeriodID (both zero width), 2 start, 3 end, 4 forecast value.
		/// ProcessCopy, GetDataGridRowFromPeriodNo and GetDatasetRowFromGridRowIndex also index
		/// columns 0 and 1 directly, so reordering the styles moves all of these.
		/// </summary>
		private const int START_COLUMN = 2;
		private const int END_COLUMN = 3;
		private const int VALUE_COLUMN = 4;
		
		#region Events

		/// <summary>
		/// Raised when the user changes the state of the checkbox that selects 
		/// the forecast for update from the optimiser
		/// </summary>
		public event ForecastSelectedForUpdateHandler ForecastSelected;

		/// <summary>
		/// Raised when the user changes the state of the checkbox associated with 
		/// the contract Checked Listbox control
		/// </summary>
		public event ForecastAssociatedWithContractEventHandler ContractAssociated;

		/// <summary>
		/// Raised to communicate any message. 
		/// </summary>
		public event MessageHandler Message;

		/// <summary>
		/// Raised to indicate that a tier has been selected or deselected to limit.
		/// </summary>
		public event TierSelectedForLimitEventHandler TierSelected;

		/// <summary>
		/// Raised to indicate the result of validating the forecast's time buckets.
		/// </summary>
		public event ForecastValidateEventhandler ForecastValidate;

		/// <summary>
		/// Raised to indicate that data has changed. Sets/unsets indicator for save
		/// in parent window.
		/// </summary>
		public event SaveRequiredEventHandler SaveRequired;

		/// <summary>
		/// Raised to indicate that the units choice for the forecast has changed.
		/// </summary>
		public event UnitChangedEventHandler UnitChanged;
		#endregion

		#region Event Handlers

		/// <summary>
		/// Raises <code>ForecastSelected</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>ForecastSelectedForUpdateHandler</code> that
		/// contains event data.</param>
		protected virtual void OnForecastSelected(ForecastSelectedForUpdateEventArgs e) {
			// With no subscriber the delegate is null and raising is skipped; every On... method
			// below follows the same pattern.
			if (ForecastSelected != null) {
				ForecastSelected(this, e);
			}
		}

		/// <summary>
		/// Raises <code>ContractAssociated</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>ForecastAssociatedWithContractHandler</code> 
		/// that contains event data.</param>
		protected virtual void OnContractAssociated(ForecastAssociatedWithContractEventArgs e) {
			if (ContractAssociated != null) {
				ContractAssociated(this, e);
			}
		}


		/// <summary>
		/// Raises <code>Message</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>MessageHandler</code> that
		/// contains event data.</param>
		protected virtual void OnMessage(MessageEventArgs e) {
			if (Message != null) {
				Message(this, e);
			}
		}

		/// <summary>
		/// Raises <code>TierSelected</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>TierSelectedForLimitHandler</code> 
		/// that contains event data.</param>
		protected virtual void OnTierSelected(TierSelectedForLimitEventArgs e) {
			if (TierSelected != null) {
				TierSelected(this, e);
			}
		}

		/// <summary>
		/// Raises <code>ForecastValidate</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>ForecastValidateEventHandler</code> 
		/// that contains event data.</param>
		protected virtual void OnForecastValidate(ForecastValidateEventArgs e) {
			if (ForecastValidate != null) {
				ForecastValidate(this, e);
			}
		}

		/// <summary>
		/// Raises <code>SaveRequired</code> event.
		/// </summary>
		/// 
		/// <param name="bSaveRequired">True or False</param>
		protected virtual void OnSaveRequired(bool bSaveRequired) {
			if (SaveRequired != null) {
				SaveRequired(this, bSaveRequired);
			}
		}

		/// <summary>
		/// Raises <code>UnitChanged</code> event.
		/// </summary>
		/// 
		/// <param name="e">The <code>UnitChangedEventArgs</code> that contains event data.</param>
		protected virtual void OnUnitChanged(UnitChangedEventArgs e) {
			if (UnitChanged != null) {
				UnitChanged(this, e);
			}
		}

		#endregion

		#region Private Data


		/// <summary>
		/// The menu items are kept as fields because dgPeriodValues_MouseDown clears the context
		/// menu and re-adds these same items on each right click.
		/// </summary>
		internal System.Windows.Forms.ContextMenu mnuContext;
		internal System.Windows.Forms.MenuItem mnuCopy;
		internal System.Windows.Forms.MenuItem mnuPaste;
		internal System.Windows.Forms.MenuItem mnuSeparator;
		internal System.Windows.Forms.MenuItem mnuDelete;
		/// <summary>
		/// The table style maps to "ForecastValues", the name CreateForecastTable gives its table;
		/// SetGridColumnWidths and SetFormatting change this style's columns in place.
		/// </summary>
		private System.Windows.Forms.DataGridTableStyle m_dgts;
		/// <summary>
		/// Default view of m_ForecastTable bound to the grid. DisplayRecord sorts it by StartTime
		/// and ProcessPaste by PeriodNumber, and every grid row index used by the selection, copy
		/// and delete code counts rows in this view's order, not the table's.
		/// </summary>
		private System.Data.DataView m_dv;
        private ForecastData m_ForecastData;
        private ForecastFunctions m_ForecastFunctions;
        private RegimeFunctions m_RegimeFuncs;

		/// <summary>
		/// Working copy of one forecast's periods and values. Edits here leave m_ForecastData
		/// untouched until Apply; DisplayRecord replaces this table with a fresh one on each call.
		/// </summary>
		private System.Data.DataTable m_ForecastTable;
		private System.Data.DataSet m_GridDataSet;

		private string m_ForecastID;
        /// <summary>
        /// Forecast row looked up from m_ForecastID in DisplayRecord; the text, contract and tier
        /// handlers write through it, so they need DisplayRecord to have run first.
        /// </summary>
        private ForecastData.ForecastRow m_oForecast;

		private System.ComponentModel.IContainer components = null;
		private string m_PeriodSetID;
		private string m_SelectedContractID;
		private bool bSharedPeriodSet;
		/// <summary>
		/// True while DisplayRecord fills the controls and while a contract check is processed, so
		/// ColumnChanged, the update-from-optimisation checkbox and nested contract ItemCheck calls
		/// skip their work.
		/// </summary>
		private bool m_bReadingData;
		/// <summary>
		/// Set by PopulateTiersLB while it rebuilds the tier list, so any ItemCheck raised by the
		/// refill is not stored as a user choice.
		/// </summary>
		private bool m_bRepopulatingLB;
		/// <summary>
		/// Unit the displayed values are in. PopulateContractLB sets it from the first linked
		/// contract, and cmbUnits_SelectedIndexChanged uses it as the source unit before replacing
		/// it.
		/// </summary>
		private string m_sUnit;
		private string m_DateTimeFormat;
		private string m_NumberFormat;
		private System.Windows.Forms.CheckBox chkUpdateFromAU;
		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Label lblPeriodSet;
		private System.Windows.Forms.ComboBox cmbPeriodSet;
		private System.Windows.Forms.TextBox txtLegend;
		private System.Windows.Forms.Label lblLegend;
		private System.Windows.Forms.DataGrid dgPeriodValues;
		private System.Windows.Forms.Label lblContracts;
		private System.Windows.Forms.CheckedListBox chklbSelectedContracts;
		private System.Windows.Forms.CheckedListBox chklbLimitingTiers;
		private System.Windows.Forms.Label lblTiers;
		private System.Windows.Forms.Splitter vSplit1;
		private System.Windows.Forms.Panel pnlForecast;
		private System.Windows.Forms.Panel pnlTiers1;
		private System.Windows.Forms.Panel pnlContracts;
		private System.Windows.Forms.Panel pnlRhs;
		private System.Windows.Forms.Splitter HSplit;
		private System.Windows.Forms.Label lblUnits;
		private System.Windows.Forms.ComboBox cmbUnits;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ComboBox cmbTakePay;
		private System.Windows.Forms.Label lblTakePayLabel;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.Label lblMaxUsage;

		/// <summary>
		/// Tree node in the host whose text follows the legend box.
		/// </summary>
		private System.Windows.Forms.TreeNode m_TreeNode;
		#endregion

		#region Public Methods

		/// <summary>
		///  constructor
		/// </summary>
		public ucForecastView()
		{
			InitializeComponent();
			// The first table is put into m_GridDataSet; the grid style found later by the name
			// "ForecastValues" matches this table's name.
			m_ForecastTable = this.CreateForecastTable();
			m_GridDataSet = new DataSet("ForecastValueDS");
			m_GridDataSet.Tables.Add(m_ForecastTable);

			CreateGridStyles();

			// "G" shows general date and time and "N1" shows numbers with one decimal. A host can
			// change them through the properties before DisplayRecord, which applies them, or
			// later through ChangeFormat.
			m_DateTimeFormat = "G";
			m_NumberFormat = "N1";
		}

	  
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mnuContext = new System.Windows.Forms.ContextMenu();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.mnuSeparator = new System.Windows.Forms.MenuItem();
			this.mnuDelete = new System.Windows.Forms.MenuItem();
			this.pnlForecast = new System.Windows.Forms.Panel();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.cmbUnits = new System.Windows.Forms.ComboBox();
			this.lblUnits = new System.Windows.Forms.Label();
			this.chkUpdateFromAU = new System.Windows.Forms.CheckBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblPeriodSet = new System.Windows.Forms.Label();
			this.cmbPeriodSet = new System.Windows.Forms.ComboBox();
			this.txtLegend = new System.Windows.Forms.TextBox();
			this.lblLegend = new System.Windows.Forms.Label();
			this.dgPeriodValues = new System.Windows.Forms.DataGrid();
			this.vSplit1 = new System.Windows.Forms.Splitter();
			this.pnlRhs = new System.Windows.Forms.Panel();
			this.pnlContracts = new System.Windows.Forms.Panel();
			this.lblContracts = new System.Windows.Forms.Label();
			this.chklbSelectedContracts = new System.Windows.Forms.CheckedListBox();
			this.HSplit = new System.Windows.Forms.Splitter();
			this.pnlTiers1 = new System.Windows.Forms.Panel();
			this.lblMaxUsage = new System.Windows.Forms.Label();
			this.lblTakePayLabel = new System.Windows.Forms.Label();
			this.cmbTakePay = new System.Windows.Forms.ComboBox();
			this.lblTiers = new System.Windows.Forms.Label();
			this.chklbLimitingTiers = new System.Windows.Forms.CheckedListBox();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.pnlForecast.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgPeriodValues)).BeginInit();
			this.pnlRhs.SuspendLayout();
			this.pnlContracts.SuspendLayout();
			this.pnlTiers1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mnuContext
			// 
			this.mnuContext.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuCopy,
																					   this.mnuPaste,
																					   this.mnuSeparator,
																					   this.mnuDelete});
			// 
			// mnuCopy
			// 
			this.mnuCopy.Index = 0;
			this.mnuCopy.Text = "Copy";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPaste
			// 
			this.mnuPaste.Index = 1;
			this.mnuPaste.Text = "Paste";
			this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
			// 
			// mnuSeparator
			// 
			this.mnuSeparator.Index = 2;
			this.mnuSeparator.Text = "-";
			// 
			// mnuDelete
			// 
			this.mnuDelete.Index = 3;
			this.mnuDelete.Text = "Delete";
			this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
			// 
			// pnlForecast
			// 
			this.pnlForecast.BackColor = System.Drawing.SystemColors.Control;
			this.pnlForecast.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlForecast.Controls.Add(this.btnCancel);
			this.pnlForecast.Controls.Add(this.btnApply);
			this.pnlForecast.Controls.Add(this.cmbUnits);
			this.pnlForecast.Controls.Add(this.lblUnits);
			this.pnlForecast.Controls.Add(this.chkUpdateFromAU);
			this.pnlForecast.Controls.Add(this.lblDescription);
			this.pnlForecast.Controls.Add(this.txtDescription);
			this.pnlForecast.Controls.Add(this.lblPeriodSet);
			this.pnlForecast.Controls.Add(this.cmbPeriodSet);
			this.pnlForecast.Controls.Add(this.txtLegend);
			this.pnlForecast.Controls.Add(this.lblLegend);
			this.pnlForecast.Controls.Add(this.dgPeriodValues);
			this.pnlForecast.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlForecast.Location = new System.Drawing.Point(0, 0);
			this.pnlForecast.Name = "pnlForecast";
			this.pnlForecast.Size = new System.Drawing.Size(296, 376);
			this.pnlForecast.TabIndex = 13;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(120, 344);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 32;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Location = new System.Drawing.Point(208, 344);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(72, 24);
			this.btnApply.TabIndex = 31;
			this.btnApply.Text = "&Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// cmbUnits
			// 
			this.cmbUnits.Location = new System.Drawing.Point(80, 56);
			this.cmbUnits.Name = "cmbUnits";
			this.cmbUnits.Size = new System.Drawing.Size(121, 21);
			this.cmbUnits.TabIndex = 30;
			this.cmbUnits.Text = "Units";
			this.cmbUnits.SelectedIndexChanged += new System.EventHandler(this.cmbUnits_SelectedIndexChanged);
			// 
			// lblUnits
			// 
			this.lblUnits.Location = new System.Drawing.Point(8, 56);
			this.lblUnits.Name = "lblUnits";
			this.lblUnits.Size = new System.Drawing.Size(64, 16);
			this.lblUnits.TabIndex = 29;
			this.lblUnits.Text = "Units";
			// 
			// chkUpdateFromAU
			// 
			this.chkUpdateFromAU.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkUpdateFromAU.Location = new System.Drawing.Point(8, 80);
			this.chkUpdateFromAU.Name = "chkUpdateFromAU";
			this.chkUpdateFromAU.Size = new System.Drawing.Size(192, 16);
			this.chkUpdateFromAU.TabIndex = 28;
			this.chkUpdateFromAU.Text = "Update from Optmisation";
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 32);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(72, 16);
			this.lblDescription.TabIndex = 27;
			this.lblDescription.Text = "Description";
			// 
			// txtDescription
			// 
			this.txtDescription.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtDescription.Location = new System.Drawing.Point(80, 32);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(188, 20);
			this.txtDescription.TabIndex = 26;
			this.txtDescription.Text = "Description";
			// 
			// lblPeriodSet
			// 
			this.lblPeriodSet.Location = new System.Drawing.Point(32, 264);
			this.lblPeriodSet.Name = "lblPeriodSet";
			this.lblPeriodSet.Size = new System.Drawing.Size(72, 16);
			this.lblPeriodSet.TabIndex = 25;
			this.lblPeriodSet.Text = "Period Set";
			this.lblPeriodSet.Visible = false;
			// 
			// cmbPeriodSet
			// 
			this.cmbPeriodSet.Location = new System.Drawing.Point(128, 248);
			this.cmbPeriodSet.Name = "cmbPeriodSet";
			this.cmbPeriodSet.Size = new System.Drawing.Size(120, 21);
			this.cmbPeriodSet.TabIndex = 24;
			this.cmbPeriodSet.Text = "Period Set";
			this.cmbPeriodSet.Visible = false;
			// 
			// txtLegend
			// 
			this.txtLegend.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtLegend.Location = new System.Drawing.Point(80, 8);
			this.txtLegend.Name = "txtLegend";
			this.txtLegend.Size = new System.Drawing.Size(188, 20);
			this.txtLegend.TabIndex = 23;
			this.txtLegend.Text = "Legend";
			// 
			// lblLegend
			// 
			this.lblLegend.Location = new System.Drawing.Point(8, 8);
			this.lblLegend.Name = "lblLegend";
			this.lblLegend.Size = new System.Drawing.Size(72, 16);
			this.lblLegend.TabIndex = 22;
			this.lblLegend.Text = "Legend";
			// 
			// dgPeriodValues
			// 
			this.dgPeriodValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dgPeriodValues.CaptionText = "Forecast Time bucket values";
			this.dgPeriodValues.ContextMenu = this.mnuContext;
			this.dgPeriodValues.DataMember = "";
			this.dgPeriodValues.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgPeriodValues.Location = new System.Drawing.Point(0, 104);
			this.dgPeriodValues.Name = "dgPeriodValues";
			this.dgPeriodValues.Size = new System.Drawing.Size(292, 232);
			this.dgPeriodValues.TabIndex = 21;
			this.dgPeriodValues.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgPeriodValues_MouseDown);
			this.dgPeriodValues.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgPeriodValues_KeyDown);
			// 
			// vSplit1
			// 
			this.vSplit1.Location = new System.Drawing.Point(296, 0);
			this.vSplit1.Name = "vSplit1";
			this.vSplit1.Size = new System.Drawing.Size(8, 376);
			this.vSplit1.TabIndex = 14;
			this.vSplit1.TabStop = false;
			// 
			// pnlRhs
			// 
			this.pnlRhs.BackColor = System.Drawing.SystemColors.ControlDark;
			this.pnlRhs.Controls.Add(this.pnlContracts);
			this.pnlRhs.Controls.Add(this.HSplit);
			this.pnlRhs.Controls.Add(this.pnlTiers1);
			this.pnlRhs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlRhs.Location = new System.Drawing.Point(304, 0);
			this.pnlRhs.Name = "pnlRhs";
			this.pnlRhs.Size = new System.Drawing.Size(384, 376);
			this.pnlRhs.TabIndex = 15;
			// 
			// pnlContracts
			// 
			this.pnlContracts.BackColor = System.Drawing.SystemColors.Control;
			this.pnlContracts.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlContracts.Controls.Add(this.lblContracts);
			this.pnlContracts.Controls.Add(this.chklbSelectedContracts);
			this.pnlContracts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlContracts.Location = new System.Drawing.Point(0, 0);
			this.pnlContracts.Name = "pnlContracts";
			this.pnlContracts.Size = new System.Drawing.Size(384, 112);
			this.pnlContracts.TabIndex = 18;
			// 
			// lblContracts
			// 
			this.lblContracts.Location = new System.Drawing.Point(8, 5);
			this.lblContracts.Name = "lblContracts";
			this.lblContracts.Size = new System.Drawing.Size(240, 16);
			this.lblContracts.TabIndex = 18;
			this.lblContracts.Text = "Selected Contracts";
			// 
			// chklbSelectedContracts
			// 
			this.chklbSelectedContracts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chklbSelectedContracts.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chklbSelectedContracts.Location = new System.Drawing.Point(0, 24);
			this.chklbSelectedContracts.Name = "chklbSelectedContracts";
			this.chklbSelectedContracts.Size = new System.Drawing.Size(372, 75);
			this.chklbSelectedContracts.TabIndex = 17;
			// 
			// HSplit
			// 
			this.HSplit.BackColor = System.Drawing.SystemColors.ControlLight;
			this.HSplit.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.HSplit.Location = new System.Drawing.Point(0, 112);
			this.HSplit.Name = "HSplit";
			this.HSplit.Size = new System.Drawing.Size(384, 8);
			this.HSplit.TabIndex = 20;
			this.HSplit.TabStop = false;
			// 
			// pnlTiers1
			// 
			this.pnlTiers1.BackColor = System.Drawing.SystemColors.Control;
			this.pnlTiers1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTiers1.Controls.Add(this.lblMaxUsage);
			this.pnlTiers1.Controls.Add(this.lblTakePayLabel);
			this.pnlTiers1.Controls.Add(this.cmbTakePay);
			this.pnlTiers1.Controls.Add(this.lblTiers);
			this.pnlTiers1.Controls.Add(this.chklbLimitingTiers);
			this.pnlTiers1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlTiers1.Location = new System.Drawing.Point(0, 120);
			this.pnlTiers1.Name = "pnlTiers1";
			this.pnlTiers1.Size = new System.Drawing.Size(384, 256);
			this.pnlTiers1.TabIndex = 19;
			// 
			// lblMaxUsage
			// 
			this.lblMaxUsage.Location = new System.Drawing.Point(8, 64);
			this.lblMaxUsage.Name = "lblMaxUsage";
			this.lblMaxUsage.Size = new System.Drawing.Size(104, 16);
			this.lblMaxUsage.TabIndex = 19;
			this.lblMaxUsage.Text = "Max Usage Limit...";
			// 
			// lblTakePayLabel
			// 
			this.lblTakePayLabel.Location = new System.Drawing.Point(8, 40);
			this.lblTakePayLabel.Name = "lblTakePayLabel";
			this.lblTakePayLabel.Size = new System.Drawing.Size(96, 16);
			this.lblTakePayLabel.TabIndex = 18;
			this.lblTakePayLabel.Text = "Take Or Pay limit";
			// 
			// cmbTakePay
			// 
			this.cmbTakePay.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.cmbTakePay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTakePay.Location = new System.Drawing.Point(104, 32);
			this.cmbTakePay.Name = "cmbTakePay";
			this.cmbTakePay.Size = new System.Drawing.Size(272, 21);
			this.cmbTakePay.TabIndex = 17;
			// 
			// lblTiers
			// 
			this.lblTiers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTiers.Location = new System.Drawing.Point(8, 8);
			this.lblTiers.Name = "lblTiers";
			this.lblTiers.Size = new System.Drawing.Size(176, 16);
			this.lblTiers.TabIndex = 16;
			this.lblTiers.Text = "Select Tiers for Limit Warnings";
			// 
			// chklbLimitingTiers
			// 
			this.chklbLimitingTiers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chklbLimitingTiers.CheckOnClick = true;
			this.chklbLimitingTiers.Location = new System.Drawing.Point(0, 88);
			this.chklbLimitingTiers.Name = "chklbLimitingTiers";
			this.chklbLimitingTiers.Size = new System.Drawing.Size(375, 154);
			this.chklbLimitingTiers.TabIndex = 15;
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.Text = "notifyIcon1";
			this.notifyIcon1.Visible = true;
			// 
			// ucForecastView
			// 
			this.Controls.Add(this.pnlRhs);
			this.Controls.Add(this.vSplit1);
			this.Controls.Add(this.pnlForecast);
			this.Name = "ucForecastView";
			this.Size = new System.Drawing.Size(688, 376);
			this.pnlForecast.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgPeriodValues)).EndInit();
			this.pnlRhs.ResumeLayout(false);
			this.pnlContracts.ResumeLayout(false);
			this.pnlTiers1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Runs at the end of DisplayRecord, so filling the controls and the new table does not
		/// fire these handlers. The table handlers attach to whichever table m_ForecastTable holds
		/// at that moment.
		/// </summary>
		private void Register() {
            //ForecastTable
			m_ForecastTable.RowChanging += new DataRowChangeEventHandler(m_ForecastTable_RowChanging);
			m_ForecastTable.RowChanged += new DataRowChangeEventHandler(m_ForecastTable_RowChanged);
			m_ForecastTable.ColumnChanging += new DataColumnChangeEventHandler(m_ForecastTable_ColumnChanging);
			m_ForecastTable.ColumnChanged += new DataColumnChangeEventHandler(m_ForecastTable_ColumnChanged);
			// Contract selection Listbox
			this.chklbSelectedContracts.ItemCheck += new ItemCheckEventHandler(chklbSelectedContracts_ItemCheck);
			// Tier selection Listbox
			this.chklbLimitingTiers.ItemCheck += new ItemCheckEventHandler(chklbLimitingTiers_ItemCheck);
			// chkUpdateFromAU
			this.chkUpdateFromAU.CheckedChanged += new EventHandler(chkUpdateFromAU_CheckedChanged);
			// chklbSelectedContracts 
			this.chklbSelectedContracts.SelectedIndexChanged += new EventHandler(chklbSelectedContracts_SelectedIndexChanged);
			// dg
			this.dgPeriodValues.CurrentCellChanged += new EventHandler(dgPeriodValues_CurrentCellChanged);
			// Tier Selection
			this.cmbTakePay.SelectedIndexChanged += new EventHandler(cmbTakePay_SelectedIndexChanged);
			// legend
			this.txtLegend.TextChanged += new EventHandler(txtLegend_TextChanged);
			// description
			this.txtDescription.TextChanged += new EventHandler(txtDescription_TextChanged);
		}
		private void m_ForecastTable_ColumnChanging(object sender, DataColumnChangeEventArgs e) {
		}

		private void m_ForecastTable_ColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e) {
			// do updates only
			if (!m_bReadingData) {
				// Reads start and end from the changed row, e.Row. A cell still holding DBNull
				// fails the cast, and the row is left unmarked until both times exist.
				// the end time must be after the start time

				DateTime dtStart=System.DateTime.Now;
				DateTime dtEnd=System.DateTime.Now;
				try {
					dtStart = (DateTime)e.Row["StartTime"];
					dtEnd = (DateTime)e.Row["EndTime"];
				}catch(Exception ex) {
					if( ex is InvalidCastException) {
						return;
					}
					// Other exceptions are only logged, and the comparison below then uses
					// whichever times were read, with the current time standing in for the others.
					Console.WriteLine("{0} in m_ForecastTable_ColumnChanged", ex.Message);
				}

				// Compare returns zero or more when the start is not before the end, so 06:00 to
				// 06:00 is rejected as well as 07:00 to 06:00. SaveRequired(false) clears the
				// parent's save indicator while the row is invalid.
				int compareValue = System.DateTime.Compare(dtStart, dtEnd);
				if(compareValue>=0){
					e.Row.RowError = "End Time must be later than Start Time";
					OnSaveRequired(false);
				}
				else {
					e.Row.RowError = "";
					OnSaveRequired(true);
				}
			}
		}

		private void m_ForecastTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e) {
		}
		private void m_ForecastTable_RowChanging(object sender, System.Data.DataRowChangeEventArgs e) {
		}

		private void dgPeriodValues_MouseDown(object sender, MouseEventArgs e) {
			// The menu is rebuilt on every right click. With no selected grid rows it stays empty,
			// so copy, paste and delete are offered only while at least one row is selected.
			if (e.Button == MouseButtons.Right) {
				mnuContext.MenuItems.Clear();
				int selectedCount = GetNumberRowsSelected();
				if (selectedCount > 0) {
					mnuContext.MenuItems.Add(mnuCopy);
					mnuContext.MenuItems.Add(mnuPaste);
					mnuContext.MenuItems.Add(mnuSeparator);
					mnuContext.MenuItems.Add(mnuDelete);
				}
			}
		}

		private void mnuCopy_Click(object sender, EventArgs e) {
			ProcessCopy();
		}

		private void mnuPaste_Click(object sender, EventArgs e) {
			ProcessPaste();
		}

		private void mnuDelete_Click(object sender, EventArgs e) {
			ProcessDeleteRecords();
		}

		private void dgPeriodValues_KeyDown(object sender, KeyEventArgs e) {
			// Ctrl+C, Ctrl+V and Delete call the same routines as the context menu, with no
			// selection check before paste.
			if (e.KeyCode == Keys.C && e.Control) {
				ProcessCopy();
				return;
			}
			if (e.KeyCode == Keys.V && e.Control) {
				ProcessPaste();
				return;
			}
			if (e.KeyCode == Keys.Delete) {
				ProcessDeleteRecords();
			}
		}

		private void chkUpdateFromAU_CheckedChanged(object sender, EventArgs e) {
			if (!m_bReadingData) {
				// Adds or removes this forecast's ID in the interface's ForecastIDs list, which
				// DisplayRecord reads back to set this box, then tells the host.
				if (chkUpdateFromAU.Checked) {
					m_ForecastFunctions.InterfaceDB.ForecastIDs.Add(m_ForecastID);
					ForecastSelectedForUpdateEventArgs selectedArgs = new ForecastSelectedForUpdateEventArgs(m_ForecastID, true);
					OnForecastSelected(selectedArgs);
					return;
				}
				m_ForecastFunctions.InterfaceDB.ForecastIDs.Remove(m_ForecastID);
				ForecastSelectedForUpdateEventArgs deselectedArgs = new ForecastSelectedForUpdateEventArgs(m_ForecastID, false);
				OnForecastSelected(deselectedArgs);
			}
		}

		private void txtDescription_TextChanged(object sender, EventArgs e) {
			// Writes into the Forecast row on every keystroke and flags a save.
			m_oForecast.Description = txtDescription.Text;
			OnSaveRequired(true);
		}

		private void txtLegend_TextChanged(object sender, EventArgs e) {
			m_oForecast.Legend = txtLegend.Text;
			// Also renames the host's tree node, so MyNode must be set before the user edits the
			// legend.
			m_TreeNode.Text = txtLegend.Text;
			OnSaveRequired(true);
		}

		private void chklbLimitingTiers_ItemCheck(object sender, ItemCheckEventArgs e) {
			// A LimitTiers row carries two flags: Sum, set by ticking the tier here, and
			// TakeOrPay, set through cmbTakePay. Ticking sets Sum on an existing row or adds a new
			// row. Unticking deletes the row only when it is not the take-or-pay tier, otherwise
			// it just clears Sum, so one row can serve both roles.
			if (m_bRepopulatingLB) {
				return;
			}
			bool bSum;
			bool bTakeOrPay = false;
			// Items in the tier list are tier ID strings added by PopulateTiersLB.
			string sTierID = chklbLimitingTiers.Items[e.Index].ToString();
			ForecastData.LimitTiersRow oLimitTier = m_ForecastData.LimitTiers.FindByTierID(sTierID);
			if (e.NewValue == CheckState.Checked) {
				if (oLimitTier == null) {
					m_ForecastData.LimitTiers.AddLimitTiersRow(sTierID, m_oForecast, false, true);
				} else {
					oLimitTier.Sum = true;
					bTakeOrPay = oLimitTier.TakeOrPay;
				}
				bSum = true;
			} else {
				if (oLimitTier != null) {
					if (!oLimitTier.TakeOrPay) {
						oLimitTier.Delete();
						bTakeOrPay = false;
					} else {
						oLimitTier.Sum = false;
						bTakeOrPay = oLimitTier.TakeOrPay;
					}
				}
				// AcceptChanges commits the delete, so the row leaves the table and is no longer
				// found by tier ID.
				m_ForecastData.LimitTiers.AcceptChanges();
				bSum = false;
			}
			// The event reports the tier's current take-or-pay state, which is false for a newly
			// added row.
			TierSelectedForLimitEventArgs args = new TierSelectedForLimitEventArgs(sTierID, m_SelectedContractID, m_oForecast.ID, bTakeOrPay, bSum);
			OnSaveRequired(true);
			OnTierSelected(args);
		}

		private void chklbSelectedContracts_SelectedIndexChanged(object sender, EventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			// Selecting a contract, as opposed to ticking it, refills the tier list with that
			// contract's tiers; they can be ticked only while the contract itself is ticked.
			m_SelectedContractID = chklbSelectedContracts.Items[chklbSelectedContracts.SelectedIndex].ToString();
			PopulateTiersLB(m_SelectedContractID);
			if (chklbSelectedContracts.GetItemChecked(chklbSelectedContracts.SelectedIndex)) {
				chklbLimitingTiers.Enabled = true;
			} else {
				chklbLimitingTiers.Enabled = false;
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// ItemCheck fires before the check state changes. Unchecking a contract unticks every tier
		/// in the list, and each untick goes through chklbLimitingTiers_ItemCheck, clearing its Sum
		/// flag and raising TierSelected. If the add or delete throws, no ContractAssociated event
		/// is raised and the item keeps its check, but the rest of the method still runs.
		/// </summary>
		private void chklbSelectedContracts_ItemCheck(object sender, ItemCheckEventArgs e) {
			if (m_bReadingData) {
				return;
			}
			Cursor.Current = Cursors.WaitCursor;
			chklbSelectedContracts.BeginUpdate();
			// The flag also keeps the update-from-optimisation handler and the table's
			// ColumnChanged quiet while the contract row is added or removed.
			m_bReadingData = true;
			string sContractID = chklbSelectedContracts.Items[e.Index].ToString();
			if (e.NewValue == CheckState.Checked) {
				try {
					m_ForecastData.Contract.AddContractRow(sContractID, m_oForecast);
					ForecastAssociatedWithContractEventArgs args = new ForecastAssociatedWithContractEventArgs(m_ForecastID, sContractID, true);
					OnContractAssociated(args);
				} catch (Exception) {
					e.NewValue = e.CurrentValue;
				}
			} else if (e.NewValue == CheckState.Unchecked) {
				try {
					// If no Contract row matches, the null result makes Delete throw and the catch
					// puts the old check state back.
					DataRow oContract = m_ForecastData.Contract.FindByUtilityRef(sContractID);
					oContract.Delete();
					ForecastAssociatedWithContractEventArgs args = new ForecastAssociatedWithContractEventArgs(m_ForecastID, sContractID, false);
					for (int i = 0; i < chklbLimitingTiers.Items.Count; i++) {
						chklbLimitingTiers.SetItemCheckState(i, CheckState.Unchecked);
					}
					OnContractAssociated(args);
				} catch (Exception) {
					e.NewValue = e.CurrentValue;
				}
			}
			// The take-or-pay choices are rebuilt from the forecast's linked contracts, and
			// AcceptChanges then commits every pending change in the whole forecast dataset, not
			// only this contract row.
			PopulateTakePayTierCombo();
			m_ForecastData.AcceptChanges();
			OnSaveRequired(true);
			chklbSelectedContracts.EndUpdate();
			// Update from optimisation can be ticked only while the forecast has at least one
			// linked contract.
			if (m_oForecast.GetChildRows("ForecastContract").Length == 0) {
				chkUpdateFromAU.Enabled = false;
			} else {
				chkUpdateFromAU.Enabled = true;
			}
			m_bReadingData = false;
			Cursor.Current = Cursors.Default;
		}

		private void dgPeriodValues_CurrentCellChanged(object sender, EventArgs e) {
			DataGridCell cell = dgPeriodValues.CurrentCell;
			// A row number equal to the row count is the grid's empty append row. When the cursor
			// enters its start column, the start is copied from the previous row's end, so a new
			// period after one ending at 12:00 starts at 12:00 and passes the continuity check.
			if (cell.RowNumber == m_ForecastTable.Rows.Count && cell.ColumnNumber == START_COLUMN && cell.RowNumber > 0) {
				// a new period starts where the previous one ends
				dgPeriodValues[cell.RowNumber, START_COLUMN] = dgPeriodValues[cell.RowNumber - 1, END_COLUMN];
			}
			// The whole table is revalidated on every cell move, which also refreshes the Apply
			// button.
			ValidateData();
			if (m_ForecastTable.Rows.Count > 0) {
				// The row is found by the period number shown in grid column 0; its RowError,
				// empty for a valid row, goes out as an info message.
				string filter = "PeriodNumber='" + dgPeriodValues[cell.RowNumber, 0] + "'";
				DataRow[] rows = m_ForecastTable.Select(filter);
				if (rows.Length != 0) {
					string sError = rows[0].RowError;
					MessageEventArgs msg = new MessageEventArgs(sError, ATCMException.ATEseverity.ATC_INFO);
					OnMessage(msg);
				}
			}
		}

		private void cmbTakePay_SelectedIndexChanged(object sender, EventArgs e) {
			// At most one tier per forecast may be take-or-pay; PopulateTakePayTierCombo throws
			// when it finds more. Index 0 is "none".
			string sTierID = cmbTakePay.Items[cmbTakePay.SelectedIndex].ToString();
			OnSaveRequired(true);
			TariffData.TiersRow oTier;
			string sContractID;
			TierSelectedForLimitEventArgs args;
			ForecastData.LimitTiersRow[] oLimitTiers = (ForecastData.LimitTiersRow[])m_oForecast.GetChildRows("ForecastLimitTiers");
			ForecastData.LimitTiersRow oSelectedTier;
			// clear any existing take or pay tier
			foreach (ForecastData.LimitTiersRow oLimitTier in oLimitTiers) {
				if (oLimitTier.TakeOrPay) {
					oTier = m_RegimeFuncs.Regimes.Tiers.FindByTierID(oLimitTier.TierID);
					sContractID = oTier.UtilityRef;
					args = new TierSelectedForLimitEventArgs(oLimitTier.TierID, sContractID, m_oForecast.ID, false, oLimitTier.Sum);
					OnTierSelected(args);
					oLimitTier.TakeOrPay = false;
					if (!oLimitTier.Sum) {
						oLimitTier.Delete();
					}
				}
			}
			// After clearing, "none" leaves no take-or-pay tier. Otherwise the chosen tier is
			// flagged, reusing its row when one exists, for example one ticked for Sum, or adding
			// a new row.
			oSelectedTier = m_ForecastData.LimitTiers.FindByTierID(sTierID);
			if (sTierID != "none") {
				oTier = m_RegimeFuncs.Regimes.Tiers.FindByTierID(sTierID);
				sContractID = oTier.UtilityRef;
				if (oSelectedTier == null) {
					oSelectedTier = m_ForecastData.LimitTiers.AddLimitTiersRow(sTierID, m_oForecast, true, false);
					args = new TierSelectedForLimitEventArgs(sTierID, sContractID, m_oForecast.ID, oSelectedTier.TakeOrPay, oSelectedTier.Sum);
					OnTierSelected(args);
					return;
				}
				oSelectedTier.TakeOrPay = true;
				args = new TierSelectedForLimitEventArgs(sTierID, sContractID, m_oForecast.ID, oSelectedTier.TakeOrPay, oSelectedTier.Sum);
				OnTierSelected(args);
			}
		}

		private void btnApply_Click(object sender, EventArgs e) {
			// replace the forecast values with those entered in the grid
			DataRow[] oldValues = m_ForecastData.ForecastValues.Select("ForecastID='" + m_ForecastID + "'");
			foreach (DataRow row in oldValues) {
				row.Delete();
			}
			m_PeriodSetID = CreatePeriodSet();
			UpdateForecastValuePset();
			// the grid takes the new periods' IDs, which unit changes and deletes look up
			PopulateForecastTable(m_ForecastTable, m_ForecastID);
		}

		private void btnCancel_Click(object sender, EventArgs e) {
			// Grid edits never reach m_ForecastData before Apply, so reloading from it discards
			// them.
			PopulateForecastTable(m_ForecastTable, m_ForecastID);
			ValidateData();
		}

		/// <summary>
		/// Displays the forecast identified by <code>ForecastID</code>.
		/// </summary>
		public void DisplayRecord() {
			// Apply stays disabled until ValidateData at the end decides whether the loaded
			// periods are valid.
			m_bReadingData = true;
			btnApply.Enabled = false;
			if (m_ForecastData == null) {
				throw new ATCMException("Forecast Dataset is null", ATCMException.ATEseverity.ATC_TRACE);
			}
			// ForecastID must name an existing Forecast row; for an unknown ID the lookup gives
			// null and the next line throws.
			m_oForecast = m_ForecastData.Forecast.FindByID(m_ForecastID);
			if (m_oForecast.GetChildRows("ForecastContract").Length == 0) {
				chkUpdateFromAU.Enabled = false;
			}
			txtLegend.Text = m_oForecast.Legend;
			txtDescription.Text = m_oForecast.Description;
			// Besides the list, this sets m_sUnit from the first linked contract, which
			// PopulateUnitsCombo then shows.
			PopulateContractLB();
			m_ForecastTable = CreateForecastTable();
			PopulateUnitsCombo(m_sUnit);
			PopulateTakePayTierCombo();
			// Any failure while loading values, sizing columns, formatting or checking the period
			// set is swallowed, so the grid may show a partly filled table.
			try {
				m_PeriodSetID = m_oForecast.PeriodSetID;
				PopulateForecastTable(m_ForecastTable, m_ForecastID);
				SetGridColumnWidths();
				SetFormatting();
				bSharedPeriodSet = m_ForecastFunctions.IsPSetShared(m_PeriodSetID);
			} catch (Exception) {
			}
			// The grid is bound to the view only after the table is filled, and the view is then
			// sorted by start time.
			m_dv = m_ForecastTable.DefaultView;
			dgPeriodValues.SetDataBinding(m_dv, "");
			m_dv.Sort = "StartTime ASC";
			PopulateContractLB();
			if (m_ForecastFunctions.InterfaceDB.ForecastIDs.Contains(m_ForecastID)) {
				chkUpdateFromAU.Checked = true;
			} else {
				chkUpdateFromAU.Checked = false;
			}
			Register();
			m_bReadingData = false;
			// Needs at least one contract in the list. Now that Register has run, this fires
			// chklbSelectedContracts_SelectedIndexChanged, which fills the tier list for the first
			// contract.
			chklbSelectedContracts.SelectedIndex = 0;
			ValidateData();
		}

		/// <summary>
		/// Checks that each period ends after it starts and that each period
		/// ends where the next one starts.
		/// </summary>
		/// <returns>True if the time buckets are valid</returns>
		public bool ValidateData() {
			// Rows are checked in start-time order. Each period must end after it starts, and its
			// end must equal the next row's start exactly: 00:00–06:00 followed by 06:00–12:00
			// passes, but a next start of 06:01 fails. A row whose start or end is still empty
			// fails too, as Apply cannot make a period of it.
			bool bValid = true;
			MessageEventArgs msg;
			DataRow[] rows = m_ForecastTable.Select("", "StartTime ASC");
			DateTime dtEnd, dtStart;
			ForecastValidateEventArgs args;
			for (int i = 0; i < rows.Length; i++) {
				// Errors from earlier runs and from ColumnChanged are cleared first, so a fixed
				// row loses its message.
				rows[i].RowError = "";
				if (!(rows[i]["StartTime"] is DBNull)) {
					dtStart = (DateTime)rows[i]["StartTime"];
					if (!(rows[i]["EndTime"] is DBNull)) {
						dtEnd = (DateTime)rows[i]["EndTime"];
						if (DateTime.Compare(dtStart, dtEnd) >= 0) {
							rows[i].RowError = "End Time must be later than the Start Time";
							bValid = false;
							msg = new MessageEventArgs(rows[i].RowError, ATCMException.ATEseverity.ATC_WARNING);
							OnMessage(msg);
						} else {
							rows[i].RowError = "";
						}
						if (i < rows.Length - 1) {
							// Continuity is checked against the next row in start order; the last
							// row has no successor and is checked only for its own start and end.
							dtStart = (DateTime)rows[i + 1]["StartTime"];
							if (DateTime.Compare(dtEnd, dtStart) != 0) {
								rows[i].RowError = rows[i].RowError + ": Endtime of this period must equal the StartTime of the next period";
								bValid = false;
								msg = new MessageEventArgs(rows[i].RowError, ATCMException.ATEseverity.ATC_WARNING);
								OnMessage(msg);
							}
						}
					} else {
						bValid = false;
					}
				} else {
					bValid = false;
				}
			}
			// The host gets the overall result together with whether the forecast is marked for
			// update from optimisation.
			args = new ForecastValidateEventArgs(m_ForecastID, bValid, chkUpdateFromAU.Checked);
			OnForecastValidate(args);
			if (bValid) {
				msg = new MessageEventArgs("", ATCMException.ATEseverity.ATC_NONE);
				OnMessage(msg);
			} else {
				msg = new MessageEventArgs("Invalid Time Buckets", ATCMException.ATEseverity.ATC_WARNING);
				OnMessage(msg);
			}
			// Apply is enabled only when every row passes.
			btnApply.Enabled = bValid;
			return bValid;
		}

		/// <summary>
		/// Changes the number and date formats used in the grid.
		/// </summary>
		public void ChangeFormat(string NumberFormat, string DateTimeFormat) {
			m_NumberFormat = NumberFormat;
			m_DateTimeFormat = DateTimeFormat;
			// The new formats take effect on the grid's column styles at once.
			SetFormatting();
		}

		/// <summary>
		/// Reloads the period values of the current forecast.
		/// </summary>
		public void ResetPeriodData() {
			// Does nothing until a forecast ID has been set.
			if (m_ForecastTable != null && m_ForecastID != null && m_ForecastID != "") {
				PopulateForecastTable(m_ForecastTable, m_ForecastID);
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The Forecast reference to manage
		/// </summary>
		public ForecastData ForeCasts {
			get {
				return m_ForecastData;
			}
			set {
				m_ForecastData = value;
			}
		}

		/// <summary>
		/// Sets the control's reference to the forecast function class.
		/// </summary>
		public ForecastFunctions ForecastFunctionObject {
			set {
				// A null value is refused with an exception, and the previous reference is kept.
				if (value != null) {
					m_ForecastFunctions = value;
					return;
				}
				throw new ATCMException("ForecastFunctionObject cannot be null!", ATCMException.ATEseverity.ATC_TRACE);
			}
		}

		/// <summary>
		/// Sets the control's reference to the regime functions class.
		/// </summary>
		public RegimeFunctions RegimeFunctionObject {
			set {
				m_RegimeFuncs = value;
			}
		}

		public string ForecastID {
			get {
				return m_ForecastID;
			}
			set {
				m_ForecastID = value;
			}
		}

		public string PeriodSetID {
			set {
				// DisplayRecord overwrites this from the forecast row's own PeriodSetID.
				m_PeriodSetID = value;
			}
		}

		public string Unit {
			get {
				return m_sUnit;
			}
			set {
				// PopulateContractLB overwrites this during DisplayRecord from the first linked
				// contract.
				m_sUnit = value;
			}
		}

		public System.Windows.Forms.TreeNode MyNode {
			set {
				m_TreeNode = value;
			}
		}

		public string DateTimeFormat {
			// Stored only; it reaches the grid at the next SetFormatting, which DisplayRecord and
			// ChangeFormat call.
			set {
				m_DateTimeFormat = value;
			}
		}

		public string NumberFormat {
			set {
				m_NumberFormat = value;
			}
		}

		#endregion

		#region Private Methods

		private void PopulateContractLB() {
			chklbSelectedContracts.BeginUpdate();
			// The list holds, in order, the forecast's linked contracts that are also optimiser
			// contracts, ticked, and then the available contracts, unticked.
			chklbSelectedContracts.Items.Clear();
			ArrayList availableContracts = m_ForecastFunctions.GetAvailableContracts(true);
			ForecastData.ContractRow[] oContracts = (ForecastData.ContractRow[])m_oForecast.GetChildRows("ForecastContract");
			foreach (ForecastData.ContractRow oContract in oContracts) {
				if (m_ForecastFunctions.InterfaceDB.OptimiserContractIDs().Contains(oContract.UtilityRef)) {
					chklbSelectedContracts.Items.Add(oContract.UtilityRef, CheckState.Checked);
				}
			}
			if (oContracts != null && oContracts.Length != 0) {
				// The unit comes from the first linked contract even when that contract was left
				// out above as not an optimiser contract; with no linked contract it is empty,
				// which disables the units box.
				m_sUnit = m_ForecastFunctions.GetUnitForContract(oContracts[0].UtilityRef);
			} else {
				m_sUnit = "";
			}
			foreach (object contract in availableContracts) {
				chklbSelectedContracts.Items.Add(contract, CheckState.Unchecked);
			}
			chklbSelectedContracts.EndUpdate();
		}

		private void PopulateTiersLB(string sContractID) {
			TariffData.tblContractsRow oContract;
			TariffData.TiersRow[] oTiers;
			ForecastData.LimitTiersRow[] oLimitTiers;
			bool bSum = false;
			m_bRepopulatingLB = true;
			chklbLimitingTiers.BeginUpdate();
			chklbLimitingTiers.Items.Clear();
			oContract = m_RegimeFuncs.Regimes.tblContracts.FindByUtilityRef(sContractID);
			// A contract missing from the regime's contracts table leaves the tier list empty.
			if (oContract == null) {
				chklbLimitingTiers.Items.Clear();
				m_bRepopulatingLB = false;
				chklbLimitingTiers.EndUpdate();
				return;
			}
			oTiers = (TariffData.TiersRow[])oContract.GetChildRows("tblContractsTiers");
			foreach (TariffData.TiersRow oTier in oTiers) {
				// A tier is shown ticked when any LimitTiers row for this forecast and tier has
				// Sum set.
				oLimitTiers = (ForecastData.LimitTiersRow[])m_ForecastData.LimitTiers.Select("TierID='" + oTier.TierID + "' AND ForecastID ='" + m_oForecast.ID + "'");
				bSum = false;
				foreach (ForecastData.LimitTiersRow oLimitTier in oLimitTiers) {
					if (oLimitTier.Sum) {
						bSum = true;
					}
				}
				chklbLimitingTiers.Items.Add(oTier.TierID, bSum);
			}
			chklbLimitingTiers.EndUpdate();
			m_bRepopulatingLB = false;
		}

		private void PopulateTakePayTierCombo() {
			cmbTakePay.Items.Clear();
			// "none" is always index 0, followed by every tier of every linked contract; each
			// linked contract must exist in the regime's contracts table.
			cmbTakePay.Items.Add("none");
			TariffData.tblContractsRow oContract;
			TariffData.TiersRow[] oTiers;
			ForecastData.LimitTiersRow[] oTakePayTiers;
			foreach (ForecastData.ContractRow oForecastContract in m_oForecast.GetChildRows("ForecastContract")) {
				oContract = m_RegimeFuncs.Regimes.tblContracts.FindByUtilityRef(oForecastContract.UtilityRef);
				oTiers = (TariffData.TiersRow[])oContract.GetChildRows("tblContractsTiers");
				foreach (TariffData.TiersRow oTier in oTiers) {
					cmbTakePay.Items.Add(oTier.TierID);
				}
			}
			oTakePayTiers = (ForecastData.LimitTiersRow[])m_ForecastData.LimitTiers.Select("ForecastID='" + m_ForecastID + "' AND TakeOrPay=true");
			// Exactly one take-or-pay row selects its tier; none leaves nothing selected. After
			// Register, this selection raises cmbTakePay_SelectedIndexChanged, which clears and
			// sets the flag for that same tier.
			if (oTakePayTiers.Length == 1) {
				cmbTakePay.SelectedIndex = cmbTakePay.FindStringExact(oTakePayTiers[0].TierID);
				return;
			}
			if (oTakePayTiers.Length > 1) {
				throw new ATCMException("More than one TakeOrPay limit Tier defined", ATCMException.ATEseverity.ATC_ERROR);
			}
		}

		private void PopulateUnitsCombo(string sDisplayUnit) {
			cmbUnits.Items.Clear();
			cmbUnits.Text = "";
			if (sDisplayUnit != null && sDisplayUnit.Length > 0) {
				// The box lists every label of the display unit's unit type, so values can only be
				// converted within that type.
				string sUnitType = m_ForecastFunctions.UnitConverter.GetUnitType(sDisplayUnit);
				ArrayList unitLabels = m_ForecastFunctions.UnitConverter.GetUnitLabels(sUnitType);
				foreach (string sLabel in unitLabels) {
					cmbUnits.Items.Add(sLabel);
				}
				// The display unit is written into the edit text rather than chosen as a list
				// item.
				cmbUnits.SelectedText = sDisplayUnit;
				cmbUnits.Enabled = true;
				return;
			}
			cmbUnits.SelectedText = "";
			cmbUnits.Enabled = false;
		}

		private void OrderPeriodsByDate() {
			// Renumbers periods 1 to n in start order and commits; starts at 08:00, 00:00 and
			// 04:00 get numbers 3, 1 and 2.
			DataRow[] rows = m_ForecastTable.Select("", "StartTime ASC");
			m_ForecastTable.BeginLoadData();
			for (int i = 0; i < rows.Length; i++) {
				DataRow row = rows[i];
				row["PeriodNumber"] = i + 1;
			}
			m_ForecastTable.EndLoadData();
			m_ForecastTable.AcceptChanges();
		}

		private ForecastData.PeriodRow GetPeriodRow(DataRow oRow) {
			// Maps a grid row to its Period row in the dataset by PeriodID.
			DataRow[] rows = m_ForecastData.Period.Select("ID='" + oRow["PeriodID"] + "'");
			Trace.Assert(rows.Length != 0, "No Period returned for PeriodID");
			return (ForecastData.PeriodRow)rows[0];
		}

		private ForecastData.ForecastValuesRow GetForeCastValueRow(DataRow oRow) {
			// Maps a grid row to this forecast's value row for the same period.
			DataRow[] rows = m_ForecastData.ForecastValues.Select("PeriodID='" + oRow["PeriodID"] + "' AND ForecastID='" + m_ForecastID + "'");
			return (ForecastData.ForecastValuesRow)rows[0];
		}

		private DataTable CreateForecastTable() {
			DataTable table = new DataTable("ForecastValues");
			DataColumn[] keys = new DataColumn[1];

			DataColumn colPeriodNumber = new DataColumn();
			colPeriodNumber.DataType = typeof(int);
			colPeriodNumber.ColumnName = "PeriodNumber";
			colPeriodNumber.Unique = false;
			// Auto-increment gives rows typed into the grid a period number without user input.
			colPeriodNumber.AutoIncrement = true;
			table.Columns.Add(colPeriodNumber);

			DataColumn colPeriodID = new DataColumn();
			colPeriodID.DataType = typeof(string);
			colPeriodID.ColumnName = "PeriodID";
			colPeriodID.Unique = false;
			table.Columns.Add(colPeriodID);

			DataColumn colStartTime = new DataColumn();
			colStartTime.DataType = typeof(DateTime);
			colStartTime.ColumnName = "StartTime";
			table.Columns.Add(colStartTime);

			DataColumn colEndTime = new DataColumn();
			colEndTime.DataType = typeof(DateTime);
			colEndTime.ColumnName = "EndTime";
			table.Columns.Add(colEndTime);

			DataColumn colForecast = new DataColumn();
			colForecast.DataType = typeof(double);
			colForecast.ColumnName = "Forecast";
			// A row added without a value holds 0.
			colForecast.DefaultValue = 0;
			table.Columns.Add(colForecast);

			table.PrimaryKey = keys;
			return table;
		}

		private void CreateGridStyles() {
			m_dgts = new DataGridTableStyle();
			m_dgts.MappingName = "ForecastValues";

			DataGridTextBoxColumn colPeriodNumber = new DataGridTextBoxColumn();
			colPeriodNumber.MappingName = "PeriodNumber";
			colPeriodNumber.HeaderText = "Period";
			// Zero width hides the two ID columns while keeping them at grid positions 0 and 1.
			colPeriodNumber.Width = 0;
			m_dgts.GridColumnStyles.Add(colPeriodNumber);

			DataGridTextBoxColumn colPeriodID = new DataGridTextBoxColumn();
			colPeriodID.MappingName = "PeriodID";
			colPeriodID.HeaderText = "Period ID";
			colPeriodID.Width = 0;
			m_dgts.GridColumnStyles.Add(colPeriodID);

			DataGridTextBoxColumn colStartTime = new DataGridTextBoxColumn();
			colStartTime.MappingName = "StartTime";
			colStartTime.HeaderText = "Start Date";
			colStartTime.Width = 100;
			m_dgts.GridColumnStyles.Add(colStartTime);

			DataGridTextBoxColumn colEndTime = new DataGridTextBoxColumn();
			colEndTime.MappingName = "EndTime";
			colEndTime.HeaderText = "End Date";
			colEndTime.Width = 100;
			m_dgts.GridColumnStyles.Add(colEndTime);

			DataGridTextBoxColumn colForecast = new DataGridTextBoxColumn();
			colForecast.MappingName = "Forecast";
			colForecast.HeaderText = "Forecast";
			colForecast.Width = 80;
			// SetFormatting replaces this with m_NumberFormat.
			colForecast.Format = "f4";
			m_dgts.GridColumnStyles.Add(colForecast);

			dgPeriodValues.TableStyles.Add(m_dgts);
		}

		private void PopulateForecastTable(DataTable oDt, string sForecastID) {
			oDt.BeginLoadData();
			// The forecast's value rows are read before the table is cleared. Each one is joined
			// to its Period row for number and times, and the result is committed, so later edits
			// are the only pending changes.
			DataRow[] values = m_ForecastData.ForecastValues.Select("ForecastID='" + sForecastID + "'");
			oDt.Rows.Clear();
			oDt.AcceptChanges();
			foreach (DataRow value in values) {
				DataRow period = m_ForecastData.Period.Rows.Find(value["PeriodID"]);
				DataRow newRow = oDt.NewRow();
				newRow["PeriodNumber"] = (int)period["PeriodNumber"];
				newRow["PeriodID"] = (string)period["ID"];
				newRow["StartTime"] = (DateTime)period["StartTime"];
				newRow["EndTime"] = (DateTime)period["EndTime"];
				newRow["Forecast"] = (double)value["Value"];
				oDt.Rows.Add(newRow);
			}
			oDt.AcceptChanges();
			oDt.EndLoadData();
		}

		private void FillCmbPeriodSet() {
			cmbPeriodSet.Items.Clear();
			// Fills the hidden period-set box with every period set ID.
			foreach (ForecastData.PeriodSetRow oPeriodSet in m_ForecastData.PeriodSet) {
				cmbPeriodSet.Items.Add(oPeriodSet.ID);
			}
		}

		private void UpdateRow(int index, DateTime dtstart, DateTime dtend, double dbValue) {
		}

		private string CreatePeriodSet() {
			string sPeriodSetID;
			int count = 0;
			DataRow[] periods = new DataRow[m_ForecastTable.Rows.Count];
			// One unattached Period row per grid row, in start order, numbered 1 to n and with no
			// set ID. Start and end are cast directly, so every row needs both times, which
			// ValidateData checks before it enables Apply.
			DataRow[] rows = m_ForecastTable.Select("", "StartTime ASC");
			foreach (DataRow row in rows) {
				ForecastData.PeriodRow oPeriod = m_ForecastData.Period.NewPeriodRow();
				oPeriod.PeriodNumber = count + 1;
				oPeriod.SetPeriodSetIDNull();
				oPeriod.StartTime = (DateTime)row["StartTime"];
				oPeriod.EndTime = (DateTime)row["EndTime"];
				periods[count++] = oPeriod;
			}
			// CreateNewPeriodSet returns the new set's ID, which is then looked up in
			// m_ForecastData and made the forecast's parent set.
			sPeriodSetID = m_ForecastFunctions.CreateNewPeriodSet(periods);
			m_ForecastTable.AcceptChanges();
			m_ForecastTable.EndLoadData();
			m_oForecast.PeriodSetRow = m_ForecastData.PeriodSet.FindByID(sPeriodSetID);
			return sPeriodSetID;
		}

		private void UpdateForecastValuePset() {
			try {
				ForecastData.PeriodSetRow oPeriodSet = m_ForecastData.PeriodSet.FindByID(m_PeriodSetID);
				ForecastData.PeriodRow[] oPeriods = (ForecastData.PeriodRow[])m_ForecastData.Period.Select("PeriodSetID='" + m_PeriodSetID + "'", "StartTime ASC");
				if (oPeriods.Length == 0) {
					return;
				}
				// The set spans from its first period's start to its last period's end; periods
				// 00:00–06:00, 06:00–12:00 and 12:00–18:00 give 00:00–18:00.
				oPeriodSet.StartTime = oPeriods[0].StartTime;
				oPeriodSet.EndTime = oPeriods[oPeriods.Length - 1].EndTime;
				ForecastData.ForecastRow oForecast = m_ForecastData.Forecast.FindByID(m_ForecastID);
				DataRow[] rows = m_ForecastTable.Select("", "StartTime ASC");
				// Values are matched by position: value i goes to the i-th period by start time
				// and is read from the table in the same start-time order.
				for (int i = 0; i < oPeriods.Length; i++) {
					m_ForecastData.ForecastValues.AddForecastValuesRow(oForecast, oPeriods[i], (double)rows[i]["Forecast"], oPeriods[i].PeriodNumber);
				}
				// New value rows are committed at once; errors are logged and thrown on to the
				// caller.
				m_ForecastData.AcceptChanges();
			} catch (Exception ex) {
				Console.Write("Error of Type {0} caught: ", ex.GetType().Name);
				Console.WriteLine("UpdateForecastValuePset Error: {0}", ex.Message);
				throw ex;
			}
		}

		private int GetNumberRowsSelected() {
			int count = 0;
			// Counts the view rows the grid marks as selected.
			for (int i = 0; i < m_dv.Count; i++) {
				if (dgPeriodValues.IsSelected(i)) {
					count++;
				}
			}
			return count;
		}

		private int GetSelectedRows(out int firstRow, out int lastRow) {
			int count = 0;
			firstRow = -1;
			lastRow = -1;
			// Returns the count and the first and last selected view rows, or -1 for both when
			// nothing is selected.
			for (int i = 0; i < m_dv.Count; i++) {
				if (dgPeriodValues.IsSelected(i)) {
					count++;
					if (firstRow == -1) {
						firstRow = i;
					}
				}
			}
			for (int i = m_dv.Count; i >= 0; i--) {
				if (dgPeriodValues.IsSelected(i) && lastRow == -1) {
					lastRow = i;
					break;
				}
			}
			return count;
		}

		private ArrayList GetSelectedRowsList() {
			ArrayList selected = new ArrayList();
			for (int i = 0; i < m_dv.Count; i++) {
				if (dgPeriodValues.IsSelected(i)) {
					selected.Add(i);
				}
			}
			return selected;
		}

		private void ProcessCopy() {
			int firstRow, lastRow;
			GetSelectedRows(out firstRow, out lastRow);
			if (firstRow < 0 || lastRow < 0) {
				return;
			}
			string text = "";
			string cellText;
			int columnCount = m_ForecastTable.Columns.Count;
			// Every row from the first to the last selected one is copied, including unselected
			// rows between them. Each row becomes one line of five tab-separated fields in column
			// order, and lines are joined by CRLF with no trailing break.
			for (int row = firstRow; row <= lastRow; row++) {
				for (int col = 0; col < columnCount; col++) {
					cellText = dgPeriodValues[row, col].ToString();
					if (col == 0) {
						text += cellText;
					} else {
						text = text + "\t" + cellText;
					}
				}
				if (row < lastRow) {
					text += "\r\n";
				}
			}
			if (text.Length > 0) {
				Clipboard.SetDataObject(text);
			}
		}

		private void ProcessPaste() {
			IDataObject data = Clipboard.GetDataObject();
			if (data.GetDataPresent(DataFormats.Text)) {
				string text = (string)data.GetData(DataFormats.Text);
				ArrayList lines = ParseClipBoard(text, "\r\n");
				ArrayList fields;
				string line;
				// Pasted rows are appended, never written over existing ones; with a highest
				// number of 5, two pasted lines get numbers 6 and 7.
				int periodNumber = GetHighestPeriodNumber();
				string field;
				int firstPeriod = 0;
				int lastPeriod = 0;
				int firstRow, lastRow;
				for (int n = 0; n < lines.Count; n++) {
					line = lines[n].ToString();
					fields = ParseClipBoard(line, "\t");
					// The number is taken before the try, so a line that fails to parse still uses
					// up a number; its error is shown and the next line goes on.
					periodNumber++;
					int fieldCount = fields.Count;
					try {
						DataRow newRow = m_ForecastTable.NewRow();
						newRow["PeriodNumber"] = periodNumber;
						if (fieldCount > 1) {
							// The first two fields, as laid out by ProcessCopy, are not read: the
							// PeriodID is built from the current period set ID and the new number.
							// Start, end and value are parsed with the current culture's
							// conversions.
							field = m_PeriodSetID + "." + Convert.ToString(periodNumber);
							newRow["PeriodID"] = field;
						}
						if (fieldCount > 2) {
							field = fields[2].ToString();
							newRow["StartTime"] = Convert.ToDateTime(field);
						}
						if (fieldCount > 3) {
							field = fields[3].ToString();
							newRow["EndTime"] = Convert.ToDateTime(field);
						}
						if (fieldCount > 4) {
							field = fields[4].ToString();
							newRow["Forecast"] = Convert.ToDouble(field);
						}
						// The table built by CreateForecastTable has no Unit column, so a sixth
						// field is ignored.
						if (fieldCount > 5 && m_ForecastTable.Columns.Contains("Unit")) {
							field = fields[5].ToString();
							newRow["Unit"] = field;
						}
						m_ForecastTable.Rows.Add(newRow);
						if (n == 0) {
							firstPeriod = periodNumber;
						}
						if (n == lines.Count - 1) {
							lastPeriod = periodNumber;
						}
					} catch (Exception ex) {
						MessageBox.Show(ex.Message, "Paste Error");
					}
					OnSaveRequired(true);
				}
				dgPeriodValues.Update();
				// Sorting by period number shows the pasted rows last, in paste order, so the
				// range from first to last pasted period can be selected.
				m_dv.Sort = "PeriodNumber ASC";
				firstRow = GetDataGridRowFromPeriodNo(firstPeriod);
				lastRow = GetDataGridRowFromPeriodNo(lastPeriod);
				if (firstRow >= 0 && lastRow >= 0) {
					for (int row = firstRow; row <= lastRow; row++) {
						dgPeriodValues.Select(row);
					}
				}
			}
		}

		private ArrayList ParseClipBoard(string text, string parseString) {
			int start = 0;
			int pos;
			int parseLength = parseString.Length;
			ArrayList items = new ArrayList();
			string item;
			bool bDone = false;
			while (!bDone) {
				// Splits text on the separator; text after the last separator becomes the final
				// item, and a trailing separator adds no empty item, so "a\r\nb\r\n" gives "a" and
				// "b".
				pos = text.IndexOf(parseString, start);
				if (pos > 0) {
					item = text.Substring(start, pos - start);
					items.Add(item);
					start = pos + parseLength;
				} else {
					if (start < text.Length) {
						pos = text.Length;
						item = text.Substring(start, pos - start);
						items.Add(item);
					}
					bDone = true;
				}
			}
			return items;
		}

		private int GetHighestPeriodNumber() {
			int highest = 0;
			string sPeriodNumber;
			int periodNumber;
			// Rows with an empty period number are skipped; an empty table gives 0.
			foreach (DataRow row in m_ForecastTable.Rows) {
				sPeriodNumber = row["PeriodNumber"].ToString();
				if (sPeriodNumber.Length > 0) {
					periodNumber = Convert.ToInt32(sPeriodNumber);
					if (periodNumber > highest) {
						highest = periodNumber;
					}
				}
			}
			return highest;
		}

		private int GetDataGridRowFromPeriodNo(int periodNumber) {
			int rowCount = m_dv.Count;
			string sPeriodNumber;
			int rowPeriodNumber;
			// Scans the view's rows in display order by the number in grid column 0 and returns -1
			// when none matches.
			for (int row = 0; row < rowCount; row++) {
				sPeriodNumber = dgPeriodValues[row, 0].ToString();
				if (sPeriodNumber.Length > 0) {
					rowPeriodNumber = Convert.ToInt32(sPeriodNumber);
				} else {
					rowPeriodNumber = 123456987;
				}
				if (rowPeriodNumber == periodNumber) {
					return row;
				}
			}
			return -1;
		}

		private void ucForecastView_HelpRequested(object sender, HelpEventArgs hlpevent) {
			HtmlHelp.ShowHelp(680218);
		}

		private void ProcessDeleteRecords() {
			ArrayList selectedRows = GetSelectedRowsList();
			int count = selectedRows.Count;
			if (count > 0) {
				string sPrompt;
				if (count == 1) {
					sPrompt = "Are you sure you want to delete this record?";
				} else {
					sPrompt = "Are you sure you want to delete these " + Convert.ToString(count) + " records?";
				}
				// The help handler is attached to the parent form only while the confirmation box
				// is open.
				this.FindForm().HelpRequested += new HelpEventHandler(ucForecastView_HelpRequested);
				DialogResult result = MessageBox.Show(sPrompt, "Confirm Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				this.FindForm().HelpRequested -= new HelpEventHandler(ucForecastView_HelpRequested);
				if (result == DialogResult.No) {
					return;
				}
				// Selected grid rows are turned into table rows by PeriodID before anything is
				// deleted, because the view indices would shift as rows go.
				ArrayList rowsToDelete = new ArrayList();
				DataRow row;
				for (int i = 0; i < count; i++) {
					int gridRow = (int)selectedRows[i];
					if (gridRow >= 0) {
						row = GetDatasetRowFromGridRowIndex(gridRow);
						if (row != null) {
							rowsToDelete.Add(row);
						}
					}
				}
				dgPeriodValues.SetDataBinding(null, "");
				for (int i = 0; i < rowsToDelete.Count; i++) {
					row = (DataRow)rowsToDelete[i];
					row.Delete();
				}
				// AcceptChanges removes the deleted rows from the table outright; the forecast
				// dataset is not touched until Apply.
				m_ForecastTable.AcceptChanges();
				dgPeriodValues.SetDataBinding(m_dv, "");
				OnSaveRequired(true);
			}
		}

		private DataRow GetDatasetRowFromGridRowIndex(int rowIndex) {
			// Reads the PeriodID from hidden grid column 1 and returns the first table row with
			// the same text, or null.
			string sGridPeriodID = dgPeriodValues[rowIndex, 1].ToString();
			string sPeriodID;
			foreach (DataRow row in m_ForecastTable.Rows) {
				sPeriodID = row["PeriodID"].ToString();
				if (sPeriodID.Equals(sGridPeriodID)) {
					return row;
				}
			}
			return null;
		}

		private void SetGridColumnWidths() {
			int width;
			string sColumnName;
			foreach (DataGridColumnStyle style in m_dgts.GridColumnStyles) {
				sColumnName = style.MappingName;
				// Only the visible columns are resized, each to its widest text and at most 200
				// pixels; the ID columns keep zero width.
				if (!sColumnName.Equals("PeriodID") && !sColumnName.Equals("PeriodNumber")) {
					width = LongestField(sColumnName);
					if (width > 200) {
						width = 200;
					}
					style.Width = width;
				}
			}
		}

		private int LongestField(string ColumnName) {
			int longest = 0;
			int width = 0;
			Graphics g = dgPeriodValues.CreateGraphics();
			// Widths come from each value's default ToString text and the header, measured in the
			// grid font, rounded up and padded by one space; a widest text of 87.3 px and a space
			// of 3.4 px give 88 + 4 = 92.
			int spaceWidth = Convert.ToInt32(Math.Ceiling(g.MeasureString(" ", dgPeriodValues.Font).Width));
			string text = "";
			string header;
			foreach (DataRow row in m_ForecastTable.Rows) {
				text = row[ColumnName].ToString();
				width = Convert.ToInt32(Math.Ceiling(g.MeasureString(text, dgPeriodValues.Font).Width));
				if (width > longest) {
					longest = width;
				}
			}
			header = m_dgts.GridColumnStyles[ColumnName].HeaderText;
			width = Convert.ToInt32(Math.Ceiling(g.MeasureString(header, dgPeriodValues.Font).Width));
			if (width > longest) {
				longest = width;
			}
			g.Dispose();
			return longest + spaceWidth;
		}

		private void SetFormatting() {
			// Start and end take the date format and the value column the number format; styles
			// not found are skipped.
			if (m_dgts != null) {
				DataGridTextBoxColumn column = (DataGridTextBoxColumn)m_dgts.GridColumnStyles["StartTime"];
				if (column != null) {
					column.Format = m_DateTimeFormat;
				}
				column = (DataGridTextBoxColumn)m_dgts.GridColumnStyles["EndTime"];
				if (column != null) {
					column.Format = m_DateTimeFormat;
				}
				column = (DataGridTextBoxColumn)m_dgts.GridColumnStyles["Forecast"];
				if (column != null) {
					column.Format = m_NumberFormat;
				}
			}
		}

		private void cmbUnits_SelectedIndexChanged(object sender, EventArgs e) {
			Cursor.Current = Cursors.WaitCursor;
			// Each ticked contract gets the new unit stored and reported to the host through
			// UnitChanged.
			for (int i = 0; i < chklbSelectedContracts.Items.Count; i++) {
				if (chklbSelectedContracts.GetItemChecked(i)) {
					m_ForecastFunctions.SetUnitForContract(chklbSelectedContracts.Items[i].ToString(), cmbUnits.Items[cmbUnits.SelectedIndex].ToString());
					UnitChangedEventArgs args = new UnitChangedEventArgs(chklbSelectedContracts.Items[i].ToString(), cmbUnits.Items[cmbUnits.SelectedIndex].ToString());
					OnUnitChanged(args);
				}
			}
			// ConvertValue receives the old unit, the new unit, each row's PeriodID and the
			// forecast ID; it runs while m_sUnit still holds the old unit. The grid is then
			// reloaded from the dataset, so unapplied grid edits are dropped.
			foreach (DataRow row in m_ForecastTable.Rows) {
				m_ForecastFunctions.ConvertValue(m_sUnit, cmbUnits.Items[cmbUnits.SelectedIndex].ToString(), row.ItemArray.GetValue(1).ToString(), m_ForecastID);
			}
			// Only after conversion does the new unit become the current one.
			m_sUnit = cmbUnits.Items[cmbUnits.SelectedIndex].ToString();
			PopulateForecastTable(m_ForecastTable, m_ForecastID);
			ValidateData();
			Cursor.Current = Cursors.Default;
		}

		#endregion
    }
}
