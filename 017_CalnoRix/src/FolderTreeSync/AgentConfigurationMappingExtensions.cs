/*
 * Converts agent configuration models into gRPC messages: the latest-update module is converted in
 * both directions, while update modules and their typed settings go from model to message only.
 * ToUpdateModuleData reads the module's Type to pick which settings converter runs. The rule-list
 * converters share ToRuleData to turn each rule into a name and id pair. Text fields pass through
 * ToGrpcString, and enums travel as integers. No state is kept, so the methods can be called in
 * any order.
 */
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.AgentConfiguration.ProcessReduction.ProcessReductionRules;
using System.Linq;
using ZalriVio.Common.Enums;
using ZalriVio.Communication.Grpc.v1;
using CalnoRix.ZalriVio.AgentConfiguration.Models;
using CalnoRix.ZalriVio.Communication.Outbound.Grpc;

namespace FolderTreeSync
{
    static class AgentConfigurationMappingExtensions
    {
        /// <summary>
        /// Builds the dictionary from the message items, casting each integer type back to the
        /// enum; for example, items (ProcessReduction, t1) and (ServicesMonitoring, t2) give a
        /// two-entry dictionary, but two items with the same type make ToDictionary throw, so each
        /// type must appear at most once.
        /// </summary>
        public static AgentConfigurationLatestUpdateModule ToLatestUpdateModule(this AgentConfigurationLatestUpdateModuleData source)
        {
            var instance = new AgentConfigurationLatestUpdateModule();
            instance.UpdatesDictionary = source.UpdateItems
                .ToDictionary(x => (AgentConfigurationType)x.AgentConfigurationType, x => x.UpdateTimestamp);
            return instance;
        }

        public static AgentConfigurationLatestUpdateModuleData ToLatestUpdateModuleData(this AgentConfigurationLatestUpdateModule source)
        {
            var instance = new AgentConfigurationLatestUpdateModuleData();
            // A null dictionary is replaced by an empty sequence so the message goes out with no
            // items instead of Add receiving null; each entry becomes one item with its enum key
            // cast to int.
            instance.UpdateItems.Add((source.UpdatesDictionary?.Select(u => new AgentConfigurationLatestUpdateModuleItem() {AgentConfigurationType = (int)u.Key, UpdateTimestamp = u.Value}) ?? Enumerable.Empty<AgentConfigurationLatestUpdateModuleItem>()));
            return instance;
        }

        public static AgentConfigurationUpdateModuleData ToUpdateModuleData(this AgentConfigurationUpdateModule source)
        {
            var result = new AgentConfigurationUpdateModuleData()
            {
                LastModified = source.LastModified,
                FolderId = source.FolderId.ToGrpcString(),
                Type = (int) source.Type
            };

            // Only the settings field matching Type is filled: for a ProcessReduction module only
            // ProcessReductionSettings is set, and a Type outside these four cases sends just
            // LastModified, FolderId and Type.
            switch (source.Type)
            {
                case AgentConfigurationType.ProcessReduction:
                    // ConfigurationElement must hold the class matching Type; another class makes
                    // the cast throw, and a null element fails inside the converter when it reads
                    // LastModified.
                    result.ProcessReductionSettings = ((ProcessReductionSettings) source.ConfigurationElement).ToProcessReductionSettingsData();
                    break;
                case AgentConfigurationType.ServicesMonitoring:
                    result.ServicesConfigurationSettings = ((ServicesConfigurationSettings) source.ConfigurationElement).ToServicesConfigurationSettingsData();
                    break;
                case AgentConfigurationType.OutboundConnection:
                    result.OutboundConnectionSettings = ((CalnoRix.ZalriVio.AgentConfiguration.Models.OutboundConnectionSettings)source.ConfigurationElement).ToOutboundConnectionSettingsData();
                    break;
                case AgentConfigurationType.ChromiumDataCollection:
                    result.ChromiumDataCollectionSettings = ((CalnoRix.ZalriVio.AgentConfiguration.Models.ChromiumDataCollectionConnectionSettings)source.ConfigurationElement).ToChromiumDataCollectionSettingsData();
                    break;
            }

            return result;
        }

        static ServicesConfigurationSettingsData ToServicesConfigurationSettingsData(this ServicesConfigurationSettings settings)
        {
            //keep it - even if empty or null, to the agent -
            //we need to send he that there are no removed rules
            var rules = new ServicesConfigurationSettingsData
            {
                LastModified = settings.LastModified,
                Type = (int) settings.Type
            };

            // Only the dictionary values are sent, so keys are dropped, and each rule keeps just
            // its name and id.
            rules.Rules.Add(settings.Rules?.Values.Select(c => c.ToRuleData()) ?? Enumerable.Empty<AgentConfigurationRuleData>());
            return rules;
        }

        static ProcessReductionSettingsData ToProcessReductionSettingsData(this ProcessReductionSettings settings)
        {
            //keep it - even if empty or null, to the agent - we need to send he that there are no removed rules
            var processExclusions = new ProcessReductionSettingsData()
            {
                LastModified = settings.LastModified,
                Type = (int) settings.Type
            };
            // Exclusions and inclusions are filled the same way, each null list becoming an empty
            // list rather than an error.
            processExclusions.Exclusions.Add(settings.ExclusionList?.Values.Select(c => c.ToRuleData()) ?? Enumerable.Empty<AgentConfigurationRuleData>());
            processExclusions.Inclusions.Add(settings.InclusionList?.Values.Select(c => c.ToRuleData()) ?? Enumerable.Empty<AgentConfigurationRuleData>());
            // The threshold rule is built only when one exists; CPU, RAM, DiskIOPS and the
            // duration are copied unchanged, and only RuleId is converted.
            processExclusions.ThresholdRule = settings.ThresholdRule == null
                ? null
                : new ProcessReductionThresholdRuleData
                {
                    RuleId = settings.ThresholdRule.RuleId.ToGrpcString(),
                    ConsistencyDurationInSeconds = settings.ThresholdRule.ConsistencyDurationInSeconds,
                    Cpu = settings.ThresholdRule.CPU,
                    DiskIOPS = settings.ThresholdRule.DiskIOPS,
                    Ram = settings.ThresholdRule.RAM
                };
            processExclusions.Enable = settings.Enable;
            return processExclusions;
        }

        /// <summary>
        /// Only the shared header fields and the on/off flag are sent, with OutboundEnabled landing
        /// in OutboundEnable.
        /// </summary>
        private static OutboundConnectionSettingsData ToOutboundConnectionSettingsData(this OutboundConnectionSettings settings)
        {
            return new OutboundConnectionSettingsData()
            {
                LastModified = settings.LastModified,
                Type = (int)settings.Type,
                OutboundEnable = settings.OutboundEnabled
            };
        }
        /// <summary>
        /// Port number and collection period are copied without range checks, while the URL and
        /// both extension ids pass through ToGrpcString.
        /// </summary>
        private static ChromiumDataCollectionSettingsData ToChromiumDataCollectionSettingsData(this ChromiumDataCollectionConnectionSettings settings)
        {
            return new ChromiumDataCollectionSettingsData()
            {
                LastModified = settings.LastModified,
                Type = (int)settings.Type,
                EnableBrowserTabsCollection = settings.EnableBrowserTabsCollection,
                ListenerPortNumber = settings.ListenerPortNumber,
                ListenerUrl = settings.ListenerUrl.ToGrpcString(),
                TabDataCollectionPeriodInSeconds = settings.TabDataCollectionPeriodInSeconds,
                ChromeExtensionId = settings.ChromeExtensionId.ToGrpcString(),
                EdgeExtensionId = settings.EdgeExtensionId.ToGrpcString()
            };
        }

        /// <summary>
        /// Shared by the services and process-reduction converters; a rule contributes nothing but
        /// its name and id.
        /// </summary>
        static AgentConfigurationRuleData ToRuleData(this AgentConfigurationRule rule) => new AgentConfigurationRuleData
        {
            Name = rule.Name.ToGrpcString(),
            RuleId = rule.RuleId.ToGrpcString()
        };
    }
}
