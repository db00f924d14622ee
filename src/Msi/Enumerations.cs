namespace Siemens.Automation.Setup.SIALib.Msi
{
	/// <summary>
	/// Enumeration for Win32.OpenDatabase
	/// </summary>
	public enum OpenDatabase
	{
		/// <summary>
		/// Read-only access to registry and files
		/// </summary>
		ReadOnly		= 0,

		/// <summary>
		/// Ordinary read-write access
		/// </summary>
		Transact		= 1,

		/// <summary>
		/// Access to source only available in direct mode
		/// </summary>
		Direct			= 2,

		/// <summary>
		/// The handle will be used to create a new database
		/// </summary>
		Create			= 3,

		/// <summary>
		/// The new database will be created in direct mode
		/// </summary>
		CreateDirect	= 4,


		/// <summary>
		/// Patchfiles may be used (read-only)
		/// </summary>
		OpenPatchReadonly = 32,

		/// <summary>
		/// Patchfiles may be used (readwrite)
		/// </summary>
		OpenPatch		= 33
	}

	/// <summary>
	/// Enumeration for ModifyView
	/// </summary>
	public enum ModifyView
	{
		/// <summary>
		/// Triggers an refresh notification on the modify view
		/// </summary>
		Refresh = 0,
		/// <summary>
		/// Insert new row (not available for temporary or readonly tables)
		/// </summary>
		Insert = 1,
		/// <summary>
		/// Update existing row
		/// </summary>
		Update = 2,
		/// <summary>
		/// Add the row if it doesn't exist
		/// </summary>
		Assign = 3,
		/// <summary>
		/// Add or update the row with all changes
		/// </summary>
		Replace = 4,
		/// <summary>
		/// Similar to update but adds new columns if needed
		/// </summary>
		Merge = 5,
		/// <summary>
		/// Delete a row (not available for readonly tables)
		/// </summary>
		Delete = 6,
		/// <summary>
		/// Temporary insert of a row which never goes in the database
		/// </summary>
		InsertTemporary = 7,
		/// <summary>
		/// Positions the record pointer to a record matching the specified values
		/// </summary>
		Seek = -1
	}

	/// <summary>
	/// Enumeration for Product Install Properties
	/// </summary>
	public enum InstallProperty
	{
		/// <summary>
		/// The order matches the first sixteen members of INSTALLPROPERTY, so both enums give the
		/// same ordinals 0 to 15 for the same names.
		/// </summary>
		InstalledProductName,
		VersionString,
		HelpLink,
		HelpTelephone,
		InstallLocation,
		InstallSource,
		InstallDate,
		Publisher,
		LocalPackage,
		URLInfoAbout,
		URLUpdateInfo,
		VersionMinor,
		VersionMajor,
		ProductID,
		RegCompany,
		RegOwner
	}
}
