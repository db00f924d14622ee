namespace Siemens.Automation.Setup.SIALib
{
    /// <summary>
    /// Specifies the installation mode
    /// </summary>
    public enum InstallationMode
    {
        /// <summary>
        /// Normal installation mode
        /// </summary>
        Install,

        /// <summary>
        /// Uninstall mode
        /// </summary>
        Uninstall,

        /// <summary>
        /// Repair mode
        /// </summary>
        Repair
    }
}
