using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
	/// <summary>
	/// Interlock class, implementing a lock check on running instances
	/// </summary>
	public interface IInterlock: INamedElement
	{
		/// <summary>
		/// Interlock contents check
		/// </summary>
		/// <returns>true if lock exists, false otherwise</returns>
		bool IsLocked();

		/// <summary>
		/// Gets/Sets the interlock title
		/// </summary>
		string Title {get; set;}
	}
}
