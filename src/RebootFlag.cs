using System;

namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// The reboot flag (mostly in collection with a WorkItem
	/// </summary>
	[Flags()]
	public enum RebootFlag
	{
		/// <summary>
		/// Installation succeeded without rebooting
		/// </summary>
		NoReboot		  = 0,

		/// <summary>
		/// Warn the user to reboot the system - not immediately
		/// </summary>
		RebootImmediately = 1,

		/// <summary>
		/// Ask the user to reboot the system after he's finished the complete setup
		/// </summary>
		RebootAfterAll    = 2,

		/// <summary>
		/// Call the current setup again after the system restart (used, for example, by SIME GT800)
		/// </summary>
		CallCurrentAfterReboot = 4,

        /// <summary>
        /// Call the next setup after the system restart (used, for example, by WinCC 66 RC4 and SCE V3.3)
        /// </summary>
        CallNextAfterReboot = 8
	}
}
