using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration.Communicaton.Models;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using FolderTreeSync;

namespace ZalriVio.PA.Service.Registry.Components
{
    /// <summary>
    /// Manages configuration updates for proxy settings.
    /// </summary>
    class ProxySettingsComponent : MultipleObjectsComponent<ProxySettingsModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxySettingsComponent"/> class.
        /// </summary>
        /// <param name="connectionSettings">The connection settings.</param>
        /// <param name="publicConfigAdapter">The public configuration adapter.</param>
        /// <param name="configurationCoreClient">The configuration core client.</param>
        /// <param name="jsonSerializer">The JSON serializer.</param>
        public ProxySettingsComponent(IPublicConfiguration connectionSettings,
            CalnoRix.Configuration.IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> publicConfigAdapter,
            IWriteCoreConfigurationClient configurationCoreClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) 
            : base(connectionSettings, publicConfigAdapter, configurationCoreClient, jsonSerializer)
        {
            // The model name binds this component to the proxy settings model in the central
            // configuration service. It uses the global configuration priority.
            _modelDescriptor = new ModelDescriptor
            {
                ModelName = "monitor-config-proxy-settings",
                Priority = IndexSequence.MinIndex
            };
        }

        /// <summary>
        /// Updates the legacy configuration based on core object changes.
        /// </summary>
        /// <param name="changeset">The collection of changes to apply.</param>
        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ProxySettingsModel> changeset)
        {
            var config = PublicConfiguration.MonitorSharedConfig;
            // The updated collection returned by GetUpdatedConfigElement replaces ProxySettings.
            // Each matched element is refilled from its model, and the middle lambda argument is
            // unused.
            config.ProxySettings = config.ProxySettings.GetUpdatedConfigElement(changeset, (x, _, m) => x.FillFromModel(m));
        }

        /// <summary>
        /// Retrieves core models from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of models.</returns>
        protected override IEnumerable<ProxySettingsModel> GetModelsFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // One model is produced per legacy proxy entry. An empty collection gives an empty
            // sequence.
            return publicConfig.MonitorSharedConfig.ProxySettings.Values.Select(x => x.ToProxySettingsModel());
        }

        /// <summary>
        /// Gets the legacy configuration categories.
        /// </summary>
        /// <returns>An enumerable of category names.</returns>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // This legacy section name must match where ProxySettings is stored, so both sync
            // directions touch the same section.
            return new List<string>() { "ProxySettings" };
        }

        /// <summary>
        /// Retrieves legacy configuration objects from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of legacy configuration objects.</returns>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // The shared parent object is reported rather than the ProxySettings collection
            // itself.
            return new List<object> { publicConfig.MonitorSharedConfig };
        }

        /// <summary>
        /// Gets the minimum supported revision of the shared configuration.
        /// </summary>
        public override long MinSupportedRevision => 3;

        /// <summary>
        /// Gets the model descriptor for this component.
        /// </summary>
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Gets the configuration version for proxy settings.
        /// </summary>
        public override int ConfigurationVersion => ProxySettingsModel.ConfigurationVersion;
    }
}
