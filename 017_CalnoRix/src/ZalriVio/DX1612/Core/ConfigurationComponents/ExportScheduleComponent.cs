/*
 * Maps a set of export-schedule models to and from the ExportScheduleConfig collection in the
 * legacy MonitorSharedConfig section. Incoming changes arrive as a changeset. FillFromChangesSet
 * applies that changeset to the collection, and the result is stored back on the section. Reads
 * turn each stored element into a model with ToModel. The descriptor, version, revision floor and
 * category follow the same pattern as the other components here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using ZalriVio.ConfigurationModels.Models.SharedModels;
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
    /// Holds many schedule models, so it uses the collection-based base, which passes changesets
    /// rather than whole objects.
    /// </summary>
    class ExportScheduleComponent : MultipleObjectsComponent<ExportScheduleModel>
    {
        public ExportScheduleComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigExAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, publicConfigExAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision
        {
            get { return 3; }
        }

        public override ModelDescriptor ModelDescriptor
        {
            get
            {
                // A new descriptor on each read; ModelName identifies the export-schedule
                // collection model.
                return new ModelDescriptor
                {
                    ModelName = "monitor-config-export-schedule-config",
                    Priority = IndexSequence.MinIndex
                };
            }
        }

        public override int ConfigurationVersion
        {
            // Follows ExportScheduleModel's static version, so the component's version changes
            // along with the model's.
            get { return ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleModel.ConfigurationVersion; }
        }

        /// <summary>
        /// One selector for the shared section, so the read path and the write path cannot drift
        /// apart.
        /// </summary>
        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig
        {
            get { return publicConfig => publicConfig.MonitorSharedConfig; }
        }

        protected override void FillLegacyConfigurationFromCoreObjects(ZalriVio.ConfigurationModels.Abstractions.Changeset<ExportScheduleModel> changeset)
        {
            var monitorSharedConfig = GetMonitorSharedConfig(PublicConfiguration);
            // The return value is assigned back to the property, so whatever collection
            // FillFromChangesSet returns replaces the old one. The callback ignores the key and
            // copies each model into its element.
            monitorSharedConfig.ExportScheduleConfig = monitorSharedConfig.ExportScheduleConfig.FillFromChangesSet(
                changeset, (configElement, key, model) => configElement.FillFromModel(model));
        }

        protected override IEnumerable<ExportScheduleModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Select is deferred. Elements are converted only when the caller enumerates the
            // result, and they reflect the collection's contents at that time.
            return GetMonitorSharedConfig(publicConfig).ExportScheduleConfig.Values
                .Select(scheduleElement => scheduleElement.ToModel());
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
            {
                "ExportScheduleSettings"
            };
        }

        /// <summary>
        /// A one-item list holding the whole shared section.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object>
            {
                GetMonitorSharedConfig(publicConfig)
            };
        }
    }
}
