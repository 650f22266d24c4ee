/*
 * Connects the app-load-time settings model to the legacy AppLoadTimeMonitoringConfig section,
 * converting in both directions through extension methods. It declares the model name
 * "agent-app-load-time-settings", priority five, and the default model. It adds no license check
 * during validation. Legacy submissions are wrapped in change-detail logging: an initial message
 * before the base submission and a completed message after it.
 */
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentAppLoadTimeSettingsComponent : SingleObjectComponent<AgentAppLoadTimeSettingsModel>
    {
        public AgentAppLoadTimeSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // Built once and exposed through a getter-only property, so the descriptor cannot
            // change after construction.
            ModelDescriptor = new ModelDescriptor { ModelName = "agent-app-load-time-settings", Priority = Priority.Five };
        }
        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => AgentAppLoadTimeSettingsModel.ConfigurationVersion;
        protected override AgentAppLoadTimeSettingsModel GetDefaultCoreObject()
        {
            return AgentAppLoadTimeSettingsExtensions.DefaultModel;
        }
        public override long MinSupportedRevision => 5;

        protected override AgentAppLoadTimeSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // The section is passed to the conversion with no null test of its own.
            return publicConfig.AppLoadTimeMonitoringConfig.ToAgentAppLoadTimeSettingsModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(AgentAppLoadTimeSettingsModel obj)
        {
            // Updates the live legacy section in place from the model's values.
            PublicConfiguration.AppLoadTimeMonitoringConfig.FillFromAgentAppLoadTimeSettingsModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "AppLoadTimeMonitoringConfig" };
        }

        protected override async Task SubmitLegacyChanges(AgentAppLoadTimeSettingsModel obj, OperationDescriptor descriptor)
        {
            // Created before the base submission, capturing the current Object to compare against
            // the incoming obj.
            var changesDetailsLogger = obj.ToChangeDetailsLogger(Object, ModelDescriptor.ModelName);
            var successfullyLogged =
                await changesDetailsLogger.LogInitialMessage(descriptor.IsBackgroundOperation, descriptor.TriggeredBy);
            await base.SubmitLegacyChanges(obj, descriptor);
            // Reached only if the base submission completes without an exception, so a failed
            // submit leaves just the initial message.
            await changesDetailsLogger.LogCompletedMessage();
        }
    }
}
