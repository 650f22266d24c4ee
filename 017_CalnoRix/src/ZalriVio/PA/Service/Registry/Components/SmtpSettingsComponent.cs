using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreComponents;
using FolderTreeSync;

namespace ZalriVio.PA.Service.Registry.Components
{
    /// <summary>
    /// Manages configuration updates for SMTP settings.
    /// </summary>
    class SmtpSettingsComponent : MultipleObjectsComponent<SMTPSettingsModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        /// <summary>
        /// Initializes a new instance of the <see cref="SmtpSettingsComponent"/> class.
        /// </summary>
        /// <param name="connectionSettings">The connection settings.</param>
        /// <param name="publicConfigAdapter">The public configuration adapter.</param>
        /// <param name="configurationCoreClient">The configuration core client.</param>
        /// <param name="jsonSerializer">The JSON serializer.</param>
        public SmtpSettingsComponent(IPublicConfiguration connectionSettings, CalnoRix.Configuration.IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> publicConfigAdapter, IWriteCoreConfigurationClient configurationCoreClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) :base(connectionSettings, publicConfigAdapter, configurationCoreClient, jsonSerializer)
        {
            // The model name ties this component to the SMTP settings model in the central
            // configuration service, with global priority.
            _modelDescriptor = new ModelDescriptor
            {
                ModelName = "monitor-config-smtp-settings",
                Priority = IndexSequence.MinIndex
            };
        }

        /// <summary>
        /// Updates the legacy configuration based on core object changes.
        /// </summary>
        /// <param name="changeset">The collection of changes to apply.</param>
        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<SMTPSettingsModel> changeset)
        {
            var config = PublicConfiguration.MonitorSharedConfig;
            // Core models are matched to legacy entries by ServerName, ignoring case. For example,
            // "Mail.Example" matches "mail.example", and the first such entry wins. The fill
            // lambda skips a null element, so a model with no matching entry causes no fill call
            // here.
            config.SMTPSettings = config.SMTPSettings.GetUpdatedConfigElement(changeset, (x, _, m) => { if (x != null) x.FillFromModel(m); }, (c, m) => c.Values.FirstOrDefault(y => string.Equals(y.ServerName, m.ServerName, System.StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Retrieves core models from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of models.</returns>
        protected override IEnumerable<SMTPSettingsModel> GetModelsFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // A missing SMTPSettings collection is treated as empty, so the legacy side then
            // reports zero models instead of failing.
            return publicConfig.MonitorSharedConfig.SMTPSettings?.Values.Select(x => x.ToModel()) ?? Enumerable.Empty<SMTPSettingsModel>();
        }

        /// <summary>
        /// Gets the legacy configuration categories.
        /// </summary>
        /// <returns>An enumerable of category names.</returns>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // This legacy section name must match where SMTPSettings is stored for both sync
            // directions.
            return new List<string>() { "SMTPSettings" };
        }

        /// <summary>
        /// Retrieves legacy configuration objects from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of legacy configuration objects.</returns>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // The parent MonitorSharedConfig is returned, the same object whose SMTPSettings the
            // fill method reassigns.
            return new List<object>() { publicConfig.MonitorSharedConfig };
        }

        /// <summary>
        /// Gets the minimum supported revision.
        /// </summary>
        public override long MinSupportedRevision => 3;

        /// <summary>
        /// Gets the model descriptor.
        /// </summary>
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Gets the configuration version.
        /// </summary>
        public override int ConfigurationVersion => SMTPSettingsModel.ConfigurationVersion;
    }
}
