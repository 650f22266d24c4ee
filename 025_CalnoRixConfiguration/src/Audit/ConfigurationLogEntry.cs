using System;

namespace CalnoRix.Configuration.Audit
{
    /// <summary>
    /// One audit record of the configuration engine: what was done, on what, when, and with what
    /// outcome.
    /// </summary>
    public class ConfigurationLogEntry
    {
        public ConfigurationLogEntry(string action, object data)
        {
            Action = action;
            Data = data;
            Time = DateTime.UtcNow;
        }

        public string Action { get; }

        public object Data { get; }

        public DateTime Time { get; }

        public ConfigurationLogEntryType EntryType { get; set; }

        public object Result { get; set; }
    }
}
