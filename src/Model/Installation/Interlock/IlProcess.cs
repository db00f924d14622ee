/*
 * Treats a running process with a given name as a lock. Inside an interlock transaction the list
 * of running processes is fetched once and cached in static fields, so a batch of checks shares
 * one snapshot. Outside a transaction the list is fetched for every check.
 */
namespace Siemens.Automation.Setup.SIALib.Model.Installation.Interlock
{
    using System;
    using System.Collections.Generic;

    using Siemens.Automation.Setup.SIALib.BaseClasses;
    using Siemens.Automation.Setup.SIALib.Tools;

    public class IlProcess : IlBase
    {
        #region Fields
        private string m_ProcessName = null;
        #endregion

        #region Props
        public string ProcessName
        {
            get
            {
                return m_ProcessName;
            }
        }
        #endregion

        #region Ctor
        public IlProcess(string processName, string title)
        {
            m_ProcessName = processName;
            // Without a title, the process name is shown instead.
            if (string.IsNullOrEmpty(title))
            {
                Title = processName;
            }
            else
            {
                Title = title;
            }
            SetName("PROC: " + processName);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Id of the transaction the cached list belongs to. It is shared by all IlProcess
        /// instances.
        /// </summary>
        private static Guid m_CurrentTransaction = Guid.Empty;
        /// <summary>
        /// Snapshot of running processes, reused for every check within the same transaction.
        /// </summary>
        private static List<string> m_RunningProcesses = null;

        #endregion

        #region Overrides

        public override bool IsLocked()
        {
            SetContext("IsLocked()");
            bool bRet = false;
            List<string> runningProc = null;
            RaiseLogMessage(LogMessageSeverity.Debug2, "Check, if process is running: '" + m_ProcessName + "'");

            if (IlBase.TransactionId != Guid.Empty)
            {
                RaiseLogMessage(LogMessageSeverity.Debug2, "TRANSACTION: " + IlBase.TransactionId);
                // A different transaction id means the cache is stale, so it is dropped and
                // refetched below.
                if (m_CurrentTransaction != IlBase.TransactionId)
                {
                    m_RunningProcesses = null;
                }

                if (m_RunningProcesses == null)
                {
                    m_RunningProcesses = General.GetRunningProcessFiles(General.RunningProcessInfo.All);
                    RaiseLogMessage(LogMessageSeverity.Debug, "TRANSACTION INITIALIZED: " + IlBase.TransactionId);
                    RaiseLogMessage(LogMessageSeverity.Debug2, "Currently running: " + string.Join(",", m_RunningProcesses.ToArray()));
                }
                m_CurrentTransaction = IlBase.TransactionId;
                runningProc = m_RunningProcesses;
            }
            else
            {
                RaiseLogMessage(LogMessageSeverity.Debug2, "NO TRANSACTION");
                runningProc = General.GetRunningProcessFiles(General.RunningProcessInfo.All);
                RaiseLogMessage(LogMessageSeverity.Debug2, "Currently running: " + string.Join(",", runningProc.ToArray()));
            }

            foreach (string runProcess in runningProc)
            {
                // Entries must equal the name exactly apart from case. Partial matches do not
                // count.
                if (string.Compare(runProcess, m_ProcessName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    RaiseLogMessage(LogMessageSeverity.Info2, "PROCESS IS RUNNING: " + m_ProcessName);
                    bRet = true;
                    break;
                }
            }
            RaiseLogMessage(LogMessageSeverity.Debug, string.Format("Process running: {0}; ({1})", bRet ? "YES" : "NO", m_ProcessName));
            RestoreContext();
            return bRet;
        }
        #endregion
    }
}
