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
    /// Handles configuration updates for the monitor-config-export-schedule-config model.
    /// </summary>
    class ExportScheduleConfigComponent : MultipleObjectsComponent<ExportScheduleModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        /// <summary>
        /// Initializes the export schedule configuration component.
        /// </summary>
        /// <param name="connectionSettings">The connection settings.</param>
        /// <param name="publicConfigAdapter">The public config adapter.</param>
        /// <param name="configurationCoreClient">The configuration core client.</param>
        /// <param name="jsonSerializer">The JSON serializer.</param>
        public ExportScheduleConfigComponent(IPublicConfiguration connectionSettings, CalnoRix.Configuration.IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> publicConfigAdapter, IWriteCoreConfigurationClient configurationCoreClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) :base(connectionSettings, publicConfigAdapter, configurationCoreClient, jsonSerializer )
        {
            // The model name keys this component to its model in the central configuration
            // service. The priority is shared with the other global monitor components.
            _modelDescriptor = new ModelDescriptor
            {
                ModelName = "monitor-config-export-schedule-config",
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
        /// Gets the configuration version for export schedule models.
        /// </summary>
        public override int ConfigurationVersion => ExportScheduleModel.ConfigurationVersion;

        /// <summary>
        /// Updates the legacy configuration based on core object changes.
        /// </summary>
        /// <param name="changeset">The collection of changes to apply.</param>
        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ExportScheduleModel> changeset)
        {
            var config = PublicConfiguration.MonitorSharedConfig;
            // The result is assigned back to the property, so whatever collection
            // GetUpdatedConfigElement returns replaces the old one. Each changed element is
            // refilled from its model, and the middle lambda argument is ignored.
            config.ExportScheduleConfig = config.ExportScheduleConfig.GetUpdatedConfigElement(changeset, (x, _, m) => x.FillFromModel(m));
           
        }

        /// <summary>
        /// Retrieves core models from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of models.</returns>
        protected override IEnumerable<ExportScheduleModel> GetModelsFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // Each legacy export schedule element maps to one model. An empty collection yields no
            // models, and the order follows the collection's Values.
            return publicConfig.MonitorSharedConfig.ExportScheduleConfig.Values.Select(x => x.ToModel());
        }

        /// <summary>
        /// Gets the legacy configuration categories.
        /// </summary>
        /// <returns>An enumerable of category names.</returns>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // This category name identifies the legacy section this component reads and writes. It
            // must match the section that holds ExportScheduleConfig.
            return new List<string>() { "ExportScheduleSettings" };
        }

        /// <summary>
        /// Retrieves legacy configuration objects from the specified public configuration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>An enumerable of legacy configuration objects.</returns>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // The whole MonitorSharedConfig object is returned, not just the schedule collection,
            // so the legacy object reported is the shared parent section.
            return new List<object>() { publicConfig.MonitorSharedConfig };
        }
    }
}
