/*
 * Base for interlocks, each of which reports through IsLocked whether something currently blocks
 * installation, and carries a name and a display title. A static transaction id is shared by every
 * interlock. Callers open it around a batch of checks so that subclasses such as IlProcess can
 * reuse data within that batch.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
    using System;

    using Siemens.Automation.Setup.SIALib.BaseClasses;

    public abstract class IlBase : MessageSender, IInterlock, INamedElement
    {
        #region Fields
        private static Guid m_TransactionId = Guid.Empty;
        private string m_Name = null;
        private string m_Title = null;
        #endregion

        #region ProofMethods
        public abstract bool IsLocked();
        #endregion
        
        #region Properties

        protected static Guid TransactionId
        {
            get
            {
                return m_TransactionId;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// An id that is already set is kept, so a nested BeginTransaction joins the open
        /// transaction. EndTransaction clears the id no matter how many Begin calls came before it.
        /// </summary>
        protected static void BeginTransaction()
        {
            if (m_TransactionId == Guid.Empty)
            {
                m_TransactionId = Guid.NewGuid();
            }
        }

        protected static void EndTransaction()
        {
            m_TransactionId = Guid.Empty;
        }

        /// <summary>
        /// Subclasses set the name in their constructors. It has no public setter.
        /// </summary>
        protected void SetName(string name)
        {
            m_Name = name;
        }

        #endregion

        #region Interface impl.

        public string Title
        {
            get
            {
                return m_Title;
            }
            set
            {
                m_Title = value;
            }
        }

        public string Name
        {
            get { return m_Name; }
        }

        #endregion
    }
}
