/*
 * Adds a name to MessageSender, so each named object logs through the shared LogFile. The name is
 * given by a constructor or changed by subclasses through SetName.
 */
using System.Diagnostics;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    [DebuggerDisplay("Name={Name}")]
    public class NamedElement : MessageSender, INamedElement
    {
        #region Members

        private string m_name;

        #endregion Members

        #region Properties

        public string Name
        {
            // indirectly protected write
            get { return m_name; }
        }
        #endregion Properties

        #region Methods

        protected void SetName(string value)
        {
            if (m_name != value)
            {
                // A change is logged only when a non-empty name is replaced and
                // p_ExtendedDebugInfo is on. It is logged at Debug, which the filter lets through
                // only at levels 3 and 4 or when filtering is off.
                if (!string.IsNullOrEmpty(m_name) && p_ExtendedDebugInfo)
                {
                    RaiseLogMessage(LogMessageSeverity.Debug, string.Format("Old: '{0}'; New: '{1}'", m_name, value), "Name changed", "Name()");
                }
                m_name = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Off by default; subclasses set it to have name changes logged.
        /// </summary>
        protected bool p_ExtendedDebugInfo = false;

        public NamedElement()
        {
        }

        public NamedElement(string name)
        {
            m_name = name;
        }

        #endregion

    }
}
