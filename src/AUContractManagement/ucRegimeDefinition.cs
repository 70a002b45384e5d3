/*
 * A user control that shows one regime row and writes edits back to it. The row holds a name, a
 * description, start and end month and day, start and end times, and an all-day flag. A caller
 * sets DisplayRegime, TariffData and MyNode and then calls InitialiseDisplay. The constructor also
 * calls it, while all three are still null. Apply copies the fields into the row; renaming the
 * regime also renames its linked tier prices and the tree node. Cancel reloads the row. The
 * recurrence pattern and range controls only switch panels and enabled state, and nothing in them
 * is read or stored.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using BelneLia.AUCMManager.Regimes;

namespace BelneLia.AUContractManagement
{
	public class ucRegimeDefinition : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelStartTime;
		private System.Windows.Forms.Label labelEndTime;
		private System.Windows.Forms.DateTimePicker dtpStartDate;
		private System.Windows.Forms.DateTimePicker dtpEndDate;
		private System.Windows.Forms.DateTimePicker dtpStartTime;
		private System.Windows.Forms.DateTimePicker dtpEndTime;
		private System.Windows.Forms.CheckBox checkBoxAllDay;
		private System.Windows.Forms.CheckBox checkBoxRecurrs;
		private System.Windows.Forms.GroupBox groupBoxRecurrencePattern;
		private System.Windows.Forms.Panel panelRecurring;
		private System.Windows.Forms.RadioButton radioButtonMonthly;
		private System.Windows.Forms.RadioButton radioButtonWeekly;
		private System.Windows.Forms.RadioButton radioButtonDaily;
		private System.Windows.Forms.RadioButton radioButtonYearly;
		private System.Windows.Forms.Panel panelDaily;
		private System.Windows.Forms.TextBox textBoxDailyNumberOfDays;
		private System.Windows.Forms.RadioButton radioButtonEveryNDays;
		private System.Windows.Forms.RadioButton radioButtonEveryWeekday;
		private System.Windows.Forms.Panel panelWeekly;
		private System.Windows.Forms.CheckBox checkBoxSunday;
		private System.Windows.Forms.CheckBox checkBoxSaturday;
		private System.Windows.Forms.CheckBox checkBoxFriday;
		private System.Windows.Forms.CheckBox checkBoxThursday;
		private System.Windows.Forms.CheckBox checkBoxWednesday;
		private System.Windows.Forms.CheckBox checkBoxTuesday;
		private System.Windows.Forms.CheckBox checkBoxMonday;
		private System.Windows.Forms.TextBox txtNumWeeks;
		private System.Windows.Forms.Label labelEveryNWeeks;
		private System.Windows.Forms.Panel panelYearly;
		private System.Windows.Forms.ComboBox comboBoxYearlyMon;
		private System.Windows.Forms.ComboBox comboBoxYearlyWeekSelector;
		private System.Windows.Forms.ComboBox comboBoxYearlyDay;
		private System.Windows.Forms.ComboBox comboBoxYearlyMonth;
		private System.Windows.Forms.TextBox textBoxYearlyDay;
		private System.Windows.Forms.RadioButton radioButtonEveryYearDay;
		private System.Windows.Forms.RadioButton radioButtonEveryYearDesc;
		private System.Windows.Forms.Panel panelMonthly;
		private System.Windows.Forms.TextBox textBoxMonthlyNMonthsDesc;
		private System.Windows.Forms.ComboBox comboBoxMonthlyWeekDay;
		private System.Windows.Forms.ComboBox comboBoxMonthlyWeekNum;
		private System.Windows.Forms.TextBox textBoxMonthlyNMonths;
		private System.Windows.Forms.TextBox textBoxMonthlyDay;
		private System.Windows.Forms.RadioButton radioButtonMonthDay;
		private System.Windows.Forms.RadioButton radioButtonMonthlyDayDesc;
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtRegimeName;
		private System.Windows.Forms.Label labelRegimeDescription;
		private System.Windows.Forms.Label labelRegimeID;
		private System.Windows.Forms.GroupBox groupBoxRange;
		private System.Windows.Forms.Label labelRangeStart;
		private System.Windows.Forms.DateTimePicker dateTimePicker1;
		private System.Windows.Forms.RadioButton radioButtonRangeNoEnd;
		private System.Windows.Forms.RadioButton radioButtonRangeEndNOccurrences;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.RadioButton radioButtonRangeEndDate;
		private System.Windows.Forms.DateTimePicker dateTimePicker2;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Set only through the properties below; the display reads these fields and Apply writes
		/// through them.
		/// </summary>
		private TariffData.tblRegimesRow m_DisplayRegime = null;
		private TariffData m_TariffData = null;
		private TreeNode m_MyNode = null;
		/// <summary>
		/// The pickers need a year; regimes have none. A leap year keeps 29 February showable.
		/// </summary>
		private const int DISPLAY_YEAR = 2004;
		/// <summary>
		/// Format of the stored times, used both when parsing them and when writing them back.
		/// </summary>
		private const string TIME_FORMAT = "HH:mm:ss";
		/// <summary>
		/// This pair stands for a whole day. DisplayRegimeRow compares the stored times with these
		/// exact strings, and Apply writes them when "All day" is ticked.
		/// </summary>
		private const string ALLDAY_START = "00:00:00";
		private const string ALLDAY_END = "23:59:59";
	
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ucRegimeDefinition()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Runs before any caller can set DisplayRegime, so the first display takes the null
			// branch and shows empty fields.
			InitialiseDisplay();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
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
			this.labelStartTime = new System.Windows.Forms.Label();
			this.labelEndTime = new System.Windows.Forms.Label();
			this.dtpStartDate = new System.Windows.Forms.DateTimePicker();
			this.dtpEndDate = new System.Windows.Forms.DateTimePicker();
			this.dtpStartTime = new System.Windows.Forms.DateTimePicker();
			this.dtpEndTime = new System.Windows.Forms.DateTimePicker();
			this.checkBoxAllDay = new System.Windows.Forms.CheckBox();
			this.checkBoxRecurrs = new System.Windows.Forms.CheckBox();
			this.groupBoxRecurrencePattern = new System.Windows.Forms.GroupBox();
			this.panelMonthly = new System.Windows.Forms.Panel();
			this.textBoxMonthlyNMonthsDesc = new System.Windows.Forms.TextBox();
			this.comboBoxMonthlyWeekDay = new System.Windows.Forms.ComboBox();
			this.comboBoxMonthlyWeekNum = new System.Windows.Forms.ComboBox();
			this.textBoxMonthlyNMonths = new System.Windows.Forms.TextBox();
			this.textBoxMonthlyDay = new System.Windows.Forms.TextBox();
			this.radioButtonMonthDay = new System.Windows.Forms.RadioButton();
			this.radioButtonMonthlyDayDesc = new System.Windows.Forms.RadioButton();
			this.panelYearly = new System.Windows.Forms.Panel();
			this.comboBoxYearlyMon = new System.Windows.Forms.ComboBox();
			this.comboBoxYearlyWeekSelector = new System.Windows.Forms.ComboBox();
			this.comboBoxYearlyDay = new System.Windows.Forms.ComboBox();
			this.comboBoxYearlyMonth = new System.Windows.Forms.ComboBox();
			this.textBoxYearlyDay = new System.Windows.Forms.TextBox();
			this.radioButtonEveryYearDay = new System.Windows.Forms.RadioButton();
			this.radioButtonEveryYearDesc = new System.Windows.Forms.RadioButton();
			this.panelWeekly = new System.Windows.Forms.Panel();
			this.checkBoxSunday = new System.Windows.Forms.CheckBox();
			this.checkBoxSaturday = new System.Windows.Forms.CheckBox();
			this.checkBoxFriday = new System.Windows.Forms.CheckBox();
			this.checkBoxThursday = new System.Windows.Forms.CheckBox();
			this.checkBoxWednesday = new System.Windows.Forms.CheckBox();
			this.checkBoxTuesday = new System.Windows.Forms.CheckBox();
			this.checkBoxMonday = new System.Windows.Forms.CheckBox();
			this.txtNumWeeks = new System.Windows.Forms.TextBox();
			this.labelEveryNWeeks = new System.Windows.Forms.Label();
			this.panelDaily = new System.Windows.Forms.Panel();
			this.textBoxDailyNumberOfDays = new System.Windows.Forms.TextBox();
			this.radioButtonEveryNDays = new System.Windows.Forms.RadioButton();
			this.radioButtonEveryWeekday = new System.Windows.Forms.RadioButton();
			this.panelRecurring = new System.Windows.Forms.Panel();
			this.radioButtonMonthly = new System.Windows.Forms.RadioButton();
			this.radioButtonWeekly = new System.Windows.Forms.RadioButton();
			this.radioButtonDaily = new System.Windows.Forms.RadioButton();
			this.radioButtonYearly = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtRegimeName = new System.Windows.Forms.TextBox();
			this.labelRegimeDescription = new System.Windows.Forms.Label();
			this.labelRegimeID = new System.Windows.Forms.Label();
			this.groupBoxRange = new System.Windows.Forms.GroupBox();
			this.labelRangeStart = new System.Windows.Forms.Label();
			this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
			this.radioButtonRangeNoEnd = new System.Windows.Forms.RadioButton();
			this.radioButtonRangeEndNOccurrences = new System.Windows.Forms.RadioButton();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.radioButtonRangeEndDate = new System.Windows.Forms.RadioButton();
			this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxRecurrencePattern.SuspendLayout();
			this.panelMonthly.SuspendLayout();
			this.panelYearly.SuspendLayout();
			this.panelWeekly.SuspendLayout();
			this.panelDaily.SuspendLayout();
			this.panelRecurring.SuspendLayout();
			this.groupBoxRange.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelStartTime
			// 
			this.labelStartTime.Location = new System.Drawing.Point(8, 120);
			this.labelStartTime.Name = "labelStartTime";
			this.labelStartTime.TabIndex = 0;
			this.labelStartTime.Text = "Start Time:";
			// 
			// labelEndTime
			// 
			this.labelEndTime.Location = new System.Drawing.Point(8, 144);
			this.labelEndTime.Name = "labelEndTime";
			this.labelEndTime.TabIndex = 1;
			this.labelEndTime.Text = "End Time:";
			// 
			// dtpStartDate
			// 
			this.dtpStartDate.Location = new System.Drawing.Point(72, 120);
			this.dtpStartDate.Name = "dtpStartDate";
			this.dtpStartDate.Size = new System.Drawing.Size(192, 20);
			this.dtpStartDate.TabIndex = 2;
			// 
			// dtpEndDate
			// 
			this.dtpEndDate.Location = new System.Drawing.Point(72, 144);
			this.dtpEndDate.Name = "dtpEndDate";
			this.dtpEndDate.Size = new System.Drawing.Size(192, 20);
			this.dtpEndDate.TabIndex = 3;
			// 
			// dtpStartTime
			// 
			this.dtpStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtpStartTime.Location = new System.Drawing.Point(272, 120);
			this.dtpStartTime.Name = "dtpStartTime";
			this.dtpStartTime.ShowUpDown = true;
			this.dtpStartTime.Size = new System.Drawing.Size(80, 20);
			this.dtpStartTime.TabIndex = 4;
			// 
			// dtpEndTime
			// 
			this.dtpEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			this.dtpEndTime.Location = new System.Drawing.Point(272, 144);
			this.dtpEndTime.Name = "dtpEndTime";
			this.dtpEndTime.ShowUpDown = true;
			this.dtpEndTime.Size = new System.Drawing.Size(80, 20);
			this.dtpEndTime.TabIndex = 5;
			// 
			// checkBoxAllDay
			// 
			this.checkBoxAllDay.Location = new System.Drawing.Point(366, 120);
			this.checkBoxAllDay.Name = "checkBoxAllDay";
			this.checkBoxAllDay.TabIndex = 6;
			this.checkBoxAllDay.Text = "All day";
			this.checkBoxAllDay.CheckedChanged += new System.EventHandler(this.checkBoxAllDay_CheckedChanged);
			// 
			// checkBoxRecurrs
			// 
			this.checkBoxRecurrs.Location = new System.Drawing.Point(8, 168);
			this.checkBoxRecurrs.Name = "checkBoxRecurrs";
			this.checkBoxRecurrs.Size = new System.Drawing.Size(152, 24);
			this.checkBoxRecurrs.TabIndex = 7;
			this.checkBoxRecurrs.Text = "Recurring regime";
			this.checkBoxRecurrs.CheckedChanged += new System.EventHandler(this.checkBoxRecurrs_CheckedChanged);
			// 
			// groupBoxRecurrencePattern
			// 
			this.groupBoxRecurrencePattern.Controls.Add(this.groupBox1);
			this.groupBoxRecurrencePattern.Controls.Add(this.panelMonthly);
			this.groupBoxRecurrencePattern.Controls.Add(this.panelYearly);
			this.groupBoxRecurrencePattern.Controls.Add(this.panelWeekly);
			this.groupBoxRecurrencePattern.Controls.Add(this.panelDaily);
			this.groupBoxRecurrencePattern.Controls.Add(this.panelRecurring);
			this.groupBoxRecurrencePattern.Location = new System.Drawing.Point(8, 192);
			this.groupBoxRecurrencePattern.Name = "groupBoxRecurrencePattern";
			this.groupBoxRecurrencePattern.Size = new System.Drawing.Size(464, 128);
			this.groupBoxRecurrencePattern.TabIndex = 8;
			this.groupBoxRecurrencePattern.TabStop = false;
			this.groupBoxRecurrencePattern.Text = "Recurrence pattern";
			// 
			// panelMonthly
			// 
			this.panelMonthly.Controls.Add(this.textBoxMonthlyNMonthsDesc);
			this.panelMonthly.Controls.Add(this.comboBoxMonthlyWeekDay);
			this.panelMonthly.Controls.Add(this.comboBoxMonthlyWeekNum);
			this.panelMonthly.Controls.Add(this.textBoxMonthlyNMonths);
			this.panelMonthly.Controls.Add(this.textBoxMonthlyDay);
			this.panelMonthly.Controls.Add(this.radioButtonMonthDay);
			this.panelMonthly.Controls.Add(this.radioButtonMonthlyDayDesc);
			this.panelMonthly.Location = new System.Drawing.Point(96, 16);
			this.panelMonthly.Name = "panelMonthly";
			this.panelMonthly.Size = new System.Drawing.Size(360, 104);
			this.panelMonthly.TabIndex = 30;
			// 
			// textBoxMonthlyNMonthsDesc
			// 
			this.textBoxMonthlyNMonthsDesc.Location = new System.Drawing.Point(251, 41);
			this.textBoxMonthlyNMonthsDesc.Name = "textBoxMonthlyNMonthsDesc";
			this.textBoxMonthlyNMonthsDesc.Size = new System.Drawing.Size(40, 20);
			this.textBoxMonthlyNMonthsDesc.TabIndex = 6;
			this.textBoxMonthlyNMonthsDesc.Text = "1";
			// 
			// comboBoxMonthlyWeekDay
			// 
			this.comboBoxMonthlyWeekDay.Items.AddRange(new object[] {
																		"day",
																		"weekday",
																		"weekend day",
																		"Monday",
																		"Tuesday",
																		"Wednesday",
																		"Thursday",
																		"Friday",
																		"Saturday",
																		"Sunday"});
			this.comboBoxMonthlyWeekDay.Location = new System.Drawing.Point(120, 40);
			this.comboBoxMonthlyWeekDay.Name = "comboBoxMonthlyWeekDay";
			this.comboBoxMonthlyWeekDay.Size = new System.Drawing.Size(88, 21);
			this.comboBoxMonthlyWeekDay.TabIndex = 5;
			// 
			// comboBoxMonthlyWeekNum
			// 
			this.comboBoxMonthlyWeekNum.Items.AddRange(new object[] {
																		"first",
																		"second",
																		"third",
																		"fourth",
																		"last"});
			this.comboBoxMonthlyWeekNum.Location = new System.Drawing.Point(56, 40);
			this.comboBoxMonthlyWeekNum.Name = "comboBoxMonthlyWeekNum";
			this.comboBoxMonthlyWeekNum.Size = new System.Drawing.Size(64, 21);
			this.comboBoxMonthlyWeekNum.TabIndex = 4;
			// 
			// textBoxMonthlyNMonths
			// 
			this.textBoxMonthlyNMonths.Location = new System.Drawing.Point(160, 18);
			this.textBoxMonthlyNMonths.Name = "textBoxMonthlyNMonths";
			this.textBoxMonthlyNMonths.Size = new System.Drawing.Size(40, 20);
			this.textBoxMonthlyNMonths.TabIndex = 3;
			this.textBoxMonthlyNMonths.Text = "1";
			// 
			// textBoxMonthlyDay
			// 
			this.textBoxMonthlyDay.Location = new System.Drawing.Point(69, 18);
			this.textBoxMonthlyDay.Name = "textBoxMonthlyDay";
			this.textBoxMonthlyDay.Size = new System.Drawing.Size(40, 20);
			this.textBoxMonthlyDay.TabIndex = 1;
			this.textBoxMonthlyDay.Text = "1";
			// 
			// radioButtonMonthDay
			// 
			this.radioButtonMonthDay.Location = new System.Drawing.Point(16, 16);
			this.radioButtonMonthDay.Name = "radioButtonMonthDay";
			this.radioButtonMonthDay.Size = new System.Drawing.Size(256, 24);
			this.radioButtonMonthDay.TabIndex = 0;
			this.radioButtonMonthDay.Text = "Day                      of every                 month(s)";
			// 
			// radioButtonMonthlyDayDesc
			// 
			this.radioButtonMonthlyDayDesc.Location = new System.Drawing.Point(16, 40);
			this.radioButtonMonthlyDayDesc.Name = "radioButtonMonthlyDayDesc";
			this.radioButtonMonthlyDayDesc.Size = new System.Drawing.Size(336, 24);
			this.radioButtonMonthlyDayDesc.TabIndex = 2;
			this.radioButtonMonthlyDayDesc.Text = "The                                                    of every                 month(s)";
			// 
			// panelYearly
			// 
			this.panelYearly.Controls.Add(this.comboBoxYearlyMon);
			this.panelYearly.Controls.Add(this.comboBoxYearlyWeekSelector);
			this.panelYearly.Controls.Add(this.comboBoxYearlyDay);
			this.panelYearly.Controls.Add(this.comboBoxYearlyMonth);
			this.panelYearly.Controls.Add(this.textBoxYearlyDay);
			this.panelYearly.Controls.Add(this.radioButtonEveryYearDay);
			this.panelYearly.Controls.Add(this.radioButtonEveryYearDesc);
			this.panelYearly.Location = new System.Drawing.Point(96, 16);
			this.panelYearly.Name = "panelYearly";
			this.panelYearly.Size = new System.Drawing.Size(360, 104);
			this.panelYearly.TabIndex = 29;
			// 
			// comboBoxYearlyMon
			// 
			this.comboBoxYearlyMon.Items.AddRange(new object[] {
																   "January",
																   "February",
																   "March",
																   "April",
																   "May",
																   "June",
																   "July",
																   "August",
																   "September",
																   "October",
																   "November",
																   "December"});
			this.comboBoxYearlyMon.Location = new System.Drawing.Point(224, 40);
			this.comboBoxYearlyMon.Name = "comboBoxYearlyMon";
			this.comboBoxYearlyMon.Size = new System.Drawing.Size(88, 21);
			this.comboBoxYearlyMon.TabIndex = 8;
			// 
			// comboBoxYearlyWeekSelector
			// 
			this.comboBoxYearlyWeekSelector.Items.AddRange(new object[] {
																			"first",
																			"second",
																			"third",
																			"fourth",
																			"last"});
			this.comboBoxYearlyWeekSelector.Location = new System.Drawing.Point(57, 40);
			this.comboBoxYearlyWeekSelector.Name = "comboBoxYearlyWeekSelector";
			this.comboBoxYearlyWeekSelector.Size = new System.Drawing.Size(64, 21);
			this.comboBoxYearlyWeekSelector.TabIndex = 7;
			// 
			// comboBoxYearlyDay
			// 
			this.comboBoxYearlyDay.Items.AddRange(new object[] {
																   "day",
																   "weekday",
																   "weekend day",
																   "Monday",
																   "Tuesday",
																   "Wednesday",
																   "Thursday",
																   "Friday",
																   "Saturday",
																   "Sunday"});
			this.comboBoxYearlyDay.Location = new System.Drawing.Point(120, 40);
			this.comboBoxYearlyDay.Name = "comboBoxYearlyDay";
			this.comboBoxYearlyDay.Size = new System.Drawing.Size(88, 21);
			this.comboBoxYearlyDay.TabIndex = 5;
			// 
			// comboBoxYearlyMonth
			// 
			this.comboBoxYearlyMonth.Items.AddRange(new object[] {
																	 "January",
																	 "February",
																	 "March",
																	 "April",
																	 "May",
																	 "June",
																	 "July",
																	 "August",
																	 "September",
																	 "October",
																	 "November",
																	 "December"});
			this.comboBoxYearlyMonth.Location = new System.Drawing.Point(64, 18);
			this.comboBoxYearlyMonth.Name = "comboBoxYearlyMonth";
			this.comboBoxYearlyMonth.Size = new System.Drawing.Size(80, 21);
			this.comboBoxYearlyMonth.TabIndex = 4;
			// 
			// textBoxYearlyDay
			// 
			this.textBoxYearlyDay.Location = new System.Drawing.Point(144, 18);
			this.textBoxYearlyDay.Name = "textBoxYearlyDay";
			this.textBoxYearlyDay.Size = new System.Drawing.Size(40, 20);
			this.textBoxYearlyDay.TabIndex = 3;
			this.textBoxYearlyDay.Text = "1";
			// 
			// radioButtonEveryYearDay
			// 
			this.radioButtonEveryYearDay.Location = new System.Drawing.Point(16, 16);
			this.radioButtonEveryYearDay.Name = "radioButtonEveryYearDay";
			this.radioButtonEveryYearDay.Size = new System.Drawing.Size(256, 24);
			this.radioButtonEveryYearDay.TabIndex = 0;
			this.radioButtonEveryYearDay.Text = "Every";
			// 
			// radioButtonEveryYearDesc
			// 
			this.radioButtonEveryYearDesc.Location = new System.Drawing.Point(16, 40);
			this.radioButtonEveryYearDesc.Name = "radioButtonEveryYearDesc";
			this.radioButtonEveryYearDesc.Size = new System.Drawing.Size(336, 24);
			this.radioButtonEveryYearDesc.TabIndex = 2;
			this.radioButtonEveryYearDesc.Text = "The                                                    of";
			// 
			// panelWeekly
			// 
			this.panelWeekly.Controls.Add(this.checkBoxSunday);
			this.panelWeekly.Controls.Add(this.checkBoxSaturday);
			this.panelWeekly.Controls.Add(this.checkBoxFriday);
			this.panelWeekly.Controls.Add(this.checkBoxThursday);
			this.panelWeekly.Controls.Add(this.checkBoxWednesday);
			this.panelWeekly.Controls.Add(this.checkBoxTuesday);
			this.panelWeekly.Controls.Add(this.checkBoxMonday);
			this.panelWeekly.Controls.Add(this.txtNumWeeks);
			this.panelWeekly.Controls.Add(this.labelEveryNWeeks);
			this.panelWeekly.Location = new System.Drawing.Point(96, 16);
			this.panelWeekly.Name = "panelWeekly";
			this.panelWeekly.Size = new System.Drawing.Size(360, 104);
			this.panelWeekly.TabIndex = 28;
			// 
			// checkBoxSunday
			// 
			this.checkBoxSunday.Location = new System.Drawing.Point(248, 72);
			this.checkBoxSunday.Name = "checkBoxSunday";
			this.checkBoxSunday.Size = new System.Drawing.Size(64, 24);
			this.checkBoxSunday.TabIndex = 9;
			this.checkBoxSunday.Text = "Sunday";
			// 
			// checkBoxSaturday
			// 
			this.checkBoxSaturday.Location = new System.Drawing.Point(168, 72);
			this.checkBoxSaturday.Name = "checkBoxSaturday";
			this.checkBoxSaturday.Size = new System.Drawing.Size(72, 24);
			this.checkBoxSaturday.TabIndex = 8;
			this.checkBoxSaturday.Text = "Saturday";
			// 
			// checkBoxFriday
			// 
			this.checkBoxFriday.Location = new System.Drawing.Point(104, 72);
			this.checkBoxFriday.Name = "checkBoxFriday";
			this.checkBoxFriday.Size = new System.Drawing.Size(64, 24);
			this.checkBoxFriday.TabIndex = 7;
			this.checkBoxFriday.Text = "Friday";
			// 
			// checkBoxThursday
			// 
			this.checkBoxThursday.Location = new System.Drawing.Point(32, 72);
			this.checkBoxThursday.Name = "checkBoxThursday";
			this.checkBoxThursday.Size = new System.Drawing.Size(72, 24);
			this.checkBoxThursday.TabIndex = 6;
			this.checkBoxThursday.Text = "Thursday";
			// 
			// checkBoxWednesday
			// 
			this.checkBoxWednesday.Location = new System.Drawing.Point(168, 48);
			this.checkBoxWednesday.Name = "checkBoxWednesday";
			this.checkBoxWednesday.Size = new System.Drawing.Size(88, 24);
			this.checkBoxWednesday.TabIndex = 5;
			this.checkBoxWednesday.Text = "Wednesday";
			// 
			// checkBoxTuesday
			// 
			this.checkBoxTuesday.Location = new System.Drawing.Point(104, 48);
			this.checkBoxTuesday.Name = "checkBoxTuesday";
			this.checkBoxTuesday.Size = new System.Drawing.Size(72, 24);
			this.checkBoxTuesday.TabIndex = 4;
			this.checkBoxTuesday.Text = "Tuesday";
			// 
			// checkBoxMonday
			// 
			this.checkBoxMonday.Location = new System.Drawing.Point(32, 48);
			this.checkBoxMonday.Name = "checkBoxMonday";
			this.checkBoxMonday.Size = new System.Drawing.Size(64, 24);
			this.checkBoxMonday.TabIndex = 3;
			this.checkBoxMonday.Text = "Monday";
			// 
			// txtNumWeeks
			// 
			this.txtNumWeeks.Location = new System.Drawing.Point(69, 18);
			this.txtNumWeeks.Name = "txtNumWeeks";
			this.txtNumWeeks.Size = new System.Drawing.Size(40, 20);
			this.txtNumWeeks.TabIndex = 1;
			this.txtNumWeeks.Text = "1";
			// 
			// labelEveryNWeeks
			// 
			this.labelEveryNWeeks.Location = new System.Drawing.Point(32, 20);
			this.labelEveryNWeeks.Name = "labelEveryNWeeks";
			this.labelEveryNWeeks.Size = new System.Drawing.Size(160, 23);
			this.labelEveryNWeeks.TabIndex = 2;
			this.labelEveryNWeeks.Text = "Every                  week(s) on:";
			// 
			// panelDaily
			// 
			this.panelDaily.Controls.Add(this.textBoxDailyNumberOfDays);
			this.panelDaily.Controls.Add(this.radioButtonEveryNDays);
			this.panelDaily.Controls.Add(this.radioButtonEveryWeekday);
			this.panelDaily.Location = new System.Drawing.Point(104, 16);
			this.panelDaily.Name = "panelDaily";
			this.panelDaily.Size = new System.Drawing.Size(352, 104);
			this.panelDaily.TabIndex = 27;
			// 
			// textBoxDailyNumberOfDays
			// 
			this.textBoxDailyNumberOfDays.Location = new System.Drawing.Point(69, 18);
			this.textBoxDailyNumberOfDays.Name = "textBoxDailyNumberOfDays";
			this.textBoxDailyNumberOfDays.Size = new System.Drawing.Size(40, 20);
			this.textBoxDailyNumberOfDays.TabIndex = 1;
			this.textBoxDailyNumberOfDays.Text = "1";
			// 
			// radioButtonEveryNDays
			// 
			this.radioButtonEveryNDays.Location = new System.Drawing.Point(16, 16);
			this.radioButtonEveryNDays.Name = "radioButtonEveryNDays";
			this.radioButtonEveryNDays.Size = new System.Drawing.Size(144, 24);
			this.radioButtonEveryNDays.TabIndex = 0;
			this.radioButtonEveryNDays.Text = "Every                   day(s)";
			// 
			// radioButtonEveryWeekday
			// 
			this.radioButtonEveryWeekday.Location = new System.Drawing.Point(16, 40);
			this.radioButtonEveryWeekday.Name = "radioButtonEveryWeekday";
			this.radioButtonEveryWeekday.TabIndex = 2;
			this.radioButtonEveryWeekday.Text = "Every weekday";
			// 
			// panelRecurring
			// 
			this.panelRecurring.Controls.Add(this.radioButtonMonthly);
			this.panelRecurring.Controls.Add(this.radioButtonWeekly);
			this.panelRecurring.Controls.Add(this.radioButtonDaily);
			this.panelRecurring.Controls.Add(this.radioButtonYearly);
			this.panelRecurring.Location = new System.Drawing.Point(8, 16);
			this.panelRecurring.Name = "panelRecurring";
			this.panelRecurring.Size = new System.Drawing.Size(72, 104);
			this.panelRecurring.TabIndex = 25;
			// 
			// radioButtonMonthly
			// 
			this.radioButtonMonthly.Location = new System.Drawing.Point(8, 56);
			this.radioButtonMonthly.Name = "radioButtonMonthly";
			this.radioButtonMonthly.TabIndex = 3;
			this.radioButtonMonthly.Text = "Monthly";
			this.radioButtonMonthly.CheckedChanged += new System.EventHandler(this.radioButtonMonthly_CheckedChanged);
			// 
			// radioButtonWeekly
			// 
			this.radioButtonWeekly.Location = new System.Drawing.Point(8, 32);
			this.radioButtonWeekly.Name = "radioButtonWeekly";
			this.radioButtonWeekly.TabIndex = 1;
			this.radioButtonWeekly.Text = "Weekly";
			this.radioButtonWeekly.CheckedChanged += new System.EventHandler(this.radioButtonWeekly_CheckedChanged);
			// 
			// radioButtonDaily
			// 
			this.radioButtonDaily.Location = new System.Drawing.Point(8, 8);
			this.radioButtonDaily.Name = "radioButtonDaily";
			this.radioButtonDaily.TabIndex = 0;
			this.radioButtonDaily.Text = "Daily";
			this.radioButtonDaily.CheckedChanged += new System.EventHandler(this.radioButtonDaily_CheckedChanged);
			// 
			// radioButtonYearly
			// 
			this.radioButtonYearly.Location = new System.Drawing.Point(8, 80);
			this.radioButtonYearly.Name = "radioButtonYearly";
			this.radioButtonYearly.TabIndex = 2;
			this.radioButtonYearly.Text = "Yearly";
			this.radioButtonYearly.CheckedChanged += new System.EventHandler(this.radioButtonYearly_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(88, 12);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(2, 108);
			this.groupBox1.TabIndex = 31;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(72, 44);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(400, 64);
			this.txtDescription.TabIndex = 15;
			this.txtDescription.Text = "";
			// 
			// txtRegimeName
			// 
			this.txtRegimeName.Location = new System.Drawing.Point(72, 13);
			this.txtRegimeName.Name = "txtRegimeName";
			this.txtRegimeName.Size = new System.Drawing.Size(120, 20);
			this.txtRegimeName.TabIndex = 14;
			this.txtRegimeName.Text = "";
			// 
			// labelRegimeDescription
			// 
			this.labelRegimeDescription.Location = new System.Drawing.Point(8, 48);
			this.labelRegimeDescription.Name = "labelRegimeDescription";
			this.labelRegimeDescription.Size = new System.Drawing.Size(136, 16);
			this.labelRegimeDescription.TabIndex = 16;
			this.labelRegimeDescription.Text = "Description:";
			// 
			// labelRegimeID
			// 
			this.labelRegimeID.Location = new System.Drawing.Point(8, 16);
			this.labelRegimeID.Name = "labelRegimeID";
			this.labelRegimeID.Size = new System.Drawing.Size(64, 16);
			this.labelRegimeID.TabIndex = 13;
			this.labelRegimeID.Text = "Regime ID:";
			// 
			// groupBoxRange
			// 
			this.groupBoxRange.Controls.Add(this.dateTimePicker2);
			this.groupBoxRange.Controls.Add(this.radioButtonRangeEndDate);
			this.groupBoxRange.Controls.Add(this.textBox1);
			this.groupBoxRange.Controls.Add(this.radioButtonRangeEndNOccurrences);
			this.groupBoxRange.Controls.Add(this.radioButtonRangeNoEnd);
			this.groupBoxRange.Controls.Add(this.dateTimePicker1);
			this.groupBoxRange.Controls.Add(this.labelRangeStart);
			this.groupBoxRange.Location = new System.Drawing.Point(8, 320);
			this.groupBoxRange.Name = "groupBoxRange";
			this.groupBoxRange.Size = new System.Drawing.Size(464, 100);
			this.groupBoxRange.TabIndex = 17;
			this.groupBoxRange.TabStop = false;
			this.groupBoxRange.Text = "Range of recurrence";
			this.groupBoxRange.Enter += new System.EventHandler(this.groupBoxRange_Enter);
			// 
			// labelRangeStart
			// 
			this.labelRangeStart.Location = new System.Drawing.Point(8, 24);
			this.labelRangeStart.Name = "labelRangeStart";
			this.labelRangeStart.Size = new System.Drawing.Size(32, 23);
			this.labelRangeStart.TabIndex = 0;
			this.labelRangeStart.Text = "Start:";
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Location = new System.Drawing.Point(45, 20);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new System.Drawing.Size(171, 20);
			this.dateTimePicker1.TabIndex = 1;
			// 
			// radioButtonRangeNoEnd
			// 
			this.radioButtonRangeNoEnd.Location = new System.Drawing.Point(224, 17);
			this.radioButtonRangeNoEnd.Name = "radioButtonRangeNoEnd";
			this.radioButtonRangeNoEnd.Size = new System.Drawing.Size(112, 24);
			this.radioButtonRangeNoEnd.TabIndex = 2;
			this.radioButtonRangeNoEnd.Text = "No end date";
			// 
			// radioButtonRangeEndNOccurrences
			// 
			this.radioButtonRangeEndNOccurrences.Location = new System.Drawing.Point(224, 40);
			this.radioButtonRangeEndNOccurrences.Name = "radioButtonRangeEndNOccurrences";
			this.radioButtonRangeEndNOccurrences.Size = new System.Drawing.Size(192, 24);
			this.radioButtonRangeEndNOccurrences.TabIndex = 3;
			this.radioButtonRangeEndNOccurrences.Text = "End after                   occurrences";
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(288, 42);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(40, 20);
			this.textBox1.TabIndex = 4;
			this.textBox1.Text = "1";
			// 
			// radioButtonRangeEndDate
			// 
			this.radioButtonRangeEndDate.Location = new System.Drawing.Point(224, 64);
			this.radioButtonRangeEndDate.Name = "radioButtonRangeEndDate";
			this.radioButtonRangeEndDate.TabIndex = 5;
			this.radioButtonRangeEndDate.Text = "End by";
			// 
			// dateTimePicker2
			// 
			this.dateTimePicker2.Location = new System.Drawing.Point(288, 65);
			this.dateTimePicker2.Name = "dateTimePicker2";
			this.dateTimePicker2.Size = new System.Drawing.Size(168, 20);
			this.dateTimePicker2.TabIndex = 6;
			// 
			// buttonApply
			// 
			this.buttonApply.Location = new System.Drawing.Point(304, 427);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.TabIndex = 18;
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(392, 427);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 19;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// ucRegimeDefinition
			// 
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.groupBoxRange);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtRegimeName);
			this.Controls.Add(this.labelRegimeDescription);
			this.Controls.Add(this.labelRegimeID);
			this.Controls.Add(this.groupBoxRecurrencePattern);
			this.Controls.Add(this.checkBoxRecurrs);
			this.Controls.Add(this.checkBoxAllDay);
			this.Controls.Add(this.dtpEndTime);
			this.Controls.Add(this.dtpStartTime);
			this.Controls.Add(this.dtpEndDate);
			this.Controls.Add(this.dtpStartDate);
			this.Controls.Add(this.labelEndTime);
			this.Controls.Add(this.labelStartTime);
			this.Name = "ucRegimeDefinition";
			this.Size = new System.Drawing.Size(480, 456);
			this.groupBoxRecurrencePattern.ResumeLayout(false);
			this.panelMonthly.ResumeLayout(false);
			this.panelYearly.ResumeLayout(false);
			this.panelWeekly.ResumeLayout(false);
			this.panelDaily.ResumeLayout(false);
			this.panelRecurring.ResumeLayout(false);
			this.groupBoxRange.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void checkBoxAllDay_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only hides the time pickers and keeps their values, so unticking shows the earlier
			// times again; Apply ignores them while the box is ticked.
			if (checkBoxAllDay.Checked) 
			{
				dtpStartTime.Visible = false;
				dtpEndTime.Visible = false;
			}
			else
			{
				dtpStartTime.Visible = true;
				dtpEndTime.Visible = true;
			}

		}

		private void checkBoxRecurrs_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enables or disables both recurrence groups together.
			if (checkBoxRecurrs.Checked)
			{
				groupBoxRecurrencePattern.Enabled = true;
				groupBoxRange.Enabled = true;
			}
			else
			{
				groupBoxRecurrencePattern.Enabled = false;
				groupBoxRange.Enabled = false;
			}
		}

		/// <summary>
		/// The regime shown and edited; null shows empty fields and Apply does nothing. Takes
		/// effect on the next InitialiseDisplay.
		/// </summary>
		public TariffData.tblRegimesRow DisplayRegime
		{
			set
			{
				m_DisplayRegime = value;
			}
			get
			{
				return m_DisplayRegime;
			}
		}
		/// <summary>
		/// The data set DisplayRegime belongs to; Apply looks for name clashes in its regimes.
		/// </summary>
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
		/// <summary>
		/// The tree node of DisplayRegime; Apply sets its text to a new regime name. May be null.
		/// </summary>
		public TreeNode MyNode
		{
			set
			{
				m_MyNode = value;
			}
			get
			{
				return m_MyNode;
			}
		}

		public void InitialiseDisplay()
		{
			// Setting Checked fires CheckedChanged only when the value changes. The two Enabled
			// lines therefore also cover the case where the box is already clear, as at
			// construction.
			checkBoxRecurrs.Checked = false;
			groupBoxRecurrencePattern.Enabled = false;
			groupBoxRange.Enabled = false;
			// The recurrence choices are not read from the row, so every load starts from Daily
			// with recurrence off.
			radioButtonDaily.Checked = true;
			DisplayRegimeRow();
		}

		/// <summary>
		/// Copies DisplayRegime into the fields; the recurrence groups are not stored in the row and
		/// are left alone.
		/// </summary>
		private void DisplayRegimeRow()
		{
			// The date and time pickers are not reset here and keep whatever they showed before.
			if (m_DisplayRegime == null)
			{
				txtRegimeName.Text = "";
				txtDescription.Text = "";
				checkBoxAllDay.Checked = false;
				return;
			}
			txtRegimeName.Text = m_DisplayRegime.RegimeID;
			txtDescription.Text = m_DisplayRegime.Description;
			// A stored "Feb" with day 30 goes through ToDate as month 2, then is clamped to
			// DaysInMonth(2004, 2) = 29, giving 29 Feb 2004.
			dtpStartDate.Value = ToDate(m_DisplayRegime.StartMonth, m_DisplayRegime.StartDay);
			dtpEndDate.Value = ToDate(m_DisplayRegime.EndMonth, m_DisplayRegime.EndDay);
			dtpStartTime.Value = ToTime(m_DisplayRegime.StartTime);
			dtpEndTime.Value = ToTime(m_DisplayRegime.EndTime);
			// The whole day is stored as these two times, so they are shown as "All day".
			checkBoxAllDay.Checked = m_DisplayRegime.StartTime == ALLDAY_START && m_DisplayRegime.EndTime == ALLDAY_END;
		}

		/// <summary>
		/// The date in DISPLAY_YEAR of a month abbreviation ("Jan".."Dec") and day; an unknown
		/// month reads as January and a day past the month's end as its last day.
		/// </summary>
		private static DateTime ToDate(string month, int day)
		{
			// The match is exact and case-sensitive against the invariant names; a miss gives -1 +
			// 1 = 0, which the next line turns into January.
			int iMonth = Array.IndexOf(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames, month) + 1;
			if (iMonth < 1)
				iMonth = 1;
			// The day is clamped to the range from 1 to the month's length. For example, day 0
			// becomes 1, and day 31 in April becomes 30.
			day = Math.Max(1, Math.Min(day, DateTime.DaysInMonth(DISPLAY_YEAR, iMonth)));
			return new DateTime(DISPLAY_YEAR, iMonth, day);
		}

		/// <summary>
		/// A "HH:mm:ss" time on a fixed date; one that does not parse reads as midnight.
		/// </summary>
		private static DateTime ToTime(string time)
		{
			DateTime result;
			// "07:30:00" gives 07:30 on 1 Jan 2004. "25:00:00" fails to parse, so MinValue
			// supplies a zero time of day, giving midnight.
			if (!DateTime.TryParseExact(time, TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				result = DateTime.MinValue;
			// The fixed date keeps the value inside the DateTimePicker's allowed range;
			// DateTime.MinValue itself lies below the picker's minimum date.
			return new DateTime(DISPLAY_YEAR, 1, 1).Add(result.TimeOfDay);
		}

		/// <summary>
		/// Writes the fields back to DisplayRegime. A new name is refused if another regime has it
		/// (the key ignores case, as the table does); otherwise the regime's tier prices, whose IDs
		/// are "tierID.regimeID", are renamed with it.
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			if (m_DisplayRegime == null)
				return;
			// Surrounding spaces are dropped before the name is compared or stored.
			string sNewName = txtRegimeName.Text.Trim();
			// This is an ordinal, case-sensitive comparison. Changing "Peak" to "PEAK" counts as a
			// rename, and the case-blind lookup then returns this same row, which is allowed.
			bool bRenamed = sNewName != m_DisplayRegime.RegimeID;
			if (bRenamed)
			{
				// Whenever the name changes, TariffData must be set, because the clash check reads
				// its regimes table.
				TariffData.tblRegimesRow other = m_TariffData.tblRegimes.FindByRegimeID(sNewName);
				if (other != null && other != m_DisplayRegime)
				{
					MessageBox.Show("A regime named '" + sNewName + "' already exists.", "Regime not changed");
					return;
				}
				// The prices are found through the links before the regime's key changes; the
				// relations then carry both new keys on to the link rows.
				DataRow[] links = m_DisplayRegime.GetChildRows("tblRegimestblTierPriceRegime");
				// The price rows are collected first and changed only after the regime's key has
				// changed.
				TariffData.tblTierPricesRow[] prices = new TariffData.tblTierPricesRow[links.Length];
				for (int i = 0; i < links.Length; i++)
					prices[i] = (TariffData.tblTierPricesRow)links[i].GetParentRow("tblTierPricestblTierPriceRegime");
				m_DisplayRegime.RegimeID = sNewName;
				foreach (TariffData.tblTierPricesRow price in prices)
				{
					// A link row with no parent price is skipped. For example, a price with ID
					// "T1.Peak" and TierID "T1" becomes "T1.OffPeak" when the regime is renamed to
					// "OffPeak".
					if (price != null)
						price.ID = price.TierID + "." + sNewName;
				}
			}
			m_DisplayRegime.Description = txtDescription.Text;
			// The month is stored as its invariant abbreviation, the form ToDate reads back. The
			// picker's year is dropped, and only month and day are kept.
			m_DisplayRegime.StartMonth = dtpStartDate.Value.ToString("MMM", CultureInfo.InvariantCulture);
			m_DisplayRegime.StartDay = dtpStartDate.Value.Day;
			m_DisplayRegime.EndMonth = dtpEndDate.Value.ToString("MMM", CultureInfo.InvariantCulture);
			m_DisplayRegime.EndDay = dtpEndDate.Value.Day;
			// When "All day" is ticked, the fixed pair is written and whatever the pickers hold is
			// ignored.
			if (checkBoxAllDay.Checked)
			{
				m_DisplayRegime.StartTime = ALLDAY_START;
				m_DisplayRegime.EndTime = ALLDAY_END;
			}
			else
			{
				m_DisplayRegime.StartTime = dtpStartTime.Value.ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
				m_DisplayRegime.EndTime = dtpEndTime.Value.ToString(TIME_FORMAT, CultureInfo.InvariantCulture);
			}
			// The tree text changes only on a real rename, after the row has been updated.
			if (bRenamed && m_MyNode != null)
				m_MyNode.Text = sNewName;
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Reloads the unchanged row, which discards unapplied edits and resets the recurrence
			// controls to off and Daily.
			InitialiseDisplay();
		}

		private void radioButtonDaily_CheckedChanged(object sender, System.EventArgs e)
		{
			// The four pattern panels sit almost on top of one another, so bringing one to the
			// front is what makes it the visible one.
			panelDaily.BringToFront();
		}

		private void radioButtonWeekly_CheckedChanged(object sender, System.EventArgs e)
		{
			panelWeekly.BringToFront();
		}

		private void radioButtonMonthly_CheckedChanged(object sender, System.EventArgs e)
		{
			panelMonthly.BringToFront();
		}

		private void radioButtonYearly_CheckedChanged(object sender, System.EventArgs e)
		{
			panelYearly.BringToFront();
		}

		private void groupBoxRange_Enter(object sender, System.EventArgs e)
		{
		}
	}
}
