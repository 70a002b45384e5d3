using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Asks which regime to add to a tier.
	/// </summary>
	public class FormSelectRegimeToAdd : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ListBox lbRegimes;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label lblPrompt;
		private string [] m_Regimes = new string [0];
		private string m_SelectedRegime = null;
		/// <summary>
		/// The caller marks regimes the tier already has with this entry instead of a name.
		/// </summary>
		private const string IGNORE_ENTRY = "Ignore";

		public FormSelectRegimeToAdd()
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbRegimes = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.lblPrompt = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblPrompt
			// 
			this.lblPrompt.Location = new System.Drawing.Point(8, 8);
			this.lblPrompt.Name = "lblPrompt";
			this.lblPrompt.Size = new System.Drawing.Size(240, 16);
			this.lblPrompt.TabIndex = 3;
			this.lblPrompt.Text = "Select the regime to add:";
			// 
			// lbRegimes
			// 
			this.lbRegimes.Location = new System.Drawing.Point(8, 32);
			this.lbRegimes.Name = "lbRegimes";
			this.lbRegimes.Size = new System.Drawing.Size(240, 173);
			this.lbRegimes.TabIndex = 0;
			this.lbRegimes.DoubleClick += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(92, 216);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(173, 216);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			// 
			// FormSelectRegimeToAdd
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(256, 248);
			this.Controls.Add(this.lblPrompt);
			this.Controls.Add(this.lbRegimes);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSelectRegimeToAdd";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Regime";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The regimes to offer; "Ignore" entries are left out. Takes effect on InitialiseDisplay.
		/// </summary>
		public string [] Regimes
		{
			set
			{
				m_Regimes = (value == null) ? new string [0] : value;
			}
		}
		/// <summary>
		/// The regime chosen with OK; null when the dialog closed without a choice.
		/// </summary>
		public string SelectedRegime
		{
			get
			{
				return m_SelectedRegime;
			}
		}
		public void InitialiseDisplay()
		{
			m_SelectedRegime = null;
			lbRegimes.BeginUpdate();
			lbRegimes.Items.Clear();
			foreach (string sRegime in m_Regimes)
			{
				if (sRegime != null && sRegime != IGNORE_ENTRY)
					lbRegimes.Items.Add(sRegime);
			}
			lbRegimes.EndUpdate();
			if (lbRegimes.Items.Count > 0)
				lbRegimes.SelectedIndex = 0;
			buttonOK.Enabled = lbRegimes.Items.Count > 0;
		}
		/// <summary>
		/// Also handles a double click on the list; with nothing selected the dialog stays open.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			if (lbRegimes.SelectedItem == null)
				return;
			m_SelectedRegime = (string)lbRegimes.SelectedItem;
			this.DialogResult = DialogResult.OK;
		}
	}
}
