namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Eventhandler for log messages sent by a component
	/// </summary>
	public delegate void LogMessageHandler(object sender, LogMessageEventArgs e);
}
