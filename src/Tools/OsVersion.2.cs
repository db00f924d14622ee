namespace Siemens.Automation.Setup.SIALib.Tools
{
    /// <summary>
    /// The known OS families. Should be used to make a coarse granularity check.
    /// </summary>
    public enum OsFamily
    {
        /// <summary>
        /// Values are listed oldest to newest, but no numbers are assigned, so inserting a member
        /// shifts every later value.
        /// </summary>
        WindowsOlder, Windows2000, WindowsXP, Windows2003, WindowsVista, Windows2008, WindowsNewer
    }

    /// <summary>
    /// The known processor officially supported platforms
    /// </summary>
    public enum OsPlatform 
    {
        x32, x64 
    }
}
