using System;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    /// Class represents error raised in the custom action class
    /// </summary>

    public class SiaException : System.ApplicationException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public SiaException(string message)
            : base(message)
        {
        }
    }


    /// <summary>
    /// Class raised, when a special MSI function is used
    /// </summary>
    public class SiaMsiException : SiaException
    {
        /// <summary>
        /// MSI error number
        /// </summary>
        public MSIERROR MsiError
        {
            // Holds the code passed in by the thrower; this class does not check it.
            get { return m_MsiError; }
        }
        private MSIERROR m_MsiError;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        public SiaMsiException(MSIERROR error, string message)
            : base(message)
        {
            // The message goes to the base ApplicationException; only the error code is kept here.
            m_MsiError = error;
        }
    }


}
