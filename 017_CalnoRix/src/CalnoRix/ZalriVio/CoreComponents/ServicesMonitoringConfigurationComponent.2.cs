using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.AgentConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using ZalriVio.ConfigurationModels.Models.ServicesMonitoring;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Keeps the single services-monitoring object in step between the Core store and the legacy
    /// dynamic agent configuration, converting in both directions.
    /// </summary>
    public class ServicesMonitoringConfigurationComponent : SingleObjectComponent<ServicesConfigurationModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServicesMonitoringConfigurationComponent"/> class.
        /// </summary>
        /// <param name="publicConfiguration">Reference to the public configuration maintained by the Core.</param>
        /// <param name="legacyConfigurationAdapter">Adapter fo the legacy configuration.</param>
        /// <param name="coreConfigurationClient">Client for writing Core config objects.</param>
        /// <param name="jsonSerializer">Json serializer.</param>
        public ServicesMonitoringConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = ModuleNames.ServicesMonitoring,
                Priority = PriorityLevel.P1
            };
        }

        /// <summary>
        /// The earliest Rev this component supports.
        /// </summary>
        public override long MinSupportedRevision => 4;

        /// <summary>
        /// Reads the services-monitoring entry from the legacy dynamic agent settings; when the key
        /// is absent or holds another settings type, the mapped default Core object stands in, so
        /// callers never get null from here.
        /// </summary>
        private Func<PublicConfiguration, ServicesConfigurationSettings> MapFromConfiguration => p => p.DynamicAgentConfigurations.ConfigurationSettings.TryGetValue(AgentConfigurationType.ServicesMonitoring.ToString(), out var settings) && settings is ServicesConfigurationSettings ? settings as ServicesConfigurationSettings : GetDefaultCoreObject().Map();

        protected override ServicesConfigurationModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // A legacy configuration without a services-monitoring entry therefore yields the
            // default model rather than nothing.
            return MapFromConfiguration(publicConfig).ToModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(ServicesConfigurationModel obj)
        {
            // The default fallback is a new object not held by the configuration, so when the
            // entry is missing the fill below does not reach the legacy store.
            var publicConfig = MapFromConfiguration(PublicConfiguration);

            // A null Core object leaves the legacy settings untouched.
            obj?.FillFromModel(publicConfig);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return MapFromConfiguration(publicConfig);
        }

        #region ILegacyConfigurationProvider implementation

        /// <summary>
        /// Providers the legacy configuration settings categories it is known to consume and react to.
        /// </summary>
        /// <returns>List of legacy categories.</returns>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>() { GetConfigurationElementCategory() };
        }

        private string GetConfigurationElementCategory() => "DynamicAgentConfiguration";

        /// <summary>
        /// Applies the configuration updates for the <see cref="PublicConfiguration"/>.
        /// </summary>
        /// <param name="e">The configuration change event data.</param>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Both checks are needed: the category must have updates and at least one element
            // update must be a services-monitoring settings instance, so changes to other dynamic
            // agent types are ignored.
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates) == true && e.ElementUpdates.Any(CheckIfSpecifiedElementUpdated) == true)
            {
                var models = GetModelsFromLegacyConfiguration(PublicConfiguration);

                UpdateObject(models);
            }
        }

        /// <summary>
        /// True only when the updated element in the dynamic agent category resolves to a
        /// services-monitoring settings instance.
        /// </summary>
        private bool CheckIfSpecifiedElementUpdated(ConfigurationElementUpdateEventArgs elementUpdate)
        {
            return ConfigurationAdapter<PublicConfiguration>.FindElementInstance(elementUpdate, GetConfigurationElementCategory(), typeof(ServicesConfigurationSettings)) is ServicesConfigurationSettings;
        }
        #endregion

        #region IConfigurationComponent

        /// <summary>
        /// The model descriptor for the component models.
        /// </summary>
        public override ModelDescriptor ModelDescriptor { get; }

        public override int ConfigurationVersion => 1;

        protected override ServicesConfigurationModel GetDefaultCoreObject()
        {
            return ServicesConfigurationModel.Default;
        }
        #endregion

        #region API

        /// <summary>
        /// Maps the Core configuration model to the legacy UI configuration settings.
        /// </summary>
        /// <returns>Mapping result.</returns>
        public ServicesConfigurationSettings MapModel()
        {
            return Object.Map();
        }

        /// <summary>
        /// Updates the value of this component object.<br />
        /// If the specified <paramref name="newObject"/> is different to the current object, an updated configuration change is pushed.
        /// </summary>
        /// <param name="newObject">The new object.</param>
        /// <param name="syncMode">if set to <c>true</c>, executes the update in synchronous mode.</param>
        /// <param name="callback">(Optional) The optional callback, used for non-blocking calls.</param>
        /// <param name="operationType">Type of the operation that drives the update.</param>
        public void UpdateConfig(ServicesConfigurationModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            // Falls back to the current object, then to the default, so a null argument resubmits
            // what is held instead of clearing it.
            var mergedObj = newObject ?? Object ?? ServicesConfigurationModel.Default;

            // First update the underlying collection and then submit the changes.
            base.UpdateObject(new[] { mergedObj });

            // Submitted after the local update so the pushed change matches what the component now
            // holds; the sync mode, callback and operation type arguments are not passed on here.
            SubmitChanges(mergedObj, null, false);
        }
        #endregion
    }
}
