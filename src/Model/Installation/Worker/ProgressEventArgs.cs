/*
 * Carries one update from a worker. It is either a log message, with progress -1, type Message and
 * the message text as Action, or an action start or tick with its own progress value. The
 * two-argument constructor always makes a Tick. For MsiWorker ticks the progress is a percent from
 * 0 to 100. Message is set only by the log-message constructor, and ToString supplies the debugger
 * display.
 */
using System;
using Siemens.Automation.Setup.SIALib.BaseClasses;

namespace Siemens.Automation.Setup.SIALib.Model.Installation.Worker
{
    /// <summary>
    /// Progress eventargs
    /// </summary>

    [System.Diagnostics.DebuggerDisplay("{ToString()}")]
    public class ProgressEventArgs : EventArgs
    {
        public override string ToString()
        {
            return string.Format("Action: {0}; {1}: {2}", Action, Type, Progress);
        }

        private string m_Action;
        private int m_Progress;
        private ProgressEventType m_Type;
        private LogMessageEventArgs m_Message;

        public LogMessageEventArgs Message
        {
            get { return m_Message; }
        }

        public ProgressEventArgs(LogMessageEventArgs message)
        {
            m_Action = message.Message;
            // -1 marks a message with no progress value.
            m_Progress = -1;
            m_Type = ProgressEventType.Message;
            m_Message = message;
        }

        public ProgressEventArgs(string action, int progress, ProgressEventType type)
        {
            m_Action = action;
            m_Progress = progress;
            m_Type = type;
        }

        /// <summary>
        /// This is the form MsiWorker uses for its percent ticks.
        /// </summary>
        public ProgressEventArgs(string action, int progress)
            : this(action, progress, ProgressEventType.Tick)
        {
        }

        public string Action
        {
            get { return m_Action; }
        }

        public int Progress
        {
            get { return m_Progress; }
        }

        public ProgressEventType Type
        {
            get { return m_Type; }
        }
    }
}
