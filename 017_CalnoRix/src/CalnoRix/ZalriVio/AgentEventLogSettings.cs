using System;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// Which event log entries an agent sends: the levels, the custom logs it watches, the
    /// entries it always includes, and the collection rules.
    /// </summary>
    [Serializable]
    public class AgentEventLogSettings
    {
        public bool bSendWarningEvents { get; set; }

        public bool bSendErrorEvents { get; set; }

        public bool bSendAuditFailureEvents { get; set; }

        public bool bSendCriticalEvents { get; set; }

        public bool bSendVerboseEvents { get; set; }

        public DateTime LastModified { get; set; }

        public KeyedConfigurationCollection<MonitoredEventLogDescriptor> CustomEventLog { get; set; }

        public KeyedConfigurationCollection<CuEventLog> InclusionEventLogs { get; set; }

        public EventLogCollectionSettings CollectionSettings { get; set; }
    }
}
