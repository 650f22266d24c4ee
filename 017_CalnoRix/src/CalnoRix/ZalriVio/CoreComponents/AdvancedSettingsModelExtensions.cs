/*
 * Converts the agent monitor's advanced settings from the shared configuration model into the
 * client's agent types, and converts inbound-rebalance settings back. Map builds a complete
 * AgentAdvancedSettings and delegates the nested rebalance block to the private Map overload.
 * MapToOptions builds a smaller connection-options object from the same source. The three Map
 * methods share a name and are told apart by receiver type.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    using CalnoRix.ZalriVio.AgentsManagement;
    using CalnoRix.ZalriVio.Client;
    using SolCtrl = global::ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

    public static class AdvancedSettingsModelExtensions
    {
        /// <summary>
        /// Copies every listed field one to one, so a null model throws on the first property read.
        /// </summary>
        public static AgentAdvancedSettings Map(this SolCtrl.AdvancedSettingsModel model)
        {
            return new AgentAdvancedSettings()
            {
                IsActiveMode = model.IsActiveMode,
                ProcessDisabled = model.ProcessDisabled,
                SuggestPOD = model.SuggestPOD,
                SuggestPODLimit = model.SuggestPODLimit,
                UpdatesConcurrency = model.UpdatesConcurrency,
                UpdatesIntervalInSec = model.UpdatesIntervalInSec,
                UpdatesLinuxIntervalInSec = model.UpdatesLinuxIntervalInSec,
                ConnectionsWarning = model.ConnectionsWarning,
                ConnectionsLimit = model.ConnectionsLimit,
                IsMspMode = model.IsMspMode,
                IsMsaMode = model.IsMsaMode,
                IsIndependentSiteMode = model.IsIndependentSiteMode,
                IsMonitorMgmtAllowed = model.IsMonitorMgmtAllowed,
                BrokerRatio = model.BrokerRatio,
                IsIndependentSiteModeSqn = model.IsIndependentSiteModeSqn,
                HeartbeatOperationTimeoutSec = model.HeartbeatOperationTimeoutSec,
                InboundRebalance = model.InboundRebalance?.Map(),
            };
        }

        /// <summary>
        /// Has no null check of its own and relies on its only shown caller using ?. to skip null
        /// input.
        /// </summary>
        private static InboundRebalanceSettings Map(this SolCtrl.InboundRebalanceSettingsModel model)
        {
            return new InboundRebalanceSettings()
            {
                IntervalInMin = model.IntervalInMin,
                UpperThreshold = model.UpperThreshold,
                LowerThreshold = model.LowerThreshold
            };
        }

        public static SolCtrl.InboundRebalanceSettingsModel Map(this InboundRebalanceSettings settings)
        {
            // A null input yields null rather than an empty model, which mirrors the
            // null-conditional handling in the forward Map.
            if (settings == null)
            {
                return null;
            }

            // The model takes its values by constructor position, so the order interval, upper
            // threshold, lower threshold must match its parameter list.
            return new SolCtrl.InboundRebalanceSettingsModel(
                settings.IntervalInMin, 
                settings.UpperThreshold, 
                settings.LowerThreshold);
        }

        /// <summary>
        /// Copies only a subset and renames some fields, for example UpdatesIntervalInSec becomes
        /// Interval; broker ratio, independent-site flags, heartbeat timeout and inbound rebalance
        /// are not carried over.
        /// </summary>
        public static AgentConnectionOptions MapToOptions(this SolCtrl.AdvancedSettingsModel model)
        {
            return new AgentConnectionOptions()
            {
                ActiveMode = model.IsActiveMode,
                Interval = model.UpdatesIntervalInSec,
                LinuxInterval = model.UpdatesLinuxIntervalInSec,
                Concurrency = model.UpdatesConcurrency,
                ProcessDisabled = model.ProcessDisabled,
                SuggestPOD = model.SuggestPOD,
                SuggestPODLimit = model.SuggestPODLimit,
                ConnectionsWarning = model.ConnectionsWarning,
                ConnectionsLimit = model.ConnectionsLimit,
                IsMspMode = model.IsMspMode,
                IsMsaMode = model.IsMsaMode,
                IsMonitorMgmtAllowed = model.IsMonitorMgmtAllowed,
            };
        }
    }
}
