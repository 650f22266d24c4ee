using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using System.Collections.Generic;
using FolderTreeSync;

namespace ZalriVio.PA.Service.Registry.Components
{
    /// <summary>
    /// Handles configuration updates for the monitor-config-export-schedule-credentials model.
    /// </summary>
    class ExportScheduleCredentialsComponent : SingleObjectComponent<ExportScheduleCredentialsModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        /// <summary>
        /// Initializes the export schedule credentials configuration component.
        /// </summary>
        /// <param name="connectionSettings">The connection settings.</param>
        /// <param name="publicConfigAdapter">The public config adapter.</param>
        /// <param name="configurationCoreClient">The configuration core client.</param>
        /// <param name="jsonSerializer">The JSON serializer.</param>
        public ExportScheduleCredentialsComponent(IPublicConfiguration connectionSettings, CalnoRix.Configuration.IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> publicConfigAdapter, IWriteCoreConfigurationClient configurationCoreClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) :base(connectionSettings, publicConfigAdapter, configurationCoreClient, jsonSerializer)
        {
            // The model name must match the credentials model in the central configuration
            // service. Priority matches the other global monitor components.
            _modelDescriptor = new ModelDescriptor
            {
                ModelName = "monitor-config-export-schedule-credentials",
                Priority = IndexSequence.MinIndex
            };
        }

        /// <summary>
        /// Gets the minimum supported configuration revision.
        /// </summary>
        public override long MinSupportedRevision => 3;

        /// <summary>
        /// Gets the model descriptor for this configuration component.
        /// </summary>
        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        /// <summary>
        /// Gets the configuration version for export schedule credentials.
        /// </summary>
        public override int ConfigurationVersion => ExportScheduleCredentialsModel.ConfigurationVersion;

        /// <summary>
        /// Gets the default core object.
        /// </summary>
        /// <returns>The default export schedule credentials model.</returns>
        protected override ExportScheduleCredentialsModel GetDefaultCoreObject()
        {
            // No default credentials object is supplied. The component gets null rather than a
            // built model when it asks for a default.
            return null;
        }

        /// <summary>
        /// Updates legacy configuration from the core object.
        /// </summary>
        /// <param name="model">The export schedule credentials model.</param>
        protected override void FillLegacyConfigurationFromCoreObject(ExportScheduleCredentialsModel model)
        {
            var config = PublicConfiguration.MonitorSharedConfig;

            // The credentials element may be absent from the legacy configuration. A fresh element
            // is created here so FillFromModel always has a target.
            if (config.ExportScheduleCredsConfig == null)
            {
                config.ExportScheduleCredsConfig = new CalnoRix.ZalriVio.Client.ExportScheduleCredsConfigElement();
            }

            // The existing element is filled in place, not replaced, so it keeps any state
            // FillFromModel does not overwrite.
            config.ExportScheduleCredsConfig.FillFromModel(model);

        }

        /// <summary>
        /// Retrieves the core object from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>The export schedule credentials model.</returns>
        protected override ExportScheduleCredentialsModel GetCoreObjectFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // Credentials are a single object, so this converts the one legacy element rather than
            // a collection.
            return publicConfig.MonitorSharedConfig.ExportScheduleCredsConfig.ToModel();
        }

        /// <summary>
        /// Gets the legacy configuration categories.
        /// </summary>
        /// <returns>An enumerable of category names.</returns>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // This names the legacy section for credentials. It is separate from the schedule
            // section, although both live under MonitorSharedConfig.
            return new List<string>() { "ExportScheduleCreds" };
        }

        /// <summary>
        /// Retrieves legacy configuration objects from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>The legacy configuration object.</returns>
        protected override object GetLegacyConfigurationObject(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // The parent MonitorSharedConfig is returned, matching the object the fill method
            // edits.
            return publicConfig.MonitorSharedConfig;
        }

    }
}
