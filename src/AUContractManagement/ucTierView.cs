/*
 * Displays one tier's ID, minimum usage, maximum usage and contract type in text boxes. With no
 * tier set, every field and its label is hidden and a message says the tier has no definition. The
 * caller sets DisplayTier, TierEditable and NumberFormat, then calls InitialiseDisplay; the values
 * are read at that call, so setting a property later has no effect until the next call.
 * ChangeFormat reformats the two usage values straight away.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BelneLia.AUCMManager.Regimes;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Summary description for ucTierView.
	/// </summary>
	public class ucTierView : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		private TariffData.TiersRow m_oDisplayTier = null;
		private System.Windows.Forms.TextBox txtContractType;
		private System.Windows.Forms.TextBox txtMaxUsage;
		private System.Windows.Forms.TextBox txtMinUsage;
		private System.Windows.Forms.TextBox txtTierID;
		private System.Windows.Forms.Label lblContractType;
		private System.Windows.Forms.Label lblMaxUsage;
		private System.Windows.Forms.Label lblMinUsage;
		private System.Windows.Forms.Label lblTierID;
		private System.Windows.Forms.Label lblTierHeader;
		private System.Windows.Forms.Label lblNoTier;
		/// <summary>
		/// Only the minimum and maximum usage boxes follow this flag; tier ID and contract type are
		/// always read-only.
		/// </summary>
		private bool m_bEnableEdit = false;
		/// <summary>
		/// An empty format string gives the general numeric format.
		/// </summary>
		private string m_NumberFormatString = "";
		public ucTierView()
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
			this.txtContractType = new System.Windows.Forms.TextBox();
			this.txtMaxUsage = new System.Windows.Forms.TextBox();
			this.txtMinUsage = new System.Windows.Forms.TextBox();
			this.txtTierID = new System.Windows.Forms.TextBox();
			this.lblContractType = new System.Windows.Forms.Label();
			this.lblMaxUsage = new System.Windows.Forms.Label();
			this.lblMinUsage = new System.Windows.Forms.Label();
			this.lblTierID = new System.Windows.Forms.Label();
			this.lblTierHeader = new System.Windows.Forms.Label();
			this.lblNoTier = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txtContractType
			// 
			this.txtContractType.Location = new System.Drawing.Point(144, 112);
			this.txtContractType.Name = "txtContractType";
			this.txtContractType.TabIndex = 19;
			this.txtContractType.Text = "txtContractType";
			// 
			// txtMaxUsage
			// 
			this.txtMaxUsage.Location = new System.Drawing.Point(144, 88);
			this.txtMaxUsage.Name = "txtMaxUsage";
			this.txtMaxUsage.TabIndex = 18;
			this.txtMaxUsage.Text = "txtMaxUsage";
			// 
			// txtMinUsage
			// 
			this.txtMinUsage.Location = new System.Drawing.Point(144, 64);
			this.txtMinUsage.Name = "txtMinUsage";
			this.txtMinUsage.TabIndex = 17;
			this.txtMinUsage.Text = "txtMinUsage";
			// 
			// txtTierID
			// 
			this.txtTierID.Location = new System.Drawing.Point(144, 40);
			this.txtTierID.Name = "txtTierID";
			this.txtTierID.TabIndex = 16;
			this.txtTierID.Text = "txtTierID";
			// 
			// lblContractType
			// 
			this.lblContractType.Location = new System.Drawing.Point(40, 112);
			this.lblContractType.Name = "lblContractType";
			this.lblContractType.Size = new System.Drawing.Size(96, 20);
			this.lblContractType.TabIndex = 15;
			this.lblContractType.Text = "Contract Type";
			// 
			// lblMaxUsage
			// 
			this.lblMaxUsage.Location = new System.Drawing.Point(40, 88);
			this.lblMaxUsage.Name = "lblMaxUsage";
			this.lblMaxUsage.Size = new System.Drawing.Size(96, 20);
			this.lblMaxUsage.TabIndex = 14;
			this.lblMaxUsage.Text = "Maximum Usage";
			// 
			// lblMinUsage
			// 
			this.lblMinUsage.Location = new System.Drawing.Point(40, 64);
			this.lblMinUsage.Name = "lblMinUsage";
			this.lblMinUsage.Size = new System.Drawing.Size(96, 20);
			this.lblMinUsage.TabIndex = 13;
			this.lblMinUsage.Text = "Minimum Usage";
			// 
			// lblTierID
			// 
			this.lblTierID.Location = new System.Drawing.Point(40, 40);
			this.lblTierID.Name = "lblTierID";
			this.lblTierID.Size = new System.Drawing.Size(96, 20);
			this.lblTierID.TabIndex = 12;
			this.lblTierID.Text = "Tier ID";
			// 
			// lblTierHeader
			// 
			this.lblTierHeader.Location = new System.Drawing.Point(8, 8);
			this.lblTierHeader.Name = "lblTierHeader";
			this.lblTierHeader.Size = new System.Drawing.Size(144, 16);
			this.lblTierHeader.TabIndex = 11;
			this.lblTierHeader.Text = "Tier Details";
			// 
			// lblNoTier
			// 
			this.lblNoTier.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNoTier.Location = new System.Drawing.Point(40, 136);
			this.lblNoTier.Name = "lblNoTier";
			this.lblNoTier.Size = new System.Drawing.Size(232, 32);
			this.lblNoTier.TabIndex = 10;
			this.lblNoTier.Text = "No definition for this tier exists in the tariff database";
			// 
			// ucTierView
			// 
			this.Controls.Add(this.txtContractType);
			this.Controls.Add(this.txtMaxUsage);
			this.Controls.Add(this.txtMinUsage);
			this.Controls.Add(this.txtTierID);
			this.Controls.Add(this.lblContractType);
			this.Controls.Add(this.lblMaxUsage);
			this.Controls.Add(this.lblMinUsage);
			this.Controls.Add(this.lblTierID);
			this.Controls.Add(this.lblTierHeader);
			this.Controls.Add(this.lblNoTier);
			this.Name = "ucTierView";
			this.Size = new System.Drawing.Size(280, 240);
			this.ResumeLayout(false);

		}
		#endregion

		public TariffData.TiersRow DisplayTier
		{
			set
			{
				m_oDisplayTier = value;
			}
			get
			{
				return m_oDisplayTier;
			}
		}
		public bool TierEditable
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
		public string NumberFormat
		{
			set
			{
				m_NumberFormatString = value;
			}
		}
		public void InitialiseDisplay()
		{
			DisplayTextBoxes();
		}		
		/// <summary>
		/// Needs DisplayTier to be set, since it formats the tier's values directly without the
		/// null check DisplayTextBoxes makes.
		/// </summary>
		public void ChangeFormat(string NumberFormat)
		{
			m_NumberFormatString = NumberFormat;
			txtMinUsage.Text = m_oDisplayTier.MinUsage.ToString(m_NumberFormatString);
			txtMaxUsage.Text = m_oDisplayTier.MaxUsage.ToString(m_NumberFormatString);
		}
		/// <summary>
		/// The tier is read here, so InitialiseDisplay must be called again after DisplayTier or
		/// TierEditable changes.
		/// </summary>
		private void DisplayTextBoxes()
		{
			if(m_oDisplayTier == null)
			{
				txtTierID.Visible = false;
				txtMinUsage.Visible = false;
				txtMaxUsage.Visible = false;
				txtContractType.Visible = false;
				lblTierID.Visible = false;
				lblMinUsage.Visible = false;
				lblMaxUsage.Visible = false;
				lblContractType.Visible = false;
				lblNoTier.Visible = true;
				return;
			}	
			txtTierID.Visible = true;
			txtMinUsage.Visible = true;
			txtMaxUsage.Visible = true;
			txtContractType.Visible = true;
			lblTierID.Visible = true;
			lblMinUsage.Visible = true;
			lblMaxUsage.Visible = true;
			lblContractType.Visible = true;
			lblNoTier.Visible = false;
			PopulateTextFields();
			txtTierID.ReadOnly = true;
			txtContractType.ReadOnly = true;
			txtMinUsage.ReadOnly =  !m_bEnableEdit;
			txtMaxUsage.ReadOnly = !m_bEnableEdit;
			if(m_bEnableEdit)
			{
				lblTierHeader.Text = "Tier Details";
			}
			else
			{
				lblTierHeader.Text = "Tier Details (read only)";
			}
		}
		/// <summary>
		/// Edits in the usage boxes are not written back to the tier row by this control.
		/// </summary>
		private void PopulateTextFields()
		{
			txtTierID.Text = m_oDisplayTier.TierID;
			txtMinUsage.Text = m_oDisplayTier.MinUsage.ToString(m_NumberFormatString);
			txtMaxUsage.Text = m_oDisplayTier.MaxUsage.ToString(m_NumberFormatString);
			txtContractType.Text = m_oDisplayTier.ContractType;
		}
	}
}
