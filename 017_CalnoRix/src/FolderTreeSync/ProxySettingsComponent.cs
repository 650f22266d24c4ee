/*
 * Keeps the proxy settings in MonitorSharedConfig of the legacy PublicConfiguration in step with
 * ProxySettingsModel objects, through the MultipleObjectsComponent base. Incoming changesets are
 * merged into the legacy collection by key. The reverse direction projects each legacy element
 * into a model. The other overrides give the base the model name, priority, minimum revision,
 * configuration version, legacy category names and the legacy objects that this component touches.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class ProxySettingsComponent : MultipleObjectsComponent<ProxySettingsModel>, IProxySettingsComponent
    {
        /// <summary>
        /// The name "monitor-config-proxy-settings" identifies the model, and the priority uses
        /// IndexSequence.MinIndex.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor() { ModelName = "monitor-config-proxy-settings", Priority = IndexSequence.MinIndex };

        public ProxySettingsComponent(IPublicConfiguration legacyConfig, IConfigurationAdapter<PublicConfiguration> legacyConfigAdapter, IWriteCoreConfigurationClient coreConfigWriter, IJsonSerializer coreSerializer)
            : base(legacyConfig, legacyConfigAdapter, coreConfigWriter, coreSerializer)
        {

        }

        /// <summary>
        /// Shared by the overrides so that every one of them finds the proxy settings through
        /// MonitorSharedConfig.
        /// </summary>
        private static System.Func<PublicConfiguration, MonitorSharedConfig> MonitorSharedConfigCategoryGetter =>
           (publicConfiguration) => publicConfiguration.MonitorSharedConfig;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ProxySettingsModel> changeset)
        {
            // Works on the PublicConfiguration instance held by the base, not on a configuration
            // passed in.
            var sharedConfigCategory = MonitorSharedConfigCategoryGetter(PublicConfiguration);

            var legacyConfig = sharedConfigCategory.ProxySettings;
            var newData = changeset;

            // ApplyChangesetByKey returns the merged collection, and this line assigns it back to
            // ProxySettings. Without that assignment the merge result would not be stored on the
            // category. For each matched element, the callback overwrites the legacy element's
            // fields from the model.
            sharedConfigCategory.ProxySettings = ChangesetMerger.ApplyChangesetByKey<ProxySettingsConfig, ProxySettingsConfigElement, ProxySettingsModel>(legacyConfig, newData, (legacyElement, key, model) =>
            {
                legacyElement.FillFromModel(model);
            });
        }

        protected override IEnumerable<ProxySettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // ProxySettings is used without a null check, so a missing collection throws
            // NullReferenceException.
            ProxySettingsConfig proxySettingsConfig = MonitorSharedConfigCategoryGetter(publicConfig).ProxySettings;
            // Select is deferred, so the models are read from the configuration only when the
            // caller enumerates them.
            var modelItems = proxySettingsConfig.Values.Select(s => ModelExtensions.ToProxySettingsModel(s));
            return modelItems;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // The category name is the same as the ProxySettings property of MonitorSharedConfig.
            return new List<string>() { "ProxySettings" };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            // Returns the whole MonitorSharedConfig object, not just its proxy settings.
            return new List<object>() { MonitorSharedConfigCategoryGetter(publicConfig) };
        }

        /// <summary>
        /// Revision 3 is the lowest revision this component reports as supported.
        /// </summary>
        public override long MinSupportedRevision => 3;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Comes from the model type, so raising ProxySettingsModel.ConfigurationVersion changes it
        /// here too.
        /// </summary>
        public override int ConfigurationVersion => ProxySettingsModel.ConfigurationVersion;
    }
}
