namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
	/// <summary>
	/// Behaviour if another product or dependency with the same attributes already exists
	/// </summary>
	public enum DuplicateBehavior
	{
		/// <summary>
		/// Overwrite the current on with the new one. This is the default
		/// behaviour in all parsing methods.
		/// </summary>
		Overwrite	= 0x00,

		/// <summary>
		/// Preserve the current entry in stead of replacing it with the new one
		/// and skip the definition read
		/// </summary>
		Preserve	= 0x01,

		/// <summary>
		/// Raise an exception at the first time a duplicate entry appears.
		/// </summary>
		ThrowError	= 0x02
	}
}
