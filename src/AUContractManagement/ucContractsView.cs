using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelneLia.AUCMManager.Regimes;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Shows one tariff contract: its current values and, beside them, the values it had when the
	/// tariff data was loaded.
	/// </summary>
	public class ucContractsView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private TariffData.tblContractsRow m_oDisplayContract = null;
		private TariffData.tblContractsRow m_oOriginalContract = null;
		private System.Windows.Forms.TextBox txtUtilityRef;
		private System.Windows.Forms.TextBox txtDisplayUnit;
		private System.Windows.Forms.TextBox txtUsedToDate;
		private System.Windows.Forms.TextBox txtForecast;
		private System.Windows.Forms.TextBox txtOrigUtilityRef;
		private System.Windows.Forms.TextBox txtOrigDisplayUnit;
		private System.Windows.Forms.TextBox txtOrigUsedToDate;
		private System.Windows.Forms.TextBox txtOrigForecast;
		private System.Windows.Forms.Label lblUtilityRef;
		private System.Windows.Forms.Label lblDisplayUnit;
		private System.Windows.Forms.Label lblUsedToDate;
		private System.Windows.Forms.Label lblForecast;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.Label lblOriginal;
		private System.Windows.Forms.Label lblContractHeader;
		private System.Windows.Forms.Label lblNoContract;
		private bool m_bEnableEdit = false;
		private string m_NumberFormatString = "";
		/// <summary>
		/// The contract shown by the last InitialiseDisplay, kept as text so it can still be given
		/// after its row has left the tariff data.
		/// </summary>
		private string m_sContractID = "";
		/// <summary>
		/// The values in the used-to-date and forecast boxes, kept so ChangeFormat can show them
		/// again after UsedToDate or ForecastValue replaced the row's values.
		/// </summary>
		private double m_dUsedToDate = 0;
		private double m_dForecast = 0;

		public ucContractsView()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Until a contract is given, only the "no contract" message shows.
			DisplayTextBoxes();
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
			this.txtUtilityRef = new System.Windows.Forms.TextBox();
			this.txtDisplayUnit = new System.Windows.Forms.TextBox();
			this.txtUsedToDate = new System.Windows.Forms.TextBox();
			this.txtForecast = new System.Windows.Forms.TextBox();
			this.txtOrigUtilityRef = new System.Windows.Forms.TextBox();
			this.txtOrigDisplayUnit = new System.Windows.Forms.TextBox();
			this.txtOrigUsedToDate = new System.Windows.Forms.TextBox();
			this.txtOrigForecast = new System.Windows.Forms.TextBox();
			this.lblUtilityRef = new System.Windows.Forms.Label();
			this.lblDisplayUnit = new System.Windows.Forms.Label();
			this.lblUsedToDate = new System.Windows.Forms.Label();
			this.lblForecast = new System.Windows.Forms.Label();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.lblOriginal = new System.Windows.Forms.Label();
			this.lblContractHeader = new System.Windows.Forms.Label();
			this.lblNoContract = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtUtilityRef
			// 
			this.txtUtilityRef.Location = new System.Drawing.Point(144, 64);
			this.txtUtilityRef.Name = "txtUtilityRef";
			this.txtUtilityRef.Size = new System.Drawing.Size(112, 20);
			this.txtUtilityRef.TabIndex = 0;
			this.txtUtilityRef.Text = "";
			// 
			// txtDisplayUnit
			// 
			this.txtDisplayUnit.Location = new System.Drawing.Point(144, 88);
			this.txtDisplayUnit.Name = "txtDisplayUnit";
			this.txtDisplayUnit.Size = new System.Drawing.Size(112, 20);
			this.txtDisplayUnit.TabIndex = 1;
			this.txtDisplayUnit.Text = "";
			// 
			// txtUsedToDate
			// 
			this.txtUsedToDate.Location = new System.Drawing.Point(144, 112);
			this.txtUsedToDate.Name = "txtUsedToDate";
			this.txtUsedToDate.Size = new System.Drawing.Size(112, 20);
			this.txtUsedToDate.TabIndex = 2;
			this.txtUsedToDate.Text = "";
			this.txtUsedToDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtForecast
			// 
			this.txtForecast.Location = new System.Drawing.Point(144, 136);
			this.txtForecast.Name = "txtForecast";
			this.txtForecast.Size = new System.Drawing.Size(112, 20);
			this.txtForecast.TabIndex = 3;
			this.txtForecast.Text = "";
			this.txtForecast.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtOrigUtilityRef
			// 
			this.txtOrigUtilityRef.Location = new System.Drawing.Point(264, 64);
			this.txtOrigUtilityRef.Name = "txtOrigUtilityRef";
			this.txtOrigUtilityRef.ReadOnly = true;
			this.txtOrigUtilityRef.Size = new System.Drawing.Size(112, 20);
			this.txtOrigUtilityRef.TabIndex = 4;
			this.txtOrigUtilityRef.Text = "";
			// 
			// txtOrigDisplayUnit
			// 
			this.txtOrigDisplayUnit.Location = new System.Drawing.Point(264, 88);
			this.txtOrigDisplayUnit.Name = "txtOrigDisplayUnit";
			this.txtOrigDisplayUnit.ReadOnly = true;
			this.txtOrigDisplayUnit.Size = new System.Drawing.Size(112, 20);
			this.txtOrigDisplayUnit.TabIndex = 5;
			this.txtOrigDisplayUnit.Text = "";
			// 
			// txtOrigUsedToDate
			// 
			this.txtOrigUsedToDate.Location = new System.Drawing.Point(264, 112);
			this.txtOrigUsedToDate.Name = "txtOrigUsedToDate";
			this.txtOrigUsedToDate.ReadOnly = true;
			this.txtOrigUsedToDate.Size = new System.Drawing.Size(112, 20);
			this.txtOrigUsedToDate.TabIndex = 6;
			this.txtOrigUsedToDate.Text = "";
			this.txtOrigUsedToDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// txtOrigForecast
			// 
			this.txtOrigForecast.Location = new System.Drawing.Point(264, 136);
			this.txtOrigForecast.Name = "txtOrigForecast";
			this.txtOrigForecast.ReadOnly = true;
			this.txtOrigForecast.Size = new System.Drawing.Size(112, 20);
			this.txtOrigForecast.TabIndex = 7;
			this.txtOrigForecast.Text = "";
			this.txtOrigForecast.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lblUtilityRef
			// 
			this.lblUtilityRef.Location = new System.Drawing.Point(40, 64);
			this.lblUtilityRef.Name = "lblUtilityRef";
			this.lblUtilityRef.Size = new System.Drawing.Size(96, 20);
			this.lblUtilityRef.TabIndex = 8;
			this.lblUtilityRef.Text = "Contract";
			// 
			// lblDisplayUnit
			// 
			this.lblDisplayUnit.Location = new System.Drawing.Point(40, 88);
			this.lblDisplayUnit.Name = "lblDisplayUnit";
			this.lblDisplayUnit.Size = new System.Drawing.Size(96, 20);
			this.lblDisplayUnit.TabIndex = 9;
			this.lblDisplayUnit.Text = "Display Unit";
			// 
			// lblUsedToDate
			// 
			this.lblUsedToDate.Location = new System.Drawing.Point(40, 112);
			this.lblUsedToDate.Name = "lblUsedToDate";
			this.lblUsedToDate.Size = new System.Drawing.Size(96, 20);
			this.lblUsedToDate.TabIndex = 10;
			this.lblUsedToDate.Text = "Used To Date";
			// 
			// lblForecast
			// 
			this.lblForecast.Location = new System.Drawing.Point(40, 136);
			this.lblForecast.Name = "lblForecast";
			this.lblForecast.Size = new System.Drawing.Size(96, 20);
			this.lblForecast.TabIndex = 11;
			this.lblForecast.Text = "Forecast";
			// 
			// lblCurrent
			// 
			this.lblCurrent.Location = new System.Drawing.Point(144, 40);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(112, 20);
			this.lblCurrent.TabIndex = 12;
			this.lblCurrent.Text = "Current";
			// 
			// lblOriginal
			// 
			this.lblOriginal.Location = new System.Drawing.Point(264, 40);
			this.lblOriginal.Name = "lblOriginal";
			this.lblOriginal.Size = new System.Drawing.Size(112, 20);
			this.lblOriginal.TabIndex = 13;
			this.lblOriginal.Text = "When loaded";
			// 
			// lblContractHeader
			// 
			this.lblContractHeader.Location = new System.Drawing.Point(8, 8);
			this.lblContractHeader.Name = "lblContractHeader";
			this.lblContractHeader.Size = new System.Drawing.Size(192, 16);
			this.lblContractHeader.TabIndex = 14;
			this.lblContractHeader.Text = "Contract Details";
			// 
			// lblNoContract
			// 
			this.lblNoContract.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNoContract.Location = new System.Drawing.Point(40, 168);
			this.lblNoContract.Name = "lblNoContract";
			this.lblNoContract.Size = new System.Drawing.Size(336, 48);
			this.lblNoContract.TabIndex = 15;
			this.lblNoContract.Text = "No definition for this contract exists in the tariff database";
			// 
			// ucContractsView
			// 
			this.Controls.Add(this.txtUtilityRef);
			this.Controls.Add(this.txtDisplayUnit);
			this.Controls.Add(this.txtUsedToDate);
			this.Controls.Add(this.txtForecast);
			this.Controls.Add(this.txtOrigUtilityRef);
			this.Controls.Add(this.txtOrigDisplayUnit);
			this.Controls.Add(this.txtOrigUsedToDate);
			this.Controls.Add(this.txtOrigForecast);
			this.Controls.Add(this.lblUtilityRef);
			this.Controls.Add(this.lblDisplayUnit);
			this.Controls.Add(this.lblUsedToDate);
			this.Controls.Add(this.lblForecast);
			this.Controls.Add(this.lblCurrent);
			this.Controls.Add(this.lblOriginal);
			this.Controls.Add(this.lblContractHeader);
			this.Controls.Add(this.lblNoContract);
			this.Name = "ucContractsView";
			this.Size = new System.Drawing.Size(400, 240);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A null contract makes the next InitialiseDisplay hide every field and show only the "no
		/// definition" message.
		/// </summary>
		public TariffData.tblContractsRow DisplayContract
		{
			set
			{
				m_oDisplayContract = value;
			}
			get
			{
				return m_oDisplayContract;
			}
		}
		/// <summary>
		/// The same contract as it was loaded at start; null leaves the "when loaded" column empty.
		/// Takes effect on the next InitialiseDisplay.
		/// </summary>
		public TariffData.tblContractsRow OriginalContract
		{
			set
			{
				m_oOriginalContract = value;
			}
		}
		/// <summary>
		/// Takes effect only on the next InitialiseDisplay; unlocks the used-to-date and forecast
		/// boxes, whose edits are not written back to the contract.
		/// </summary>
		public bool ContractEditable
		{
			set
			{
				m_bEnableEdit = value;
			}
			get
			{
				return m_bEnableEdit;
			}
		}
		/// <summary>
		/// Format string passed to ToString for the used-to-date and forecast values.
		/// </summary>
		public string NumberFormat
		{
			set
			{
				m_NumberFormatString = value;
			}
		}
		/// <summary>
		/// The UtilityRef of the contract shown, "" while none is shown.
		/// </summary>
		public string ContractID
		{
			get
			{
				return m_sContractID;
			}
		}
		/// <summary>
		/// Shows this value in the used-to-date box; the contract row is not changed.
		/// </summary>
		public double UsedToDate
		{
			set
			{
				m_dUsedToDate = value;
				txtUsedToDate.Text = m_dUsedToDate.ToString(m_NumberFormatString);
			}
		}
		/// <summary>
		/// Shows this value in the forecast box; the contract row is not changed.
		/// </summary>
		public double ForecastValue
		{
			set
			{
				m_dForecast = value;
				txtForecast.Text = m_dForecast.ToString(m_NumberFormatString);
			}
		}
		/// <summary>
		/// None of the properties has a visible effect until this runs.
		/// </summary>
		public void InitialiseDisplay()
		{
			DisplayTextBoxes();
		}
		/// <summary>
		/// Shows the values already displayed in the new format; visibility and read-only state
		/// are left alone.
		/// </summary>
		public void ChangeFormat(string NumberFormat)
		{
			m_NumberFormatString = NumberFormat;
			if (m_sContractID.Length == 0)
				return;
			txtUsedToDate.Text = m_dUsedToDate.ToString(m_NumberFormatString);
			txtForecast.Text = m_dForecast.ToString(m_NumberFormatString);
			PopulateOriginalFields();
		}
		private void DisplayTextBoxes()
		{
			bool bShow = m_oDisplayContract != null;
			foreach (Control control in this.Controls)
				control.Visible = bShow;
			lblNoContract.Visible = !bShow;
			lblContractHeader.Visible = true;
			// Returns early for a null contract so PopulateTextFields never reads it.
			if (!bShow)
			{
				m_sContractID = "";
				lblContractHeader.Text = "Contract Details";
				return;
			}
			PopulateTextFields();
			PopulateOriginalFields();
			// The contract and its unit are always read-only; ContractEditable unlocks only the
			// two values.
			txtUtilityRef.ReadOnly = true;
			txtDisplayUnit.ReadOnly = true;
			txtUsedToDate.ReadOnly = !m_bEnableEdit;
			txtForecast.ReadOnly = !m_bEnableEdit;
			if (m_bEnableEdit)
			{
				lblContractHeader.Text = "Contract Details";
			}
			else
			{
				lblContractHeader.Text = "Contract Details (read only)";
			}
		}
		private void PopulateTextFields()
		{
			m_sContractID = m_oDisplayContract.UtilityRef;
			txtUtilityRef.Text = m_oDisplayContract.UtilityRef;
			txtDisplayUnit.Text = m_oDisplayContract.DisplayUnit;
			m_dUsedToDate = m_oDisplayContract.UsedToDate;
			m_dForecast = m_oDisplayContract.Forecast;
			txtUsedToDate.Text = m_dUsedToDate.ToString(m_NumberFormatString);
			txtForecast.Text = m_dForecast.ToString(m_NumberFormatString);
		}
		private void PopulateOriginalFields()
		{
			if (m_oOriginalContract == null)
			{
				txtOrigUtilityRef.Text = "";
				txtOrigDisplayUnit.Text = "";
				txtOrigUsedToDate.Text = "";
				txtOrigForecast.Text = "";
				return;
			}
			txtOrigUtilityRef.Text = m_oOriginalContract.UtilityRef;
			txtOrigDisplayUnit.Text = m_oOriginalContract.DisplayUnit;
			txtOrigUsedToDate.Text = m_oOriginalContract.UsedToDate.ToString(m_NumberFormatString);
			txtOrigForecast.Text = m_oOriginalContract.Forecast.ToString(m_NumberFormatString);
		}
	}
}
