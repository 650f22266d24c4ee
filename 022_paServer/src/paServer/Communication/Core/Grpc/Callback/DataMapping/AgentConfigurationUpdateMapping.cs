using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.Communication.Grpc.v1;
using FolderTreeSync;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace paServer.Communication.Core.Grpc.Callback.DataMapping
{
    /// <summary>
    /// Reads an agent configuration update sent by the monitor back into its model: the header
    /// fields, then the one settings block that Type selects (the reverse of the monitor's
    /// ToUpdateModuleData).
    /// </summary>
    internal static class AgentConfigurationUpdateMapping
    {
        public static AgentConfigurationUpdateModule ToAgentConfigurationUpdateModule(this AgentConfigurationUpdateModuleData source)
        {
            var result = new AgentConfigurationUpdateModule
            {
                LastModified = source.LastModified,
                FolderId = source.FolderId.FromGrpcString(),
                Type = (AgentConfigurationType)source.Type
            };

            // A type with no block here, or a block the monitor left unset, gives no element.
            switch (result.Type)
            {
                case AgentConfigurationType.ProcessReduction:
                    result.ConfigurationElement = source.ProcessReductionSettings?.ToProcessReductionSettings();
                    break;
                case AgentConfigurationType.ServicesMonitoring:
                    result.ConfigurationElement = source.ServicesConfigurationSettings?.ToServicesConfigurationSettings();
                    break;
                case AgentConfigurationType.OutboundConnection:
                    result.ConfigurationElement = source.OutboundConnectionSettings?.ToOutboundConnectionSettings();
                    break;
                case AgentConfigurationType.ChromiumDataCollection:
                    result.ConfigurationElement = source.ChromiumDataCollectionSettings?.ToChromiumDataCollectionSettings();
                    break;
            }

            return result;
        }

        private static ProcessReductionSettings ToProcessReductionSettings(this ProcessReductionSettingsData data)
        {
            var threshold = data.ThresholdRule;
            return new ProcessReductionSettings
            {
                LastModified = data.LastModified,
                Type = (AgentConfigurationType)data.Type,
                Enable = data.Enable,
                ExclusionList = data.Exclusions.Select(r => r.ToRule()).ToKeyedCollection(),
                InclusionList = data.Inclusions.Select(r => r.ToRule()).ToKeyedCollection(),
                ThresholdRule = threshold == null
                    ? null
                    : new ProcessReductionThresholdRule
                    {
                        RuleId = threshold.RuleId.FromGrpcString(),
                        ConsistencyDurationInSeconds = threshold.ConsistencyDurationInSeconds,
                        CPU = threshold.Cpu,
                        DiskIOPS = threshold.DiskIOPS,
                        RAM = threshold.Ram
                    }
            };
        }

        private static ServicesConfigurationSettings ToServicesConfigurationSettings(this ServicesConfigurationSettingsData data)
        {
            return new ServicesConfigurationSettings
            {
                LastModified = data.LastModified,
                Type = (AgentConfigurationType)data.Type,
                Rules = data.Rules.Select(r => r.ToRule()).ToKeyedCollection()
            };
        }

        private static CalnoRix.ZalriVio.AgentConfiguration.Models.OutboundConnectionSettings ToOutboundConnectionSettings(this OutboundConnectionSettingsData data)
        {
            return new CalnoRix.ZalriVio.AgentConfiguration.Models.OutboundConnectionSettings
            {
                LastModified = data.LastModified,
                Type = (AgentConfigurationType)data.Type,
                OutboundEnabled = data.OutboundEnable
            };
        }

        private static ChromiumDataCollectionConnectionSettings ToChromiumDataCollectionSettings(this ChromiumDataCollectionSettingsData data)
        {
            return new ChromiumDataCollectionConnectionSettings
            {
                LastModified = data.LastModified,
                Type = (AgentConfigurationType)data.Type,
                EnableBrowserTabsCollection = data.EnableBrowserTabsCollection,
                ListenerPortNumber = data.ListenerPortNumber,
                ListenerUrl = data.ListenerUrl.FromGrpcString(),
                TabDataCollectionPeriodInSeconds = data.TabDataCollectionPeriodInSeconds,
                ChromeExtensionId = data.ChromeExtensionId.FromGrpcString(),
                EdgeExtensionId = data.EdgeExtensionId.FromGrpcString()
            };
        }

        private static AgentConfigurationRule ToRule(this AgentConfigurationRuleData rule)
        {
            return new AgentConfigurationRule(rule.RuleId.FromGrpcString(), rule.Name.FromGrpcString());
        }
    }
}
