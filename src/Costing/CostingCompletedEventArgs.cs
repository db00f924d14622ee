using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Handler of the event, which fires when the asynchronous operation is completed. The event itself is defined in the ICostingOperation interface.
    /// </summary>
    public delegate void CostingCompletedHandler(CostingCompletedEventArgs args);


    /// <summary>
    /// Class, which passes information how the asynchronous operation was completed (like OK / Cancel, +Result) from the costing item to the calling class.
    /// </summary>
    public class CostingCompletedEventArgs
    {
        private CostingResult m_Result;
        /// <summary>
        /// Reference to the object with the costing result. Check its properties to find, what is the result, which components are to be installed / removed, etc.
        /// </summary>
        public CostingResult Result
        {
            get { return m_Result; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="result"></param>
        public CostingCompletedEventArgs(CostingResult result)
        {
            // A completed event always carries a result, so handlers can read Result without a
            // null check.
            if (result == null)
            {
                throw new SiaException("CostingCompletedEventArgs::ctor() - CostingResult cannot be null");
            }

            m_Result = result;
        }

        /// <summary>
        /// ToString impl.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string result = "No Result";

            // m_Result is never null after construction; this branch only guards ToString.
            if (m_Result != null)
            {
                result = m_Result.ToString();
            }

            return result;
        }
    }
}
