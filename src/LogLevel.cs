namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// Specifies the log level which is valid for all components
	/// of an installation (download library, data library [Win32 and Win16], installer etc.
	/// </summary>
	public enum LogLevel
	{
		/// <summary>
		/// Minimal logging activities
		/// </summary>
		Minimal			= 1,

		/// <summary>
		/// Medium logging activities
		/// </summary>
		Medium			= 2,

		/// <summary>
		/// Loggs activities which are important to the user too
		/// </summary>
		Maximal			= 3,

		/// <summary>
		/// Loggs activities which are only important for the application programmer
		/// </summary>
		Debug			= 4

	}
}
