using System;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Msi
{
    /// <summary>
    /// An open MSI database (package) handle.
    /// </summary>
    public class Database : MsiHandle
    {
        /// <summary>
        /// Opens the package; throws SiaMsiException with the MSI error when that fails.
        /// </summary>
        public Database(string path, OpenDatabase mode)
        {
            MSIERROR res = (MSIERROR)MsiH.MsiOpenDatabase(path, (int)mode, out handle);
            if (res != MSIERROR.ERROR_SUCCESS)
            {
                throw new SiaMsiException(res, String.Format("Cannot open MSI database '{0}': {1}", path, res));
            }
            context = "Database " + path;
        } // Database
    } // Database
} // namespace
