namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	//--------------------------------------------
	// Log message severity
	//--------------------------------------------
	/// <summary>
	/// Different classes of log messages a component can send
	/// </summary>
	public enum LogMessageSeverity
	{
		/// <summary>
		/// An error occured and the process has terminated
		/// </summary>
		Error		= 0,

		/// <summary>
		/// A warning occured, the process will continue
		/// </summary>
		Warning		= 1,

		/// <summary>
		/// A secondary warning (rarely)
		/// </summary>
		Warning2	= 2,

		/// <summary>
		/// significant package processing information
		/// </summary>
		Info1		= 3,

		/// <summary>
		/// package processing information
		/// </summary>
		Info2		= 4,

        /// <summary>
        /// A package or product header
        /// </summary>
        Header = 5,

        /// <summary>
        /// A package or product footer, includes also duration
        /// </summary>
        Footer = 6,

		/// <summary>
		/// just some text for log file comments
		/// </summary>
		Text		= 7,

		/// <summary>
		/// for programm usage, will always log these messages
		/// </summary>
		Debug		= 8,

		/// <summary>
		/// for programm usage, will never log these messages (since they are already logged in the .spd file -> some projects, ie. transportation promotions or test spd files such as "thermometer" project)
		/// </summary>
		Debug2		= 9,

		/// <summary>
		/// pure text without date time and so on. Unformatted Text
		/// </summary>
		RawText		= 10
	}
}
