/*
 * Base class for installation jobs that run on a BackgroundWorker and report log lines, progress
 * and a completion code through events. StartAsync asks the subclass for its arguments on the
 * calling thread. The DoWork handler passes them to DoWorkInternal on the worker thread and keeps
 * that worker for OnMessage, OnProgress and IsCancelled, so those helpers can be used only during
 * a run. Progress reports and completion come back through the BackgroundWorker's events. On
 * completion the subclass's result object is turned into an MSIERROR code. Every public member
 * throws once the object is disposed, and disposing only requests cancellation.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
    public abstract class InstallWorkerTemplate : BaseClasses.MessageSender, IInstallWorker, IDisposable
    {
        private BackgroundWorker m_Worker = null;
        /// <summary>
        /// Private backing events; the public Completed and Progress accessors add and remove
        /// handlers under a lock on this instance.
        /// </summary>
        private event EventHandler<CompletedEventArgs> Complete = null;
        private event EventHandler<ProgressEventArgs> ProgressHandler = null;
        /// <summary>
        /// Set from the sender in the DoWork handler, so it stays null until the first run starts.
        /// </summary>
        private BackgroundWorker m_WorkerNonGuiThread = null;

        public event EventHandler<CompletedEventArgs> Completed
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { Complete += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { Complete -= value; }
        }

        public event EventHandler<ProgressEventArgs> Progress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { ProgressHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { ProgressHandler -= value; }
        }

        public InstallWorkerTemplate() 
        {
            m_Worker = new BackgroundWorker();
            m_Worker.WorkerReportsProgress = true;
            m_Worker.WorkerSupportsCancellation = true;
            // The three handlers are attached once, so the same BackgroundWorker serves every run
            // of this object.
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(m_Worker_ProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_Worker_RunWorkerCompleted);
            m_Worker.DoWork += new DoWorkEventHandler(m_Worker_DoWork);
        }

        /// <summary>
        /// Cancelled runs become ERROR_INSTALL_USEREXIT, faulted runs become ERROR_FUNCTION_FAILED
        /// with the exception, and finished runs convert their result. Reading e.Result on a
        /// faulted or cancelled run would throw, which is why those cases are checked first.
        /// </summary>
        private void m_Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CompletedEventArgs args = null;
            try
            {
                if (e.Cancelled)
                {
                    args = new CompletedEventArgs(Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR.ERROR_INSTALL_USEREXIT, null, true);
                }
                else if (e.Error != null)
                {
                    args = new CompletedEventArgs(Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR.ERROR_FUNCTION_FAILED, e.Error, false);
                }
                else
                {
                    Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR ret = Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR.ERROR_FUNCTION_FAILED;
                    if (e.Result != null)
                    {
                        // A boxed MSIERROR, as returned by MsiWorker, is cast directly.
                        if (e.Result.GetType().Name == "MSIERROR")
                        {
                            ret = (Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR)e.Result;
                        }
                        else
                        {
                            uint val = 0;
                            // Other results go through their text form. For example, an int 0
                            // becomes "0" and then code 0, while -888 fails the unsigned parse and
                            // stays ERROR_FUNCTION_FAILED.
                            if (UInt32.TryParse(e.Result.ToString(), out val))
                            {
                                ret = (Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR)val;
                            }
                        }
                    }
                    args = new CompletedEventArgs(ret, null, false);                   
                }
            }
            catch (Exception ex)
            {
                // Any exception while building the arguments is reported as ERROR_FUNCTION_FAILED
                // carrying that exception.
                args = new CompletedEventArgs(Automation.Setup.SIALib.Msi.Interop.MSIERROR.ERROR_FUNCTION_FAILED, ex, false);
            }
            // Raised outside the try, so an exception thrown by a subscriber is not caught here.
            if (Complete != null)
                Complete(this, args);
        }

        private void m_Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (ProgressHandler != null)
                ProgressHandler(this, e.UserState as ProgressEventArgs);
            
        }

        protected void ThrowExceptionIfDisposed()
        {
            if (m_Disposed)
            {
                throw new BaseClasses.SiaException("InstallWorker is already disposed");
            }
        }

        public void StartAsync()
        {
            ThrowExceptionIfDisposed();
            // BackgroundWorker throws if a run is still busy, so a second StartAsync must wait for
            // Completed.
            m_Worker.RunWorkerAsync(GetStartArguments());
        }

        public void CancelAsync()
        {
            ThrowExceptionIfDisposed();
            // This only sets CancellationPending; the run stops early only where the subclass
            // checks IsCancelled.
            m_Worker.CancelAsync();
        }

        public bool IsBusy
        {
            get
            {
                ThrowExceptionIfDisposed();
                return m_Worker.IsBusy;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void CustomDisposing()
        {
        }

        private bool m_Disposed = false;

        /// <summary>
        /// Guarded by m_Disposed, so repeated calls do nothing. The finalizer path also runs
        /// CustomDisposing and requests cancellation.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                CustomDisposing();
                m_Worker.CancelAsync();
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
                m_Disposed = true;
            }
        }

        ~InstallWorkerTemplate()
        {
            Dispose(false);
        }

        private void m_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            m_WorkerNonGuiThread = sender as BackgroundWorker;
            object[] args = e.Argument as object[];
            // The result is stored before the cancel check, so the completion mapping can still
            // see it when the run was not cancelled.
            e.Result = DoWorkInternal(args);
            // A run that a cancel request stopped ends with the installer's user-exit code and
            // completes as cancelled.
            e.Cancel = IsCancelled() && Siemens.Automation.Setup.SIALib.Msi.Interop.MSIERROR.ERROR_INSTALL_USEREXIT.Equals(e.Result);
		}

        protected void OnMessage(string message)
        {
            // Messages without a severity are logged at Debug.
            OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug, message));
        }

        protected void OnMessage(BaseClasses.LogMessageSeverity severity, string message)
        {
            OnMessage(new BaseClasses.LogMessageEventArgs(severity, message));
        }

        protected void OnMessage(BaseClasses.LogMessageEventArgs e)
        {
            var ret = new ProgressEventArgs(e);
            // Log messages travel as progress reports whose value is -1, the value
            // ProgressEventArgs gives to messages.
            m_WorkerNonGuiThread.ReportProgress(ret.Progress, ret);
        }

        protected void OnProgress(ProgressEventArgs e)
        {
            m_WorkerNonGuiThread.ReportProgress(e.Progress, e);
        }

        protected bool IsCancelled()
        {
            // True after CancelAsync or Dispose has been called during the current run.
            return m_WorkerNonGuiThread.CancellationPending;
        }

        /// <summary>
        /// Called on the thread that calls StartAsync; the returned array reaches DoWorkInternal
        /// unchanged.
        /// </summary>
        protected abstract object[] GetStartArguments();

        /// <summary>
        /// Runs on the worker thread. The returned object becomes the completion code through the
        /// mapping in m_Worker_RunWorkerCompleted.
        /// </summary>
        protected abstract object DoWorkInternal(object[] args);
    }
}
