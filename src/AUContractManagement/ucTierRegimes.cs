/*
 * Shows and edits the regimes priced for a single tier: a grid of regime name, legend, start and
 * end time, price and precedence, plus a tree node listing the tier's regimes. A caller sets
 * TariffData, TierID and TierNode, then calls initialiseDisplay, which rebuilds the grid from the
 * tier's tblTierPrices rows and their tblRegimes rows. Add, Create and Remove change
 * tblTierPrices, tblTierPriceRegime and the tree at once, leaving the table changes pending. Save
 * writes edited grid cells back and accepts the pending changes. Cancel rejects them and rebuilds
 * the tree to match.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelneLia.AUCMManager.Regimes;
using System.Text.RegularExpressions;

namespace BelneLia.AUContractManagement
{
	public class ucTierRegimes : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.DataGrid dataGridTierPrices;
		private System.Windows.Forms.Label lblTitle;
		/// <summary>
		/// Tier price rows from the last initialiseDisplay; their count is the number of grid rows
		/// Remove and Save treat as regimes.
		/// </summary>
		private TariffData.tblTierPricesRow [] m_data;
		private TariffData m_TariffData;
		private string m_TierID;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Button buttonEquation;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelEquation;
		private System.Windows.Forms.TextBox textBoxEquation;
		/// <summary>
		/// Regime nodes for this tier sit under Nodes[0] of this node; Add, Remove, Cancel and
		/// Create all edit that child collection.
		/// </summary>
		private System.Windows.Forms.TreeNode myTierNode;
		private System.Windows.Forms.Button buttonCreate;
		private System.ComponentModel.Container components = null;

		public ucTierRegimes()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGridTierPrices = new System.Windows.Forms.DataGrid();
			this.lblTitle = new System.Windows.Forms.Label();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.buttonEquation = new System.Windows.Forms.Button();
			this.buttonSave = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelEquation = new System.Windows.Forms.Label();
			this.textBoxEquation = new System.Windows.Forms.TextBox();
			this.buttonCreate = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dataGridTierPrices)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridTierPrices
			// 
			this.dataGridTierPrices.DataMember = "";
			this.dataGridTierPrices.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTierPrices.Location = new System.Drawing.Point(8, 32);
			this.dataGridTierPrices.Name = "dataGridTierPrices";
			this.dataGridTierPrices.Size = new System.Drawing.Size(448, 232);
			this.dataGridTierPrices.TabIndex = 0;
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(8, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(448, 23);
			this.lblTitle.TabIndex = 1;
			this.lblTitle.Text = "label1";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(104, 308);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(64, 25);
			this.buttonAdd.TabIndex = 2;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Location = new System.Drawing.Point(176, 308);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(64, 25);
			this.buttonRemove.TabIndex = 3;
			this.buttonRemove.Text = "Remove";
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// buttonEquation
			// 
			this.buttonEquation.Location = new System.Drawing.Point(248, 308);
			this.buttonEquation.Name = "buttonEquation";
			this.buttonEquation.Size = new System.Drawing.Size(64, 25);
			this.buttonEquation.TabIndex = 4;
			this.buttonEquation.Text = "Equation";
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(320, 308);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(64, 25);
			this.buttonSave.TabIndex = 5;
			this.buttonSave.Text = "Save";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(392, 308);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(64, 25);
			this.buttonCancel.TabIndex = 6;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelEquation
			// 
			this.labelEquation.Location = new System.Drawing.Point(8, 264);
			this.labelEquation.Name = "labelEquation";
			this.labelEquation.Size = new System.Drawing.Size(56, 23);
			this.labelEquation.TabIndex = 7;
			this.labelEquation.Text = "Equation:";
			// 
			// textBoxEquation
			// 
			this.textBoxEquation.Location = new System.Drawing.Point(64, 264);
			this.textBoxEquation.Multiline = true;
			this.textBoxEquation.Name = "textBoxEquation";
			this.textBoxEquation.ReadOnly = true;
			this.textBoxEquation.Size = new System.Drawing.Size(392, 40);
			this.textBoxEquation.TabIndex = 8;
			this.textBoxEquation.Text = "";
			// 
			// buttonCreate
			// 
			this.buttonCreate.Location = new System.Drawing.Point(42, 308);
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Size = new System.Drawing.Size(56, 25);
			this.buttonCreate.TabIndex = 9;
			this.buttonCreate.Text = "Create";
			this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
			// 
			// ucTierRegimes
			// 
			this.Controls.Add(this.buttonCreate);
			this.Controls.Add(this.textBoxEquation);
			this.Controls.Add(this.labelEquation);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSave);
			this.Controls.Add(this.buttonEquation);
			this.Controls.Add(this.buttonRemove);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.dataGridTierPrices);
			this.Name = "ucTierRegimes";
			this.Size = new System.Drawing.Size(464, 366);
			((System.ComponentModel.ISupportInitialize)(this.dataGridTierPrices)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		public TariffData TariffData
		{
			set
			{
				m_TariffData = value;
			}
			get
			{
				return m_TariffData;
			}
		}
		public string TierID
		{
			set
			{
				m_TierID = value;
			}
			get
			{
				return m_TierID;
			}
		}
		public TreeNode TierNode
		{
			set
			{
				myTierNode = value;
			}
			get
			{
				return myTierNode;
			}
		}

		public void initialiseDisplay()
		{
			// Quotes in the tier ID are doubled so the filter expression stays one string literal,
			// and a null ID filters on the empty string.
			m_data = (TariffData.tblTierPricesRow [])(m_TariffData.tblTierPrices.Select("TierID='" + (m_TierID ?? "").Replace("'", "''") + "'"));
			// get the data for this tier's regimes
			// create the table to hold the datagrid info
			lblTitle.Text = "Regimes for tier - " + m_TierID;
			// Column order is relied on elsewhere: Remove and Save read the regime name from cell
			// 0, and Save the legend from cell 1, the price from cell 4 and the precedence from
			// cell 5.
			DataTable regimeTable = new DataTable();
			regimeTable.Columns.Add(new DataColumn("RegimeID",typeof(string)));
			regimeTable.Columns[0].ReadOnly = true;
			regimeTable.Columns.Add(new DataColumn("Legend",typeof(string)));
			regimeTable.Columns.Add(new DataColumn("StartTime", typeof(string)));
			regimeTable.Columns[2].ReadOnly = true;
			regimeTable.Columns.Add(new DataColumn("EndTime",typeof(string)));
			regimeTable.Columns[3].ReadOnly = true;
			regimeTable.Columns.Add(new DataColumn("Price",typeof(Double)));
			regimeTable.Columns.Add(new DataColumn("Precedence",typeof(Int32)));

			// loop over the data, finding the regimeID and the Legend

			foreach (TariffData.tblTierPricesRow tierPriceRow in m_data)
			{
				// The regime name is the ID text after its first dot, so "T1.Peak" gives "Peak";
				// with no dot, IndexOf returns -1 and the whole ID is used.
				string regimeName = tierPriceRow.ID.Substring(tierPriceRow.ID.IndexOf(".")+1);
				TariffData.tblRegimesRow regimeRow = m_TariffData.tblRegimes.FindByRegimeID(regimeName);
				DataRow newRow = regimeTable.NewRow();
				newRow[0] = regimeName;
				newRow[1] = tierPriceRow.Legend;
				newRow[2] = createDateTime(regimeRow.StartMonth,regimeRow.StartDay,regimeRow.StartTime,regimeRow.StartWeekNo, regimeRow.StartDayOfWeek);
				newRow[3] = createDateTime(regimeRow.EndMonth,regimeRow.EndDay,regimeRow.EndTime,regimeRow.EndWeekNo, regimeRow.EndDayOfWeek);
				newRow[4] = tierPriceRow.Price;
				newRow[5] = tierPriceRow.Precedence;
				regimeTable.Rows.Add(newRow);
			}

		
			// create the dataview to be used by the datagrid
			DataView myDataView = new DataView(regimeTable);
			// bind the datagrid to the dataview
			dataGridTierPrices.DataSource = myDataView;
		}

		private string createDateTime(string month, int day,string time, int weekNumber, string dayOfWeek)
		{
		// Accepts either 12-hour time with seconds and AM/PM ("3:15:20 PM") or 24-hour time
		// ("15:15:20"); anything else, such as "(any)", is shown as midnight.
		Regex myRegex = new Regex(@"^((0?[1-9]|1[012])(:[0-5]\d){2}(\ [AP]M))$|^([01]\d|2[0-3])(:[0-5]\d){2}$");
		Match matchTime = myRegex.Match(time);
		if(!matchTime.Success)
			time = "00:00:00";
		myRegex = new Regex("(:)");
		// The capturing group keeps the colons, so "03:15:20 PM" splits into "03", ":", "15", ":",
		// "20 PM": minutes sit at index 2 and index 4 holds the seconds with any AM/PM suffix.
		string [] split = myRegex.Split(time);
		int hours = Convert.ToInt32(split[0]);
		int minutes = Convert.ToInt32(split[2]);
		Console.WriteLine(split[4].IndexOf("PM").ToString());
		// Only hours below 12 are shifted, so 3 PM becomes 15 while 12 PM stays 12; 12 AM is
		// the hour after midnight, 0.
		if(split[4].IndexOf("PM")!=-1 && hours < 12)
			hours = hours + 12;
		else if(split[4].IndexOf("AM")!=-1 && hours == 12)
			hours = 0;
		// The first two characters of the last piece are the seconds, with the suffix dropped.
		int seconds = Convert.ToInt32(split[4].Substring(0,2));
		// Days outside 1 to 31 are replaced by 1, and a day past the month's end by its last day.
		if((day<1)||( day>31))
			day = 1;
		int monthNumber = getMonthNumber(month);
		// The year is fixed, so February has 28 days: day 31 with "Feb" becomes 28 February.
		day = Math.Min(day, DateTime.DaysInMonth(2005, monthNumber));
		DateTime date = new DateTime(2005,monthNumber,day,hours,minutes,seconds);
		return date.ToString();
		}
		private int getMonthNumber(string month)
		{
			// Only these exact three-letter names match, case included; any other string gives
			// January.
			switch (month)
			{
				case ("Jan"):
					return 1;
				case ("Feb"):
					return 2;
				case ("Mar"):
					return 3;
				case ("Apr"):
					return 4;
				case ("May"):
					return 5;
				case ("Jun"):
					return 6;
				case ("Jul"):
					return 7;
				case ("Aug"):
					return 8;
				case ("Sep"):
					return 9;
				case ("Oct"):
					return 10;
				case ("Nov"):
					return 11;
				case ("Dec"):
					return 12;
				default:
					return 1;
			}
		}
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			// form takes in an array of regimes. build this array
			TariffData.tblRegimesRow [] oRegimes = (TariffData.tblRegimesRow [])(m_TariffData.tblRegimes.Select());
			// One entry per regime, in the same order as oRegimes; regimes this tier already
			// prices are marked "Ignore" rather than left out.
			string [] allRegimes = new string [oRegimes.Length];
			int iRegime = 0;
			foreach (TariffData.tblRegimesRow regimeRow in oRegimes)
			{
				TariffData.tblTierPricesRow priceRow = m_TariffData.tblTierPrices.FindByID(m_TierID + "." + regimeRow.RegimeID);
				if(priceRow == null)
					allRegimes.SetValue(regimeRow.RegimeID,iRegime);
				else
					allRegimes.SetValue("Ignore",iRegime);
				iRegime++;
			}
			FormSelectRegimeToAdd theForm = new FormSelectRegimeToAdd();
			theForm.Regimes = allRegimes;
			theForm.InitialiseDisplay();
			theForm.ShowDialog(this);
			// A null selection means the dialog closed without a choice, and nothing changes.
			if (theForm.SelectedRegime != null)
			{
				TreeNode tn =this.myTierNode.Nodes[0].Nodes.Add(theForm.SelectedRegime);
				tn.ImageIndex = Form1.TVIMG_REGIME_NRM;
				tn.SelectedImageIndex = Form1.TVIMG_REGIME_SEL;
				// The ID is the tier ID, a dot and the regime name, the same form
				// initialiseDisplay splits and Remove and Save look up.
				TariffData.tblTierPricesRow newRow = m_TariffData.tblTierPrices.AddtblTierPricesRow(m_TierID+"."+theForm.SelectedRegime,m_TariffData.Tiers.FindByTierID(m_TierID),0,0,theForm.SelectedRegime+" for tier - "+m_TierID);
				TariffData.tblRegimesRow newRegime = m_TariffData.tblRegimes.FindByRegimeID(theForm.SelectedRegime);
				// The row is added but not accepted, so Cancel can still undo it and Save commits
				// it.
				m_TariffData.tblTierPriceRegime.AddtblTierPriceRegimeRow(m_TierID+"."+theForm.SelectedRegime,m_TierID,newRegime,newRow);
				initialiseDisplay();
			}
			theForm.Dispose();
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// get the added rows from the TierPriceRegimes table
			TariffData.tblTierPriceRegimeRow [] rows = (TariffData.tblTierPriceRegimeRow [])(m_TariffData.tblTierPriceRegime.Select(null,null,DataViewRowState.Added));
			foreach (TariffData.tblTierPriceRegimeRow row in rows)
			{
				// remove the corresponding entry from the tree
				foreach (TreeNode tn in this.myTierNode.Nodes[0].Nodes)
				{
					if (tn.Text.Equals(row.ID.Substring(row.ID.IndexOf(".")+1)))
					{
						myTierNode.Nodes[0].Nodes.Remove(tn);
						// Only the first node with the matching text is removed.
						break;
					}
				}
			}
			// get the deleted items from the TierPriceRegimes table
			rows = (TariffData.tblTierPriceRegimeRow [])(m_TariffData.tblTierPriceRegime.Select(null,null,DataViewRowState.Deleted));
			// RejectChanges on both tables
			m_TariffData.tblTierPriceRegime.DataSet.EnforceConstraints=false;
			m_TariffData.tblTierPrices.DataSet.EnforceConstraints=false;
			m_TariffData.tblTierPrices.RejectChanges();
			m_TariffData.tblTierPriceRegime.RejectChanges();
			m_TariffData.tblTierPriceRegime.DataSet.EnforceConstraints=true;
			m_TariffData.tblTierPrices.DataSet.EnforceConstraints=true;
			
			foreach (TariffData.tblTierPriceRegimeRow row in rows)
			{
				// restore the corresponding entry in the tree
				TreeNode tn =this.myTierNode.Nodes[0].Nodes.Add(row.ID.Substring(row.ID.IndexOf(".")+1));
				tn.ImageIndex = Form1.TVIMG_REGIME_NRM;
				tn.SelectedImageIndex = Form1.TVIMG_REGIME_SEL;
			}
			// redisplay
			initialiseDisplay();
		}

		private void buttonRemove_Click(object sender, System.EventArgs e)
		{
			// get the cell the current row is on
			int currentRow = dataGridTierPrices.CurrentRowIndex;
			// with no regimes, or on the grid's new row, there is no regime to remove
			if (currentRow < 0 || currentRow >= m_data.Length)
				return;
			// The regime name comes from grid cell 0 of the current row, the read-only RegimeID
			// column.
			string regimeName = dataGridTierPrices[dataGridTierPrices.CurrentRowIndex,0].ToString();
			TariffData.tblTierPriceRegimeRow tierPriceRegimeRow = m_TariffData.tblTierPriceRegime.FindByTierIDRegimeID(m_TierID,regimeName);
			// Delete marks an accepted row as deleted, so Cancel can restore it; a row added since
			// the last Save is removed outright.
			tierPriceRegimeRow.Delete();
			TariffData.tblTierPricesRow tierPricesRow = m_TariffData.tblTierPrices.FindByID(m_TierID+"."+regimeName);
			tierPricesRow.Delete();
			// remove the corresponding regime from the tree
			TreeNode removeTn = new TreeNode();
			foreach (TreeNode tn in this.myTierNode.Nodes[0].Nodes)
			{
				if (tn.Text.Equals(regimeName))
				{
				   removeTn = tn;
				   break;
				}
			}
			myTierNode.Nodes[0].Nodes.Remove(removeTn);
			// redisplay
			initialiseDisplay();

		}

		private void buttonSave_Click(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			// for each row, look up the regime and tier price and update.
			for (int i=0;i<m_data.Length;i++)
			{
				// Each grid row is matched to its price row by its own name cell, so the grid's
				// display order does not matter; a price or precedence cell left empty makes the
				// conversion throw.
				string regimeName = dataGridTierPrices[i,0].ToString();
				TariffData.tblTierPricesRow tierPricesRow = m_TariffData.tblTierPrices.FindByID(m_TierID+"."+regimeName);
				tierPricesRow.Legend = dataGridTierPrices[i,1].ToString();
				tierPricesRow.Price = Convert.ToDouble(dataGridTierPrices[i,4]);
				tierPricesRow.Precedence = Convert.ToInt32(dataGridTierPrices[i,5]);
			}
			// accept any added and deleted rows
			m_TariffData.tblTierPriceRegime.DataSet.EnforceConstraints=false;
			m_TariffData.tblTierPrices.DataSet.EnforceConstraints=false;
			// Accepting makes pending adds and removals final, so a later Cancel no longer undoes
			// them.
			m_TariffData.tblTierPriceRegime.AcceptChanges();
			m_TariffData.tblTierPrices.AcceptChanges();
			m_TariffData.tblTierPriceRegime.DataSet.EnforceConstraints=true;
			m_TariffData.tblTierPrices.DataSet.EnforceConstraints=true;
			Cursor.Current = Cursors.Default;
		}

		private void buttonCreate_Click(object sender, System.EventArgs e)
		{
			// find a new name for the Regime
			string newName = "New Regime";
			int suffix = 2;
			// With "New Regime" and "New Regime (2)" both taken, the loop stops at suffix 3 and
			// the name becomes "New Regime (3)".
			if(m_TariffData.tblRegimes.FindByRegimeID(newName)!=null)
			{
				while(m_TariffData.tblRegimes.FindByRegimeID(newName+" ("+suffix.ToString()+")")!= null)
				{
					suffix++;
				}
				newName = newName+" ("+suffix.ToString()+")";
			}
			// add a node to the tree
			TreeNode tn =this.myTierNode.TreeView.Nodes[1].Nodes[1].Nodes.Add(newName);
			tn.ImageIndex = Form1.TVIMG_REGIME_NRM;
			tn.SelectedImageIndex = Form1.TVIMG_REGIME_SEL;
			// add a row to the regimes table
			TariffData.tblRegimesRow newRegime = m_TariffData.tblRegimes.AddtblRegimesRow(newName,"(any)",0,0,"(any)","(any)","(any)",0,0,"(any)" ,"(any)","");
			// A clone is added under the tier's regime folder, since one TreeNode cannot sit in
			// two places in the tree.
			TreeNode myTn = (TreeNode)tn.Clone();
			myTierNode.Nodes[0].Nodes.Add(myTn);
			tn.TreeView.SelectedNode = myTn;
			// add to the TierPrices Table
			TariffData.tblTierPricesRow newRow = m_TariffData.tblTierPrices.AddtblTierPricesRow(m_TierID+"."+newName,m_TariffData.Tiers.FindByTierID(m_TierID),0,0,newName+" for tier - "+m_TierID);
			// add to the TierPriceRegime table
			m_TariffData.tblTierPriceRegime.AddtblTierPriceRegimeRow(m_TierID+"."+newName,m_TierID,newRegime,newRow);
		}

	}
}
