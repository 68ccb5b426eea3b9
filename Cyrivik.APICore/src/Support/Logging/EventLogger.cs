/*
 * Writes each log call as one entry in the Windows Application event log under the source passed
 * in. Debug maps to Information, Warn to Warning and both Error forms to Error; the exception form
 * adds the exception's text on a new line after the message.
 */
using System;
using System.Diagnostics;

namespace Cyrivik.APICore.Support.Logging
{
    /// <summary>
    /// Writes to the Application event log under the given source, which is created on first use.
    /// </summary>
    internal class EventLogger : ILogger
    {
        private readonly string _Source;

        public EventLogger(string Source)
        {
            _Source = Source;
        }

        public void Debug(string text)
        {
            Write(text, EventLogEntryType.Information);
        }

        public void Warn(string text)
        {
            Write(text, EventLogEntryType.Warning);
        }

        public void Error(string text)
        {
            Write(text, EventLogEntryType.Error);
        }

        public void Error(string text, Exception ex)
        {
            Write(text + Environment.NewLine + ex, EventLogEntryType.Error);
        }

        private void Write(string text, EventLogEntryType type)
        {
            // The check runs before every write. Creating a source needs administrator rights, so
            // where the source is still missing, a non-elevated process gets an exception here
            // instead of an entry.
            if (!EventLog.SourceExists(_Source))
                EventLog.CreateEventSource(_Source, "Application");
            EventLog.WriteEntry(_Source, text, type);
        }
    }
}
