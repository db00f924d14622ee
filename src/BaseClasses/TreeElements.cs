using Msi = Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Container class
    /// </summary>
    public class TreeElements : NamedElements<TreeElement>
    {
    }
}
