/*
 * Installs a Windows Installer package on the worker thread. It builds a property command line,
 * sends all installer UI messages to UIHandlerCallback, optionally enables a log file, calls
 * MsiInstallProduct, and then restores the earlier UI and logging settings. The callback turns
 * installer messages into log lines and percent progress ticks. The progress state lives in fields
 * that successive progress messages set up and then advance: total, position, step and direction.
 * A pending cancel is passed on by answering a progress message with Cancel. The installer's code
 * is returned as an MSIERROR for the base class to report.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
    public class MsiWorker : InstallWorkerTemplate
    {
        /// <summary>
        /// Keys are property names; an empty or null value makes the name appear alone on the
        /// command line.
        /// </summary>
        private Dictionary<string, string> m_Properties = null;
        private string m_MsiFile = null;
        private string m_LogFile = null;
        /// <summary>
        /// Total ticks from a type 0 progress message. While it is 0, action data and increment
        /// messages do not move the position.
        /// </summary>
        private int m_ProgressTotal = 0;
        /// <summary>
        /// Current position; it counts down from the total when the installer reports reverse
        /// progress.
        /// </summary>
        private int m_Progress = 0;
        /// <summary>
        /// Ticks added per action data message, made negative for reverse progress.
        /// </summary>
        private int m_Step = 1;
        private int m_LangId = 0;
        /// <summary>
        /// False when the type 0 message's second field is non-zero; increments are then
        /// subtracted.
        /// </summary>
        private bool m_IsForwardProgress = true;
        /// <summary>
        /// Turned on or off by type 1 progress messages.
        /// </summary>
        private bool m_EnableActionData = true;
        private bool m_IsScriptInProgress = false;

        public string MsiLogFile
        {
            get { ThrowExceptionIfDisposed(); return m_LogFile; }
            set { ThrowExceptionIfDisposed(); m_LogFile = value; }
        }

        public string MsiFile
        {
            get { ThrowExceptionIfDisposed(); return m_MsiFile; }
            set { ThrowExceptionIfDisposed(); m_MsiFile = value; }
        }

        public Dictionary<string, string> Properties
        {
            // This returns the live dictionary, so changes made through it also reach the next
            // command line.
            get { ThrowExceptionIfDisposed(); return m_Properties; }
        }

        public void AddProperty(string property, string value)
        {
            ThrowExceptionIfDisposed();
            SetContext("AddProperty()");
            // A property that already exists is overwritten, and the log line says whether it was
            // replaced or added.
            if (m_Properties.ContainsKey(property))
            {
                m_Properties[property] = value;
                RaiseLogMessage(BaseClasses.LogMessageSeverity.Debug, string.Format("{0}={1} //replaced", property, value));
            }
            else
            {
                m_Properties.Add(property, value);
                RaiseLogMessage(BaseClasses.LogMessageSeverity.Debug, string.Format("{0}={1} //added", property, value));
            }
            RestoreContext();
        }

        public MsiWorker()
            : base()
        {
            m_Properties = new Dictionary<string, string>();
        }

        protected override object[] GetStartArguments()
        {
            // The dictionary goes in by reference, not as a copy.
            return new object[] { m_MsiFile, m_Properties, m_LogFile };
        }

        protected override object DoWorkInternal(object[] args)
        {
            string msiFile = args[0] as string;
            Dictionary<string, string> properties = args[1] as Dictionary<string, string>;
            string logFile = args[2] as string;
            
            // Read properties and generate command line            
            string msiCmdLine = string.Empty;
            StringBuilder cmdLine = new StringBuilder();
            // The output follows the dictionary's enumeration order. For example, INSTALLDIR "C:\P
            // X", REBOOT "R" and FOO "" give ` INSTALLDIR="C:\P X" REBOOT=R FOO`.
            foreach (string property in properties.Keys)
            {
                string propertyValue = properties[property];
                if (!string.IsNullOrEmpty(propertyValue))
                {
                    // Only values that contain a space are wrapped in quotes.
                    if (propertyValue.Contains(" "))
                    {
                        cmdLine.AppendFormat(" {0}=\"{1}\"", property, propertyValue);
                    }
                    else
                    {
                        cmdLine.AppendFormat(" {0}={1}", property, propertyValue);
                    }
                }
                else
                {
                    cmdLine.Append(" " + property);
                }
            }
            msiCmdLine = cmdLine.ToString();

            // Set UI handler
            IntPtr phWnd = IntPtr.Zero;
            IntPtr ptr = IntPtr.Zero;
            // The delegate is read again after the install, which keeps it referenced while native
            // code may call it.
            MsiH.InstallUIHandler pui = UIHandlerCallback;

            OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug, "Redirecting UI handling"));
            
            // Turns off the installer's own UI and keeps the previous level so it can be restored.
            INSTALLUILEVEL pdwInternalUILevel = MsiH.MsiSetInternalUI(INSTALLUILEVEL.INSTALLUILEVEL_NONE, ref phWnd);
            // The mask chooses which message types reach the callback. The previous handler is
            // kept in func so it can be put back afterwards.
            MsiH.InstallUIHandler func = MsiH.MsiSetExternalUI( pui, (uint)(INSTALLOGMODE.INSTALLLOGMODE_VERBOSE
                                                                | INSTALLOGMODE.INSTALLLOGMODE_ACTIONSTART
                                                                | INSTALLOGMODE.INSTALLLOGMODE_ACTIONDATA
                                                                | INSTALLOGMODE.INSTALLLOGMODE_COMMONDATA
                                                                | INSTALLOGMODE.INSTALLLOGMODE_ERROR
                                                                | INSTALLOGMODE.INSTALLLOGMODE_EXTRADEBUG
                                                                | INSTALLOGMODE.INSTALLLOGMODE_FATALEXIT
                                                                | INSTALLOGMODE.INSTALLLOGMODE_INFO
                                                                | INSTALLOGMODE.INSTALLLOGMODE_OUTOFDISKSPACE
                                                                | INSTALLOGMODE.INSTALLLOGMODE_PROGRESS
                                                                | INSTALLOGMODE.INSTALLLOGMODE_PROPERTYDUMP
                                                                | INSTALLOGMODE.INSTALLLOGMODE_RESOLVESOURCE
                                                                | INSTALLOGMODE.INSTALLLOGMODE_SHOWDIALOG
                                                                | INSTALLOGMODE.INSTALLLOGMODE_USER
                                                                | INSTALLOGMODE.INSTALLLOGMODE_WARNING),  
                                                                ptr);

            // Set log file
            if (!String.IsNullOrEmpty(logFile))
            {
                // The log mode comes from the shared LogFile instance.
                MsiH.MsiEnableLog(BaseClasses.LogFile.GetInstance().GetMsiLogAttributes(),
                                 logFile,
                                 0);

                OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug, logFile, "Log file enabled"));
            }

            // Execute Msi
            OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug, "Starting MsiInstallProduct(). File: " + msiFile + ", Command line: " + msiCmdLine));
            // Stays ERROR_FUNCTION_FAILED when the call throws; the exception is logged at Debug2.
            MSIERROR result = MSIERROR.ERROR_FUNCTION_FAILED;
            try
            {
                // The call blocks until the installation ends, and the callback receives the
                // installer's messages in the meantime.
                result = (MSIERROR)MsiH.MsiInstallProduct(msiFile, msiCmdLine);
            }
            catch (Exception e)
            {
                OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug2, "Error executing MsiInstallProduct(): " + e.ToString()));
            }
            OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Debug, "MsiInstallProduct finished. Return Value: " + result.ToString()));

            // Restore old changed UI settings
            MsiH.MsiEnableLog(INSTALLOGMODE.INSTALLLOGMODE_VERBOSE, null, 0);

            if (pui != null)
            {
                MsiH.MsiSetExternalUI(func, 0, phWnd);
            }
            // Restores the internal UI level saved before the install.
            MsiH.MsiSetInternalUI(pdwInternalUILevel, ref phWnd);
            return result;
        }

        /// <summary>
        /// The top byte selects the message type and the low 24 bits carry flags; for example,
        /// 0x07000030 splits into 0x07000000 and 0x30. The return value answers the installer: 0
        /// for empty messages and unhandled types, 1 for OK and 2 for Cancel.
        /// </summary>
        protected int UIHandlerCallback(IntPtr context, uint messageType, string message)
        {
            DialogResult retVal = DialogResult.None;
            if (string.IsNullOrEmpty(message))
                return 0;

            INSTALLMESSAGE messageId = (INSTALLMESSAGE)(messageType & 0xff000000);
            uint controlFlags = 0xffffff & messageType;
            switch (messageId)
            {
                case INSTALLMESSAGE.INSTALLMESSAGE_FATALEXIT:
                    OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning, message, "Fatal Error"));
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_ERROR:
                    OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning, message, "Error"));
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_WARNING:
                    OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning2, message, "Warning"));
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_USER:
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_INFO:
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_FILESINUSE:
                    // Files-in-use messages are logged, and the answer stays None (0).
                    OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning2, message, "Files in use"));
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_RESOLVESOURCE:
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_OUTOFDISKSPACE:
                    OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning, message, "Out of Disk space"));
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_ACTIONSTART:
                    // Only the action name is kept. For example, "Action 15:20:40:
                    // FindRelatedProducts. Searching" gives " FindRelatedProducts", including the
                    // leading space. Action starts are sent with progress 0.
                    string currentAction = ParseActionStart(message);
                    OnProgress(new ProgressEventArgs(currentAction, 0, ProgressEventType.ActionStart));
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_ACTIONDATA:
                    // Action data counts only after a type 0 message has set a total, and it adds
                    // m_Step only while type 1 has enabled it.
                    if (m_ProgressTotal != 0)
                    {
                        if (m_EnableActionData)
                            m_Progress += m_Step;
                        OnProgress(message, m_Progress, m_ProgressTotal);
                    }
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_PROGRESS:
                    int[] progresses = ParseProgressString(message);
                    // Unparsable progress messages get no answer (0), and no cancel check happens
                    // for them.
                    if (progresses != null)
                    {
                        switch (progresses[0])
                        {
                            case 0:
                                //begin of the script execution
                                m_ProgressTotal = progresses[1];
                                m_IsForwardProgress = (progresses[2] == 0);
                                m_Progress = m_IsForwardProgress ? 0 : m_ProgressTotal;
                                OnProgress(null, m_Progress, m_ProgressTotal);
                                m_IsScriptInProgress = (progresses[3] == 1);
                                break;
                            case 1:
                                // A second field of 1 makes each following action data message
                                // advance by the first field.
                                if (progresses[2] == 1)
                                {
                                    //the amount of information about to send with message type 'actiondata'
                                    m_Step = m_IsForwardProgress ? progresses[1] : -1 * progresses[1];
                                    m_EnableActionData = true;
                                }
                                else
                                {
                                    m_EnableActionData = false;
                                }
                                break;
                            case 2:
                                //forward progress
                                if (m_ProgressTotal == 0)
                                {
                                    break;
                                }
                                // For example, forward with total 1000 at position 250 and an
                                // increment of 50 gives 300, which reports 30%.
                                m_Progress += m_IsForwardProgress ? progresses[1] : -1 * progresses[1];
                                OnProgress(null, m_Progress, m_ProgressTotal);
                                break;
                            case 3: 
                                break;
                        }
                        // A pending cancel is answered on any parsed progress message, which makes
                        // the installer stop.
                        if (IsCancelled())
                        {
                            retVal = DialogResult.Cancel;
                        }
                        else
                        {
                            retVal = DialogResult.OK;
                        }
                    }
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_COMMONDATA:
                    int[] data = ParseCommonDataString(message);
                    if (data != null)
                    {
                        switch (data[0])
                        {
                            // For example, "1: 0 2: 1033" parses to {0, 1033}, and 1033 is stored
                            // as the language id.
                            case 0: m_LangId = data[1]; break;
                            case 1: OnMessage(new BaseClasses.LogMessageEventArgs(BaseClasses.LogMessageSeverity.Warning2, message, "Installmessage_Commondata")); break;
                            case 2: break;
                        }
                    }
                    retVal = DialogResult.OK;
                    break;

                case INSTALLMESSAGE.INSTALLMESSAGE_INITIALIZE:
                    retVal = DialogResult.OK;
                    break;
                case INSTALLMESSAGE.INSTALLMESSAGE_TERMINATE:
                    retVal = DialogResult.OK;
                    break;
                case INSTALLMESSAGE.INSTALLMESSAGE_SHOWDIALOG:
                    retVal = DialogResult.OK;
                    break;
            }

            return (int)retVal;
        }

        /// <summary>
        /// The percent is cut to an integer and capped at 100. For example, 1 of 3 gives 33, 1200
        /// of 1000 gives 100, and a total of 0 gives 0.
        /// </summary>
        protected void OnProgress(string message, int progress, int progressTotal)
        {
            double percent = 0;
            if (progressTotal != 0)
            {
                if (progressTotal < progress)
                {
                    percent = 100;
                }
                else
                {
                    percent = (double)progress / progressTotal * 100.0d;
                }
            }
            OnProgress(new ProgressEventArgs(message, (int)percent));
        }

        private int[] ParseCommonDataString(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return null;
            int[] retVal = null;

            // PropertyDump:  1: 2: 1: 3473
            string[] parts = msg.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);

            int languageId = 0, progress = 0;

            if (parts.Length >= 4 && String.Compare(parts[0],"1",StringComparison.OrdinalIgnoreCase) == 0)
            {
                // Only when the first field is "1" and its value does not start with '1' is a
                // result built. The first digit of that value becomes element 0, and the value
                // after a "2" field becomes element 1.
                if (!parts[1].StartsWith("1", StringComparison.OrdinalIgnoreCase))
                {
                    if (int.TryParse(parts[1].Substring(0,1), out languageId))
                    {
                        if ( (parts[2] == "2") && int.TryParse(parts[3], out progress))
                        {
                            retVal = new int[2];
                            retVal[0] = languageId;
                            retVal[1] = progress;
                        }
                    }
                }   
            }
            return retVal;
        }

        private string ParseActionStart(string msg)
        {
            string parsedData = string.Empty;
            if (!string.IsNullOrEmpty(msg))
            {
                //Action 15:20:40: FindRelatedProducts.
                int pos = msg.LastIndexOf(':');
                // Returns an empty string when there is no colon or the colon is the last
                // character.
                if (pos >= 0 && pos + 1 < msg.Length)
                {
                    msg = msg.Substring(pos + 1);
                    pos = msg.IndexOf('.');
                    if (pos >= 0)
                    {
                        parsedData = msg.Substring(0, pos);
                    }
                    else
                    {
                        parsedData = msg;
                    }
                }
            }
            return parsedData;
        }

        /// <summary>
        /// Reads up to four "field: value" pairs. Element 0 is the type from field 1, and elements
        /// 1 to 3 come from fields 2 to 4. It returns null for an empty message, an unknown field
        /// label or a non-digit type.
        /// </summary>
        private int[] ParseProgressString(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return null;

            int[] data = new int[4] { 0, 0, 0, 0 };
            //Progress: 3: 0: 2: 0
            string[] parts = msg.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);

            // i visits 1, 3, 5 and 7, the value slots of the four pairs. An odd part left at the
            // end is not read.
            for(int i = 1; i < 9; i += 2)
            {
                if (i >= parts.Length)
                {
                    break;
                }
                switch (parts[i - 1])
                {
                    case "1":
                        // Only the first character counts; a type value of "12" reads as type 1.
                        char c = parts[i][0];
                        if (char.IsDigit(c))
                            data[0] = c - '0';
                        else
                            return null;
                        break;
                    case "2":
                        int.TryParse(parts[i], out data[1]);
                        // Type 2 and 3 messages end after field 2. For example, "1: 2 2: 50 3: 0"
                        // returns {2, 50, 0, 0}.
                        if (data[0] == 2 || data[0] == 3)
                            return data;
                        break;
                    case "3":
                        // A value that fails to parse leaves 0 in its slot, because TryParse
                        // writes 0 on failure.
                        int.TryParse(parts[i], out data[2]);
                        // Type 1 messages end after field 3.
                        if (data[0] == 1)
                            return data;
                        break;
                    case "4":
                        int.TryParse(parts[i], out data[3]);
                        return data;
                    default:
                        return null;
                }
            }
            return data;
        }

        /// <summary>
        /// These numbers are the answers the installer expects: 1 and 2 match the standard Windows
        /// OK and Cancel dialog results.
        /// </summary>
        private enum DialogResult : int
        {
            None = 0,
            OK = 1,
            Cancel = 2
        }
    }
}
