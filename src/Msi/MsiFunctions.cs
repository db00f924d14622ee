using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Interop;
using Siemens.Automation.Setup.SIALib.Msi.Schema;

namespace Siemens.Automation.Setup.SIALib.Msi
{
    /// <summary>
    /// Functions to read properties from MSI packages
    /// </summary>
    public class MsiFunctions
    {
        /// <summary>
        /// Returns a property value for the given product and for the applied
        /// user inside of the current execution context.
        /// </summary>
        /// <remarks>
        /// Please make sure that you execute the retrieval function fram within
        /// the correct user context, if necessary.
        /// </remarks>
        /// <param name="productId">
        /// The GUID of the product to request.
        /// </param>
        /// <param name="prop">
        /// The value of a predefined property
        /// (see  http://msdn2.microsoft.com/en-us/library/aa370130.aspx)
        /// or a custom property.
        /// </param>
        /// <param name="propertyValue">
        /// The value of the predefined property or custom property.
        /// </param>
        /// <returns>
        /// return code
        /// </returns>
        public static MSIERROR GetProductInfo(MsiGuid productId, InstallProperty prop,out String propertyValue)
        {
            // An empty GUID is rejected with the same exception as null.
            if (productId == null || productId.GetGuid() == Guid.Empty)
                throw new ArgumentNullException("productId");

            // Call initial retrieval function with dynamic buffer length calculation.
            UInt32 bufferSize = 0;
            StringBuilder sb = new StringBuilder();
            MSIERROR result = MSIERROR.ERROR_MORE_DATA;
            // Each ERROR_MORE_DATA retry rebuilds the buffer 512 characters larger than the length
            // the call reported. For example, a 700-character value fails with 512 and then gets
            // 1212. Any other result ends the loop, and propertyValue is set even on failure, so
            // callers must check the return code.
            while (result == MSIERROR.ERROR_MORE_DATA)
            {
                // Resize buffer
                bufferSize += 512;
                sb = new StringBuilder((Int32)bufferSize);
                result = MsiH.MsiGetProductInfo(productId.ToString(), prop.ToString(), sb, ref bufferSize);
            }
            propertyValue = sb.ToString();
            return result;
        }

        public static String GetMsiProperty(IntPtr packageHandle, String propertyName)
        {
            String strRet = String.Empty;
            int length = 256;
            StringBuilder buff = new StringBuilder(length);
            MSIERROR result = MsiH.MsiGetProperty(packageHandle, propertyName, buff, ref length);
            if(result == MSIERROR.ERROR_MORE_DATA)
            {
                // The reported length excludes the terminating null, so one character is added
                // before the retry.
                length++;
                buff = new StringBuilder(length);
                result = MsiH.MsiGetProperty(packageHandle, propertyName, buff, ref length);
            }
            // Any failure returns an empty string, indistinguishable from a property that is set
            // to empty.
            if (result == MSIERROR.ERROR_SUCCESS)
            {
                strRet = buff.ToString();
            }
            return (strRet);
        }

        public static Dictionary<String, String> GetMsiProperties(MsiDS ds, String[] propertyNames)
        {
            Dictionary<String, String> dict = new Dictionary<String, String>();

            // A null data set or a null name list gives an empty dictionary.
            if ((ds != null) && (propertyNames != null))
            {
                foreach (String pn in propertyNames)
                {
                    // Duplicate names are read once. Names the data set lacks get no entry rather
                    // than a null value.
                    if (!dict.ContainsKey(pn))
                    {
                        String value;
                        if (ds.TryToGetProperty(pn, out value))
                        {
                            dict.Add(pn, value);
                        }
                    }
                }
            }

            return (dict);
        }

        public static Dictionary<String, String> GetMsiProperties(String path, String[] propertyNames)
        {
            MessageSender sender = new MessageSender(path);
            sender.SetContext("MsiFunc::GetMsiProperties()");

            Dictionary<String, String> dict = new Dictionary<String, String>();

            Database db = null;
            try
            {
                try
                {
                    db = new Database(path, OpenDatabase.ReadOnly);
                    MsiDS ds = new MsiDS();
                    // Only the Property and ADS_SIA_Properties tables are loaded; names held in
                    // other tables are not found.
                    ds.ReadFromDatabase(db, false, sender, new List<String>(new String[]{"Property", "ADS_SIA_Properties"}));
                    dict = GetMsiProperties(ds, propertyNames);
                }
                catch (Exception ex)
                {
                    // Errors such as a missing or invalid file are logged and swallowed. dict
                    // stays empty, so the caller sees no properties instead of an exception.
                    sender.RaiseLogMessage(LogMessageSeverity.Info2, ex);
                }
            }
            finally
            {
                // The outer finally closes the read-only database whether or not reading
                // succeeded.
                if (db != null)
                {
                    db.Close();
                }
                db = null;
            }

            return (dict);
        }
    }
}
