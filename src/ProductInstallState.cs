namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// The installation state of a product
	/// </summary>
	public enum ProductInstallState
	{
		/// <summary>
		/// The state is not known yet.
		/// </summary>
		Unknown		            = 0,

		/// <summary>
		/// Product / Component / Package is not installed yet.
		/// </summary>
		NotInstalled			= 1,

		/// <summary>
		/// Installed state for product / component / patch: An older version of the product is installed
		/// </summary>
		InstalledOlder			= 2,

		/// <summary>
		/// Installed state for product / component / patch: The same product version is installed
		/// </summary>
		Installed	            = 3,

		/// <summary>
		/// Installed state for product / component / patch: A newer version of the product is installed
		/// </summary>
        InstalledNewer				= 4,

	}
}
