using System;

namespace BelneLia.AUCMManager
{
	/// <summary>
	/// A message for the status bar and the log; LogOnly messages go to the log alone.
	/// </summary>
	public class MessageEventArgs : EventArgs
	{
		private string m_sMessage;
		private ATCMException.ATEseverity m_eSeverity;
		private bool m_bLogOnly;

		public MessageEventArgs(string sMessage, ATCMException.ATEseverity eSeverity) : this(sMessage, eSeverity, false)
		{
		}

		public MessageEventArgs(string sMessage, ATCMException.ATEseverity eSeverity, bool bLogOnly)
		{
			m_sMessage = sMessage;
			m_eSeverity = eSeverity;
			m_bLogOnly = bLogOnly;
		}

		public string Message
		{
			get { return m_sMessage; }
		}

		public ATCMException.ATEseverity Severity
		{
			get { return m_eSeverity; }
		}

		public bool LogOnly
		{
			get { return m_bLogOnly; }
		}
	}
}
