namespace Siemens.Automation.Setup.SIALib.Model.Installation.Result
{
	/// <summary>
	/// Interface for InstallResult event arguments
	/// </summary>
	public interface IInstallResultEventArgs
	{
		/// <summary>
		/// Gets/Sets the install result object
		/// </summary>
		IInstallResult Result {get; set;}
	}
}
