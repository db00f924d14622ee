using System.Diagnostics;
using Msi = Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Costing
{
    /// <summary>
    /// Class implements the internal functions of the ICostingItem interface, so you don't need to implement full ICostingItem interface to get working Product class.
    /// </summary>
    [DebuggerDisplay("{ToString()}")]
    public abstract class CostingItemTemplate : ICostingItem
    {
        /// <summary>
        /// To fill up in the custom class.
        /// </summary>
        protected abstract void StartCostingInternal();

        /// <summary>
        /// Implementation of the event-related functions of the ICostingItem interface.
        /// </summary>
        public event CostingCompletedHandler CostingCompleted = null;
        /// <summary>
        /// Raised on the thread that calls OnCostingProgress; UI handlers may need to marshal to
        /// their own thread.
        /// </summary>
        public event CostingProgressHandler CostingProgress = null;
        

        private string m_Name;
        private string m_InstallDir;


        /// <summary>
        /// Starts the costing operation - marks the item as busy and calls StartCostingInternal().
        /// </summary>
        public void StartCosting()
        {
            // Busy is set before the work starts so it is already true if StartCostingInternal
            // completes synchronously and raises its events.
            m_IsBusy = true;
            m_IsCancelled = false;
            StartCostingInternal();
        }

        /// <summary>
        /// Constructor - creates the ICostingItem object with the provided name...
        /// </summary>
        /// <param name="name"></param>
        public CostingItemTemplate(string name)
        {
            // The name is fixed here and is used as the key when the item is put into a
            // CostingItemList.
            m_Name = name;
        }


        /// <summary>
        /// Install directory
        /// </summary>
        public string InstallDir
        {
            get { return m_InstallDir; }
            set { m_InstallDir = value; }
        }


        private InstallationMode m_Mode;
        /// <summary>
        /// The first parameter, with which the costing operation was performed...
        /// </summary>
        public InstallationMode Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }


        /// <summary>
        /// Cancels the source operation (stop the costing the operation, which was started...
        /// </summary>
        public void Cancel()
        {
            // Only sets a flag; StartCostingInternal has to poll IsCancelled and stop on its own.
            m_IsCancelled = true;
        }

        /// <summary>
        /// Volatile so a Cancel from another thread is seen by the running costing loop; StartCosting
        /// resets it.
        /// </summary>
        private volatile bool m_IsCancelled = false;
        /// <summary>
        /// Whether the costing operation was cancelled
        /// </summary>
        public bool IsCancelled
        {
            get { return m_IsCancelled; }
        }


        /// <summary>
        /// Not volatile, unlike m_IsCancelled, and changed only by StartCosting and
        /// OnCostingCompleted.
        /// </summary>
        private bool m_IsBusy = false;
        /// <summary>
        /// Whether the componen is currently busy with some costing operation, otherwise false.
        /// </summary>
        public bool IsBusy
        {
            get { return m_IsBusy; }
        }


        /// <summary>
        /// Name of the component...
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Shortcut to ToString() method.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetType().Name + " - " + Name;
        }

        /// <summary>
        /// Event, which fires when the costing progress changes, the operation progresses.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCostingProgress(CostingProgressEventArgs e)
        {
            if (CostingProgress != null)
            {
                CostingProgress(e);
            }
        }
        /// <summary>
        /// Event, which fires when the operation is completed.
        /// </summary>
        /// <param name="result"></param>
        protected virtual void OnCostingCompleted(CostingResult result)
        {
            // Busy is cleared before handlers run, so a handler may start a new costing run.
            m_IsBusy = false;

            if (CostingCompleted != null)
            {
                // A null result makes the event args constructor throw after IsBusy was already
                // cleared, and no handler is called.
                CostingCompleted(new CostingCompletedEventArgs(result));
            }
        }
    }

}
