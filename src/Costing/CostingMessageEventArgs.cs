using System;

using Msi = Siemens.Automation.Setup.SIALib.Msi.Interop;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using System.Diagnostics;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Handler of the event, which fires each time the CostingOperation fires message.
    /// </summary>
    public delegate void CostingMessageHandler(CostingMessageEventArgs eventArgs);


    /// <summary>
    /// Basically the same as EventArgs - to propagate text of the messages.
    /// </summary>
    [DebuggerDisplay("CostingMessage: {ToString()}")]
    public class CostingMessageEventArgs
    {
        /// <summary>
        /// Text is the severity when the one-argument constructor is used.
        /// </summary>
        private LogMessageSeverity m_Severity = LogMessageSeverity.Text;
        /// <summary>
        /// Defines, how important the message is
        /// </summary>
        public LogMessageSeverity Severity
        {
            get { return m_Severity; }
        }

        private string m_Message = string.Empty;
        /// <summary>
        /// The message, which is passed to the calling class.
        /// </summary>
        public string Message
        {
            get { return m_Message; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message"></param>
        public CostingMessageEventArgs(string message)
        {
            // The message is stored as passed; null is not replaced by the empty default.
            m_Message = message;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="message"></param>
        public CostingMessageEventArgs(LogMessageSeverity severity, string message)
        {
            m_Severity = severity;
            m_Message = message;
        }


        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The message is quoted so empty or padded texts stay visible, e.g. "Text, 'done'".
            return String.Format("{0}, '{1}'", m_Severity, m_Message);
        }
    }
}
