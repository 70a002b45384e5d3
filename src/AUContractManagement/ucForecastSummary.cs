using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelneLia.AUCMManager.Forecast;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Lists every forecast, one read-only grid row each: legend, description, linked contracts,
	/// its period set's start and end, and the sum of its values.
	/// </summary>
	public class ucForecastSummary : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.DataGrid dgForecasts;
		private System.Windows.Forms.DataGridTableStyle m_dgts;
		private ForecastData m_ForecastData = null;
		private string m_DateTimeFormat = "g";
		private string m_NumberFormat = "n4";
		/// <summary>
		/// The grid's table; m_dgts.MappingName must stay equal to its name, or the grid ignores
		/// the column styles and their formats.
		/// </summary>
		private const string SUMMARY_TABLE = "ForecastSummary";

		public ucForecastSummary()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			CreateGridStyles();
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
			this.dgForecasts = new System.Windows.Forms.DataGrid();
			((System.ComponentModel.ISupportInitialize)(this.dgForecasts)).BeginInit();
			this.SuspendLayout();
			// 
			// dgForecasts
			// 
			this.dgForecasts.CaptionText = "Forecasts";
			this.dgForecasts.DataMember = "";
			this.dgForecasts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgForecasts.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgForecasts.Location = new System.Drawing.Point(0, 0);
			this.dgForecasts.Name = "dgForecasts";
			this.dgForecasts.ReadOnly = true;
			this.dgForecasts.Size = new System.Drawing.Size(400, 240);
			this.dgForecasts.TabIndex = 0;
			// 
			// ucForecastSummary
			// 
			this.Controls.Add(this.dgForecasts);
			this.Name = "ucForecastSummary";
			this.Size = new System.Drawing.Size(400, 240);
			((System.ComponentModel.ISupportInitialize)(this.dgForecasts)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Read on Initialize; null shows an empty grid.
		/// </summary>
		public ForecastData ForeCasts
		{
			set
			{
				m_ForecastData = value;
			}
			get
			{
				return m_ForecastData;
			}
		}
		/// <summary>
		/// Format of the period set start and end; applied on Initialize or ChangeFormat.
		/// </summary>
		public string DateTimeFormat
		{
			set
			{
				m_DateTimeFormat = value;
			}
		}
		/// <summary>
		/// Format of the sum of values; applied on Initialize or ChangeFormat.
		/// </summary>
		public string NumberFormat
		{
			set
			{
				m_NumberFormat = value;
			}
		}
		/// <summary>
		/// Rebuilds the grid from ForeCasts; later changes to the forecasts show only after the
		/// next call.
		/// </summary>
		public void Initialize()
		{
			SetFormatting();
			DataView dv = new DataView(CreateTable());
			dv.AllowNew = false;
			dv.AllowEdit = false;
			dv.AllowDelete = false;
			dgForecasts.SetDataBinding(dv, "");
		}
		public void ChangeFormat(string NumberFormat, string DateTimeFormat)
		{
			m_NumberFormat = NumberFormat;
			m_DateTimeFormat = DateTimeFormat;
			SetFormatting();
			dgForecasts.Invalidate();
		}
		/// <summary>
		/// One row per forecast; a forecast without a period set leaves start and end empty.
		/// </summary>
		private DataTable CreateTable()
		{
			DataTable t = new DataTable(SUMMARY_TABLE);
			t.Columns.Add("Legend", typeof(string));
			t.Columns.Add("Description", typeof(string));
			t.Columns.Add("Contracts", typeof(string));
			t.Columns.Add("StartTime", typeof(DateTime));
			t.Columns.Add("EndTime", typeof(DateTime));
			t.Columns.Add("Sum", typeof(double));
			if (m_ForecastData == null)
				return t;

			foreach (ForecastData.ForecastRow forecast in m_ForecastData.Forecast.Rows)
			{
				if (forecast.RowState == DataRowState.Deleted)
					continue;
				string sContracts = "";
				foreach (ForecastData.ContractRow contract in forecast.GetChildRows("ForecastContract"))
				{
					if (sContracts.Length > 0)
						sContracts += ", ";
					sContracts += contract.UtilityRef;
				}
				double dSum = 0;
				foreach (ForecastData.ForecastValuesRow value in forecast.GetChildRows("ForecastForecastValues"))
				{
					dSum += value.Value;
				}
				object oStart = DBNull.Value;
				object oEnd = DBNull.Value;
				ForecastData.PeriodSetRow periodSet = forecast.PeriodSetRow;
				if (periodSet != null)
				{
					oStart = periodSet["StartTime"];
					oEnd = periodSet["EndTime"];
				}
				t.Rows.Add(new object[] { forecast["Legend"], forecast["Description"], sContracts, oStart, oEnd, dSum });
			}
			return t;
		}
		private void CreateGridStyles()
		{
			m_dgts = new DataGridTableStyle();
			m_dgts.MappingName = SUMMARY_TABLE;
			m_dgts.ReadOnly = true;
			AddColumnStyle("Legend", "Legend", 100, HorizontalAlignment.Left);
			AddColumnStyle("Description", "Description", 160, HorizontalAlignment.Left);
			AddColumnStyle("Contracts", "Linked Contracts", 120, HorizontalAlignment.Left);
			AddColumnStyle("StartTime", "Start", 120, HorizontalAlignment.Right);
			AddColumnStyle("EndTime", "End", 120, HorizontalAlignment.Right);
			AddColumnStyle("Sum", "Sum of Values", 100, HorizontalAlignment.Right);
			dgForecasts.TableStyles.Add(m_dgts);
		}
		private void AddColumnStyle(string mappingName, string headerText, int width, HorizontalAlignment alignment)
		{
			DataGridTextBoxColumn column = new DataGridTextBoxColumn();
			column.MappingName = mappingName;
			column.HeaderText = headerText;
			column.Width = width;
			column.Alignment = alignment;
			column.ReadOnly = true;
			// A forecast without a period set shows empty cells rather than "(null)".
			column.NullText = "";
			m_dgts.GridColumnStyles.Add(column);
		}
		private void SetFormatting()
		{
			((DataGridTextBoxColumn)m_dgts.GridColumnStyles["StartTime"]).Format = m_DateTimeFormat;
			((DataGridTextBoxColumn)m_dgts.GridColumnStyles["EndTime"]).Format = m_DateTimeFormat;
			((DataGridTextBoxColumn)m_dgts.GridColumnStyles["Sum"]).Format = m_NumberFormat;
		}
	}
}
