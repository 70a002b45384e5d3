/*
 * Shows optimiser periods in a read-only grid and lets the user tick optimiser contracts and the
 * forecasts that use them, choose a start and end period, and send these choices to the host as
 * events. The host sets ForecastFunctionsObject and then calls DisplayRecords. That call builds a
 * period table from the forecast functions object, sizes and formats the grid, and fills the two
 * checked lists and the two period combos. The m_bReadingData flag is shared state: while it is
 * set, the ItemCheck handlers raise nothing and the combo handlers skip keeping the two combos in
 * order. Ticking an item raises ContractSelected or ForecastSelected at once. The Update button
 * raises Message and UpdateFromOptimiser with the chosen range, then moves ticked contracts into
 * the forecast list and clears every forecast tick.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using BelneLia.AUCMManager.Forecast;


namespace BelneLia.ucOptimiserContractsView
{
	public class ucOptimiserContractsView : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckedListBox clbOptimserContracts;
		private System.Windows.Forms.DataGrid dgOptPeriods;
		private System.Windows.Forms.Label lblSelectContracts;
		private System.Windows.Forms.GroupBox grpPeriods;
		private System.Windows.Forms.CheckBox chkAllPeriods;
		private System.Windows.Forms.ComboBox cmbStartPeriod;
		private System.Windows.Forms.Label lblStartPeriod;
		private System.Windows.Forms.Label lblEndPeriod;
		private System.Windows.Forms.ComboBox cmbEndPeriod;
		/// <summary>
		/// Table style whose MappingName equals the name CreateTable gives its DataTable
		/// ("OptPeriods"), so the grid applies these column styles when the table is bound.
		/// </summary>
		private System.Windows.Forms.DataGridTableStyle m_dgts;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.CheckedListBox clbForecasts;
		private System.Windows.Forms.Label lblForecasts;
		private System.Windows.Forms.Label lblViewDescription;
		private System.Windows.Forms.Button btnUpdate;
		
		private System.Data.DataTable m_DataTable;
		/// <summary>
		/// Positions of the combo selections, counted from 1 in the combo's sort order rather than
		/// being PeriodNo values; 0 means nothing is selected.
		/// </summary>
		private int m_iStartPeriod;
		private int m_iEndPeriod;
		/// <summary>
		/// Set while lists and combos are refilled, so the handlers that setting Items,
		/// SelectedIndex or check state fires do not raise events to the host.
		/// </summary>
		private bool m_bReadingData;
		
		private string m_DateTimeFormat;
		private string m_NumberFormat;
		
		private System.DateTime m_StartTime;
		private System.DateTime m_EndTime;
	
		public event ForecastSelectedEventHandler ForecastSelected;
		public event ContractSelectedEventHandler ContractSelected;
		public event UpdateFromOptimiserEventHandler UpdateFromOptimiser;
		public event MessageEventHandler Message;

		private BelneLia.AUCMManager.Forecast.ForecastFunctions m_ForecastFunctions;

		public ucOptimiserContractsView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// These defaults must be set before CreateGridStyles, which copies m_DateTimeFormat
			// into the date column styles.
			m_DateTimeFormat = "g";
			m_NumberFormat = "n4";
			CreateGridStyles();
		}
		public BelneLia.AUCMManager.Forecast.ForecastFunctions ForecastFunctionsObject
		{
			get
			{
				return m_ForecastFunctions;
			}
			set
			{
				m_ForecastFunctions = value;
			}
		}
		/// <summary>
		/// ForecastFunctionsObject must be set first, because every step below reads
		/// m_ForecastFunctions. The table must exist before the widths and formats are set, since
		/// both read m_DataTable. Passing false keeps the IDs already stored in InterfaceDB, so
		/// earlier ticks come back checked.
		/// </summary>
		public void DisplayRecords(bool bResetSelections)
		{
			m_bReadingData = true;
			if (bResetSelections)
			{
				// Replacing both lists with empty ones makes every contract and forecast below
				// start unchecked.
				m_ForecastFunctions.InterfaceDB.ContractIDs = new ArrayList();
				m_ForecastFunctions.InterfaceDB.ForecastIDs = new ArrayList();
			}
			m_DataTable = CreateTable();
			SetPeriodGridColumnWidths();
			SetFormatting();

			dgOptPeriods.AllowSorting = false;
			dgOptPeriods.CaptionText = "Optimiser Periods";
			dgOptPeriods.ReadOnly = true;
			PopulateContractsCLB();
			PopulateForecastsCLB();
			PopulateStartCmb();
			PopulateEndCmb();
			m_bReadingData = false;
		}

		/// <summary>
		/// Only stores the format; the grid and combos pick it up the next time SetFormatting runs,
		/// through ChangeFormat or DisplayRecords.
		/// </summary>
		public string DateTimeFormat
		{
			set
			{
				m_DateTimeFormat = value;
			}
		}

		public string NumberFormat
		{
			set
			{
				m_NumberFormat = value;
			}
		}

		/// <summary>
		/// Needs DisplayRecords to have run first, because SetFormatting refills the combos from
		/// m_DataTable. Refilling them also resets the range to first through last.
		/// </summary>
		public void ChangeFormat(string NumberFormat, string DateTimeFormat)
		{
			m_NumberFormat = NumberFormat;
			m_DateTimeFormat = DateTimeFormat;
			SetFormatting();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private DataTable CreateTable()
		{
			DataColumn column;

			// Create Table
			DataTable t = new DataTable("OptPeriods");

			// Create Columns and add to table
			column = new DataColumn();
			column.DataType = System.Type.GetType("System.Int32");
			// A period number that appears twice in OptimiserPeriods makes Rows.Add throw, so each
			// grid row has its own period.
			column.Unique = true;
			column.ColumnName = "PeriodNo";
			t.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.DateTime");
			column.ColumnName = "StartTime";
			t.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.DateTime");
			column.ColumnName = "EndTime";
			t.Columns.Add(column);

			// Add rows to table
			DataRow[] PeriodRows = m_ForecastFunctions.OptimiserPeriods();
			foreach (DataRow r in PeriodRows)
			{
				object[] dr = new object[3];
				dr[0] = r["PeriodNo"];
				// These casts throw if a period row holds DBNull for a time.
				dr[1] = (System.DateTime)r["StartTime"];
				dr[2] = (System.DateTime)r["EndTime"];
				t.Rows.Add(dr);
			}

			// Binding replaces the grid's data on every DisplayRecords call; the style added in
			// CreateGridStyles applies because the table is named "OptPeriods".
			dgOptPeriods.SetDataBinding(t, "");
			return t;
		}
		private void CreateGridStyles()
		{
			m_dgts = new DataGridTableStyle();
			m_dgts.MappingName = "OptPeriods";

			DataGridTextBoxColumn Col1 = new DataGridTextBoxColumn();
			Col1.MappingName = "PeriodNo";
			Col1.HeaderText = "Period";
			Col1.Width = 30;
			m_dgts.GridColumnStyles.Add(Col1);

			DataGridTextBoxColumn Col2 = new DataGridTextBoxColumn();
			Col2.MappingName = "StartTime";
			Col2.HeaderText = "Start Date";
			Col2.Format = m_DateTimeFormat;
			Col2.Alignment = HorizontalAlignment.Right;
			Col2.Width = 130;
			m_dgts.GridColumnStyles.Add(Col2);

			DataGridTextBoxColumn Col3 = new DataGridTextBoxColumn();
			Col3.MappingName = "EndTime";
			Col3.HeaderText = "End Date";
			Col3.Format = m_DateTimeFormat;
			Col3.Alignment = HorizontalAlignment.Right;
			Col3.Width = 130;
			m_dgts.GridColumnStyles.Add(Col3);

			dgOptPeriods.TableStyles.Add(m_dgts);
		}
		/// <summary>
		/// Lists only the available contracts that are also optimiser contracts. A contract is
		/// checked when its string form is among the selected contract IDs; matching against the
		/// optimiser list uses the item object itself.
		/// </summary>
		private void PopulateContractsCLB()
		{
			clbOptimserContracts.BeginUpdate();
			clbOptimserContracts.Items.Clear();
			ArrayList SelectedContracts = m_ForecastFunctions.InterfaceDB.ContractIDs;
			ArrayList ContractList = m_ForecastFunctions.GetAvailableContracts(true);
			foreach (object s in ContractList)
			{
				// The optimiser contract list is fetched again for each contract in the loop.
				ArrayList OptimiserContracts = m_ForecastFunctions.InterfaceDB.OptimiserContractIDs();
				if (OptimiserContracts.Contains(s))
				{
					if (SelectedContracts.Contains(s.ToString()))
					{
						clbOptimserContracts.Items.Add(s, CheckState.Checked);
					}
					else
					{
						clbOptimserContracts.Items.Add(s, CheckState.Unchecked);
					}
				}
			}
			clbOptimserContracts.EndUpdate();
		}
		/// <summary>
		/// Each forecast is added at most once: the break after its first child contract whose
		/// UtilityRef is an optimiser contract stops the inner loop. Forecasts with no such
		/// contract are left out.
		/// </summary>
		private void PopulateForecastsCLB()
		{
			clbForecasts.BeginUpdate();
			clbForecasts.Items.Clear();
			ArrayList ForecastList = m_ForecastFunctions.InterfaceDB.ForecastIDs;
			ArrayList OptimiserContracts = m_ForecastFunctions.InterfaceDB.OptimiserContractIDs();
			DataRow[] ForecastRows = m_ForecastFunctions.Forecast.Forecast.Select();
			foreach (DataRow drf in ForecastRows)
			{
				DataRow[] ContractRows = drf.GetChildRows("ForecastContract");
				foreach (DataRow drc in ContractRows)
				{
					if (OptimiserContracts.Contains((string)drc["UtilityRef"]))
					{
						if(ForecastList.Contains((string)drf["ID"]))
						{
							// The item shown is the Legend, so the text later passed to
							// subscribers as a forecast ID is this Legend and not drf["ID"].
							clbForecasts.Items.Add(drf["Legend"], CheckState.Checked);
							break;
						}
						else
						{
							clbForecasts.Items.Add(drf["Legend"], CheckState.Unchecked);
							break;
						}
					}
				}
			}
			clbForecasts.EndUpdate();
		}
		/// <summary>
		/// Items look like "3 : " followed by the start time in m_DateTimeFormat. With no periods,
		/// nothing is selected.
		/// </summary>
		private void PopulateStartCmb()
		{
			cmbStartPeriod.BeginUpdate();
			cmbStartPeriod.Items.Clear();
			System.DateTime Date;
			string Item;
			// Item i is the i-th period in StartTime order, so SelectedIndex + 1 is a position in
			// that order. If period 7 starts earliest, index 0 shows "7 : …" and m_iStartPeriod
			// becomes 1.
			DataRow[] PeriodRows = m_DataTable.Select("", "StartTime");
			for (int i = 0; i < m_DataTable.Rows.Count; i++)
			{
				// Turns the stored DateTime into text and parses it back with the current culture
				// before applying m_DateTimeFormat.
				Date = System.Convert.ToDateTime(PeriodRows[i].ItemArray[1].ToString());
				string DisplayDate = Date.ToString(m_DateTimeFormat);
				Item = PeriodRows[i].ItemArray[0].ToString()+" : " + DisplayDate;
				cmbStartPeriod.Items.Add(Item);
			}
			if (cmbStartPeriod.Items.Count > 0)
				cmbStartPeriod.SelectedIndex = 0;
			cmbStartPeriod.EndUpdate();
		}
		private void PopulateEndCmb()
		{
			cmbEndPeriod.BeginUpdate();
			cmbEndPeriod.Items.Clear();
			System.DateTime Date;
			string Item;
			DataRow[] PeriodRows = m_DataTable.Select("", "EndTime");
			for (int i = 0; i < m_DataTable.Rows.Count; i++)
			{
				Date = System.Convert.ToDateTime(PeriodRows[i].ItemArray[2].ToString());
				string DisplayDate = Date.ToString(m_DateTimeFormat);
				Item = PeriodRows[i].ItemArray[0].ToString()+" : " + DisplayDate;
				cmbEndPeriod.Items.Add(Item);
			}
			// With no periods, Count - 1 is -1, which leaves the end combo with nothing selected
			// instead of throwing.
			cmbEndPeriod.SelectedIndex = cmbEndPeriod.Items.Count-1;
			cmbEndPeriod.EndUpdate();
		}
		/// <summary>
		/// Replaces the fixed widths set in CreateGridStyles with measured ones, each capped at 200
		/// pixels. Example: a longest cell measuring 250 pixels gets a column 200 pixels wide.
		/// </summary>
		private void SetPeriodGridColumnWidths()
		{
			int iWidth = 0;
			int iColumnWidth;
			string ColumnName;
			foreach (DataGridColumnStyle dgColumn in m_dgts.GridColumnStyles)
			{
				ColumnName = dgColumn.MappingName;
				iColumnWidth = LongestField(ColumnName);
				if (iColumnWidth > 200)
				{
					iColumnWidth = 200;
				}
				dgColumn.Width = iColumnWidth;
				iWidth += iColumnWidth;
			}
		}
		/// <summary>
		/// Measures each cell's default ToString text, not the formatted grid text, and also
		/// measures the column Caption. Caption is never set here, so it is the column name, such
		/// as "PeriodNo". The result is the widest of these, rounded up, plus one space: widest
		/// 112.3 and space 3.6 gives 113 + 4 = 117. An empty table gives the caption width plus one
		/// space.
		/// </summary>
		private int LongestField(string ColumnName)
		{
			int iMaxWidth = 0;
			int iWidth = 0;
			Graphics g = dgOptPeriods.CreateGraphics(); 
			System.Int32 widthSpace = System.Convert.ToInt32(System.Math.Ceiling(g.MeasureString(" ", dgOptPeriods.Font).Width));
			string sText = "";
			foreach (DataRow r in m_DataTable.Rows)
			{
				sText = r[ColumnName].ToString();
				iWidth = System.Convert.ToInt32(System.Math.Ceiling (g.MeasureString(sText, dgOptPeriods.Font).Width));
			
				if (iWidth > iMaxWidth)
				{
					iMaxWidth = iWidth;
				}
			}
			sText = m_DataTable.Columns[ColumnName].Caption;
			iWidth = System.Convert.ToInt32(System.Math.Ceiling(g.MeasureString(sText, dgOptPeriods.Font).Width));

			if (iWidth > iMaxWidth)
			{
				iMaxWidth = iWidth;
			}
			g.Dispose();
			return (iMaxWidth + widthSpace);
		}
		/// <summary>
		/// The previous flag value is saved and then restored, not cleared. Inside DisplayRecords
		/// the flag therefore stays set, and from ChangeFormat it drops back to false.
		/// </summary>
		private void SetFormatting()
		{
			if (m_dgts != null)
			{
				DataGridTextBoxColumn dgTBColumn;
				dgTBColumn = (DataGridTextBoxColumn)m_dgts.GridColumnStyles["StartTime"];
				if (dgTBColumn != null)
				{
					dgTBColumn.Format = m_DateTimeFormat;
				}

				dgTBColumn = (DataGridTextBoxColumn)m_dgts.GridColumnStyles["EndTime"];
				if (dgTBColumn != null)
				{
					dgTBColumn.Format = m_DateTimeFormat;
				}
			}
			bool bHold;
			bHold = m_bReadingData;
			m_bReadingData = true;
			PopulateStartCmb();
			PopulateEndCmb();
			m_bReadingData = bHold;
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.clbOptimserContracts = new System.Windows.Forms.CheckedListBox();
			this.dgOptPeriods = new System.Windows.Forms.DataGrid();
			this.lblSelectContracts = new System.Windows.Forms.Label();
			this.grpPeriods = new System.Windows.Forms.GroupBox();
			this.cmbEndPeriod = new System.Windows.Forms.ComboBox();
			this.lblEndPeriod = new System.Windows.Forms.Label();
			this.lblStartPeriod = new System.Windows.Forms.Label();
			this.cmbStartPeriod = new System.Windows.Forms.ComboBox();
			this.chkAllPeriods = new System.Windows.Forms.CheckBox();
			this.clbForecasts = new System.Windows.Forms.CheckedListBox();
			this.lblForecasts = new System.Windows.Forms.Label();
			this.lblViewDescription = new System.Windows.Forms.Label();
			this.btnUpdate = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgOptPeriods)).BeginInit();
			this.grpPeriods.SuspendLayout();
			this.SuspendLayout();
			// 
			// clbOptimserContracts
			// 
			this.clbOptimserContracts.CheckOnClick = true;
			this.clbOptimserContracts.Location = new System.Drawing.Point(4, 88);
			this.clbOptimserContracts.Name = "clbOptimserContracts";
			this.clbOptimserContracts.Size = new System.Drawing.Size(252, 139);
			this.clbOptimserContracts.TabIndex = 0;
			this.clbOptimserContracts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbOptimserContracts_ItemCheck);
			// 
			// dgOptPeriods
			// 
			this.dgOptPeriods.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.dgOptPeriods.DataMember = "";
			this.dgOptPeriods.FlatMode = true;
			this.dgOptPeriods.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOptPeriods.Location = new System.Drawing.Point(264, 116);
			this.dgOptPeriods.Name = "dgOptPeriods";
			this.dgOptPeriods.ParentRowsVisible = false;
			this.dgOptPeriods.RowHeadersVisible = false;
			this.dgOptPeriods.Size = new System.Drawing.Size(328, 336);
			this.dgOptPeriods.TabIndex = 1;
			// 
			// lblSelectContracts
			// 
			this.lblSelectContracts.Location = new System.Drawing.Point(8, 52);
			this.lblSelectContracts.Name = "lblSelectContracts";
			this.lblSelectContracts.Size = new System.Drawing.Size(236, 32);
			this.lblSelectContracts.TabIndex = 2;
			this.lblSelectContracts.Text = "Create new forecasts for one or more of these (unassigned) contracts from optimis" +
				"er results:";
			// 
			// grpPeriods
			// 
			this.grpPeriods.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.grpPeriods.Controls.Add(this.cmbEndPeriod);
			this.grpPeriods.Controls.Add(this.lblEndPeriod);
			this.grpPeriods.Controls.Add(this.lblStartPeriod);
			this.grpPeriods.Controls.Add(this.cmbStartPeriod);
			this.grpPeriods.Controls.Add(this.chkAllPeriods);
			this.grpPeriods.Location = new System.Drawing.Point(264, 4);
			this.grpPeriods.Name = "grpPeriods";
			this.grpPeriods.Size = new System.Drawing.Size(328, 108);
			this.grpPeriods.TabIndex = 3;
			this.grpPeriods.TabStop = false;
			this.grpPeriods.Text = "Periods";
			// 
			// cmbEndPeriod
			// 
			this.cmbEndPeriod.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.cmbEndPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbEndPeriod.Enabled = false;
			this.cmbEndPeriod.Location = new System.Drawing.Point(84, 76);
			this.cmbEndPeriod.Name = "cmbEndPeriod";
			this.cmbEndPeriod.Size = new System.Drawing.Size(236, 21);
			this.cmbEndPeriod.TabIndex = 4;
			this.cmbEndPeriod.SelectedIndexChanged += new System.EventHandler(this.cmbEndPeriod_SelectedIndexChanged);
			// 
			// lblEndPeriod
			// 
			this.lblEndPeriod.Location = new System.Drawing.Point(8, 76);
			this.lblEndPeriod.Name = "lblEndPeriod";
			this.lblEndPeriod.Size = new System.Drawing.Size(68, 20);
			this.lblEndPeriod.TabIndex = 3;
			this.lblEndPeriod.Text = "End Period";
			// 
			// lblStartPeriod
			// 
			this.lblStartPeriod.Location = new System.Drawing.Point(8, 48);
			this.lblStartPeriod.Name = "lblStartPeriod";
			this.lblStartPeriod.Size = new System.Drawing.Size(68, 20);
			this.lblStartPeriod.TabIndex = 2;
			this.lblStartPeriod.Text = "Start Period";
			// 
			// cmbStartPeriod
			// 
			this.cmbStartPeriod.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.cmbStartPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbStartPeriod.Enabled = false;
			this.cmbStartPeriod.Location = new System.Drawing.Point(84, 48);
			this.cmbStartPeriod.Name = "cmbStartPeriod";
			this.cmbStartPeriod.Size = new System.Drawing.Size(236, 21);
			this.cmbStartPeriod.TabIndex = 1;
			this.cmbStartPeriod.SelectedIndexChanged += new System.EventHandler(this.cmbStartPeriod_SelectedIndexChanged);
			// 
			// chkAllPeriods
			// 
			this.chkAllPeriods.Checked = true;
			this.chkAllPeriods.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAllPeriods.Location = new System.Drawing.Point(8, 24);
			this.chkAllPeriods.Name = "chkAllPeriods";
			this.chkAllPeriods.Size = new System.Drawing.Size(164, 20);
			this.chkAllPeriods.TabIndex = 0;
			this.chkAllPeriods.Text = "All Periods";
			this.chkAllPeriods.CheckedChanged += new System.EventHandler(this.chkAllPeriods_CheckedChanged);
			// 
			// clbForecasts
			// 
			this.clbForecasts.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.clbForecasts.CheckOnClick = true;
			this.clbForecasts.Location = new System.Drawing.Point(4, 272);
			this.clbForecasts.Name = "clbForecasts";
			this.clbForecasts.Size = new System.Drawing.Size(252, 214);
			this.clbForecasts.TabIndex = 4;
			this.clbForecasts.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbForecasts_ItemCheck);
			// 
			// lblForecasts
			// 
			this.lblForecasts.Location = new System.Drawing.Point(8, 236);
			this.lblForecasts.Name = "lblForecasts";
			this.lblForecasts.Size = new System.Drawing.Size(244, 32);
			this.lblForecasts.TabIndex = 5;
			this.lblForecasts.Text = "Update one or more of these forecasts from optimiser results:";
			// 
			// lblViewDescription
			// 
			this.lblViewDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblViewDescription.Location = new System.Drawing.Point(8, 8);
			this.lblViewDescription.Name = "lblViewDescription";
			this.lblViewDescription.Size = new System.Drawing.Size(240, 44);
			this.lblViewDescription.TabIndex = 6;
			this.lblViewDescription.Text = "Create or update forecasts from optimiser results.";
			// 
			// btnUpdate
			// 
			this.btnUpdate.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnUpdate.Location = new System.Drawing.Point(496, 460);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(88, 24);
			this.btnUpdate.TabIndex = 7;
			this.btnUpdate.Text = "&Update";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// ucOptimiserContractsView
			// 
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.lblViewDescription);
			this.Controls.Add(this.lblForecasts);
			this.Controls.Add(this.clbForecasts);
			this.Controls.Add(this.clbOptimserContracts);
			this.Controls.Add(this.dgOptPeriods);
			this.Controls.Add(this.lblSelectContracts);
			this.Controls.Add(this.grpPeriods);
			this.Name = "ucOptimiserContractsView";
			this.Size = new System.Drawing.Size(596, 492);
			((System.ComponentModel.ISupportInitialize)(this.dgOptPeriods)).EndInit();
			this.grpPeriods.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Exceptions thrown by subscribers reach the caller; the ItemCheck handlers depend on this
		/// to undo a tick.
		/// </summary>
		protected virtual void OnForecastSelected(ForecastSelectedEventArgs e)
		{
			if (ForecastSelected != null)
			{
				// Invokes the delegates. 
				ForecastSelected(this, e);
			}
		}
		protected virtual void OnContractSelected(ContractSelectedEventArgs e)
		{
			if (ContractSelected != null)
			{
				// Invokes the delegates. 
				ContractSelected(this, e);
			}
		}
		protected virtual void OnUpdateFromOptimiser(UpdateFromAUEventArgs e)
		{
			if (UpdateFromOptimiser != null)
			{
				// Invokes the delegates. 
				UpdateFromOptimiser(this, e);
			}
		}
		protected virtual void OnMessage(BelneLia.AUCMManager.MessageEventArgs e)
		{
			if (Message != null)
			{
				// Invokes the delegates. 
				Message(this, e);
			}
		}


		/// <summary>
		/// The combos are disabled while All Periods is ticked, and the range is forced back to
		/// first through last. Index 0 needs at least one period in the start combo.
		/// </summary>
		private void chkAllPeriods_CheckedChanged(object sender, System.EventArgs e)
		{
			if (chkAllPeriods.Checked)
			{
				cmbStartPeriod.Enabled = false;
				cmbEndPeriod.Enabled = false;
				cmbStartPeriod.SelectedIndex = 0;
				cmbEndPeriod.SelectedIndex = cmbEndPeriod.Items.Count-1;
			}
			else
			{
				cmbStartPeriod.Enabled = true;
				cmbEndPeriod.Enabled = true;
			}
		}

		/// <summary>
		/// ItemCheck fires before the check state changes, so NewValue is the state being set.
		/// When a subscriber throws, the item keeps its check. Indeterminate raises nothing.
		/// </summary>
		private void clbOptimserContracts_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Checks made during DisplayRecords, SetFormatting or the forecast handler are ignored
			// here.
			if (m_bReadingData) 
				return;
			Cursor.Current = Cursors.WaitCursor;
			string ContractID;
			ContractID = clbOptimserContracts.Items[e.Index].ToString();
			if (e.NewValue == CheckState.Checked)
			{
				//OnContractSelected call
				try 
				{
					ContractSelectedEventArgs ContractArgs = 
						new ContractSelectedEventArgs(ContractID, true);
					OnContractSelected(ContractArgs);
				}
				catch (Exception){ e.NewValue = e.CurrentValue; }
			}
			else if (e.NewValue == CheckState.Unchecked)
			{
				//OnContractUnSelected call
				try 
				{
					ContractSelectedEventArgs ContractArgs = 
						new ContractSelectedEventArgs(ContractID, false);
					OnContractSelected(ContractArgs);
				}
				catch (Exception){ e.NewValue = e.CurrentValue; }
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Sets m_bReadingData for the length of the call, so any check changes a subscriber makes
		/// to this list do not re-enter this handler. The ID passed on is the item text, which for
		/// forecasts is the Legend.
		/// </summary>
		private void clbForecasts_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (m_bReadingData) 
				return;
			Cursor.Current = Cursors.WaitCursor;
			Console.WriteLine(e.ToString());
			clbForecasts.BeginUpdate();
			m_bReadingData = true;
			string ForecastID;
			ForecastID = clbForecasts.Items[e.Index].ToString();
			if (e.NewValue == CheckState.Checked)
			{
				//OnForecastSelected call
				try
				{
					ForecastSelectedEventArgs ForecastArgs =
						new ForecastSelectedEventArgs(ForecastID, true);
					OnForecastSelected(ForecastArgs);
				}
				catch (Exception){ e.NewValue = e.CurrentValue; }
			}
			else if (e.NewValue == CheckState.Unchecked)
			{
				//OnForecastUnSelected call
				try
				{
					ForecastSelectedEventArgs ForecastArgs =
						new ForecastSelectedEventArgs(ForecastID, false);
					OnForecastSelected(ForecastArgs);
				}
				catch (Exception){ e.NewValue = e.CurrentValue; }
			}
			clbForecasts.EndUpdate();
			m_bReadingData = false;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// m_iStartPeriod and m_StartTime are updated even during a reload.
		/// </summary>
		private void cmbStartPeriod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataRow[] PeriodRows = m_DataTable.Select("", "StartTime");
			// SelectedIndex -1 gives 0, and m_StartTime then keeps its old value.
			m_iStartPeriod = cmbStartPeriod.SelectedIndex+1;
			if (m_iStartPeriod > 0)
				m_StartTime = (System.DateTime)PeriodRows[m_iStartPeriod-1]["StartTime"];
			if (m_bReadingData)
				return;
			// Keeps start at or before end by moving the end combo up. With end at index 2 and
			// start picked at index 5, end moves to index 5; its own handler then finds start no
			// later than end and stops.
			if (cmbStartPeriod.SelectedIndex > (m_iEndPeriod-1))
				cmbEndPeriod.SelectedIndex = cmbStartPeriod.SelectedIndex;
		}

		/// <summary>
		/// The periods sent are the 1-based combo positions. The Message event is raised before
		/// UpdateFromOptimiser.
		/// </summary>
		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			string UpdateMessage= string.Format(
				"Update Forecasts from period {0} ({1}) to {2}({3})", 
				m_iStartPeriod,
				m_StartTime,
				m_iEndPeriod,
				m_EndTime);
			BelneLia.AUCMManager.MessageEventArgs MessageArgs = 
				new BelneLia.AUCMManager.MessageEventArgs(
				UpdateMessage, 
				BelneLia.AUCMManager.ATCMException.ATEseverity.INFORMATION,
				true);
			OnMessage(MessageArgs);
			UpdateFromAUEventArgs UpdateArgs =
				new UpdateFromAUEventArgs(m_iStartPeriod, m_iEndPeriod);
			OnUpdateFromOptimiser(UpdateArgs);
			object o;
			for (int i=0; i < clbOptimserContracts.Items.Count; i++)
			{
				
				if (clbOptimserContracts.GetItemChecked(i))
				{
					o = clbOptimserContracts.Items[i];
					// Removing an item shifts the later items down one, so i-- makes the loop
					// check the same index again. With items A, B (ticked), C, B is removed, C
					// moves to index 1, and C is checked next. Moved items are added unchecked.
					clbOptimserContracts.Items.Remove(o);
					clbForecasts.Items.Add(o);
					i--;
				}
			}
			for (int i=0; i < clbForecasts.Items.Count; i++)
			{
				if (clbForecasts.GetItemChecked(i))
				{
					// SetItemChecked fires ItemCheck with m_bReadingData false, so each cleared
					// tick raises ForecastSelected with Selected false.
					clbForecasts.SetItemChecked(i, false);
				}
			}
		}

		/// <summary>
		/// Looks up EndTime from the row at this position in StartTime order, not EndTime order.
		/// </summary>
		private void cmbEndPeriod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DataRow[] PeriodRows = m_DataTable.Select("", "StartTime");
			m_iEndPeriod = cmbEndPeriod.SelectedIndex+1;
			if (m_iEndPeriod > 0)
				m_EndTime = (System.DateTime)PeriodRows[m_iEndPeriod-1]["EndTime"];
			if (m_bReadingData) 
				return;
			// Mirrors the start handler: if the start position is past the new end, start moves
			// down to the end index. Its handler then finds nothing to change.
			if((m_iStartPeriod-1) > cmbEndPeriod.SelectedIndex)
				cmbStartPeriod.SelectedIndex = cmbEndPeriod.SelectedIndex;
		}

	}
	//
	// Event Definitions
	//
	public class ForecastSelectedEventArgs : System.EventArgs
	{
		protected string sID;
		protected bool bSelected;

		public ForecastSelectedEventArgs(string ID, bool Selected)
		{
			sID = ID;
			bSelected = Selected;
		}
		public string ID
		{
			get
			{
				return sID;
			}
		}
		public bool Selected
		{
			get
			{
				return bSelected;
			}
		}
	}
	/// <summary>
	/// Adds no members, so handlers can treat it as a ForecastSelectedEventArgs with the same ID
	/// and Selected values.
	/// </summary>
	public class ContractSelectedEventArgs : ForecastSelectedEventArgs
	{
		public ContractSelectedEventArgs(string ID, bool Selected)
			: base(ID, Selected) {}
	}
	/// <summary>
	/// StartPeriod and EndPeriod hold the 1-based combo positions from btnUpdate_Click, or 0 when a
	/// combo has nothing selected.
	/// </summary>
	public class UpdateFromAUEventArgs : System.EventArgs
	{
		protected int m_StartPeriod;
		protected int m_EndPeriod;
		public UpdateFromAUEventArgs(int StartPeriod, int EndPeriod)
		{
			m_StartPeriod = StartPeriod;
			m_EndPeriod = EndPeriod;
		}
		public int StartPeriod
		{
			get
			{
				return m_StartPeriod;
			}
		}
		public int EndPeriod
		{
			get
			{
				return m_EndPeriod;
			}
		}
	}
}
