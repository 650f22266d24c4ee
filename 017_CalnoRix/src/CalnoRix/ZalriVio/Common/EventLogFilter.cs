using System;
using System.Linq;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// The console's event log filter, kept in the private configuration: the rules whose events
    /// are filtered (FilterIn), and the smart filtering of noisy events, which holds back an
    /// event group once it passes SmartEventFilteringQueta events.
    /// </summary>
    [Serializable]
    public class EventLogFilter
    {
        private readonly object m_Sync = new object();

        public EventLogFilter()
        {
            FilterIn = new paEventLogEntryFilterCollection();
        }

        /// <summary>
        /// A filter with no rules and no smart filtering.
        /// </summary>
        public static EventLogFilter Default
        {
            get { return new EventLogFilter(); }
        }

        public paEventLogEntryFilterCollection FilterIn { get; set; }

        public bool SmartEventFiltering { get; set; }

        public int SmartEventFilteringQueta { get; set; }

        public bool DisableShowNotificationFilter { get; set; }

        public paEventLogEntryFilter[] GetFilterInRules()
        {
            lock (m_Sync)
                return FilterIn.ToArray();
        }

        public void AddFilterIn(paEventLogEntryFilter filter)
        {
            lock (m_Sync)
                FilterIn.Add(filter);
        }

        public void ClearFilterIn()
        {
            lock (m_Sync)
                FilterIn.Clear();
        }

        /// <summary>
        /// True when one of the rules matches the event record's properties, so the event is
        /// filtered.
        /// </summary>
        public bool Match(RecordPropertyCollection properties)
        {
            return GetFilterInRules().Any(rule => rule != null && rule.Match(properties));
        }
    }
}
