/*
 * Maps proxy settings models to and from the ProxySettings collection in the legacy
 * MonitorSharedConfig section. Writes apply a changeset through FillFromChangesSet and store the
 * returned collection back on the section. Reads convert each stored element with
 * ToProxySettingsModel. The model type's version comes from the shared-models namespace rather
 * than the monitor namespace, but the rest mirrors the export-schedule component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using FolderTreeSync;

namespace ZalriVio.DX1612.Core.ConfigurationComponents
{
    /// <summary>
    /// Many proxy entries can exist, so the collection-based base with changesets is used.
    /// </summary>
    class ProxyComponent : MultipleObjectsComponent<ProxySettingsModel>
    {
        public ProxyComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigExAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, publicConfigExAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        /// <summary>
        /// All proxy reads and writes reach the shared section through this selector.
        /// </summary>
        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig
        {
            get { return publicConfig => publicConfig.MonitorSharedConfig; }
        }

        protected override void FillLegacyConfigurationFromCoreObjects(ZalriVio.ConfigurationModels.Abstractions.Changeset<ProxySettingsModel> changeset)
        {
            var monitorSharedConfig = GetMonitorSharedConfig(PublicConfiguration);
            // The collection returned by FillFromChangesSet replaces the property's value. Each
            // model is copied into its element, and the key argument is not used.
            monitorSharedConfig.ProxySettings = monitorSharedConfig.ProxySettings.FillFromChangesSet(
                changeset, (configElement, key, model) => configElement.FillFromModel(model));
        }

        protected override IEnumerable<ProxySettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // A deferred projection: ToProxySettingsModel runs for each element only when the
            // result is enumerated.
            return GetMonitorSharedConfig(publicConfig).ProxySettings.Values
                .Select(x => x.ToProxySettingsModel());
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
            {
                "ProxySettings"
            };
        }

        /// <summary>
        /// Exposes the whole shared section as the single legacy object.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object>
            {
                GetMonitorSharedConfig(publicConfig)
            };
        }

        public override long MinSupportedRevision
        {
            get { return 3; }
        }

        public override CalnoRix.Configuration.Communicaton.Models.ModelDescriptor ModelDescriptor
        {
            get
            {
                // A new instance on each read; the name marks the proxy-settings model.
                return new ModelDescriptor
                {
                    ModelName = "monitor-config-proxy-settings",
                    Priority = IndexSequence.MinIndex
                };
            }
        }

        public override int ConfigurationVersion
        {
            // Taken from SharedModels.ProxySettingsModel, so this version follows the shared proxy
            // model's own constant.
            get { return ZalriVio.ConfigurationModels.Models.SharedModels.ProxySettingsModel.ConfigurationVersion; }
        }
    }
}
