using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.ConfigurationModels.Abstractions;

namespace ZalriVio.ConfigurationModels.Models.MonitorSharedConfig
{
    /// <summary>
    /// How the monitor collects from agents and machines; one per monitor (resource).
    /// </summary>
    public class AdvancedSettingsModel : ICoreKeyedModel, IEquatable<AdvancedSettingsModel>
    {
        public static int ConfigurationVersion => 0;

        [JsonConstructor]
        public AdvancedSettingsModel(
            string key,
            string resourceId,
            bool isActiveMode,
            bool isMspMode,
            bool isMsaMode,
            bool isMonitorMgmtAllowed,
            int updatesIntervalInSec,
            int updatesConcurrency,
            bool processDisabled,
            bool suggestPOD,
            int suggestPODLimit,
            int updatesLinuxIntervalInSec,
            bool connectionsWarning,
            int connectionsLimit,
            bool isAllowedToChangeMspMode,
            bool isPrivateCloud,
            float? brokerRatio,
            bool isIndependentSiteMode,
            long? isIndependentSiteModeSqn,
            int? heartbeatOperationTimeoutSec,
            InboundRebalanceSettingsModel inboundRebalance)
        {
            Key = key;
            ResourceId = resourceId;
            IsActiveMode = isActiveMode;
            IsMspMode = isMspMode;
            IsMsaMode = isMsaMode;
            IsMonitorMgmtAllowed = isMonitorMgmtAllowed;
            UpdatesIntervalInSec = updatesIntervalInSec;
            UpdatesConcurrency = updatesConcurrency;
            ProcessDisabled = processDisabled;
            SuggestPOD = suggestPOD;
            SuggestPODLimit = suggestPODLimit;
            UpdatesLinuxIntervalInSec = updatesLinuxIntervalInSec;
            ConnectionsWarning = connectionsWarning;
            ConnectionsLimit = connectionsLimit;
            IsAllowedToChangeMspMode = isAllowedToChangeMspMode;
            IsPrivateCloud = isPrivateCloud;
            BrokerRatio = brokerRatio;
            IsIndependentSiteMode = isIndependentSiteMode;
            IsIndependentSiteModeSqn = isIndependentSiteModeSqn;
            HeartbeatOperationTimeoutSec = heartbeatOperationTimeoutSec;
            InboundRebalance = inboundRebalance;
        }

        public string Key { get; private set; }

        public string ResourceId { get; private set; }

        /// <summary>
        /// Regulate information updates.
        /// </summary>
        public bool IsActiveMode { get; private set; }

        public bool IsMspMode { get; private set; }

        public bool IsMsaMode { get; private set; }

        public bool IsMonitorMgmtAllowed { get; private set; }

        public int UpdatesIntervalInSec { get; private set; }

        public int UpdatesConcurrency { get; private set; }

        public bool ProcessDisabled { get; private set; }

        public bool SuggestPOD { get; private set; }

        public int SuggestPODLimit { get; private set; }

        public int UpdatesLinuxIntervalInSec { get; private set; }

        public bool ConnectionsWarning { get; private set; }

        public int ConnectionsLimit { get; private set; }

        public bool IsAllowedToChangeMspMode { get; private set; }

        public bool IsPrivateCloud { get; private set; }

        public float? BrokerRatio { get; private set; }

        public bool IsIndependentSiteMode { get; private set; }

        public long? IsIndependentSiteModeSqn { get; private set; }

        public int? HeartbeatOperationTimeoutSec { get; private set; }

        public InboundRebalanceSettingsModel InboundRebalance { get; private set; }

        public string GetKey() => ResourceId;

        public bool Equals(AdvancedSettingsModel other)
        {
            if (other == null)
                return false;

            return EqualityComparer<string>.Default.Equals(Key, other.Key) &&
                   EqualityComparer<string>.Default.Equals(ResourceId, other.ResourceId) &&
                   EqualityComparer<bool>.Default.Equals(IsActiveMode, other.IsActiveMode) &&
                   EqualityComparer<bool>.Default.Equals(IsMspMode, other.IsMspMode) &&
                   EqualityComparer<bool>.Default.Equals(IsMsaMode, other.IsMsaMode) &&
                   EqualityComparer<bool>.Default.Equals(IsMonitorMgmtAllowed, other.IsMonitorMgmtAllowed) &&
                   EqualityComparer<int>.Default.Equals(UpdatesIntervalInSec, other.UpdatesIntervalInSec) &&
                   EqualityComparer<int>.Default.Equals(UpdatesConcurrency, other.UpdatesConcurrency) &&
                   EqualityComparer<bool>.Default.Equals(ProcessDisabled, other.ProcessDisabled) &&
                   EqualityComparer<bool>.Default.Equals(SuggestPOD, other.SuggestPOD) &&
                   EqualityComparer<int>.Default.Equals(SuggestPODLimit, other.SuggestPODLimit) &&
                   EqualityComparer<int>.Default.Equals(UpdatesLinuxIntervalInSec, other.UpdatesLinuxIntervalInSec) &&
                   EqualityComparer<bool>.Default.Equals(ConnectionsWarning, other.ConnectionsWarning) &&
                   EqualityComparer<int>.Default.Equals(ConnectionsLimit, other.ConnectionsLimit) &&
                   EqualityComparer<bool>.Default.Equals(IsAllowedToChangeMspMode, other.IsAllowedToChangeMspMode) &&
                   EqualityComparer<bool>.Default.Equals(IsPrivateCloud, other.IsPrivateCloud) &&
                   EqualityComparer<float?>.Default.Equals(BrokerRatio, other.BrokerRatio) &&
                   EqualityComparer<bool>.Default.Equals(IsIndependentSiteMode, other.IsIndependentSiteMode) &&
                   EqualityComparer<long?>.Default.Equals(IsIndependentSiteModeSqn, other.IsIndependentSiteModeSqn) &&
                   EqualityComparer<int?>.Default.Equals(HeartbeatOperationTimeoutSec, other.HeartbeatOperationTimeoutSec) &&
                   EqualityComparer<InboundRebalanceSettingsModel>.Default.Equals(InboundRebalance, other.InboundRebalance);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AdvancedSettingsModel);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1747568628;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Key);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ResourceId);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsActiveMode);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsMspMode);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsMsaMode);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsMonitorMgmtAllowed);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(UpdatesIntervalInSec);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(UpdatesConcurrency);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(ProcessDisabled);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(SuggestPOD);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(SuggestPODLimit);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(UpdatesLinuxIntervalInSec);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(ConnectionsWarning);
                hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(ConnectionsLimit);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsAllowedToChangeMspMode);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsPrivateCloud);
                hashCode = hashCode * -1521134295 + EqualityComparer<float?>.Default.GetHashCode(BrokerRatio);
                hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(IsIndependentSiteMode);
                hashCode = hashCode * -1521134295 + EqualityComparer<long?>.Default.GetHashCode(IsIndependentSiteModeSqn);
                hashCode = hashCode * -1521134295 + EqualityComparer<int?>.Default.GetHashCode(HeartbeatOperationTimeoutSec);
                hashCode = hashCode * -1521134295 + EqualityComparer<InboundRebalanceSettingsModel>.Default.GetHashCode(InboundRebalance);
                return hashCode;
            }
        }

        public AdvancedSettingsModel WithIsIndependentSiteModeSqn(long? isIndependentSiteModeSqn) => CloneWith(m => m.IsIndependentSiteModeSqn = isIndependentSiteModeSqn);

        public AdvancedSettingsModel WithBrokerRatio(float? brokerRatio) => CloneWith(m => m.BrokerRatio = brokerRatio);

        private AdvancedSettingsModel CloneWith(Action<AdvancedSettingsModel> modification)
        {
            var clone = (AdvancedSettingsModel)MemberwiseClone();
            modification(clone);
            return clone;
        }
    }
}
