using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// The program's event log: entries go under the program's own source, and the component
    /// given (e.g. "Engine") opens each message when there is one.
    /// </summary>
    public class paEventLog : sxEventLog
    {
        private readonly string m_Component;

        public paEventLog(string component)
            : base(null, LogOptions.FromRegistry)
        {
            m_Component = component;
        }

        public override void Log(string message, EventLogEntryType type, int eventID)
        {
            base.Log(Prefix(message), type, eventID);
        }

        /// <summary>
        /// Writes the entry; a failure to write goes to the caller only when suppressError is off.
        /// </summary>
        public void ForceLog(string message, EventLogEntryType type, int eventID = 0, bool suppressError = true)
        {
            try
            {
                EventLog.WriteEntry(Source, Prefix(message), type, eventID);
            }
            catch (Exception)
            {
                if (!suppressError)
                    throw;
                Trace.WriteLine(string.Format("{0} {1} ({2}): {3}", Source, type, eventID, Prefix(message)));
            }
        }

        private string Prefix(string message)
        {
            return string.IsNullOrEmpty(m_Component) ? message : m_Component + ": " + message;
        }
    }
}
