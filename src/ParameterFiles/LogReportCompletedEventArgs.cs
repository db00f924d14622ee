/*
 * Carries the report path handed to LogReportCompleted handlers; it may be null after a failed
 * creation.
 */
namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
	public class LogReportCompletedEventArgs
	{
		private string m_LogReportFile;

		public string LogReportFile
		{
			get { return m_LogReportFile; }
		}

		public LogReportCompletedEventArgs(string logReportFile)
		{
			m_LogReportFile = logReportFile;
		}
	}
}
