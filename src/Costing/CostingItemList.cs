using Msi = Siemens.Automation.Setup.SIALib.Msi.Interop;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Class represents generic collection, which contains classes, which implement ICostingOperation interface.
    /// </summary>
    public class CostingItemList : NamedElements<ICostingItem>
    {
    }
}
