/*
 * Reports whether a Windows Installer installation is running by trying to take the global
 * _MSIExecute mutex without waiting. If the mutex is taken, it is released at once.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
    using System.Threading;

    using Siemens.Automation.Setup.SIALib.BaseClasses;

    public class IlMsiMutex : IlBase
    {


        #region Ctor
        public IlMsiMutex(string title)
        {
            SetName("MSI Mutex");
            Title = title;
        }
        #endregion

        #region Overrides
        public override bool IsLocked()
        {
            SetContext("IsLocked()");
            bool bRet = false;
            // The mutex is created or opened without initial ownership, so merely constructing it
            // takes nothing.
            using (Mutex m = new Mutex(false, "Global\\_MSIExecute"))
            {
                // try to acquire mutex immediately
                if (!m.WaitOne(0, false))
                {
                    // WaitOne with a zero timeout returns immediately, so false means another
                    // process holds the mutex.
                    RaiseLogMessage(LogMessageSeverity.Info2, "MSI MUTEX IS LOCKED");
                    bRet = true;
                }
                else
                {
                    // Acquired by this probe, so it is released again at once.
                    m.ReleaseMutex();
                    RaiseLogMessage(LogMessageSeverity.Debug, "MSI mutex is not locked.");
                }
            }
            RestoreContext();
            return bRet;
        }
        #endregion
    }
}
