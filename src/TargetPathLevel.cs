namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// Possible levels of target paths
	/// </summary>
	public enum TargetPathLevel
	{
		/// <summary>
		/// Nothing defined
		/// </summary>
		None		= 0,

		/// <summary>
		/// Same target path for all products of an edition
		/// </summary>
		Edition		= 1,

		/// <summary>
		/// Product specific target pathes (or defined through a directory combination concept)
		/// </summary>
		Allowed		= 2
	}
}
