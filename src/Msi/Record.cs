using System;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Msi
{
    /// <summary>
    /// An MSI record handle, created by MsiCreateRecord and closed like every MsiHandle.
    /// </summary>
    public class Record : MsiHandle
    {
        /// <summary>
        /// Creates a record with the given number of fields.
        /// </summary>
        public Record(uint fieldCount)
        {
            handle = MsiH.MsiCreateRecord(fieldCount);
            context = "Record" + fieldCount;
        } // Record

        /// <summary>
        /// Copies a string into a field of the record.
        /// </summary>
        public MSIERROR SetString(uint field, string value)
        {
            return MsiH.MsiRecordSetString(handle, field, value);
        } // SetString
    } // Record
} // namespace
