using System;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The legacy agent section of the public configuration: the agents' collection intervals,
    /// counter thresholds and the event log entries they send.
    /// </summary>
    public class cuAgentConfig
    {
        [ConfigAttribute]
        public int iProcessEnumerationInterval { get; set; }

        [ConfigAttribute]
        public int iSessionEnumerationInterval { get; set; }

        [ConfigAttribute]
        public int iPerfDataCollectiontInterval { get; set; }

        [ConfigAttribute]
        public int iDeltaInfoTransmitionInterval { get; set; }

        [ConfigAttribute]
        public int iPerfInfoTransmitionInterval { get; set; }

        [ConfigAttribute]
        public int iProfileSizeCalculationInMIn { get; set; }

        [ConfigElement]
        public cuAgentCounterCriticalValues CounterCriricalValues { get; set; }

        [ConfigAttribute]
        public bool bSendWarningEvents { get; set; }

        [ConfigAttribute]
        public bool bSendErrorEvents { get; set; }

        [ConfigAttribute]
        public bool bSendAuditFailureEvents { get; set; }

        [ConfigAttribute]
        public DateTime LastModified { get; set; }

        [ConfigElement(IsCollection = true, Category = "CustomEventLogs")]
        public KeyedConfigurationCollection<MonitoredEventLogDescriptor> CustomEventLog { get; set; }

        [ConfigElement(IsCollection = true)]
        public KeyedConfigurationCollection<CuEventLog> InclusionEventLogs { get; set; }

        /// <summary>
        /// A new config as the agents start with it: warnings and errors are sent, audit failures
        /// are not (as in the event log settings' default model), with no custom or included logs.
        /// </summary>
        public static cuAgentConfig DefaultConfig
        {
            get
            {
                return new cuAgentConfig
                {
                    CounterCriricalValues = new cuAgentCounterCriticalValues(),
                    bSendWarningEvents = true,
                    bSendErrorEvents = true,
                    bSendAuditFailureEvents = false,
                    CustomEventLog = new KeyedConfigurationCollection<MonitoredEventLogDescriptor>(),
                    InclusionEventLogs = new KeyedConfigurationCollection<CuEventLog>()
                };
            }
        }
    }
}
