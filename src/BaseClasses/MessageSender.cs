/*
 * Lets a class raise log messages that go to the current LogFile instance, each tagged with a
 * context string. Each constructor subscribes LogFile.GetInstance().WriteLogMessage at
 * construction time, and more handlers can be added through LogMessageEvent. The RaiseLogMessage
 * overloads build a LogMessageEventArgs, mostly with the current context, and pass it with the
 * stored sender to every subscriber. Contexts nest: SetContext pushes the current one and
 * RestoreContext pops it back.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System;

namespace Siemens.Automation.Setup.SIALib.BaseClasses
{
    /// <summary>
    ///  Class that implements LogMessageEvent;
    ///  Inherit from this class to get some sheer logging functionality.
    /// </summary>
    public class MessageSender : ISendLogMessages
    {
        #region Members
        /// <summary>
        /// Passed to handlers as the sender; LogFile uses its runtime type name, or the string
        /// itself, as the context prefix.
        /// </summary>
        private object m_Sender;
        /// <summary>
        /// Multicast delegate holding the LogFile subscription plus any added handlers;
        /// OnLogMessage invokes it.
        /// </summary>
        private LogMessageHandler m_LogMessageHandler;
        private object m_SyncLock = new object();
        private string m_context = string.Empty;
        /// <summary>
        /// Holds the outer contexts saved by SetContext.
        /// </summary>
        private  Stack<string> m_contextStack =new Stack<string>();
        #endregion Members

        #region Constructors

        protected MessageSender()
        {
            m_Sender = this;
            // Bound to the instance current at construction, so after LogFile.CreateInstance this
            // sender keeps logging to the replaced instance.
            m_LogMessageHandler += LogFile.GetInstance().WriteLogMessage;
        }
        public MessageSender(object sender)
        {
            m_Sender = sender;
            m_LogMessageHandler += LogFile.GetInstance().WriteLogMessage;
        }
        #endregion Constructors

        #region Events
        public event LogMessageHandler LogMessageEvent
        {
            // Synchronized add and remove lock on this instance, so concurrent subscriptions are
            // not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_LogMessageHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_LogMessageHandler -= value;
            }
        }
        #endregion Events

        #region Methods

        /// <summary>
        /// Only get the context value;
        /// </summary>
        public string Context {
            get
            {
                // Can be null only after ReplaceContext(null); the getter then resets it to empty.
                if (m_context == null)
                {
                    lock (m_SyncLock)
                    {
                        if (m_context == null)
                        {
                            m_context = string.Empty;
                        }
                    }
                }
                return m_context;
            }
        }
        /// <summary>
        /// Sets the context and pushes current context on stack;
        /// </summary>
        /// <param name="context"></param>
        public void SetContext(string context)
        {
            lock (m_SyncLock)
            {
               // Saves the outer context so RestoreContext can return to it; pair each SetContext
               // with one RestoreContext.
               m_contextStack.Push(m_context);
               m_context = context;    
            }
        }
        /// <summary>
        /// Sets the context WITHOUT pushing the current context on the stack;
        /// </summary>
        /// <param name="context"></param>
        public void ReplaceContext(string context)
        {
            // Takes no lock and leaves the stack alone, so a later RestoreContext returns to the
            // context saved by the last SetContext.
            m_context = context;
        }

        /// <summary>
        /// Pop old context; call after calling SetContext.
        /// </summary>
        public void RestoreContext()
        {
            lock (m_SyncLock)
            {
                // More restores than sets leave the context empty instead of throwing.
                if (m_contextStack.Count == 0)
                {
                    m_context = string.Empty;
                }
                else
                {
                    m_context = m_contextStack.Pop();
                }
            }
        }

        protected virtual void OnLogMessage(object sender, LogMessageEventArgs e)
        {
            // With no handlers the message is dropped; the LogFile handler added in the
            // constructor keeps this non-null unless it is removed.
            if (m_LogMessageHandler != null)
            {
                m_LogMessageHandler(sender, e);
            }
        }

        public void RaiseLogMessage(string message)
        {
            var eventArgs = new LogMessageEventArgs(LogMessageSeverity.Text, message, string.Empty, m_context);
            OnLogMessage(m_Sender, eventArgs);
        }

        public void RaiseLogMessage(LogMessageSeverity severity, string message)
        {
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, message, string.Empty, m_context);
            OnLogMessage(m_Sender, eventArgs);
        }

        public void RaiseLogMessage(Exception ex)
        {
            RaiseLogMessage(LogMessageSeverity.Error, ex);
        }

        public void RaiseLogMessage(LogMessageSeverity severity,Exception ex)
        {
            if (ex == null)
                return;

            string message = ex.GetType().Name + " ";
            // Reads the flag at call time. With detailed exceptions the text includes ToString(),
            // which holds the stack trace and inner exceptions; otherwise it is only Message, e.g.
            // "IOException Disk full".
            if (LogFile.GetInstance().DetailedExceptions)
                message += ex.ToString();
            else
                message += ex.Message;

            // The title "Exception" makes the row read "Exception - " followed by the message.
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, message, "Exception", m_context);
            OnLogMessage(m_Sender, eventArgs);
        }

        /// <summary>
        /// Custom severity for Argument output etc.
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="context"></param>
        /// <param name="message"></param>
        public void RaiseLogMessage(string severity, string context, string message)
        {
            // Uses the given context, not the current one, and LogFile adds no sender prefix to
            // custom-severity messages.
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, context, message);
            OnLogMessage(m_Sender, eventArgs);
        }

        /// <summary>
        /// Raise LogMessage by configuring a LogMessageEventArgs object
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public void RaiseLogMessage(string message, string title) 
        {
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(LogMessageSeverity.Text, message, title, m_context);
            OnLogMessage(m_Sender, eventArgs);
        }

        public void RaiseLogMessage(LogMessageEventArgs e)
        {
            // Passed through unchanged; the current context is not applied.
            OnLogMessage(m_Sender, e);
        }

        /// <summary>
        /// Raise LogMessage by configuring a LogMessageEventArgs object
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public void RaiseLogMessage(LogMessageSeverity severity, string message, string title)
        {
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, message, title, m_context);
            OnLogMessage(m_Sender, eventArgs);
        }

        

        /// <summary>
        /// Raise LogMessage by configuring a LogMessageEventArgs object
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        public void RaiseLogMessage(LogMessageSeverity severity,string message, string title, string context)
        {
            // The explicit context replaces the current one for this message only.
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, message, title,context);
            OnLogMessage(m_Sender, eventArgs);
        }

        /// <summary>
        /// Just a shortcut
        /// </summary>
        /// <param name="severity"></param>
        /// <param name="context"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        public void OnLogSIA(LogMessageSeverity severity, string context, string title, string message)
        {
            // Nulls become empty strings before the arguments object is built.
            if (context == null) context = string.Empty;
            if (title == null) title = string.Empty;
            if (message == null) message = string.Empty;
            LogMessageEventArgs eventArgs = new LogMessageEventArgs(severity, message, title, context);
            OnLogMessage(m_Sender, eventArgs);
        }


        public static void OnLogSIA(object sender, LogMessageSeverity severity, string context, string title, string message)
        {
            // A temporary sender subscribes to the current LogFile instance, logs this one message
            // under the given sender, and is then discarded.
            MessageSender iSender = new MessageSender(sender);
            iSender.OnLogSIA(severity, context, title,message);
        }
        #endregion Methods
    }
}
