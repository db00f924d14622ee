/*
 * Carries one log entry from a sender to LogFile: a severity, optional custom severity text,
 * message, title, context and the time the entry was created.
 */
using System;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    public class LogMessageEventArgs
    {
        #region Members

        private string _customSeverity;
        private string _message = string.Empty;
        /// <summary>
        /// Set when the object is constructed and never changed, so the logged time is when the
        /// message was raised, not when it was written.
        /// </summary>
        private DateTime _timestamp = DateTime.Now;
        private string _context = string.Empty;
        private string _title = string.Empty;
        private LogMessageSeverity _severity = LogMessageSeverity.Text;
        #endregion Members
        /// <summary>
        /// When not empty, LogFile shows this text instead of the severity name and skips the level
        /// filter.
        /// </summary>
        public string CustomSeverity { get { return _customSeverity; } set { _customSeverity = value; } }

        public override string ToString()
        {
            var sev = Severity.ToString();
            if (!string.IsNullOrEmpty(_customSeverity))
                sev = _customSeverity;
            return string.Format("Severity: {0}; Context: {1}; Title: {2}; Message: {3}", sev, _context, _title, _message);
        }

        #region Properties

        public DateTime Timestamp { get { return _timestamp; } }

        public LogMessageSeverity Severity { get { return _severity; } set { _severity = value; } }

        public string Message { get { return _message; } set { _message = value; } }

        public string Title { get { return _title; } set { _title = value; } }

        public string Context { get { return _context; } set { _context = value; } }
        #endregion Properties


        #region Constructors

        public LogMessageEventArgs(LogMessageSeverity severity, string message)
            : this(severity, message, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Takes its parameters as custom severity, context, message, unlike the other
        /// constructors. The severity becomes Text and the title is empty.
        /// </summary>
        public LogMessageEventArgs(string customSeverity, string context, string message)
            : this(LogMessageSeverity.Text, message, string.Empty, context)
        {
            _customSeverity = customSeverity;

        }

        public LogMessageEventArgs(LogMessageSeverity severity, string message, string title)
            : this(severity, message, title, string.Empty)
        {
        }

        /// <summary>
        /// All other constructors chain here, so every field is set through this one path.
        /// </summary>
        public LogMessageEventArgs(LogMessageSeverity severity, string message, string title, string context)
        {
            _severity = severity;
            _title = title;
            _message = message;

            if (!string.IsNullOrEmpty(_message))
                _message.Replace(Environment.NewLine, "|");

            _context = context;
        }

        #endregion Constructors
    }
}
