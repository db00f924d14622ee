/// <summary>
/// This See repesents an action which can be performed when the user tries to install a product which is already installed in
/// another version. Matrix to be found in RCS.
/// </summary>
namespace Siemens.Automation.Setup.SIALib
{
	/// <summary>
	/// Each member has an explicit value from 0x00 to 0x0A. Stored or compared values stay
	/// meaningful only as long as these numbers are not changed.
	/// </summary>
	public enum ProductVersionAction
	{
		/// <summary>
		/// Do nothing
		/// </summary>
		NoAction		= 0x00,

		/// <summary>
		/// Ask the user
		/// </summary>
		Ask				= 0x01,

		/// <summary>
		/// Break the installation
		/// </summary>
		Break			= 0x02,

		/// <summary>
		/// Terminate the installation and perform the uninstall
		/// </summary>
		Uninstall		= 0x03,

		/// <summary>
		/// gray the selection
		/// </summary>
		DoGrayCheckBox	= 0x04,

		/// <summary>
		/// gray the selection and set it automatically
		/// </summary>
		DoGrayCheckBoxSel	= 0x05,

        /// <summary>
        /// don't install
        /// </summary>
        DoNotInstall		= 0x06,

		/// <summary>
		/// the product version where no action has to be performed as 
		/// no other version is availale om the target system
		/// </summary>
		FirstInstall		= 0x07,

		/// <summary>
		/// perform the installation (Not done yet by product SetupEngine)
		/// </summary>
		Install				= 0x08,
		/// <summary>
		/// show manual uninstall dialog box in SetupEngine
		/// </summary>
		ManualUninstall		= 0x09,
	
		/// <summary>
		/// Don't save results which may be defaults (have to be maintained)
		/// </summary>
		Warning				= 0x0A
	}
}
