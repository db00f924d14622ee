using System;
using Siemens.Automation.Setup.SIALib.BaseClasses;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Msi
{
    /// <summary>
    /// Owns a native MSI handle and closes it on Dispose or finalization.
    /// </summary>
    public class MsiHandle : IDisposable
    {
        #region Member

        #region Protected

        protected bool disposed = false;

        #endregion Protected

        #endregion Member

        ~MsiHandle()
        {
            Dispose(false);
        } // MsiHandle

        #region Properties
        /// <summary>
        /// Returns the native MSI Handle without checking the validity.
        /// </summary>
        public IntPtr InternalHandle
        {
            get { return handle; }
        } // InternalHandle
        #endregion Properties

        #region IMsiHandle Member

        /// <summary>
        /// Throws when the handle is already zero, so a second Close throws. If MsiCloseHandle
        /// returns non-zero, it throws and the handle is kept.
        /// </summary>
        public virtual void Close()
        {
            if (IntPtr.Zero == handle)
            {
                throw new SiaException("Close MSI call for the handle, that is NULL");
            }

            uint res = MsiH.MsiCloseHandle(handle);

            if (0 != res)
            {
                throw new SiaException(String.Format(
                    "Error closing MSI Handle: {0}. Error Nr: {1}, Context: {2}", this.handle, res, this.context));
            }

            handle = IntPtr.Zero;
        } // Close

        #endregion 

        #region IDisposable Member

        /// <summary>
        /// Explicit implementation: callable only through IDisposable, for example from a using
        /// block.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // If disposing equals true, dispose all managed 
                // and unmanaged resources.
                if (disposing)
                {
                    // Dispose managed resources.
                }

                // Call the appropriate methods to clean up 
                // unmanaged resources here.
                // If disposing is false, 
                // only the following code is executed.
                if (IntPtr.Zero != handle)
                {
                    // The zero check above keeps Close from throwing for an already closed handle.
                    // A failed close is not thrown from Dispose or the finalizer; the handle is
                    // given up.
                    try
                    {
                        Close();
                    }
                    catch (SiaException)
                    {
                    }
                }

                // Note disposing has been done.
                disposed = true;

            } // if
        } // Dispose

        #endregion

        #region Class State

        /// <summary>
        /// The encapsulated handle, privately-owned
        /// </summary>
        protected IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// A simple context, for easier troubleshoting, e.g. "Record355"
        /// </summary>
        protected string context = "Undefined";

        #endregion Class State
    } // MSI Handle
} // namespace
