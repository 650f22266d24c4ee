using System;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// One rule of the event log filter: the event id, level, log, source and message that an
    /// event must have to be filtered. A field left empty is not compared; a rule with no field
    /// matches no event.
    /// </summary>
    [Serializable]
    public class paEventLogEntryFilter
    {
        public string EventId { get; set; }

        public string EventLevel { get; set; }

        public string LogName { get; set; }

        public string Source { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// True when the event record's properties (EventID, EntryType, Log, Source, Message)
        /// hold every value that this rule sets; the texts are compared without case.
        /// </summary>
        public bool Match(RecordPropertyCollection properties)
        {
            bool anyField = false;
            return Compare(EventId, properties, "EventID", ref anyField)
                && Compare(EventLevel, properties, "EntryType", ref anyField)
                && Compare(LogName, properties, "Log", ref anyField)
                && Compare(Source, properties, "Source", ref anyField)
                && Compare(Message, properties, "Message", ref anyField)
                && anyField;
        }

        private static bool Compare(string ruleValue, RecordPropertyCollection properties, string name, ref bool anyField)
        {
            if (string.IsNullOrEmpty(ruleValue))
                return true;
            anyField = true;
            object value = properties[name]?.Value;
            return value != null && string.Equals(ruleValue.Trim(), value.ToString().Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
