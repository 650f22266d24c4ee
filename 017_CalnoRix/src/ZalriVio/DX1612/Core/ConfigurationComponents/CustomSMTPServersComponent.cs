/*
 * Maps one export-schedule credentials model to and from the ExportScheduleCredsConfig element
 * inside the legacy public configuration's MonitorSharedConfig section. The overrides give the
 * base component its model name, revision floor, version and legacy category, and convert data in
 * both directions. Model-to-legacy writes go into the inherited PublicConfiguration and create the
 * element when it is absent. Legacy-to-model reads use whichever PublicConfiguration the caller
 * passes. Every access to the section goes through the GetMonitorSharedConfig selector.
 */
using System;
using System.Collections.Generic;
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
    /// Handles exactly one credentials model, so it derives from the single-object base rather than
    /// the collection-based one used by the sibling components.
    /// </summary>
    class CustomSMTPServersComponent : SingleObjectComponent<ExportScheduleCredentialsModel>
    {
        public CustomSMTPServersComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> publicConfigExAdapter,
            IWriteCoreConfigurationClient writeCoreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, publicConfigExAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        /// <summary>
        /// A fixed value of 3, the same floor every component in this folder returns.
        /// </summary>
        public override long MinSupportedRevision
        {
            get { return 3; }
        }

        /// <summary>
        /// A new descriptor is built on each read, so no caller can change an instance another
        /// caller holds.
        /// </summary>
        public override ModelDescriptor ModelDescriptor
        {
            get
            {
                return new ModelDescriptor
                {
                    ModelName = "monitor-config-export-schedule-credentials",
                    Priority = IndexSequence.MinIndex
                };
            }
        }

        /// <summary>
        /// Read from the model type's static ConfigurationVersion, so the component's version
        /// follows the model's version without a separate constant here.
        /// </summary>
        public override int ConfigurationVersion
        {
            get { return ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel.ConfigurationVersion; }
        }

        /// <summary>
        /// default(...) gives null if the model is a class, or an all-zero value if it is a struct;
        /// no fields are populated.
        /// </summary>
        protected override ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel GetDefaultCoreObject()
        {
            return default(ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel);
        }

        /// <summary>
        /// A single selector for the path to the shared monitor section, so all four conversion
        /// hooks agree on where the data lives.
        /// </summary>
        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig
        {
            get { return publicConfig => publicConfig.MonitorSharedConfig; }
        }

        protected override void FillLegacyConfigurationFromCoreObject(ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel model)
        {
            // Writes target the inherited PublicConfiguration, not a passed-in one.
            var monitorSharedConfig = GetMonitorSharedConfig(PublicConfiguration);
            // The credentials element may be missing from the legacy section. Creating it here
            // gives FillFromModel a target instead of a null reference.
            if (monitorSharedConfig.ExportScheduleCredsConfig == null)
            {
                monitorSharedConfig.ExportScheduleCredsConfig = new ExportScheduleCredsConfigElement();
            }
            monitorSharedConfig.ExportScheduleCredsConfig.FillFromModel(model);
        }

        /// <summary>
        /// Reads the element from the configuration passed in and converts it with ToModel.
        /// </summary>
        protected override ZalriVio.ConfigurationModels.Models.MonitorSharedConfig.ExportScheduleCredentialsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var exportScheduleCredsConfig = GetMonitorSharedConfig(publicConfig).ExportScheduleCredsConfig;
            return exportScheduleCredsConfig.ToModel();
        }

        /// <summary>
        /// The single legacy category this component covers.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
            {
                "ExportScheduleCreds"
            };
        }

        /// <summary>
        /// Returns the whole MonitorSharedConfig section, not just the credentials element inside
        /// it.
        /// </summary>
        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return GetMonitorSharedConfig(publicConfig);
        }
    }
}
