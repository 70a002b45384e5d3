using System;

namespace BelneLia.AUCMManager
{
	/// <summary>
	/// Exception raised by the contract management middle tier; the severity tells the callers
	/// how to log it.
	/// </summary>
	public class ATCMException : Exception
	{
		public enum ATEseverity
		{
			CRITICAL,
			ERROR,
			WARNING,
			INFORMATION,
			DEBUGGING,
			ATC_ERROR,
			ATC_WARNING,
			ATC_INFO,
			ATC_TRACE,
			ATC_NONE
		}

		private ATEseverity m_eSeverity;

		public ATCMException(string sMessage, ATEseverity eSeverity) : base(sMessage)
		{
			m_eSeverity = eSeverity;
		}

		public ATEseverity Severity
		{
			get { return m_eSeverity; }
		}
	}
}
