using CalnoRix.Configuration;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A monitor's advanced settings, keyed by the monitor's ResourceId (one element per monitor).
    /// </summary>
    public class AdvancedSettingsConfigElement : IKeyedItem
    {
        public AdvancedSettingsConfigElement() { }

        [ConfigAttribute(NotNull = true, IsShouldAudit = false)]
        public string Key { get; set; }

        [ConfigAttribute(IsCollectionKey = true, IsShouldAudit = false)]
        public string ResourceId { get; set; }

        [ConfigAttribute(AuditName = "Active mode")] public bool IsActiveMode { get; set; }
        [ConfigAttribute(AuditName = "MSP mode")] public bool IsMspMode { get; set; }
        [ConfigAttribute(AuditName = "MSA mode")] public bool IsMsaMode { get; set; }
        [ConfigAttribute(AuditName = "Monitor management allowed")] public bool IsMonitorMgmtAllowed { get; set; }
        [ConfigAttribute(AuditName = "Updates interval (sec)")] public int UpdatesIntervalInSec { get; set; }
        [ConfigAttribute(AuditName = "Updates concurrency")] public int UpdatesConcurrency { get; set; }
        [ConfigAttribute(AuditName = "Processes disabled")] public bool ProcessDisabled { get; set; }
        [ConfigAttribute(AuditName = "Suggest POD")] public bool SuggestPOD { get; set; }
        [ConfigAttribute(AuditName = "Suggest POD limit")] public int SuggestPODLimit { get; set; }
        [ConfigAttribute(AuditName = "Linux updates interval (sec)")] public int UpdatesLinuxIntervalInSec { get; set; }
        [ConfigAttribute(AuditName = "Connections warning")] public bool ConnectionsWarning { get; set; }
        [ConfigAttribute(AuditName = "Connections limit")] public int ConnectionsLimit { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public bool IsAllowedToChangeMspMode { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public bool IsPrivateCloud { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public float? BrokerRatio { get; set; }
        [ConfigAttribute(AuditName = "Independent site mode")] public bool IsIndependentSiteMode { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public long? IsIndependentSiteModeSqn { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public int? HeartbeatOperationTimeoutSec { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public int InboundRebalanceIntervalInMin { get; set; }
        [ConfigAttribute(IsShouldAudit = false)] public float InboundRebalanceUpperThreshold { get; set; } = InboundRebalanceSettingsModel.DefaultUpperThreshold;
        [ConfigAttribute(IsShouldAudit = false)] public float InboundRebalanceLowerThreshold { get; set; } = InboundRebalanceSettingsModel.DefaultLowerThreshold;

        public string GetKey() => ResourceId;

        public void FillFromModel(AdvancedSettingsModel model)
        {
            Key = model.Key;
            ResourceId = model.ResourceId;
            IsActiveMode = model.IsActiveMode;
            IsMspMode = model.IsMspMode;
            IsMsaMode = model.IsMsaMode;
            IsMonitorMgmtAllowed = model.IsMonitorMgmtAllowed;
            UpdatesIntervalInSec = model.UpdatesIntervalInSec;
            UpdatesConcurrency = model.UpdatesConcurrency;
            ProcessDisabled = model.ProcessDisabled;
            SuggestPOD = model.SuggestPOD;
            SuggestPODLimit = model.SuggestPODLimit;
            UpdatesLinuxIntervalInSec = model.UpdatesLinuxIntervalInSec;
            ConnectionsWarning = model.ConnectionsWarning;
            ConnectionsLimit = model.ConnectionsLimit;
            IsAllowedToChangeMspMode = model.IsAllowedToChangeMspMode;
            IsPrivateCloud = model.IsPrivateCloud;
            BrokerRatio = model.BrokerRatio;
            IsIndependentSiteMode = model.IsIndependentSiteMode;
            IsIndependentSiteModeSqn = model.IsIndependentSiteModeSqn;
            HeartbeatOperationTimeoutSec = model.HeartbeatOperationTimeoutSec;
            InboundRebalanceSettingsModel rebalance = model.InboundRebalance ?? new InboundRebalanceSettingsModel();
            InboundRebalanceIntervalInMin = rebalance.IntervalInMin;
            InboundRebalanceUpperThreshold = rebalance.UpperThreshold;
            InboundRebalanceLowerThreshold = rebalance.LowerThreshold;
        }

        public AdvancedSettingsModel ToModel()
            => new AdvancedSettingsModel(Key, ResourceId, IsActiveMode, IsMspMode, IsMsaMode, IsMonitorMgmtAllowed,
                UpdatesIntervalInSec, UpdatesConcurrency, ProcessDisabled, SuggestPOD, SuggestPODLimit,
                UpdatesLinuxIntervalInSec, ConnectionsWarning, ConnectionsLimit, IsAllowedToChangeMspMode,
                IsPrivateCloud, BrokerRatio, IsIndependentSiteMode, IsIndependentSiteModeSqn, HeartbeatOperationTimeoutSec,
                new InboundRebalanceSettingsModel(InboundRebalanceIntervalInMin, InboundRebalanceUpperThreshold, InboundRebalanceLowerThreshold));
    }
}
