/*
 * Computes the disk space a set of costing items needs by running them one at a time and merging
 * their sizes into one total. StartCosting copies the item list into a linked list, attaches this
 * object's handlers to the first item and starts it. Each item's completion either moves the run
 * on to the next item or ends it, depending on the user-cancel and restart flags and on the item's
 * result. Item progress is scaled into a shared range of 100 units per item. Every run ends in
 * OnCostingCompleted, which clears m_IsBusy and raises CostingCompleted.
 */
namespace Siemens.Automation.Setup.SIALib.Costing
{
    using System;
    using System.ComponentModel;

    using Siemens.Automation.Setup.SIALib.BaseClasses;
    using Siemens.Automation.Setup.SIALib.Tools;

    using System.Collections.Generic;
    using Siemens.Automation.Setup.SIALib.Model.Installation;
    using System.Diagnostics;

    public class DiskSpaceCosting : Component, ICostingItem, INamedElement
    {
        /// <summary>
        /// Items for the next run. A running pass walks its own copy in m_RunningCosting, so
        /// adding, removing or clearing items during a run does not change the sequence that run
        /// uses.
        /// </summary>
        private CostingItemList m_CostingItems = new CostingItemList();

        // current only, if disk costing is the only one!!!
        private int m_ProgressMax = 0;
        /// <summary>
        /// Progress base already earned by finished items. It grows by m_ItemsStep each time an
        /// item completes and the next one starts.
        /// </summary>
        private int m_ItemsCurrent = 0;
        /// <summary>
        /// Progress units given to each item, so with 3 items the overall range runs from 0 to 300.
        /// </summary>
        private int m_ItemsStep = 100;

        private InstallationMode m_Mode;
        private bool m_IsBusy;
        /// <summary>
        /// Set when StartCosting is called during a run. The current item is cancelled, and when it
        /// completes a fresh run starts instead of a result being reported.
        /// </summary>
        private bool m_WaitingForRestart;
        /// <summary>
        /// Set by Cancel so that the next completion reports a cancelled result. StartCosting
        /// resets it.
        /// </summary>
        private bool m_IsUserCancel;
        /// <summary>
        /// Running total of finished items' sizes, recreated at the start of each non-empty run.
        /// </summary>
        private CostingSize m_WholeSize;
        private LinkedList<ICostingItem> m_RunningCosting;
        /// <summary>
        /// Item now running, which CancelIntern and SingleItem_Completed act on. It becomes null
        /// only when the list runs out.
        /// </summary>
        private LinkedListNode<ICostingItem> m_CurrentItem;
        /// <summary>
        /// Times a run for the elapsed-time debug message sent on completion.
        /// </summary>
        private Stopwatch m_Stopwatch = new Stopwatch();
        private IContainer components = null;

        #region events
        public event CostingCompletedHandler CostingCompleted;
        public event CostingProgressHandler CostingProgress;
        public event CostingMessageHandler CostingMessage;
        #endregion

        #region construction
        public DiskSpaceCosting()
        {
            this.InitializeComponent();
        }

        public DiskSpaceCosting(IContainer container)
        {
            // Adding this component to the container ties its disposal to the container's.
            container.Add(this);

            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            // The running item is cancelled only on an explicit dispose, and only while components
            // is set.
            if (disposing && this.components != null)
            {
                this.components.Dispose();

                // Cancel running costing manager!!!
                this.CancelIntern();
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Wraps an MSI package path as a costing item with the given mode and stores it under
        /// name, passing DuplicateBehavior.Overwrite for a name already present. The item is
        /// returned so the caller can adjust it further.
        /// </summary>
        public ICostingItem AddCostingItem(InstallationMode mode, string name, string msiPath)
        {
            CostingItemMsi item = new CostingItemMsi(name, msiPath);
            item.Mode = mode;
            m_CostingItems.Add(item, DuplicateBehavior.Overwrite);
            return item;
        }

        /// <summary>
        /// Same as the MSI overload, but the item carries byte counts for program, system and temp
        /// directories that are given up front.
        /// </summary>
        public ICostingItem AddCostingItem(InstallationMode mode, string name, long programDirCost, long systemDirCost, long tempDirCost)
        {
            CostingItemStatic item = new CostingItemStatic(name, programDirCost, systemDirCost, tempDirCost);
            item.Mode = mode;
            m_CostingItems.Add(item, DuplicateBehavior.Overwrite);
            return item;
        }

        public void ClearCostingItems()
        {
            // Replaces the list instead of emptying it, so a reference obtained earlier from
            // CostingItems still holds the old items.
            m_CostingItems = new CostingItemList();
        }

        public bool RemoveCostingItem(string name)
        {
            return m_CostingItems.Remove(name);
        }

        public CostingItemList CostingItems
        {
            get
            {
                return m_CostingItems;
            }
        }

        /// <summary>
        /// The flag makes the current item's completion end the run as cancelled, and it takes
        /// priority over a pending restart. With no item running, only the flag is set, and the
        /// next StartCosting clears it.
        /// </summary>
        public void Cancel()
        {
            this.m_IsUserCancel = true;
            this.CancelIntern();
        }

        /// <summary>
        /// Only the running item is told to cancel. The run ends later, when that item raises
        /// CostingCompleted.
        /// </summary>
        private void CancelIntern()
        {
            if (m_CurrentItem != null)
            {
                m_CurrentItem.Value.Cancel();
            }
        }

        public void StartCosting()
        {
            // A restart is already pending and the coming completion will call StartCosting
            // itself, so calls made in the meantime are ignored.
            if (this.m_WaitingForRestart)
                return;


            this.m_IsUserCancel = false;

            if (!this.m_IsBusy)
            {
                OnCostingMessage(new CostingMessageEventArgs("Costing started"));

                m_Stopwatch.Reset();
                m_Stopwatch.Start();

                this.m_IsBusy = true;
                this.m_WaitingForRestart = false;

                // For example, 4 items give a range of 400 and an empty list gives 0.
                m_ProgressMax = m_CostingItems.Count == 0 ? 0 : m_CostingItems.Count * m_ItemsStep;
                m_ItemsCurrent = 0;

                OnCostingProgress(new CostingProgressEventArgs(m_ItemsCurrent, m_ProgressMax, "Starting..."));

                // The list is copied so the run walks a fixed sequence.
                m_RunningCosting = new LinkedList<ICostingItem>(m_CostingItems);
                m_CurrentItem = m_RunningCosting.First;

                if (m_CurrentItem != null)
                {
                    m_WholeSize = new CostingSize();

                    // Handlers are attached only to the item being run and are removed when it
                    // completes, so each item reports into this run once.
                    m_CurrentItem.Value.CostingCompleted += new CostingCompletedHandler(SingleItem_Completed);
                    m_CurrentItem.Value.CostingProgress += new CostingProgressHandler(SingleItem_CostingProgress);

                    m_CurrentItem.Value.StartCosting();
                }
                else
                {
                    // Nothing to cost, so an empty, non-cancelled result is reported at once,
                    // which also clears m_IsBusy.
                    OnCostingCompleted(new CostingResult(this, new CostingSize(), false, null));
                }
            }
            else
            {
                // Called while busy: the current item is cancelled and a restart is marked.
                // Because m_IsBusy is now false, the StartCosting call made from
                // SingleItem_Completed takes the start branch with the current item list.
                CancelIntern();
                this.m_IsBusy = false;

                this.m_WaitingForRestart = true;

            }
        }

        private void SingleItem_CostingProgress(CostingProgressEventArgs e)
        {
            // A Max of 0 gives no usable fraction, so that report is dropped.
            if (e.Max == 0)
                return;

            // Maps the item's fraction onto its slot. For example, with m_ItemsCurrent 100,
            // e.Value 50 and e.Max 200, val is 100 + 0.5 * 100 = 150 of m_ProgressMax.
            int val = m_ItemsCurrent + (int)(((double)e.Value / e.Max) * m_ItemsStep);
            OnCostingProgress(new CostingProgressEventArgs(val, m_ProgressMax, e.Action));
        }

        private void SingleItem_Completed(CostingCompletedEventArgs e)
        {
            // The item is done, so its handlers go; a later run adds them once again.
            m_CurrentItem.Value.CostingCompleted -= new CostingCompletedHandler(SingleItem_Completed);
            m_CurrentItem.Value.CostingProgress -= new CostingProgressHandler(SingleItem_CostingProgress);
            OnCostingMessage(new CostingMessageEventArgs(LogMessageSeverity.Debug, "Costing step completed: " + e.ToString()));

            if (this.m_IsUserCancel)
            {
                // A user cancel also drops a pending restart request, so a later StartCosting runs.
                this.m_WaitingForRestart = false;
                OnCostingCompleted(new CostingResult(this, null, true, String.Empty));
            }
            else if (this.m_WaitingForRestart)
            {
                // Cleared before the call, because StartCosting would otherwise return at its
                // first check.
                this.m_WaitingForRestart = false;

                this.StartCosting();
                return;
            }
            else
            {
                // An error is checked before cancellation. Both failure cases report a null size.
                CostingResult result = e.Result;

                if (!String.IsNullOrEmpty(result.Error))
                {
                    OnCostingCompleted(new CostingResult(this, null, false, result.Error));
                }
                else if (result.Cancelled)
                {
                    OnCostingCompleted(new CostingResult(this, null, true, String.Empty));
                }
                else
                {
                    // EXTRACT temp size, which is not temp over several costing components
                    foreach (RequiredSizeItem itm in result.Size.RequiredSizes)
                    {
                        // Temp space counts as reusable across items, so only the part above the
                        // temp already totalled for the same disk is kept, and the item's result
                        // is changed in place. Example: with 500 recorded for a disk, an item
                        // needing 300 keeps 0, and one needing 800 keeps 300. A disk not yet in
                        // the total keeps its full temp size.
                        if (itm.TempSize != 0 && m_WholeSize.RequiredSizes.Contains(itm.Disk))
                        {
                            if (itm.TempSize < m_WholeSize.RequiredSizes[itm.Disk].TempSize)
                            {
                                itm.TempSize = 0;
                            }
                            else
                            {
                                itm.TempSize -= m_WholeSize.RequiredSizes[itm.Disk].TempSize;     // extract temp
                            }
                        }
                    }

                    m_WholeSize.AddSize(result.Size);

                    // Moves to the next item. Null here means every item has finished.
                    m_CurrentItem = m_CurrentItem.Next;

                    if (m_CurrentItem == null)
                    {
                        OnCostingCompleted(new CostingResult(this, m_WholeSize, false, String.Empty));
                    }
                    else
                    {
                        m_CurrentItem.Value.CostingCompleted += new CostingCompletedHandler(SingleItem_Completed);
                        m_CurrentItem.Value.CostingProgress += new CostingProgressHandler(SingleItem_CostingProgress);

                        // The slot base advances before the next item starts, for example from 0
                        // to 100 once the first item is done.
                        m_ItemsCurrent += m_ItemsStep;
                        OnCostingProgress(new CostingProgressEventArgs(m_ItemsCurrent, m_ProgressMax, "Item completed"));

                        m_CurrentItem.Value.StartCosting();
                    }
                }
            }
        }

        #region Properties

        /// <summary>
        /// Holds no install directory: the getter always returns an empty string and the setter
        /// discards the value.
        /// </summary>
        public string InstallDir
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public InstallationMode Mode
        {
            get
            {
                return this.m_Mode;
            }
            set
            {
                m_Mode = value;
            }
        }

        public bool IsBusy
        {
            get
            {
                return this.m_IsBusy;
            }
        }

        #endregion Properties

        #region Events

        protected virtual void OnCostingMessage(CostingMessageEventArgs e)
        {
            if (CostingMessage != null)
            {
                CostingMessage(e);
            }
        }

        protected virtual void OnCostingProgress(CostingProgressEventArgs e)
        {
            if (CostingProgress != null)
            {
                CostingProgress(e);
            }
        }

        /// <summary>
        /// Shared exit for every run. m_IsBusy is cleared before handlers run, so a
        /// CostingCompleted handler can start a new run at once. Progress 0 of 1 resets the bar,
        /// and elapsed seconds are milliseconds / 1000, so 2500 ms gives 2.5.
        /// </summary>
        protected virtual void OnCostingCompleted(CostingResult result)
        {
            this.m_IsBusy = false;

            m_Stopwatch.Stop();

            OnCostingProgress(new CostingProgressEventArgs(0, 1, string.Empty));
            OnCostingMessage(new CostingMessageEventArgs("Costing completed: " + result.ToString()));
            OnCostingMessage(new CostingMessageEventArgs(LogMessageSeverity.Debug,
                string.Format("Costing completed. Elapsed time: {0} seconds", m_Stopwatch.ElapsedMilliseconds / 1000f)));

            if (CostingCompleted != null)
            {
                CostingCompleted(new CostingCompletedEventArgs(result));
            }
        }

        #endregion Events

        #region IModule Members

        private string m_Name = "DiskSpaceCosting";
        /// <summary>
        /// Fixed name, set in the field initializer and never changed.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        #endregion

    }
}
