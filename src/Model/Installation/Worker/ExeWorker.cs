/*
 * Starts an external program on the base class's background worker and turns its outcome into a
 * numeric result. GetStartArguments copies the six settings into an array when the run starts, and
 * DoWorkInternal reads them back by position on the worker thread. The run can return at once,
 * wait for the program to exit, or wait for it and then for every running process that matches a
 * list of names. The result is the program's exit code, 0 when nothing is waited for, or one of
 * the two negative constants. Every log line goes through the base OnMessage, which works only
 * during a run.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
    public class ExeWorker : InstallWorkerTemplate
    {
        /// <summary>
        /// Result when any exception other than a thread abort reaches the outer catch of
        /// DoWorkInternal.
        /// </summary>
        public const int s_ExitCodeUnexpectedException = -888;
        /// <summary>
        /// Result when the path is null or empty, or when no file exists at it once its quotes are
        /// stripped.
        /// </summary>
        public const int s_ExitCodeFileNotFound = -777;

        private string m_ExePath;
        private string m_Arguments;
        /// <summary>
        /// A list separated by ';'. Each entry is compared, ignoring case, with a process's main
        /// window title, its process name and its main module file name.
        /// </summary>
        private string m_WaitForApplication;
        private bool m_Silent;
        /// <summary>
        /// When null or empty, the run uses the directory of the executable instead.
        /// </summary>
        private string m_WorkDir;
        /// <summary>
        /// When true, the program is started and 0 is returned without waiting and without reading
        /// an exit code.
        /// </summary>
        private bool m_NoWait;

        public bool NoWait
        {
            get { ThrowExceptionIfDisposed(); return m_NoWait;}
            set { ThrowExceptionIfDisposed(); m_NoWait = value;}
        }

        public string ExePath
        {
            get { ThrowExceptionIfDisposed(); return m_ExePath; }
            set { ThrowExceptionIfDisposed(); m_ExePath = value; }
        }
        public string Arguments
        {
            get { ThrowExceptionIfDisposed(); return m_Arguments; }
            set { ThrowExceptionIfDisposed(); m_Arguments = value; }
        }
        public string WaitForApplication
        {
            get { ThrowExceptionIfDisposed(); return m_WaitForApplication; }
            set { ThrowExceptionIfDisposed(); m_WaitForApplication = value; }
        }
        public bool Silent
        {
            get { ThrowExceptionIfDisposed(); return m_Silent; }
            set { ThrowExceptionIfDisposed(); m_Silent = value; }
        }
        public string WorkDir
        {
            get { ThrowExceptionIfDisposed(); return m_WorkDir; }
            set { ThrowExceptionIfDisposed(); m_WorkDir = value; }
        }

        /// <summary>
        /// The order here must match the indices read in DoWorkInternal. The values are taken when
        /// StartAsync runs, so setting a property later does not change a run that is already
        /// going.
        /// </summary>
        protected override object[] GetStartArguments()
        {
            return new object[] { m_ExePath, m_Arguments, m_WaitForApplication, m_Silent, m_WorkDir, m_NoWait };
        }

        protected override object DoWorkInternal(object[] args)
        {
            string exe = args[0] as string;
            string cmdLine = args[1] as string;
            string waitForApplication = args[2] as string;
            // These unbox the two bools that GetStartArguments always puts at indices 3 and 5.
            bool silent = (bool)args[3];
            string workDir = args[4] as string;
            bool noWait = (bool)args[5];
            
            OnMessage("Executing: " + exe + " " + cmdLine + "; WaitForApp: " + waitForApplication);

            ProcessStartInfo procInfo = new ProcessStartInfo();
            int retVal = 0;
            try
            {
                if (string.IsNullOrEmpty(exe))
                {
                    OnMessage("EXE file path is empty");
                    return s_ExitCodeFileNotFound;
                }
                // Quotes are stripped only for the existence check and the default working
                // directory. For example, "\"C:\\a b\\setup.exe\"" is checked as C:\a b\setup.exe,
                // while FileName below keeps the quotes.
                string trimed = exe.Trim(new char[] { '"' });
                if (!System.IO.File.Exists(trimed))
                {
                    OnMessage("EXE file not found: " + exe);
                    return s_ExitCodeFileNotFound;
                }

                procInfo.FileName = exe;
                procInfo.Arguments = cmdLine;
                if (String.IsNullOrEmpty(workDir))
                    workDir = System.IO.Path.GetDirectoryName(trimed);
                procInfo.WorkingDirectory = workDir;
                
                OnMessage("Working Directory is set to: " + workDir);

                if (silent)
                {
                    procInfo.CreateNoWindow = true;
                    // Hidden only takes effect through ProcessStartInfo's window settings; Normal
                    // in the other branch shows the program as usual.
                    procInfo.WindowStyle = ProcessWindowStyle.Hidden;
                }
                else
                {
                    procInfo.WindowStyle = ProcessWindowStyle.Normal;
                }

                // Disposing the Process object releases only this handle; the started program
                // keeps running after the block.
                using (Process p = Process.Start(procInfo))
                {
                    if (noWait)
                    {
                        OnMessage("NOWAIT flag is set, so the worker will not wait till the end of application");
                        // With NoWait the result is 0 whatever the program later does.
                        retVal = 0;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(waitForApplication))
                        {
                            // Without an application list, the run blocks for as long as the
                            // program runs.
                            p.WaitForExit();
                        }
                        else
                        {
                            try
                            {
                                p.WaitForInputIdle();
                            }
                            catch (InvalidOperationException)
                            {
                                // A launcher without a message loop, or one that has already
                                // exited, has no idle state to wait for; it is polled below.
                            }
                            // Polling keeps no lower bound.
                            while (!p.HasExited)
                            {
                                // The program is polled every two seconds until it exits.
                                Thread.Sleep(2000);
                            }
                        }
                        // The launcher's exit code becomes the result; waiting for the listed
                        // applications afterwards does not change it.
                        retVal = p.ExitCode;

                        if (!String.IsNullOrEmpty(waitForApplication))
                        {
                            OnMessage("Waiting for Apps string: " + waitForApplication);
                            // Empty entries are dropped, so "a.exe;;Setup" gives the two entries
                            // "a.exe" and "Setup".
                            string[] apps = waitForApplication.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                            bool loop = true;
                            // Full scans of all processes repeat until one scan finds no matching
                            // process. A waited-for application that starts another listed one
                            // therefore keeps the wait going.
                            while (loop)
                            {
                                loop = false;
                                Process[] procs = Process.GetProcesses();
                                foreach (Process proc in procs)
                                {
                                    string fileName = null;
                                    // A process that exited since the snapshot was taken has no
                                    // name to read any more and is passed over.
                                    try
                                    {
                                        fileName = proc.ProcessName;
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        continue;
                                    }
                                    // The System and Idle entries are skipped for the module
                                    // lookup.
                                    if (proc.ProcessName != "System" & proc.ProcessName != "Idle")
                                    {
                                        ProcessModule module = null;
                                        try
                                        {
                                            // Reading MainModule can throw, for example when
                                            // access is refused. The failure is logged at Debug
                                            // and the process name is used instead.
                                            module = proc.MainModule;
                                            if (module != null)
                                            {
                                                // Unlike ProcessName, this keeps the extension: a
                                                // process named setup has the file name setup.exe
                                                // here.
                                                fileName = System.IO.Path.GetFileName(module.FileName);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            OnMessage(BaseClasses.LogMessageSeverity.Debug, "Getting of the main module of the process: '" + proc.ProcessName + "' failed. Details: " + e.Message);
                                        }
                                    }

                                    // The process name is used when no module file name could be
                                    // read.
                                    if (string.IsNullOrEmpty(fileName))
                                        fileName = proc.ProcessName;

                                    foreach (string waitee in apps)
                                    {

                                        // An entry matches on any of the three texts. For example,
                                        // "setup.exe" matches through the file name, "setup"
                                        // through the process name, and a window caption through
                                        // the title.
                                        if ( (String.Compare(waitee, proc.MainWindowTitle, StringComparison.OrdinalIgnoreCase) == 0)
                                            || (String.Compare(waitee, proc.ProcessName, StringComparison.OrdinalIgnoreCase) == 0)
                                            || (String.Compare(waitee, fileName, StringComparison.OrdinalIgnoreCase) == 0))
                                        {
                                            OnMessage("Waiting for App: " + proc.ProcessName + " (" + proc.MainWindowTitle + ")");
                                            try
                                            {
                                                proc.WaitForInputIdle();
                                            }
                                            catch (InvalidOperationException)
                                            {
                                                // No message loop, or exited meanwhile: polled below.
                                            }
                                            while (!proc.HasExited)
                                            {
                                                Thread.Sleep(2000);
                                            }
                                            OnMessage("Process end: " + proc.ProcessName + " (" + proc.MainWindowTitle + ")");
                                            // Found a match and waited for it: another scan is
                                            // needed.
                                            loop = true;
                                        }
                                    }
                                    // After a wait the snapshot is stale: processes in it may
                                    // have exited, so the scan starts again.
                                    if (loop)
                                        break;
                                }
                                // Each scan's process objects hold handles; they are released
                                // before the next scan.
                                foreach (Process proc in procs)
                                    proc.Dispose();
                            }//while
                        }//if
                    }
                }//using
            }
            catch (ThreadAbortException)
            {
                // A thread abort is logged only, and retVal is left as it was.
                OnMessage(BaseClasses.LogMessageSeverity.Debug2, "ThreadAbortException catched");
            }
            catch (Exception e)
            {
                OnMessage(BaseClasses.LogMessageSeverity.Info1, e.Message);
                // Any other failure, including one from Process.Start, is logged at Info1 and
                // gives -888.
                retVal = s_ExitCodeUnexpectedException;
            }

            return retVal;
        }
    }
}
