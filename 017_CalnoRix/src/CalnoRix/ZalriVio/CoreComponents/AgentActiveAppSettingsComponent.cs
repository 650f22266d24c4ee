/*
 * Holds the agent active-app settings as one core model and keeps it in step with the legacy
 * AppLoadTimeMonitoringConfig section of the public configuration. Conversion in both directions
 * goes through AgentActiveAppSettingsExtensions. On validation, it switches monitoring off with a
 * background submission when the license provider reports active-app monitoring as disabled.
 * Legacy submissions are wrapped in audit logging.
 */
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using FolderTreeSync;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Services;
using System.Threading.Tasks;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentActiveAppSettingsComponent : SingleObjectComponent<AgentActiveAppSettingsModel>, IAgentActiveAppSettingsComponent
    {
        public AgentActiveAppSettingsComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {

        }

        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "agent-active-app-settings",
            Priority = IndexSequence.MinIndex
        };

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;
        public override int ConfigurationVersion => AgentActiveAppSettingsModel.ConfigurationVersion;

        protected override AgentActiveAppSettingsModel GetDefaultCoreObject() => AgentActiveAppSettingsExtensions.DefaultModel;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // TryGetService can yield null. Then the null-conditional gives null, which is not
            // equal to false, so monitoring is left unchanged when no license provider is
            // available.
            var licenseInfoProvider = ServiceDirector.TryGetService<ILicenseInfoProvider>();
            if (Object.EnableMonitoring && licenseInfoProvider?.IsActiveAppMonitoringEnabled == false)
            {
                // WithEnableMonitoring stamps the copy with the current UTC time. The "License"
                // trigger travels in the descriptor and later reaches the audit log in
                // SubmitLegacyChanges.
                await SubmitChanges(
                    Object.WithEnableMonitoring(false),
                    OperationDescriptor.ForBackgroundOperation(syncMode: false, triggeredBy: "License"));
            }

        }

        public override long MinSupportedRevision => 5;
        
        protected override AgentActiveAppSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
          var config = publicConfig.AppLoadTimeMonitoringConfig;
          // Returns null instead of converting when the legacy section is absent.
          if (config == null) { return null; }

          return config.ToAgentActiveAppSettingsModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(AgentActiveAppSettingsModel obj)
        {
            // The fill merges timestamps, keeping the later one, and replaces the enable flag and
            // rule list on this legacy section in place.
            var config = PublicConfiguration.AppLoadTimeMonitoringConfig;

            config.FillFromAgentActiveAppSettingsModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig;
        }


        protected override System.Collections.Generic.IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new System.Collections.Generic.List<string> { "AppLoadTimeMonitoringConfig" } ;
        }
        protected override async Task SubmitLegacyChanges(AgentActiveAppSettingsModel obj, OperationDescriptor descriptor)
        {
            // The logger is built from both the incoming object and the current Object, before the
            // base submit changes anything.
            var auditLogger = AuditLoggerHelper.CreateAuditLogger(obj, Object, ModelDescriptor.ModelName);

            await auditLogger.LogInitialMessage(descriptor.IsBackgroundOperation, descriptor.TriggeredBy);
            await base.SubmitLegacyChanges(obj, descriptor);
            // Awaited in order, so the completed message is logged only if the base submission did
            // not throw.
            await auditLogger.LogCompletedMessage();
        }
    }
}
