/*
 * Keeps the agent browser URL monitoring settings as one core object and converts it to and from
 * the legacy AppLoadTimeMonitoringConfig section of the public configuration. Both directions pass
 * through AppLoadTimeMonitoringConfig, with URL rules and their rule types mapped member by
 * member. Validation turns monitoring off when the license provider explicitly reports browser URL
 * monitoring as disabled. Legacy submissions are bracketed by audit log messages around the base
 * submit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.AgentBrowserUrlsSettings;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.RestrictionsManager;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class AgentBrowserUrlsSettingsComponent : SingleObjectComponent<AgentBrowserUrlsSettingsModel>, IAgentBrowserUrlsSettingsComponent
    {
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "agent-browser-urls-settings",
            Priority = FolderTreeSync.IndexSequence.MinIndex
        };


        public AgentBrowserUrlsSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override ModelDescriptor ModelDescriptor
        {
            get { return _modelDescriptor; }
        }
        public override int ConfigurationVersion
        {
            get { return AgentBrowserUrlsSettingsModel.ConfigurationVersion; }
        }

        /// <summary>
        /// The default is built from the legacy element's default through the same conversion used
        /// for stored legacy data, so both paths produce the same shape of model.
        /// </summary>
        protected override AgentBrowserUrlsSettingsModel GetDefaultCoreObject()
        {
            return AgentBrowserUrlsSettingsExtensions.DefaultModel;
        }

        /// <summary>
        /// TryGetService can yield null, and comparing the nullable result with false means only an
        /// explicit false disables monitoring. With EnableMonitoring true and no provider
        /// registered, null == false is false and nothing is submitted. The disabling submit is
        /// marked as a background operation triggered by "License".
        /// </summary>
        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            var licenseInfo = ServiceDirector.TryGetService<ILicenseInfoProvider>();
            if (Object.EnableMonitoring && licenseInfo?.IsBrowserUrlMonitoringEnabled == false)
            {
                await SubmitChanges(Object.WithEnableMonitoring(false), OperationDescriptor.ForBackgroundOperation(false, "License"));
            }
        }

        public override long MinSupportedRevision => 5;

        /// <summary>
        /// Reads only the AppLoadTimeMonitoringConfig element, the same one returned by
        /// GetLegacyConfigurationObject and named in GetLegacyConfigurationCategories.
        /// </summary>
        protected override AgentBrowserUrlsSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig.ToAgentBrowserUrlsSettingsModel();
        }

        /// <summary>
        /// Writes into the component's own PublicConfiguration, not a passed-in configuration.
        /// </summary>
        protected override void FillLegacyConfigurationFromCoreObject(AgentBrowserUrlsSettingsModel obj)
        {
            PublicConfiguration.AppLoadTimeMonitoringConfig.FillFromAgentBrowserUrlsSettingsModel(obj);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.AppLoadTimeMonitoringConfig;
        }

        protected override System.Collections.Generic.IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new System.Collections.Generic.List<string> { "AppLoadTimeMonitoringConfig" };
        }

        /// <summary>
        /// The audit logger receives both the new object and the current Object before the base
        /// submit replaces it. Because each step is awaited in order, an exception from the base
        /// submit skips the completed message.
        /// </summary>
        protected override async Task SubmitLegacyChanges(AgentBrowserUrlsSettingsModel obj, OperationDescriptor descriptor)
        {
            var logger = FolderTreeSync.AuditLoggerHelper.CreateAuditLogger(obj, Object, ModelDescriptor.ModelName);
            await logger.LogInitialMessage(descriptor.IsBackgroundOperation, descriptor.TriggeredBy);
            await base.SubmitLegacyChanges(obj, descriptor);
            await logger.LogCompletedMessage();
        }
    }

    public static class AgentBrowserUrlsSettingsExtensions
    {
        /// <summary>
        /// Expression-bodied, so each access builds a new model.
        /// </summary>
        public static AgentBrowserUrlsSettingsModel DefaultModel => AppLoadTimeConfigElement.Default.ToAgentBrowserUrlsSettingsModel();

        public static AgentBrowserUrlsSettingsModel ToAgentBrowserUrlsSettingsModel(this AppLoadTimeConfigElement config)
        {
            return config.ToAppLoadTimeMonitoringConfig().ToAgentBrowserUrlsSettingsModel();
        }

        /// <summary>
        /// Round-trips through the contract: the element is converted, filled from the model, then
        /// refilled from that contract. The same element is returned to allow chaining.
        /// </summary>
        public static AppLoadTimeConfigElement FillFromAgentBrowserUrlsSettingsModel(this AppLoadTimeConfigElement config, AgentBrowserUrlsSettingsModel model)
        {
            config.FillFromAppLoadTimeMonitoringConfig(config.ToAppLoadTimeMonitoringConfig().FillFromAgentBrowserUrlsSettingsModel(model));
            return config;
        }

        /// <summary>
        /// The rule Select is deferred, so a rule type outside the mapped members throws
        /// ArgumentOutOfRangeException whenever that sequence is enumerated.
        /// </summary>
        public static AgentBrowserUrlsSettingsModel ToAgentBrowserUrlsSettingsModel(this AppLoadTimeMonitoringConfig contract)
        {
            return new AgentBrowserUrlsSettingsModel(
                contract.Timestamp,
                contract.BrowserURLSettings.EnableMonitoring,
                contract.BrowserURLSettings.Threshold,
                contract.BrowserURLSettings.URLRules.Select(c => c.ToAgentBrowserUrlsRule()));
        }

        private static AgentBrowserUrlsRule ToAgentBrowserUrlsRule(this BrowserURLRule c)
        {
            return new AgentBrowserUrlsRule(c.URL, c.Type.ToAgentBrowserUrlsRuleType(), c.Value);
        }

        public static AppLoadTimeMonitoringConfig FillFromAgentBrowserUrlsSettingsModel(this AppLoadTimeMonitoringConfig contract, AgentBrowserUrlsSettingsModel model)
        {
            // Keeps the later timestamp, so an older model never moves it back. With a contract at
            // 100 and a model at 90, the result stays 100.
            contract.Timestamp = (model.Timestamp > contract.Timestamp ? model.Timestamp : contract.Timestamp);
            contract.BrowserURLSettings.EnableMonitoring = model.EnableMonitoring;
            contract.BrowserURLSettings.Threshold = model.Threshold;
            // ToList materializes the rules, fully replacing the previous list with fresh
            // BrowserURLRule instances, one per model rule.
            contract.BrowserURLSettings.URLRules = model.UrlRules.Select(c => new BrowserURLRule().FillFromAgentBrowserUrlsRule(c)).ToList();

            return contract;
        }

        public static BrowserURLRule FillFromAgentBrowserUrlsRule(this BrowserURLRule contract, AgentBrowserUrlsRule model)
        {
            contract.URL = model.Url;
            contract.Type = model.Type.ToBrowserURLRuleType();
            contract.Value = model.Value;
            return contract;
        }

        /// <summary>
        /// Maps each core member to the legacy member of the same name; any other value throws.
        /// </summary>
        private static BrowserURLRuleType ToBrowserURLRuleType(this AgentBrowserUrlsRuleType core)
        {
            switch (core)
            {
                case AgentBrowserUrlsRuleType.None: return BrowserURLRuleType.None;
                case AgentBrowserUrlsRuleType.DataField: return BrowserURLRuleType.DataField;
                case AgentBrowserUrlsRuleType.DataPattern: return BrowserURLRuleType.DataPattern;
                case AgentBrowserUrlsRuleType.Range: return BrowserURLRuleType.Range;
                case AgentBrowserUrlsRuleType.Regex: return BrowserURLRuleType.Regex;
                default: throw new ArgumentOutOfRangeException(nameof(core), core, null);
            }
        }

        /// <summary>
        /// The inverse of ToBrowserURLRuleType, with the same set of members and the same throwing
        /// default.
        /// </summary>
        private static AgentBrowserUrlsRuleType ToAgentBrowserUrlsRuleType(this BrowserURLRuleType legacy)
        {
            switch (legacy)
            {
                case BrowserURLRuleType.DataField: return AgentBrowserUrlsRuleType.DataField;
                case BrowserURLRuleType.DataPattern: return AgentBrowserUrlsRuleType.DataPattern;
                case BrowserURLRuleType.Range: return AgentBrowserUrlsRuleType.Range;
                case BrowserURLRuleType.Regex: return AgentBrowserUrlsRuleType.Regex;
                case BrowserURLRuleType.None: return AgentBrowserUrlsRuleType.None;
                default: throw new ArgumentOutOfRangeException(nameof(legacy), legacy, null);
            }
        }

        /// <summary>
        /// Stamps the copy with the current UTC time, so the later-timestamp rule in
        /// FillFromAgentBrowserUrlsSettingsModel treats it as newer. Threshold and rules are
        /// carried over unchanged.
        /// </summary>
        public static AgentBrowserUrlsSettingsModel WithEnableMonitoring(this AgentBrowserUrlsSettingsModel model, bool enableMonitoring)
        {
            return new AgentBrowserUrlsSettingsModel(DateTime.UtcNow, enableMonitoring, model.Threshold, model.UrlRules);
        }
    }
}
