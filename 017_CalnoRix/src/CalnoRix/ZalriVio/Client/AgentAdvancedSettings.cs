/*
 * Holds an agent's advanced settings as a data contract. Values come either from defaults in the
 * parameterless constructor or from an AgentConnectionOptions. A static Equals compares the
 * fourteen DataMember properties. The properties declared after Equals, including the nested
 * InboundRebalanceSettings, have no DataMember attribute, so data contract serialization leaves
 * them out and Equals ignores them.
 */
using CalnoRix.ZalriVio.AgentsManagement;
using System;

namespace CalnoRix.ZalriVio.Client
{
    [Serializable]
    [System.Runtime.Serialization.DataContract()]
    public class AgentAdvancedSettings
    {
        /// <summary>
        /// Sets the values that Default returns. It is the only constructor that creates
        /// InboundRebalance, with an interval of 0 and thresholds of 0.8 and 0.5.
        /// </summary>
        public AgentAdvancedSettings()
        {
            IsActiveMode = true;
            ProcessDisabled = false;
            UpdatesIntervalInSec = 3;
            UpdatesLinuxIntervalInSec = 5;
            UpdatesConcurrency = 100;
            SuggestPOD = true;
            SuggestPODLimit = 100000;
            ConnectionsWarning = true;
            ConnectionsLimit = 5000;
            IsMspMode = false;
            IsMsaMode = false;
            IsMonitorMgmtAllowed = false;
            IsIndependentSiteMode = false;
            IsIndependentSiteModeSqn = null;
            InboundRebalance = new InboundRebalanceSettings
            {
                IntervalInMin = 0, 
                UpperThreshold = 0.8f,
                LowerThreshold = 0.5f
            };
        }

        /// <summary>
        /// Copies twelve settings from the connection options but always resets independent site
        /// mode to false with no sequence number. A null connection throws a NullReferenceException
        /// at the first read.
        /// </summary>
        public AgentAdvancedSettings(AgentConnectionOptions connection)
        {
            IsActiveMode = connection.ActiveMode;
            UpdatesIntervalInSec = connection.Interval;
            UpdatesLinuxIntervalInSec = connection.LinuxInterval;
            UpdatesConcurrency = connection.Concurrency;
            ProcessDisabled = connection.ProcessDisabled;
            SuggestPOD = connection.SuggestPOD;
            SuggestPODLimit = connection.SuggestPODLimit;
            ConnectionsWarning = connection.ConnectionsWarning;
            ConnectionsLimit = connection.ConnectionsLimit;
            IsMspMode = connection.IsMspMode;
            IsMsaMode = connection.IsMsaMode;
            IsMonitorMgmtAllowed = connection.IsMonitorMgmtAllowed;
            IsIndependentSiteMode = false;
            IsIndependentSiteModeSqn = null;
        }

        [System.Runtime.Serialization.DataMember()]
        public bool IsActiveMode { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int UpdatesIntervalInSec { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int UpdatesLinuxIntervalInSec { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int UpdatesConcurrency { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool ProcessDisabled { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool SuggestPOD { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int SuggestPODLimit { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool ConnectionsWarning { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public int ConnectionsLimit { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool IsMspMode { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool IsMsaMode { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool IsMonitorMgmtAllowed { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool IsIndependentSiteMode { get; set; }

        /// <summary>
        /// Compared in Equals as a nullable value, so null matches only null; both constructors
        /// leave it null.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public long? IsIndependentSiteModeSqn { get; set; }

        /// <summary>
        /// Builds a new instance on every read, so changing the returned object never alters later
        /// defaults.
        /// </summary>
        public static AgentAdvancedSettings Default { get { return new AgentAdvancedSettings(); } }

        /// <summary>
        /// Returns true when both arguments are null and false when only one is. Otherwise it
        /// returns true only if all fourteen DataMember properties match, so two settings that
        /// differ only in the properties declared below compare equal.
        /// </summary>
        public static bool Equals(AgentAdvancedSettings settings1, AgentAdvancedSettings settings2)
        {
            if (settings1 == null)
            {
                if (settings2 == null)
                    return true;
            }

            if ((settings1 == null) || (settings2 == null))
                return false;

            if ((settings1.IsActiveMode == settings2.IsActiveMode) && (settings1.ProcessDisabled == settings2.ProcessDisabled) &&
                (settings1.UpdatesIntervalInSec == settings2.UpdatesIntervalInSec) && (settings1.UpdatesLinuxIntervalInSec == settings2.UpdatesLinuxIntervalInSec) && (settings1.UpdatesConcurrency == settings2.UpdatesConcurrency) &&
                (settings1.SuggestPOD == settings2.SuggestPOD) && (settings1.SuggestPODLimit == settings2.SuggestPODLimit) &&
                (settings1.ConnectionsWarning == settings2.ConnectionsWarning) && (settings1.ConnectionsLimit == settings2.ConnectionsLimit) &&
                (settings1.IsMspMode == settings2.IsMspMode) && (settings1.IsMsaMode == settings2.IsMsaMode) && (settings1.IsMonitorMgmtAllowed == settings2.IsMonitorMgmtAllowed) && (settings1.IsIndependentSiteMode == settings2.IsIndependentSiteMode) &&
                (settings1.IsIndependentSiteModeSqn == settings2.IsIndependentSiteModeSqn))
                return true;

            return false;
        }

        /// <summary>
        /// This and the properties below have no DataMember attribute, so data contract
        /// serialization neither writes nor reads them.
        /// </summary>
        public bool IsAllowedToChangeMspMode { get; set; }

        public bool IsPrivateCloud { get; set; }

        public float? BrokerRatio { get; set; }

        public int? HeartbeatOperationTimeoutSec { get; set; }

        /// <summary>
        /// Stays null after the AgentConnectionOptions constructor, so check it before reading the
        /// interval or thresholds.
        /// </summary>
        public InboundRebalanceSettings InboundRebalance { get; set;}
        
    }



    /// <summary>
    /// Holds an interval in minutes and upper and lower thresholds for inbound rebalancing. The
    /// parameterless AgentAdvancedSettings constructor gives them 0, 0.8 and 0.5.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract()]
    public class InboundRebalanceSettings
    {
        [System.Runtime.Serialization.DataMember()]
        public int IntervalInMin { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public float UpperThreshold { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public float LowerThreshold { get; set; }
    }
}
