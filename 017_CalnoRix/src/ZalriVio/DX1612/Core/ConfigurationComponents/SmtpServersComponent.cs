/*
 * Maps SMTP server settings models to and from the SMTPSettings collection in the legacy
 * MonitorSharedConfig section. Writes apply a changeset through FillFromChangesSet and pass it an
 * extra lookup that matches existing entries by server name, ignoring case. Unlike the sibling
 * components, both directions tolerate a missing piece. A null element makes the fill callback do
 * nothing, and a null SMTPSettings collection reads as an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Several SMTP servers can be configured, so the collection-based base is used.
    /// </summary>
    class SmtpServersComponent : MultipleObjectsComponent<SMTPSettingsModel>
    {
        public SmtpServersComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigExAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, publicConfigExAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig
        {
            get { return publicConfig => publicConfig.MonitorSharedConfig; }
        }

        protected override void FillLegacyConfigurationFromCoreObjects(ZalriVio.ConfigurationModels.Abstractions.Changeset<SMTPSettingsModel> changeset)
        {
            var monitorSharedConfig = GetMonitorSharedConfig(PublicConfiguration);
            // The stored result replaces the property. The fill callback uses ?. so a null element
            // is skipped. The fourth argument returns the first existing element whose ServerName
            // equals the model's under invariant ignore-case comparison, or null when none
            // matches. For example, a model named "SMTP1" finds an element named "smtp1".
            monitorSharedConfig.SMTPSettings = monitorSharedConfig.SMTPSettings.FillFromChangesSet(
                changeset, 
                (configElement, key, model) => configElement?.FillFromModel(model),
                (configSMTPSettings, model) => configSMTPSettings.Values.FirstOrDefault(v => string.Equals(v.ServerName, model.ServerName, StringComparison.InvariantCultureIgnoreCase)));
        }

        protected override IEnumerable<SMTPSettingsModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // If SMTPSettings is null, ?. short-circuits the Values and Select calls, and ?? turns
            // the null result into an empty sequence. Otherwise each element is converted lazily
            // with ToModel.
            return GetMonitorSharedConfig(publicConfig).SMTPSettings?.Values
                .Select(x => x.ToModel()) ?? Enumerable.Empty<SMTPSettingsModel>();
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
            {
                "SMTPSettings"
            };
        }

        /// <summary>
        /// The single legacy object is the whole shared section.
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
                // A new descriptor on each read, naming the SMTP-settings model.
                return new ModelDescriptor
                {
                    ModelName = "monitor-config-smtp-settings",
                    Priority = IndexSequence.MinIndex
                };
            }
        }

        public override int ConfigurationVersion
        {
            // Follows SMTPSettingsModel's static version constant.
            get { return ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.SMTPSettingsModel.ConfigurationVersion; }
        }
    }
}
