using System;
using System.Collections.Generic;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The event log collection rules of the agents' event log settings, as the legacy
    /// configuration stores them.
    /// </summary>
    [Serializable]
    public class EventLogCollectionSettings
    {
        public string SchemaVersion { get; set; }

        public bool IsEnabled { get; set; }

        public int MaxRulesPerAgent { get; set; }

        public List<EventLogCollectionRule> Rules { get; set; }
    }

    /// <summary>One collection rule: the log, provider and levels it takes, and the event ids it takes or leaves.</summary>
    [Serializable]
    public class EventLogCollectionRule
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool IsEnabled { get; set; }

        public string LogName { get; set; }

        public string ProviderName { get; set; }

        public List<EventLogLevel> LogLevels { get; set; }

        public EventFilter Events { get; set; }

        public EventFilter ExcludeEvents { get; set; }

        public string Description { get; set; }

        public DateTime? CreatedDate { get; set; }

        public string CreatedBy { get; set; }
    }

    /// <summary>Event ids, one by one and in ranges.</summary>
    [Serializable]
    public class EventFilter
    {
        public List<int> SpecificIds { get; set; }

        public List<EventIdRange> Ranges { get; set; }
    }

    /// <summary>An inclusive range of event ids.</summary>
    [Serializable]
    public class EventIdRange
    {
        public int From { get; set; }

        public int To { get; set; }
    }
}
