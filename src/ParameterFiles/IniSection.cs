using Siemens.Automation.Setup.SIALib.Tools;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.ParameterFiles
{
    /// <summary>
    /// Represents a section of an ini file
    /// </summary>
    public class IniSection : IniSectionClass
    {
        /// <summary>
        /// C'tor. Creates a new IniSection
        /// </summary>
        /// <param name="ini">The ini file</param>
        /// <param name="name">Name of the section</param>
        public IniSection(IIniFile ini, string name)
            : base(ini, name)
        {
            // Runs after the base constructor has stored the file and the section name, so
            // Initialize can rely on both.
            Initialize();
        }
    }
}
