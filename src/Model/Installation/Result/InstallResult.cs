using System;
using System.Collections.Generic;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Result
{
	/// <summary>
	/// The handler receives only the event-args interface, with no sender argument.
	/// </summary>
	public delegate void InstallResultEventHandler(IInstallResultEventArgs e);

	/// <summary>
	/// Represents the current installation subpackage
	//  which can be hierarchial (2-level up to now)
	//  used by the "SIL" classes
	/// </summary>
	public interface IInstallResultSetupPackage
	{
		/// <summary>
		/// Set a reboot request on the latest operation
		/// </summary>
		/// <param name="request">The request flags</param>
		void SetRebootRequest(int request);

		/// <summary>
		/// Gets the string representation of this object
		/// </summary>
		/// <returns>Result string</returns>
		string ToString();

		/// <summary>
		/// Gets/Sets the return value of the package
		/// </summary>
		int ReturnValue {get;}

		/// <summary>
		/// Gets the current list of logged messages
		/// </summary>
		List<InstallResultSetupPackage.SetupPackageMessage> Messages {get;}
	}

	/// <summary>
	/// Datatransfer interface for SetupPackage and InstallLog
	/// </summary>
	public interface IInstallResult
	{
		/// <summary>
		/// Gets the SPF code
		/// </summary>
		string SPFCode {get;}

		/// <summary>
		/// Gets/Sets the title
		/// </summary>
		string Title {get; set;}

		/// <summary>
		/// Gets/Sets the details
		/// </summary>
		string Details {get; set;}

		/// <summary>
		/// Gets/Sets the action type
		/// </summary>
		ResultActionType ActionType {get; set;}

		/// <summary>
		/// Gets/Sets the result code
		/// </summary>
		ResultCodeType ResultCode {get; set;}

		/// <summary>
		/// Gets the result code of the latest action
		/// </summary>
		ResultCodeType ResultCodeCurrent {get;}

		/// <summary>
		/// Gets/Sets the reboot request
		/// </summary>
		RebootFlag RebootRequest {get; set;}

		/// <summary>
		/// Gets the reboot request of the latest action
		/// </summary>
		RebootFlag RebootRequestCurrent {get;}

		/// <summary>
		/// Gets the list of child results
		/// </summary>
		List<IInstallResult> ChildResults {get;}

		/// <summary>
		/// Gets or sets the location of the relevant logs
		/// </summary>
		List<string> RelevantLogs {get;}

		/// <summary>
		/// Specifies the reources id of the returning message texts
		/// </summary>
		List<int> MessageResourceIds {get;}

		/// <summary>
		/// Searches the object model for the wanted SPF code
		/// </summary>
		/// <param name="spfCode">code to be found</param>
		/// <returns>reference to the item, <value>null</value> if not found</returns>
		IInstallResult FindItem(string spfCode);

		/// <summary>
		/// Checks the installation state
		/// </summary>
		/// <returns>true if install succeeded, false otherwise</returns>
		bool SetupSucceeded {get;}

		/// <summary>
		/// The interface exposes only a getter for this value.
		/// </summary>
		string LicenseKey {get;}

		/// <summary>
		/// The filter is a flags value, so ResultFilter.All selects both failed and succeeded
		/// entries.
		/// </summary>
		List<string> GetSpfCodes(ResultFilter filter);

		/// <summary>
		/// This takes the same failed/succeeded filter as GetSpfCodes, but applies it to the log
		/// locations.
		/// </summary>
		List<string> GetRelevantLogs(ResultFilter filter);

		/// <summary>
		/// This method takes no filter argument, unlike GetSpfCodes and GetRelevantLogs.
		/// </summary>
		List<int> GetMessageResourceIds();
	}

	/// <summary>
	/// Specifies the type of action for the installer
	/// </summary>
	public enum ResultActionType
	{
		/// <summary>
		/// The default. Char is to be set correctly
		/// </summary>
		Other = 0,
		/// <summary>
		/// Invoked for normal installation
		/// </summary>
		Install = 1,

		/// <summary>
		/// Invoked for "repair"
		/// </summary>
		Repair = 2,

		/// <summary>
		/// Invoked when an upgrade should occur
		/// </summary>
		Upgrade = 3,
			
		/// <summary>
		/// Invoked for editing a certain installation
		/// </summary>
		Modify = 4,

		/// <summary>
		/// Invoked when deinstallation takes place
		/// </summary>
		Uninstall = 5,

		/// <summary>
		/// Application start triggered by installer
		/// </summary>
		StartAppl = 6
	}

	/// <summary>
	/// Represents the result of a call
	/// </summary>
	public enum ResultCodeType
	{
		/// <summary>
		/// Call was successful
		/// </summary>
		Success		= 0,

		/// <summary>
		/// Call succeeded with some warnings
		/// </summary>
		Warning		= 1,

		/// <summary>
		/// This call has been skipped by the user, by defaults
		/// or for some other reasons
		/// </summary>
		Skipped		= 2,

		/// <summary>
		/// Installer canceled
		/// </summary>
		Cancel		= 3,

		/// <summary>
		/// Installer was aborted
		/// </summary>
		Abort		= 4,

		/// <summary>
		/// Some error(s) occured
		/// </summary>
		Error		= 5
	}

	/// <summary>
	/// Filter for search operations
	/// </summary>
	[Flags()]
	public enum ResultFilter
	{
		/// <summary>
		/// Filter for failed applications
		/// </summary>
		Failed		= 1,

		/// <summary>
		/// Filter for succeeds applications
		/// </summary>
		Succeeded	= 2,

		/// <summary>
		/// All applications
		/// </summary>
		All			= Failed | Succeeded
	}
}
