namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Interface for classes wich can send messages, depending on the contents, to a logging component
	/// </summary>
	public interface ISendLogMessages
	{
		/// <summary>
		/// Event to sign-up for messages coming from the component
		/// </summary>
		event LogMessageHandler LogMessageEvent;
	}
}
