using System;
using System.Diagnostics;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Handler of the event, which fires each time the CostingOperation progresses. The event itself is defined in the ICostingOperation interface.
    /// </summary>
    public delegate void CostingProgressHandler(CostingProgressEventArgs args);


    /// <summary>
    /// Class, which is used to provide the progressbar-related information from the costing item to the calling class.
    /// </summary>
    [DebuggerDisplay("Progress: {ToString()}")]
    public class CostingProgressEventArgs
    {
        /// <summary>
        /// No range check: Value may go past Max, and Max may be 0, so callers dividing Value by
        /// Max must guard against that.
        /// </summary>
        private int m_Max;
        /// <summary>
        /// This value defines what is 100% - e.g. min = 0, max = 5, value = 1, action="5 MB downloaded of 20..."
        /// </summary>
        public int Max
        {
            get { return m_Max; }
        }


        private int m_Value;
        /// <summary>
        /// The actual value - see "max" property.
        /// </summary>
        public int Value
        {
            get { return m_Value; }
        }


        private string m_Action;
        /// <summary>
        /// Contains description, which action will be performed after finishing (e.g. "Copying MyFile.bmp...".
        /// </summary>
        public string Action
        {
            get { return m_Action; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Current value - e.g. 1.</param>
        /// <param name="max">Max value - e.g.5.</param>
        /// <param name="action">Action performed - e.g. "Copying MyFile.bmp...".</param>
        public CostingProgressEventArgs(int value, int max, string action)
        {
            // The argument order is value, max, action, while ToString prints "value/max -
            // action", e.g. "1/5 - Copying...".
            m_Value = value;
            m_Max = max;
            m_Action = action;
        }



        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Format("{0}/{1} - {2}", m_Value, m_Max, m_Action);
        }
    }
}
