using System;
using System.Diagnostics;
using System.Text;

namespace CalnoRix.General
{
    /// <summary>
    /// Writes entries to the Windows Application event log under the program's own source; when
    /// the event log can't be written, the entry goes to the trace instead.
    /// </summary>
    public class sxEventLog
    {
        [Flags]
        public enum LogOptions
        {
            None = 0,
            /// <summary>
            /// Use the program's source only when it is registered in the event log's registry
            /// key; otherwise write under the "Application" source.
            /// </summary>
            FromRegistry = 1,
        }

        private readonly string m_Source;

        public sxEventLog()
            : this(LogOptions.None)
        {
        }

        public sxEventLog(LogOptions options)
            : this(Process.GetCurrentProcess().ProcessName, options)
        {
        }

        protected sxEventLog(string source, LogOptions options)
        {
            m_Source = string.IsNullOrEmpty(source) ? Process.GetCurrentProcess().ProcessName : source;
            if ((options & LogOptions.FromRegistry) != 0 && !SourceRegistered(m_Source))
                m_Source = "Application";
        }

        public string Source
        {
            get { return m_Source; }
        }

        public virtual void Log(string message, EventLogEntryType type, int eventID)
        {
            try
            {
                EventLog.WriteEntry(m_Source, message, type, eventID);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("{0} {1} ({2}): {3}", m_Source, type, eventID, message));
                Trace.WriteLine("The event log could not be written: " + ex.Message);
            }
        }

        public virtual void Debug(string message)
        {
            Trace.WriteLine(m_Source + ": " + message);
        }

        /// <summary>
        /// The messages of the exception and its inner exceptions, each with its stack trace, and
        /// with the exception type names when showTypes is set.
        /// </summary>
        public static string GetExceptionDescription(Exception ex, bool showTypes = false)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                if (sb.Length > 0)
                    sb.Append("\r\nInner exception: ");
                if (showTypes)
                    sb.Append(current.GetType().FullName).Append(": ");
                sb.Append(current.Message);
                if (!string.IsNullOrEmpty(current.StackTrace))
                    sb.Append("\r\n").Append(current.StackTrace);
            }
            return sb.ToString();
        }

        private static bool SourceRegistered(string source)
        {
            try
            {
                return EventLog.SourceExists(source);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
