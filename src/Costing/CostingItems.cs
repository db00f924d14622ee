using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Costing
{
	/// <summary>
	/// Interface for costing items. Cost requests can be asynchronous or synchronous.
	/// </summary>
	public interface ICostingItem: INamedElement
	{
		/// <summary>
		/// Start costing
		/// </summary>
		void StartCosting();

		/// <summary>
		/// Cancels a costing task
		/// </summary>
		void Cancel();

		/// <summary>
		/// Indicates whether the costing is still in progress
		/// </summary>
		bool IsBusy { get; }

		/// <summary>
		/// Gets/Sets the installation directory
		/// </summary>
		string InstallDir { get; set; }

		/// <summary>
		/// Gets/Sets the installation mode
		/// </summary>
		/// <seealso cref="InstallationMode"/>
		InstallationMode Mode { get; set; }

		/// <summary>
		/// gets notified about progress
		/// </summary>
		event CostingProgressHandler CostingProgress;

		/// <summary>
		/// gets notified when costing is complete
		/// </summary>
		event CostingCompletedHandler CostingCompleted;
	}
}
