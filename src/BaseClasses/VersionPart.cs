namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Enumeration of possible parts of a version object
	/// </summary>
	public enum VersionPart
	{
		/// <summary>
		/// These members have implicit ordinals 0 to 7 in declaration order, so inserting or
		/// reordering members shifts every value after that point.
		/// </summary>
		Major,
		Minor,
		ServicePack,
		Hotfix,
		Increment,
		Integraion,
		Reserved,
		Generation
	}
}
