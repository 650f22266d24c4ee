/*
 * Links the agent app load-time settings core model to the legacy AppLoadTimeMonitoringConfig
 * section of PublicConfiguration, with the read, write and submit flow coming from
 * SingleObjectComponent. Every conversion in either direction goes through
 * AgentAppLoadTimeSettingsExtensions. Submitting legacy changes is wrapped in audit logging.
 */
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentAppLoadTimeSettingsComponent : SingleObjectComponent<AgentAppLoadTimeSettingsModel>,
        IAgentAppLoadTimeSettingsComponent
    {
        /// <summary>
        /// Built once per component instance, so every read of ModelDescriptor returns this same
        /// object, and its ModelName also serves as the audit settings key in SubmitLegacyChanges.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "agent-app-load-time-settings",
            Priority = IndexSequence.MinIndex
        };

        public AgentAppLoadTimeSettingsComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient,jsonSerializer)
        {
        }

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => AgentAppLoadTimeSettingsModel.ConfigurationVersion;

        protected override AgentAppLoadTimeSettingsModel GetDefaultCoreObject() => AgentAppLoadTimeSettingsExtensions.DefaultModel;

        public override long MinSupportedRevision => 5;

        protected override AgentAppLoadTimeSettingsModel GetCoreObjectFromLegacyConfiguration(
            PublicConfiguration publicConfig) =>
            publicConfig.AppLoadTimeMonitoringConfig.ToAgentAppLoadTimeSettingsModel();

        protected override void FillLegacyConfigurationFromCoreObject(AgentAppLoadTimeSettingsModel obj) => 
            PublicConfiguration.AppLoadTimeMonitoringConfig.FillFromAgentAppLoadTimeSettingsModel(obj);

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig) => 
            publicConfig.AppLoadTimeMonitoringConfig;

        /// <summary>
        /// Names the one legacy category this component owns, which matches the property read by
        /// GetLegacyConfigurationObject and written by FillLegacyConfigurationFromCoreObject.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
            {
                "AppLoadTimeMonitoringConfig"
            };
        }

        /// <summary>
        /// The audit logger is built from obj and the current Object before the base submission
        /// runs, so its changeset compares the two states as they stand then. The initial message
        /// comes before the submit and the completed message after it, so if the base call throws,
        /// no completed message is logged.
        /// </summary>
        protected override async Task SubmitLegacyChanges(AgentAppLoadTimeSettingsModel obj, 
            OperationDescriptor descriptor)
        {
            var logger = AuditLoggerHelper.CreateAuditLogger(obj, Object, ModelDescriptor.ModelName);
            await logger.LogInitialMessage(descriptor.IsBackgroundOperation, descriptor.TriggeredBy);

            await base.SubmitLegacyChanges(obj, descriptor);

            await logger.LogCompletedMessage();
        }
    }
}
