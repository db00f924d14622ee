namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// Types of a setuptype: classic or Plus or auto-selected
	/// </summary>
	public enum ProductSetupType
	{
		/// <summary>
		/// This value is to be introduced to the latest setup packages ... (after finishing this)
		/// </summary>
		None				    = 0,
		/// <summary>
		/// This product is a component package of the onlined setup
		/// </summary>
		ComponentClassic		= 1,
		/// <summary>
		/// This product is a component package requiring cooperation to be installed
		/// </summary>
		ComponentPlus			= 2,
		/// <summary>
		/// This product must be installed together with other products (harmonized "ProductOnlineManager")
		/// </summary>
		PlatformPlus			= 3,
		/// <summary>
		/// This product may be installed alone
		/// </summary>
		ProductClassic			= 4,
		/// <summary>
		/// 3rd Party product
		/// </summary>
		ProductForeign			= 5,
		/// <summary>
		/// This product may be installed alone or together with other products (harmonized "ProductOnlineManager")
		/// </summary>
		ProductPlus				= 6,
		/// <summary>
		/// Members from here on have no description. Their explicit numbers keep the existing
		/// values unchanged when new members are appended.
		/// </summary>
		ProductPlusGlobal	    = 7,
		WorkPackage				= 8,
		ComponentPackage		= 9,
		Package					= 10,
		EditionPackage	        = 11,
	}
}
