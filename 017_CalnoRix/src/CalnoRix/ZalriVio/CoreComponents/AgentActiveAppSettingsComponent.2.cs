/*
 * Connects the active-app settings model to the legacy public configuration's
 * AppLoadTimeMonitoringConfig section, converting in each direction through extension methods. It
 * also supplies the default model and the model name and priority. During validation, it switches
 * monitoring off when a license provider reports that active-app monitoring is not enabled, and
 * submits that change as a background operation tagged "License". Each legacy submission is
 * bracketed by an initial and a completed change-detail log message.
 */
using ZalriVio.ConfigurationModels.Models.AgentActiveAppSettings;
using ZalriVio.ConfigurationModels.Models.AgentAppLoadTimeSettings;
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
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentActiveAppSettingsComponent : SingleObjectComponent<AgentActiveAppSettingsModel>
    {
        public AgentActiveAppSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // The descriptor is built once, in the constructor, and the property has only a
            // getter, so the name and priority are fixed for the component's lifetime.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "agent-active-app-settings", Priority = Priority.Five
            };
        }

        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => AgentActiveAppSettingsModel.ConfigurationVersion;

        protected override AgentActiveAppSettingsModel GetDefaultCoreObject()
        {
            return AgentActiveAppSettingsExtensions.DefaultModel;
        }

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // TryGetService may yield null, and Object is read on the next line without a null
            // check, so Object must already be set when validation runs.
            var licenseProvider = ServiceDirector.TryGetService<ILicenseInfoProvider>(null);
            // Only an explicit false disables monitoring, because a null provider makes the lifted
            // comparison null rather than true. With EnableMonitoring true and
            // IsActiveAppMonitoringEnabled false, a copy with monitoring off is submitted. With
            // true/true, or with no provider, nothing changes.
            if (Object.EnableMonitoring && licenseProvider?.IsActiveAppMonitoringEnabled == false)
                await SubmitChanges(Object.WithEnableMonitoring(false),
                    OperationDescriptor.ForBackgroundOperation(false, "License"));
        }

        public override long MinSupportedRevision => 5;

        protected override AgentActiveAppSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var appLoadTimeConfig = publicConfig.AppLoadTimeMonitoringConfig;
            // A missing legacy section gives null here instead of a converted model.
            return appLoadTimeConfig == null ? null : appLoadTimeConfig.ToAgentActiveAppSettingsModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(AgentActiveAppSettingsModel obj)
        {
            // Writes into the section held by the live PublicConfiguration instead of returning a
            // new object.
            PublicConfiguration.AppLoadTimeMonitoringConfig.FillFromAgentActiveAppSettingsModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "AppLoadTimeMonitoringConfig" };
        }

        protected override async Task SubmitLegacyChanges(AgentActiveAppSettingsModel obj, OperationDescriptor descriptor)
        {
            // The logger pairs the incoming obj with the current Object, so it is created before
            // the base submission runs.
            var changesDetailsLogger = obj.ToChangeDetailsLogger(Object, ModelDescriptor.ModelName);
            var successfullyLogged = await changesDetailsLogger.LogInitialMessage(descriptor.IsBackgroundOperation,
                descriptor.TriggeredBy);
            await base.SubmitLegacyChanges(obj, descriptor);
            // The completed message is written only if the base submission finishes without
            // throwing.
            await changesDetailsLogger.LogCompletedMessage();
        }
    }
}
