/*
 * Collects setup log messages from every MessageSender into one process-wide LogFile instance and
 * writes them as aligned text rows of time, severity, context and message. Messages raised before
 * FullPath is set wait in a queue. Setting FullPath creates or truncates the file and flushes that
 * queue, and after that each message is appended by reopening the file. WriteLogMessage is the
 * single entry point: it counts errors and warnings, prefixes the sender name to the context,
 * drops severities the current LogLevel excludes, and then queues or writes under m_SyncObject.
 * The constructor writes a start header, InstallationFinished or Dispose writes a summary, and
 * Dispose adds a closing tag and stops all later output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Runtime.InteropServices;
using Siemens.Automation.Setup.SIALib.Msi.Interop;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    public class LogFile : IDisposable
    {
        #region Constants
        public const string DEFAULT_LOG_EXT = ".log";
        public const string DEFAULT_LOG_DIR = @"Siemens\Automation\Logfiles\Setup";
        #endregion constants

        #region Enums
        /// <summary>
        /// Used as CustomSeverity strings via ToString(). A message with a custom severity shows
        /// that text in the severity column, gets no sender-name prefix and is never removed by the
        /// level filter.
        /// </summary>
        public enum KnownCustomSeverity
        {
            RETURN,
            ARGUMENTS,
            INFO_ENV,
            INFO_SW
        }
        #endregion Enums

        #region Members

        /// <summary>
        /// Read by MessageSender to choose between an exception's full ToString() and only its
        /// Message. Levels 3 and 4 switch it on, and no level switches it off again.
        /// </summary>
        private bool m_DetailedExceptions = false;
        /// <summary>
        /// Header nesting depth. GetMessageText raises it on each Header and lowers it on each
        /// Footer, and each level indents the message column by three spaces.
        /// </summary>
        private int m_LogDepth = 0;
        /// <summary>
        /// Holds -1 after an unsupported level is set, which also clears m_SeverityToLog so every
        /// message passes the filter.
        /// </summary>
        private int m_LogLevel = 0;
        private bool m_Disposed = false;
        /// <summary>
        /// Incremented only inside lock(m_SyncObject) in WriteLogMessage; volatile lets Errors and
        /// Warnings read the latest count without taking the lock.
        /// </summary>
        private volatile int m_Warnings = 0;
        private volatile int m_Errors = 0;

        /// <summary>
        /// Started in the constructor, so ElapsedTime covers the life of this instance, while
        /// m_StopWatchInstall covers only InstallationStarts to InstallationFinished.
        /// </summary>
        private Stopwatch m_StopWatch = new Stopwatch();
        // used to have nice formatted log file; based on this format string
        // | Timestamp | Custom Severity    | Huge context information | Message                 |
        private const int s_ColumnWidthTime = 8;
        private const int s_ColumnWidthSeverity = 10;
        /// <summary>
        /// Contexts longer than this keep only their last 40 characters in GetMessageText.
        /// </summary>
        private const int s_ColumnWidthContext = 40;
        /// <summary>
        /// Null until FullPath is set; while it is null, WriteLogMessage queues messages instead of
        /// writing them.
        /// </summary>
        private string m_FullPath = null;
        /// <summary>
        /// Built in the constructor as "{0,-8}|{1,-10}|{2,-40}|{3}", so time, severity and context
        /// are left-aligned and padded to those widths, and the message follows unpadded.
        /// </summary>
        private string m_FormatString = null;
        private Stopwatch m_StopWatchInstall = new Stopwatch();
        /// <summary>
        /// Set by WriteLogSummary so that Dispose does not write the summary a second time.
        /// </summary>
        private bool m_SummaryWritten = false;
        /// <summary>
        /// Whitelist of severities that pass the filter; null means no filtering.
        /// </summary>
        private List<LogMessageSeverity> m_SeverityToLog;

        #endregion Members

        #region Logging-Level stuff

        public List<LogMessageSeverity> LoggedSeverities
        {
            get
            {
                // Returns a copy, so callers cannot change the filter list.
                return new List<LogMessageSeverity>(m_SeverityToLog);
            }
        }

        public int Errors { get { return m_Errors; } }

        public int Warnings { get { return m_Warnings; } }
        public TimeSpan ElapsedTime { get { return m_StopWatch.Elapsed; } }
        public TimeSpan ElapsedTimeInstall { get { return m_StopWatchInstall.Elapsed; } }

        /// <summary>
        /// In case of an exception the stack trace is prompted; 
        /// </summary>
        public bool DetailedExceptions
        {
            get
            {
                return m_DetailedExceptions;
            }
            set
            {
                m_DetailedExceptions = value;
            }
        }

        public int LogLevel
        {
            get
            {
                return m_LogLevel;
            }
            set
            {
                // Setting the current level again does nothing and logs nothing.
                if (value == m_LogLevel) return;
                SetLogLevel(value);
                // Logged with a custom severity, so this line bypasses the new filter and is
                // recorded at any level.
                WriteLogMessage(this, new LogMessageEventArgs(KnownCustomSeverity.ARGUMENTS.ToString(), "LOGLEVEL", "Switch log level to: " + GetLogLevelInfo()));
            }
        }

        private void SetLogLevel(int level)
        {
            m_LogLevel = level;
            // A fresh list on each call, so levels never accumulate. Each case lists the full set
            // for its level: level 0 is the smallest, and each higher level adds to the one
            // before.
            m_SeverityToLog = new List<LogMessageSeverity>();

            switch (level)
            {
                // Level 0 drops Header and Footer, so the indentation depth never changes at this
                // level.
                case 0:
                    m_SeverityToLog.AddRange(new LogMessageSeverity[]
                                               {
                                                   LogMessageSeverity.RawText, LogMessageSeverity.Error,                                                                                                      LogMessageSeverity.Info1,                                          LogMessageSeverity.Warning
                                               });
                    break;
                case 1:
                    m_SeverityToLog.AddRange(new LogMessageSeverity[]
                                               {
                                                   LogMessageSeverity.RawText, LogMessageSeverity.Error,                                                                                                      LogMessageSeverity.Info1,LogMessageSeverity.Info2, LogMessageSeverity.Warning, LogMessageSeverity.Warning2,LogMessageSeverity.Header,LogMessageSeverity.Footer                          
                                               });
                    break;
                case 2:
                    m_SeverityToLog.AddRange(new LogMessageSeverity[]
                                               {
                                                   LogMessageSeverity.RawText, LogMessageSeverity.Error,                                                                                                      LogMessageSeverity.Info1,LogMessageSeverity.Info2, LogMessageSeverity.Warning, LogMessageSeverity.Warning2,LogMessageSeverity.Header,LogMessageSeverity.Footer, LogMessageSeverity.Text                          
                                               });
                    break;
                case 3:
                    m_SeverityToLog.AddRange(new LogMessageSeverity[]
                                               {
                                                   LogMessageSeverity.RawText, LogMessageSeverity.Error,                                                                                                      LogMessageSeverity.Info1,LogMessageSeverity.Info2, LogMessageSeverity.Warning, LogMessageSeverity.Warning2,LogMessageSeverity.Header,LogMessageSeverity.Footer , LogMessageSeverity.Text      ,LogMessageSeverity.Debug
                                               });
                    // Levels 3 and 4 turn on detailed exceptions; switching back to a lower level
                    // leaves them on.
                    this.DetailedExceptions = true;
                    break;
                case 4:
                    m_SeverityToLog.AddRange(new LogMessageSeverity[]
                                               {
                                                   LogMessageSeverity.RawText, LogMessageSeverity.Error,                                                                                                      LogMessageSeverity.Info1,LogMessageSeverity.Info2, LogMessageSeverity.Warning, LogMessageSeverity.Warning2,LogMessageSeverity.Header,LogMessageSeverity.Footer , LogMessageSeverity.Text      ,LogMessageSeverity.Debug, LogMessageSeverity.Debug2
                                               });
                    this.DetailedExceptions = true;
                    break;
                default:
                    // Any other value, negative or above 4, stores -1 and disables filtering, so
                    // every severity is logged.
                    m_LogLevel = -1;
                    m_SeverityToLog = null;
                    break;
            }
        }

        /// <summary>
        /// Create the right flags depending on the chosen log level.
        /// </summary>
        /// <returns></returns>
        public INSTALLOGMODE GetMsiLogAttributes()
        {
            // Base flags requested at every level, including the -1 level left by an unsupported
            // value.
            INSTALLOGMODE e =
                INSTALLOGMODE.INSTALLLOGMODE_FATALEXIT |      //0x00000001
                INSTALLOGMODE.INSTALLLOGMODE_ERROR |          //0x00000002
                INSTALLOGMODE.INSTALLLOGMODE_WARNING |        //0x00000004
                INSTALLOGMODE.INSTALLLOGMODE_INFO |           //0x00000010
                INSTALLOGMODE.INSTALLLOGMODE_OUTOFDISKSPACE | //0x00000080
                INSTALLOGMODE.INSTALLLOGMODE_ACTIONDATA;      //0x00000200

            // Level 1 and above also request user messages and verbose output.
            if (this.LogLevel > 0)
            {
                e |= INSTALLOGMODE.INSTALLLOGMODE_USER |     //0x00000008
                     INSTALLOGMODE.INSTALLLOGMODE_VERBOSE;   //0x00001000
            }

            // Level 2 and above add progress messages; the verbose flag is already set from the
            // previous step, so OR-ing it again changes nothing.
            if (this.LogLevel > 1)
            {
                e |= INSTALLOGMODE.INSTALLLOGMODE_VERBOSE |   //0x00001000
                    INSTALLOGMODE.INSTALLLOGMODE_PROGRESS;    //0x00000400
            }
            return e;
        }

        public string GetMsiCommandLineFlags()
        {
            // Casts the numeric level to the LogLevel enum and returns a fixed flag string.
            // Maximal and Debug share one string, and any level without a case, such as -1, gets
            // the same string as Minimal.
            switch ((LogLevel)LogLevel)
            {
                case SIALib.LogLevel.Minimal: return "iwearmo!";
                case SIALib.LogLevel.Medium: return "iwearmouc!";
                case SIALib.LogLevel.Maximal: return "iwearucmopv!";
                case SIALib.LogLevel.Debug: return "iwearucmopv!";
                default:
                    return "iwearmo!";
            }
        }

        public string GetLogLevelInfo()
        {
            // Example at level 0: "0; List of messages, that will be logged: RawText, Error,
            // Info1, Warning".
            string ret = m_LogLevel.ToString();
            if (m_SeverityToLog != null)
            {
                ret += "; List of messages, that will be logged: ";
                foreach (LogMessageSeverity sev in m_SeverityToLog)
                {
                    ret += sev.ToString() + ", ";
                }
                // Removes the trailing ", " left by the loop.
                ret = ret.Substring(0, ret.Length - 2);
            }
            else
            {
                ret += "; All kinds of messages will be logged";
            }

            return ret;
        }

        #endregion Logging-Level stuff

        #region Methods

        public string FullPath
        {
            get { return m_FullPath; }
            set
            {
                // Null or empty is refused before the lock, leaving any current path unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    throw new SiaException("Cannot set log file path to the empty value");
                }

                // Under the lock, so no other thread writes to the file before it is created.
                lock (m_SyncObject)
                {
                    // Relative paths are resolved against the current directory now, so the stored
                    // path stays valid if that directory changes later.
                    m_FullPath = Path.GetFullPath(value);

                    if (!string.IsNullOrEmpty(m_FullPath))
                    {
                        try
                        {
                            // Creates or truncates the file and flushes the queue into it. Setting
                            // FullPath again starts a new file that holds only the initialization
                            // lines.
                            InitLogFile();
                        }
                        catch (Exception)
                        {
                            // On failure the path goes back to null, so later messages return to
                            // the queue instead of going to a file that could not be created; the
                            // exception is then passed on.
                            m_FullPath = null; // retract;
                            throw;
                        }
                    }
                    else
                    {
                        throw new SiaException("Log file is already initialized.");
                    }
                }
            }
        }

        public string GetCollectedMessages()
        {
            string ret = string.Empty;
            if (m_MessageQueue.Count > 0)
            {
                // Formats a snapshot of the queue without removing entries, so the messages are
                // still flushed when FullPath is set. Once the file is active the queue is empty
                // and this returns an empty string.
                LogMessageEventArgs[] logevents = m_MessageQueue.ToArray();
                // Formatting moves the header and footer depth, which the file output needs
                // unchanged, so it is put back afterwards.
                int depth = m_LogDepth;
                foreach (LogMessageEventArgs logevent in logevents)
                    ret += GetMessageText(logevent) + Environment.NewLine;
                m_LogDepth = depth;
            }
            return ret;
        }

        private void InitLogFile()
        {
            LogMessageEventArgs ev = new LogMessageEventArgs(KnownCustomSeverity.ARGUMENTS.ToString(),
                                                             "LOGFILE",
                                                             "Initializing logfile: " + m_FullPath);
            // Queued rather than written, so it reaches the file through the same flush as
            // everything logged before the path was set.
            m_MessageQueue.Enqueue(ev);

            string dir = Path.GetDirectoryName(m_FullPath);
            if (!Directory.Exists(dir))
            {
                ev = new LogMessageEventArgs(KnownCustomSeverity.ARGUMENTS.ToString(),
                                             "LOGFILE",
                                             "Target directory for the logfile doesn't exist. Creating: " + dir);
                m_MessageQueue.Enqueue(ev);
                // Creates any missing parent directories as well.
                Directory.CreateDirectory(dir);
            }

            // create and empty logfile
            using (StreamWriter sw = new StreamWriter(m_FullPath, false))
            {
                // Drains the queue in arrival order. This runs under the FullPath lock, so
                // WriteLogMessage cannot enqueue or append in between.
                while (m_MessageQueue.Count > 0)
                {
                    string t = GetMessageText(m_MessageQueue.Dequeue());
                    sw.WriteLine(t);
                }
                sw.Close();
            }

        }

        public void InstallationStarts()
        {
            // Calling this again after a stop resumes the stopwatch and adds to the earlier total.
            m_StopWatchInstall.Start();
        }

        public void InstallationFinished()
        {
            m_StopWatchInstall.Stop();
            // Writes the summary immediately; Dispose then adds only the closing tag.
            WriteLogSummary();
        }

        public void WriteLogMessage(object sender, LogMessageEventArgs e)
        {
            // After Dispose every message is dropped, including those from senders still
            // subscribed to this instance.
            if (m_Disposed) return;

            if (sender == null)
            {
                sender = "NULL-Sender";
            }

            if (e == null)
            {
                // A null argument is replaced by an Error entry carrying the sender and the
                // current stack trace, so the call is recorded and counted instead of failing.
                e = new LogMessageEventArgs(LogMessageSeverity.Error, string.Format("WriteLogMessage encounter an critical error. EventArgs are NULL. Sender Object: '{0}'.{1}Stacktrace: {2}", sender, Environment.NewLine, Environment.StackTrace), "Empty Event Args", "WriteLogMessage()");
            }
            if (e.Context == null)
            {
                e.Context = string.Empty;
            }

            #region update counters
            // count errors and warnings; under the lock, so no increment is lost between threads
            lock (m_SyncObject)
            {
                // Counting happens before the level filter, so warnings and errors are counted
                // even when their lines are filtered out; for example, Warning2 at level 0.
                if (e.Severity == LogMessageSeverity.Error) this.m_Errors++;
                if (e.Severity == LogMessageSeverity.Warning || e.Severity == LogMessageSeverity.Warning2) this.m_Warnings++;
            }

            #endregion update counters

            #region update context
            bool noCustomSeverity = string.IsNullOrEmpty(e.CustomSeverity);

            // Example: sender string "LogFile" with an empty context gives "LogFile::". A context
            // that already contains "::", or any custom-severity message, is left unchanged.
            if (!e.Context.Contains("::") && noCustomSeverity)
            {
                string name;
                if (sender is string)
                {
                    name = sender as string;
                }
                else
                {
                    // Runtime type name, so a subclass of MessageSender shows its own name.
                    name = sender.GetType().Name;
                }
                // modify context of the message, if no namespaces are part
                // this method can be called from any class [< MessageSender-class] so prepend the name of the object that informs about an event
                e.Context = name + "::" + e.Context;
            }
            #endregion update context

            #region Filter message
            // The context has already been prefixed above, even for messages dropped here.
            if (m_SeverityToLog != null && !m_SeverityToLog.Contains(e.Severity) && noCustomSeverity)
            {
                return; // this loglevel is not desired;
            }
            #endregion

            #region enqueue or log directly
            // The context and filter steps before this lock run unlocked.
            lock (m_SyncObject)
            {
                // Before FullPath is set the message is queued; afterwards it is formatted and
                // appended at once. This happens inside the lock, so lines from different threads
                // do not interleave and m_LogDepth changes one message at a time.
                if (string.IsNullOrEmpty(m_FullPath))
                {
                    m_MessageQueue.Enqueue(e);
                }
                else
                {
                    WriteIntoFile(e);
                }
            }
            #endregion
             
        }

        /// <summary>
        /// Formats one message into one or more rows and updates m_LogDepth on Header and Footer,
        /// so messages must be formatted in the order they were logged for the indentation to line
        /// up.
        /// </summary>
        private string GetMessageText(LogMessageEventArgs e)
        {
            string severity = string.Empty;
            string title = e.Title;
            string context = e.Context;

            if (e.Severity == LogMessageSeverity.RawText)
            {
                // Raw text skips every column and the indentation and is written as given,
                // including any line breaks.
                return e.Message;  // line breaks in first line are fine 
            }
            // set severity; higher severities are written as dots
            if (e.Severity < LogMessageSeverity.Header)
            {
                // Example: Error becomes "ERROR".
                severity = e.Severity.ToString().ToUpperInvariant();
            }
            else
            {
                // One dot per step beyond Header: Header itself leaves the column empty, and a
                // value two above Header prints "..".
                severity = new string('.', e.Severity - LogMessageSeverity.Header);
            }
            // A custom severity such as "ARGUMENTS" replaces either form.
            if (!string.IsNullOrEmpty(e.CustomSeverity)) // override with custom severity
                severity = e.CustomSeverity;

            // set depth for indentation
            string indentStr = string.Empty;
            // A Footer steps out before its indent is taken and a Header steps in afterwards, so a
            // header and its footer share one indent and the lines between them get three more
            // spaces. Example: depth 1 gives 3 spaces, depth 2 gives 6.
            if (e.Severity == LogMessageSeverity.Footer)
                m_LogDepth--;
            if (m_LogDepth > 0)
            {
                indentStr = new string(' ', m_LogDepth * 3);
            }
            if (e.Severity == LogMessageSeverity.Header)
                m_LogDepth++;

            // maybe build the prefix
            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(e.Message))
                title += " - ";

            string message = e.Message;

            // If Prefix contain an line break, prefix it downstream:
            if (title.Contains(Environment.NewLine))
            {
                // A title containing a line break is merged into the message, so it is split and
                // indented with the message and not repeated on every row.
                message = title + e.Message;
                title = string.Empty;
            }
            // split lines in pieces
            string[] fragments = { "" };
            if (!string.IsNullOrEmpty(message))
            {
                // Empty lines are dropped, so a message made only of line breaks produces no
                // message rows at all.
                fragments = message.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }

            for (int i = 0; i < fragments.Length; i++)
            {
                // insert indenting spaces
                fragments[i] = string.Format("{0}{1}{2}", indentStr, title, fragments[i]);
            }

            // use only the last characters of the context if it is to long.
            if (!string.IsNullOrEmpty(context) && context.Length > s_ColumnWidthContext)
            {
                // Example: a 50-character context keeps its last 40 characters, starting at index
                // 10.
                context = context.Substring(context.Length - s_ColumnWidthContext, s_ColumnWidthContext);
            }


            StringBuilder sb = new StringBuilder();
            if (e.Severity == LogMessageSeverity.Header)
            {
                // A header first gets an extra row whose message column is only a line break, so
                // the header text starts on the row after it.
                sb.AppendFormat(m_FormatString, e.Timestamp.ToString("HH:mm:ss"), severity, context, Environment.NewLine);
            }

            // iterate on lines; intermediate lines of multi line messages has no attribute entries but maintain indentation level of first line
            for (int i = 0; i < fragments.Length; i++)
            {
                if (i == 0) // first line
                {
                    sb.AppendFormat(m_FormatString, e.Timestamp.ToString("HH:mm:ss"), severity, context, fragments[i]);
                }
                else             // write nonformatted context & message but maintain indentation
                { // two space indentation to differentiate the line from context lines
                    // Continuation rows keep the time and severity but replace the context with a
                    // marker.
                    sb.AppendFormat(m_FormatString, e.Timestamp.ToString("HH:mm:ss"), severity, "  ... continue line ...", fragments[i]);
                }
                // No break after the last row, because the caller's WriteLine ends the line.
                if (i != fragments.Length - 1) // write line breaks for second and so on line
                    sb.Append(Environment.NewLine);
            }
            if (e.Severity == LogMessageSeverity.Footer)
            {
                // A footer adds a trailing row with an empty message to close the block.
                sb.Append(Environment.NewLine + string.Format(m_FormatString, e.Timestamp.ToString("HH:mm:ss"), severity, context, string.Empty));
            }
            return sb.ToString();

        }

        private void WriteIntoFile(LogMessageEventArgs e)
        {
            // Formatting happens here, under the caller's lock, which keeps the m_LogDepth updates
            // in order.
            WriteIntoFile(GetMessageText(e));
        }

        public void WriteIntoFile(string unformattedText)
        {
            // Returns quietly after Dispose or while no path is set. Unlike WriteLogMessage, it
            // takes no lock and applies no filter or formatting.
            if (m_Disposed) return;
            if (string.IsNullOrEmpty(m_FullPath))
                return; // logging to file currently not activated

            // append line to file
            using (StreamWriter sw = new StreamWriter(m_FullPath, true))
            {
                sw.WriteLine(unformattedText);
            }
        }

        #endregion Methods

        #region Singleton-Methods

        /// <summary>
        /// Created during type initialization, so GetInstance returns a live instance even before
        /// CreateInstance is called; its header lines wait in the queue until a path is set.
        /// </summary>
        private static LogFile s_SingleInstance = new LogFile();
        /// <summary>
        /// Guards CreateInstance only; writes on an instance use m_SyncObject.
        /// </summary>
        private static object m_SyncRoot = new Object();
        /// <summary>
        /// Instance field initializers run before the constructor body, so the queue and lock
        /// already exist when the constructor logs its header.
        /// </summary>
        private Queue<LogMessageEventArgs> m_MessageQueue = new Queue<LogMessageEventArgs>();
        private object m_SyncObject = new object();

        /// <summary>
        /// Singleton-Constructor; Init Low-Level-Logfile
        /// </summary>
        private LogFile()
        {
            m_StopWatch.Start();
            // Every instance starts at level 1, with filtering active.
            SetLogLevel(1); // start loglevel
            m_FormatString = "{0,-" + s_ColumnWidthTime + "}|{1,-" + s_ColumnWidthSeverity + "}|{2,-" + s_ColumnWidthContext + "}|{3}";

            // Both start lines are queued, since no path is set yet. Both pass the level-1 filter,
            // because RawText is listed and the date line has a custom severity.
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  START HEADER --------------- ##############################"));
            WriteLogMessage("LogFile", new LogMessageEventArgs(KnownCustomSeverity.INFO_ENV.ToString(), "DATE", DateTime.Now.ToString("dd.MM.yyyy")));
        }

        private void WriteLogSummary()
        {

            // Only whole components are printed, so 90.5 seconds prints as 0 days 0 hours 1
            // minutes 30 seconds.
            TimeSpan ts = ElapsedTime;
            TimeSpan installTs = ElapsedTimeInstall;
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  END LOG -------------------- ##############################"));
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, string.Empty));

            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  START SUMMARY -------------- ##############################"));
            // Custom RETURN severity, so these lines are written at any log level.
            WriteLogMessage("LogFile", new LogMessageEventArgs(KnownCustomSeverity.RETURN.ToString(), "ERRORS", Errors.ToString()));
            WriteLogMessage("LogFile", new LogMessageEventArgs(KnownCustomSeverity.RETURN.ToString(), "WARNINGS", Warnings.ToString()));
            WriteLogMessage("LogFile", new LogMessageEventArgs(KnownCustomSeverity.RETURN.ToString(), "TOTAL_TIME", string.Format("Elapsed time: {0} days {1} hours {2} minutes {3} seconds", ts.Days, ts.Hours, ts.Minutes, ts.Seconds)));
            WriteLogMessage("LogFile", new LogMessageEventArgs(KnownCustomSeverity.RETURN.ToString(), "TIME", string.Format("INSTALL time: {0} days {1} hours {2} minutes {3} seconds", installTs.Days, installTs.Hours, installTs.Minutes, installTs.Seconds)));
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  END SUMMARY  --------------- ##############################"));
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, string.Empty));

            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  START POST-PROCESSING ------ ##############################"));

            m_SummaryWritten = true;
        }

        private void WriteClosingTag()
        {
            WriteLogMessage("LogFile", new LogMessageEventArgs(LogMessageSeverity.RawText, "######## ----------  END POST-PROCESSING -------- ##############################"));
        }

        /// <summary>
        /// The finalizer runs Dispose, so a summary and closing tag are written if the instance was
        /// never disposed.
        /// </summary>
        ~LogFile()
        {
            // finalizer
            Dispose();

        }

        /// <summary>
        /// Singleton Implementation
        /// </summary>
        /// <returns></returns>
        public static LogFile CreateInstance()
        {
            lock (m_SyncRoot)
            {
                if (s_SingleInstance != null)
                {
                    // The old instance writes its summary and closing tag to its own file and then
                    // ignores later messages. Senders that subscribed to it before this call keep
                    // sending to it.
                    s_SingleInstance.Dispose();
                }
                // The new instance has no path, so its messages queue until FullPath is set.
                s_SingleInstance = new LogFile();
            }
            return s_SingleInstance;
        }

        /// <summary>
        /// Singleton-Accessor, assuming intialization!
        /// </summary>
        public static LogFile GetInstance()
        {
            return s_SingleInstance;
        }

        public void Dispose()
        {
            // IDisposable Stuff
            if (!m_Disposed)
            {
                // The summary is written only if InstallationFinished has not already written it.
                if (!m_SummaryWritten)
                    WriteLogSummary();
                WriteClosingTag();
                // Set after the closing tag is written, since WriteLogMessage drops everything
                // once this flag is true.
                m_Disposed = true;
            }
        }

        #endregion Singleton-Methods

    }

}
