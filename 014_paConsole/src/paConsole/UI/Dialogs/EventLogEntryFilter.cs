using System;
using System.Diagnostics;
using System.Drawing;
using CalnoRix.ZalriVio.Common;

namespace paConsole.UI.Dialogs
{
    /// <summary>
    /// One event log filter rule as the rules list shows it: the rule's fields, and the image of
    /// its event type.
    /// </summary>
    public class EventLogEntryFilter
    {
        public EventLogEntryFilter(paEventLogEntryFilter filter)
        {
            Update(filter);
        }

        /// <summary>
        /// The event's full identifier (the ID as a number; 0 for a rule with no ID).
        /// </summary>
        public long InstanceId
        {
            get
            {
                long id;
                return long.TryParse(EventId, out id) ? id : 0;
            }
        }

        public string EventId { get; private set; }

        public string LogName { get; private set; }

        public string EventLevel { get; private set; }

        public Image EventTypeImage
        {
            get
            {
                EventLogEntryType type;
                if (string.IsNullOrEmpty(EventLevel) || !Enum.TryParse(EventLevel.Replace(" ", string.Empty), true, out type))
                {
                    return null;
                }
                switch (type)
                {
                    case EventLogEntryType.Error:
                        return Properties.Resources.Deny2_16;
                    case EventLogEntryType.Warning:
                        return Properties.Resources.Warning_16;
                    case EventLogEntryType.FailureAudit:
                        return Properties.Resources.Winnet_16;
                    default:
                        return Properties.Resources.Information_16;
                }
            }
        }

        public string Source { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Takes the fields of another rule (the edited one).
        /// </summary>
        public void Update(EventLogEntryFilter other)
        {
            Update(other.ToConfigurationFilter());
        }

        public paEventLogEntryFilter ToConfigurationFilter()
        {
            return new paEventLogEntryFilter { EventId = EventId, EventLevel = EventLevel, LogName = LogName, Source = Source, Message = Message };
        }

        /// <summary>
        /// Two rules are the same when all their fields match, without regard to case.
        /// </summary>
        public override bool Equals(object obj)
        {
            EventLogEntryFilter other = obj as EventLogEntryFilter;
            return other != null
                && Same(EventId, other.EventId) && Same(EventLevel, other.EventLevel) && Same(LogName, other.LogName)
                && Same(Source, other.Source) && Same(Message, other.Message);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(EventId ?? string.Empty) ^ StringComparer.OrdinalIgnoreCase.GetHashCode(LogName ?? string.Empty);
        }

        private void Update(paEventLogEntryFilter filter)
        {
            EventId = filter.EventId;
            EventLevel = filter.EventLevel;
            LogName = filter.LogName;
            Source = filter.Source;
            Message = filter.Message;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }
}
