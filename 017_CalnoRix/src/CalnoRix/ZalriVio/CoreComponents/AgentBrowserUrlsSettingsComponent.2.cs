/*
 * Connects the browser-URL settings model to the same legacy AppLoadTimeMonitoringConfig section
 * that the app-load-time components use, converting each way through extension methods. It
 * declares the model name "agent-browser-urls-settings", priority five, and the default model.
 * During validation, it turns monitoring off when a license provider says browser-URL monitoring
 * is not enabled, and submits the change as a background operation tagged "License". Legacy
 * submissions log an initial change-detail message before the base submission and a completed
 * message after it.
 */
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using ZalriVio.ConfigurationModels.Models.BrowserUrlSettings;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models;
using CalnoRix.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentBrowserUrlsSettingsComponent : SingleObjectComponent<AgentBrowserUrlsSettingsModel>
    {
        public AgentBrowserUrlsSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // Assigned only here, because the property below has no setter.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "agent-browser-urls-settings", Priority = Priority.Five
            };
        }
        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => AgentBrowserUrlsSettingsModel.ConfigurationVersion;

        protected override AgentBrowserUrlsSettingsModel GetDefaultCoreObject()
        {
            return AgentBrowserUrlsSettingsExtensions.DefaultModel;
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // TryGetService may return null. Object is dereferenced without a check, so it must be
            // set before validation.
            var licenseProvider = ServiceDirector.TryGetService<ILicenseInfoProvider>(null);
            // The lifted comparison is true only for an explicit false. With EnableMonitoring true
            // and IsBrowserUrlMonitoringEnabled false, the submitted copy has monitoring off. With
            // no provider, or with the licence flag true, nothing is submitted.
            if (Object.EnableMonitoring && licenseProvider?.IsBrowserUrlMonitoringEnabled == false)
                await SubmitChanges(Object.WithEnableMonitoring(false),
                    OperationDescriptor.ForBackgroundOperation(false, "License"));
        }

        public override long MinSupportedRevision => 5;

        protected override AgentBrowserUrlsSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Reads the shared section without a null test here.
            return publicConfig.AppLoadTimeMonitoringConfig.ToAgentBrowserUrlsSettingsModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(AgentBrowserUrlsSettingsModel obj)
        {
            // Mutates the shared section held by PublicConfiguration, so the other components
            // reading that section observe these values.
            PublicConfiguration.AppLoadTimeMonitoringConfig.FillFromAgentBrowserUrlsSettingsModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // The same category name as the other two app-load-time components, matching the
            // section returned above.
            return new List<string> { "AppLoadTimeMonitoringConfig" };
        }

        protected override async Task SubmitLegacyChanges(AgentBrowserUrlsSettingsModel obj, OperationDescriptor descriptor)
        {
            // Built before the base submission so that it compares the incoming obj with the
            // current Object.
            var changesDetailsLogger = obj.ToChangeDetailsLogger(Object, ModelDescriptor.ModelName);
            var successfullyLogged =
                await changesDetailsLogger.LogInitialMessage(descriptor.IsBackgroundOperation, descriptor.TriggeredBy);
            await base.SubmitLegacyChanges(obj, descriptor);
            // Runs only when the base submission returns normally.
            await changesDetailsLogger.LogCompletedMessage();
        }
    }
}
