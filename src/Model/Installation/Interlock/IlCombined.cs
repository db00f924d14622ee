/*
 * Groups several interlocks and checks them as one. The AddItem overloads build a mutex, process
 * or file interlock and append it. GetLockedItems and IsLocked both query the items inside one
 * interlock transaction, which lets process checks share a single process snapshot.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
    using System;
    using System.Collections.Generic;

    public class IlCombined : IlBase
    {
        #region Con-/Destructor
        public IlCombined(string name)
        {
            SetName(name);
        }
        #endregion

        #region Fields
        private List<IInterlock> m_Items = new List<IInterlock>();
        #endregion

        #region Properties
        public List<IInterlock> Items
        {
            get
            {
                return m_Items;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The overload picks the kind of interlock by argument count: one string gives an MSI
        /// mutex check, two give a process check and three give a file check.
        /// </summary>
        public IInterlock AddItem(string title)
        {
            IInterlock itm = new IlMsiMutex(title);
            m_Items.Add(itm);
            return itm;
        }

        public IInterlock AddItem(string processName, string title)
        {
            IInterlock itm = new IlProcess(processName, title);
            m_Items.Add(itm);
            return itm;
        }

        public IInterlock AddItem(string filePath, string fileName, string title)
        {
            IInterlock itm = new IlFile(filePath, fileName, title);
            m_Items.Add(itm);
            return itm;
        }

        /// <summary>
        /// Every item is queried, and the Contains check keeps an item that appears twice in the
        /// list from being reported twice. The transaction is ended in finally, even if a check
        /// throws.
        /// </summary>
        public List<IInterlock> GetLockedItems()
        {
            List<IInterlock> locked = new List<IInterlock>();
            BeginTransaction();
            try
            {
                foreach (IInterlock itm in m_Items)
                {
                    if (!locked.Contains(itm) && itm.IsLocked())
                    {
                        locked.Add(itm);
                    }
                }
            }
            finally
            {
                EndTransaction();
            }
            return locked;
        }

        #endregion

        #region ProofMethods

        /// <summary>
        /// Stops at the first locked item, so the later items are not queried. An empty list gives
        /// false.
        /// </summary>
        public override bool IsLocked()
        {
            bool bRet = false;
            BeginTransaction();
            try
            {
                foreach (IInterlock itm in m_Items)
                {
                    if (itm.IsLocked())
                    {
                        bRet = true;
                        break;
                    }
                }
            }
            finally
            {
                EndTransaction();
            }
            return bRet;
        }
        #endregion
    }
}
