/*
 * Builds the default advanced settings model. It starts from AgentAdvancedSettings.Default and
 * adds a few fixed literal values that do not come from the agent defaults.
 */
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class AdvancedSettingsModelHelper
    {
        /// <summary>
        /// Each read builds a new instance, so callers may change the result without affecting
        /// later reads.
        /// </summary>
        public static AdvancedSettingsModel Default
        {
            get
            {
                AgentAdvancedSettings defaultSettings = AgentAdvancedSettings.Default;
                InboundRebalanceSettings defaultInboundRebalanceSettings = defaultSettings.InboundRebalance;
                // The arguments are positional, so their order must match the constructor's
                // parameter order. Several are bools or numbers, and swapping two of the same type
                // would still compile but store values in the wrong fields. Only the first two
                // strings and the four bool literals are fixed here; every later value is copied
                // from the agent defaults. The inbound rebalance interval and its upper and lower
                // thresholds are wrapped in their own nested model.
                return new AdvancedSettingsModel(string.Empty,
                    "1827B8ED-1333-4798-AEC2-054F05EB1A98",
                    true,
                    false,
                    false,
                    true,
                    defaultSettings.UpdatesIntervalInSec,
                    defaultSettings.UpdatesConcurrency,
                    defaultSettings.ProcessDisabled,
                    defaultSettings.SuggestPOD,
                    defaultSettings.SuggestPODLimit,
                    defaultSettings.UpdatesLinuxIntervalInSec,
                    defaultSettings.ConnectionsWarning,
                    defaultSettings.ConnectionsLimit,
                    defaultSettings.IsAllowedToChangeMspMode,
                    defaultSettings.IsPrivateCloud,
                    defaultSettings.BrokerRatio,
                    defaultSettings.IsIndependentSiteMode,
                    defaultSettings.IsIndependentSiteModeSqn,
                    defaultSettings.HeartbeatOperationTimeoutSec,
                    new InboundRebalanceSettingsModel(defaultInboundRebalanceSettings.IntervalInMin, defaultInboundRebalanceSettings.UpperThreshold, defaultInboundRebalanceSettings.LowerThreshold));
            }
        }
    }
}
