using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.AgentsManagement
{
    /// <summary>
    /// How a monitor has an agent work for it: active or passive mode, whether processes are
    /// collected, the update intervals and concurrency, the pod suggestion and connection limits,
    /// and the service-provider modes.
    /// </summary>
    [DataContract]
    public class AgentConnectionOptions
    {
        /// <summary>
        /// The options of a new monitor: every value left at its default.
        /// </summary>
        public static AgentConnectionOptions Default => new AgentConnectionOptions();

        [DataMember]
        public bool ActiveMode { get; set; }

        [DataMember]
        public ulong EntityOnDemand { get; set; }

        [DataMember]
        public bool ProcessDisabled { get; set; }

        [DataMember]
        public int Interval { get; set; }

        [DataMember]
        public int LinuxInterval { get; set; }

        [DataMember]
        public int Concurrency { get; set; }

        [DataMember]
        public bool SuggestPOD { get; set; }

        [DataMember]
        public int SuggestPODLimit { get; set; }

        [DataMember]
        public bool ConnectionsWarning { get; set; }

        [DataMember]
        public int ConnectionsLimit { get; set; }

        [DataMember]
        public bool IsMspMode { get; set; }

        [DataMember]
        public bool IsMsaMode { get; set; }

        [DataMember]
        public bool IsMonitorMgmtAllowed { get; set; }

        /// <summary>
        /// True when the agent would work the same under both: every option is equal.
        /// </summary>
        public bool IsConnectionSettingsIdentical(AgentConnectionOptions other)
        {
            return other != null
                   && ActiveMode == other.ActiveMode
                   && EntityOnDemand == other.EntityOnDemand
                   && ProcessDisabled == other.ProcessDisabled
                   && Interval == other.Interval
                   && LinuxInterval == other.LinuxInterval
                   && Concurrency == other.Concurrency
                   && SuggestPOD == other.SuggestPOD
                   && SuggestPODLimit == other.SuggestPODLimit
                   && ConnectionsWarning == other.ConnectionsWarning
                   && ConnectionsLimit == other.ConnectionsLimit
                   && IsMspMode == other.IsMspMode
                   && IsMsaMode == other.IsMsaMode
                   && IsMonitorMgmtAllowed == other.IsMonitorMgmtAllowed;
        }
    }
}
