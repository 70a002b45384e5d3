/*
 * Edits settings in the current user's registry through a dialog. InitialiseDisplay must be called
 * before the dialog is shown, because it loads the stored values both into the text boxes and into
 * the m_s fields that OK compares against. OK writes the log folder under the contract manager
 * key, and each database location under the databases key, only when the trimmed text differs from
 * what was read. The caller passes the full log path in through LogFileLocation, then reads back
 * the rebuilt path and RefreshNeeded.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BelneLia.AUContractManagement
{
	/// <summary>
	/// Edits the log folder and the database locations kept in the current user's registry.
	/// OK writes the changed values; Cancel changes nothing.
	/// </summary>
	public class Options : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label lblLogFolder;
		private System.Windows.Forms.Label lblTariffData;
		private System.Windows.Forms.Label lblInterface;
		private System.Windows.Forms.Label lblForecastFile;
		private System.Windows.Forms.TextBox txtLogFolder;
		private System.Windows.Forms.TextBox txtTariffData;
		private System.Windows.Forms.TextBox txtInterface;
		private System.Windows.Forms.TextBox txtForecastFile;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// The setter turns null into an empty string, so the string methods in InitialiseDisplay
		/// can call on it without a null check.
		/// </summary>
		private string m_sLogFileLocation = "";
		/// <summary>
		/// Cleared by InitialiseDisplay and set only by OK, so it describes the most recent opening
		/// of the dialog.
		/// </summary>
		private bool m_bRefreshNeeded = false;
		/// <summary>
		/// The values as read by InitialiseDisplay, so OK writes only what the user changed.
		/// </summary>
		private string m_sLogFolder = "";
		private string m_sLogFileName = "";
		private string m_sTariffData = "";
		private string m_sInterface = "";
		private string m_sForecastFile = "";
		private readonly string DATABASES_KEY = ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion + "\\Databases";
		private readonly string CMANAGER_KEY = ProductAttributes.sRegistrySettingLocation + ProductAttributes.sProductVersion + "\\DataEditors\\ContractManager";

		public Options()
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
			this.lblLogFolder = new System.Windows.Forms.Label();
			this.lblTariffData = new System.Windows.Forms.Label();
			this.lblInterface = new System.Windows.Forms.Label();
			this.lblForecastFile = new System.Windows.Forms.Label();
			this.txtLogFolder = new System.Windows.Forms.TextBox();
			this.txtTariffData = new System.Windows.Forms.TextBox();
			this.txtInterface = new System.Windows.Forms.TextBox();
			this.txtForecastFile = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblLogFolder
			// 
			this.lblLogFolder.Location = new System.Drawing.Point(8, 16);
			this.lblLogFolder.Name = "lblLogFolder";
			this.lblLogFolder.Size = new System.Drawing.Size(112, 20);
			this.lblLogFolder.TabIndex = 6;
			this.lblLogFolder.Text = "Log file folder";
			// 
			// lblTariffData
			// 
			this.lblTariffData.Location = new System.Drawing.Point(8, 48);
			this.lblTariffData.Name = "lblTariffData";
			this.lblTariffData.Size = new System.Drawing.Size(112, 20);
			this.lblTariffData.TabIndex = 7;
			this.lblTariffData.Text = "Tariff database";
			// 
			// lblInterface
			// 
			this.lblInterface.Location = new System.Drawing.Point(8, 80);
			this.lblInterface.Name = "lblInterface";
			this.lblInterface.Size = new System.Drawing.Size(112, 20);
			this.lblInterface.TabIndex = 8;
			this.lblInterface.Text = "Interface database";
			// 
			// lblForecastFile
			// 
			this.lblForecastFile.Location = new System.Drawing.Point(8, 112);
			this.lblForecastFile.Name = "lblForecastFile";
			this.lblForecastFile.Size = new System.Drawing.Size(112, 20);
			this.lblForecastFile.TabIndex = 9;
			this.lblForecastFile.Text = "Forecast file";
			// 
			// txtLogFolder
			// 
			this.txtLogFolder.Location = new System.Drawing.Point(128, 16);
			this.txtLogFolder.Name = "txtLogFolder";
			this.txtLogFolder.Size = new System.Drawing.Size(320, 20);
			this.txtLogFolder.TabIndex = 0;
			this.txtLogFolder.Text = "";
			// 
			// txtTariffData
			// 
			this.txtTariffData.Location = new System.Drawing.Point(128, 48);
			this.txtTariffData.Name = "txtTariffData";
			this.txtTariffData.Size = new System.Drawing.Size(320, 20);
			this.txtTariffData.TabIndex = 1;
			this.txtTariffData.Text = "";
			// 
			// txtInterface
			// 
			this.txtInterface.Location = new System.Drawing.Point(128, 80);
			this.txtInterface.Name = "txtInterface";
			this.txtInterface.Size = new System.Drawing.Size(320, 20);
			this.txtInterface.TabIndex = 2;
			this.txtInterface.Text = "";
			// 
			// txtForecastFile
			// 
			this.txtForecastFile.Location = new System.Drawing.Point(128, 112);
			this.txtForecastFile.Name = "txtForecastFile";
			this.txtForecastFile.Size = new System.Drawing.Size(320, 20);
			this.txtForecastFile.TabIndex = 3;
			this.txtForecastFile.Text = "";
			// 
			// buttonOK
			// 
			this.buttonOK.Location = new System.Drawing.Point(292, 152);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(373, 152);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			// 
			// Options
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(456, 184);
			this.Controls.Add(this.lblLogFolder);
			this.Controls.Add(this.lblTariffData);
			this.Controls.Add(this.lblInterface);
			this.Controls.Add(this.lblForecastFile);
			this.Controls.Add(this.txtLogFolder);
			this.Controls.Add(this.txtTariffData);
			this.Controls.Add(this.txtInterface);
			this.Controls.Add(this.txtForecastFile);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Options";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The full log file path: the folder, a backslash and the file name. The dialog edits
		/// only the folder; after OK this is the new folder with the same file name.
		/// </summary>
		public string LogFileLocation
		{
			set
			{
				m_sLogFileLocation = (value == null) ? "" : value;
			}
			get
			{
				return m_sLogFileLocation;
			}
		}
		/// <summary>
		/// True after OK changed a database location, so the caller has to reload.
		/// </summary>
		public bool RefreshNeeded
		{
			get
			{
				return m_bRefreshNeeded;
			}
		}
		/// <summary>
		/// Reads the registry and LogFileLocation into the fields; a missing value shows empty.
		/// </summary>
		public void InitialiseDisplay()
		{
			m_bRefreshNeeded = false;
			// Splits at the last backslash: "C:\Logs\cm.log" gives folder "C:\Logs" and name
			// "cm.log"; with no backslash, iSeparator is -1, the folder is empty and Substring(0)
			// keeps the whole string as the name.
			int iSeparator = m_sLogFileLocation.LastIndexOf('\\');
			m_sLogFolder = (iSeparator < 0) ? "" : m_sLogFileLocation.Substring(0, iSeparator);
			m_sLogFileName = m_sLogFileLocation.Substring(iSeparator + 1);
			// OpenSubKey opens the key read-only and returns null when it is missing, and
			// ReadValue then yields empty strings.
			RegistryKey rkey = Registry.CurrentUser.OpenSubKey(DATABASES_KEY);
			m_sTariffData = ReadValue(rkey, "TariffData");
			m_sInterface = ReadValue(rkey, "Interface");
			m_sForecastFile = ReadValue(rkey, "ForecastFile");
			if (rkey != null)
				rkey.Close();
			txtLogFolder.Text = m_sLogFolder;
			txtTariffData.Text = m_sTariffData;
			txtInterface.Text = m_sInterface;
			txtForecastFile.Text = m_sForecastFile;
		}
		private static string ReadValue(RegistryKey rkey, string name)
		{
			if (rkey == null)
				return "";
			object value = rkey.GetValue(name);
			return (value == null) ? "" : value.ToString();
		}
		/// <summary>
		/// Writes the changed locations to the registry.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// The text is trimmed before the comparison, so spaces typed around the folder do not
			// count as a change.
			string sLogFolder = txtLogFolder.Text.Trim();
			if (sLogFolder != m_sLogFolder)
			{
				// CreateSubKey opens the key for writing and creates it if absent; only the folder
				// is stored under LogFile, not the file name.
				RegistryKey lkey = Registry.CurrentUser.CreateSubKey(CMANAGER_KEY);
				lkey.SetValue("LogFile", sLogFolder);
				lkey.Close();
				// Reattaches the file name kept from InitialiseDisplay: folder "D:\Logs" and name
				// "cm.log" give "D:\Logs\cm.log".
				m_sLogFileLocation = sLogFolder + "\\" + m_sLogFileName;
			}
			RegistryKey dkey = Registry.CurrentUser.CreateSubKey(DATABASES_KEY);
			// The |= form still calls WriteIfChanged for all three values, and any one write sets
			// RefreshNeeded to true.
			m_bRefreshNeeded |= WriteIfChanged(dkey, "TariffData", m_sTariffData, txtTariffData.Text.Trim());
			m_bRefreshNeeded |= WriteIfChanged(dkey, "Interface", m_sInterface, txtInterface.Text.Trim());
			m_bRefreshNeeded |= WriteIfChanged(dkey, "ForecastFile", m_sForecastFile, txtForecastFile.Text.Trim());
			dkey.Close();
			// buttonOK has no DialogResult of its own, so setting it here, after all the writes,
			// is what closes the dialog.
			this.DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Returns whether the value was written.
		/// </summary>
		private static bool WriteIfChanged(RegistryKey rkey, string name, string oldValue, string newValue)
		{
			// The old value is the registry text as read, untrimmed, while the new value is
			// trimmed, so a stored value with outer spaces counts as changed and is rewritten
			// trimmed.
			if (newValue == oldValue)
				return false;
			rkey.SetValue(name, newValue);
			return true;
		}
	}
}
