namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Interface for an ietm having a name.
	/// </summary>
	public interface INamedElement
	{
		/// <summary>
		/// Identifies the object by its name.
		/// </summary>
		string Name { get; }
	}
}
