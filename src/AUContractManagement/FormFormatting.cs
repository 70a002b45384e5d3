using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Edits the date and number format strings the views use ("g", "n4" and the like). The
	/// caller reads them after OK and saves them itself.
	/// </summary>
	public class FormFormatting : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblDateTimeFormat;
		private System.Windows.Forms.Label lblNumberFormat;
		private System.Windows.Forms.ComboBox cmbDateTimeFormat;
		private System.Windows.Forms.ComboBox cmbNumberFormat;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		/// <summary>
		/// The version names the registry settings the formats belong to; the caller does the
		/// saving, so it only shows in the title.
		/// </summary>
		public FormFormatting(string version)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.Text = "Formatting (" + version + ")";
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDateTimeFormat = new System.Windows.Forms.Label();
			this.lblNumberFormat = new System.Windows.Forms.Label();
			this.cmbDateTimeFormat = new System.Windows.Forms.ComboBox();
			this.cmbNumberFormat = new System.Windows.Forms.ComboBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblDateTimeFormat
			// 
			this.lblDateTimeFormat.Location = new System.Drawing.Point(8, 16);
			this.lblDateTimeFormat.Name = "lblDateTimeFormat";
			this.lblDateTimeFormat.Size = new System.Drawing.Size(112, 20);
			this.lblDateTimeFormat.TabIndex = 4;
			this.lblDateTimeFormat.Text = "Date/time format";
			// 
			// lblNumberFormat
			// 
			this.lblNumberFormat.Location = new System.Drawing.Point(8, 48);
			this.lblNumberFormat.Name = "lblNumberFormat";
			this.lblNumberFormat.Size = new System.Drawing.Size(112, 20);
			this.lblNumberFormat.TabIndex = 5;
			this.lblNumberFormat.Text = "Number format";
			// 
			// cmbDateTimeFormat
			// 
			this.cmbDateTimeFormat.Items.AddRange(new object[] {
																	"g",
																	"G",
																	"d",
																	"f",
																	"dd/MM/yyyy HH:mm",
																	"yyyy-MM-dd HH:mm"});
			this.cmbDateTimeFormat.Location = new System.Drawing.Point(128, 16);
			this.cmbDateTimeFormat.Name = "cmbDateTimeFormat";
			this.cmbDateTimeFormat.Size = new System.Drawing.Size(144, 21);
			this.cmbDateTimeFormat.TabIndex = 0;
			// 
			// cmbNumberFormat
			// 
			this.cmbNumberFormat.Items.AddRange(new object[] {
																	"n0",
																	"n2",
																	"n4",
																	"f2",
																	"f4",
																	"g",
																	"e4"});
			this.cmbNumberFormat.Location = new System.Drawing.Point(128, 48);
			this.cmbNumberFormat.Name = "cmbNumberFormat";
			this.cmbNumberFormat.Size = new System.Drawing.Size(144, 21);
			this.cmbNumberFormat.TabIndex = 1;
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(116, 88);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(197, 88);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormFormatting
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 120);
			this.Controls.Add(this.lblDateTimeFormat);
			this.Controls.Add(this.lblNumberFormat);
			this.Controls.Add(this.cmbDateTimeFormat);
			this.Controls.Add(this.cmbNumberFormat);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormFormatting";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Formatting";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A .NET date and time format string, standard ("g") or custom.
		/// </summary>
		public string DateTimeFormat
		{
			set
			{
				cmbDateTimeFormat.Text = value;
			}
			get
			{
				return cmbDateTimeFormat.Text.Trim();
			}
		}
		/// <summary>
		/// A .NET numeric format string, standard ("n4") or custom.
		/// </summary>
		public string NumberFormat
		{
			set
			{
				cmbNumberFormat.Text = value;
			}
			get
			{
				return cmbNumberFormat.Text.Trim();
			}
		}
	}
}
