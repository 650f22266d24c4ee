/*
 * Exposes the current configuration models as rows of a virtual table named "ConfigurationModels".
 * Discover yields one record for the public configuration, then one per controller on the
 * configuration adapter when the public revision is below 2, then one per registered configuration
 * component. DefineFields maps each column to a property of the private record type, plus a
 * derived VersionDate column. Discover is an iterator, so its service lookups run only when
 * enumeration starts, not when the method is called.
 */
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Configuration;
using CalnoRix.Configuration.Communicaton.Models;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class ConfigurationModelsVirtualTable : VirtualTableBase
    {
        public ConfigurationModelsVirtualTable()
        {
        }

        public override string Name { get => "ConfigurationModels"; }

        public override IEnumerable Discover()
        {
            var publicconfig = ServiceDirector.TryGetService<IPublicConfiguration>() ;
            var adapter = ServiceDirector.TryGetService<ConfigurationAdapter<PublicConfiguration>>();
            // The public-configuration row takes its ModuleVersion from this descriptor's
            // timestamp ticks and marks pending changes only when the descriptor's status is
            // Pending.
            var version = ((ConfigurationVersionDescriptor) adapter).ToVersionDescriptor();

            yield return new ConfigurationModelRecord
            {
                ModelName = "public-configuration",
                MinRevision = 0,
                ModelRevision = publicconfig.Revision,
                ConfigurationVersion = publicconfig.PublicConfig.ConfigurationVersion,
                ModuleVersion = version.VersionTimestamp.Ticks,
                HasPendingChanges = version.Status == ConfigurationVersionStatus.Pending,
                ModelType = "lds"
            };

            // Per-controller rows appear only at revision 0 or 1. At revision 2 or higher, only
            // the public row and the component rows are produced.
            if (publicconfig.Revision < 2)
            {
                foreach (var lds in adapter.ConfigurationControllers)
                {
                    // These rows report MinRevision and ModelRevision as 1, reuse the public
                    // configuration's version number, and take their own update timestamp and
                    // pending status from each controller.
                    yield return new ConfigurationModelRecord
                    {
                        ModelName=lds.ModelDescriptor.ModelName,
                        MinRevision=1,
                        ModelRevision=1,
                        ConfigurationVersion = publicconfig.PublicConfig.ConfigurationVersion,
                        ModuleVersion = lds.Version.UpdateTimestamp,
                        HasPendingChanges = lds.Version.GetVersionStatus() == ConfigurationVersionStatus.Pending,
                        ModelType = "sql"
                    };
                }
            }

            foreach (var config in ServiceDirector.GetAllServices<IConfigurationComponent>())
            {
                // The "as" cast yields null for components that do not implement the legacy-mode
                // interface. Those rows take MinRevision from the model descriptor and get
                // HasLDSModel false. Otherwise MinSupportedRevision is cast to int and HasLDSModel
                // is true.
                var legacyConfig = config as IConfigurationComponentWithLegacyModeSupport;
                yield return new ConfigurationModelRecord
                {
                    ModelName = config.ModelDescriptor.ModelName,
                    MinRevision = legacyConfig==null?config.ModelDescriptor.MinModelRevision: (int)legacyConfig.MinSupportedRevision,
                    ModelRevision = config.ModelDescriptor.ModelRevision,
                    ConfigurationVersion = config.ConfigurationVersion,
                    ModuleVersion = config.ModuleVersion,
                    HasPendingChanges = config.HasPendingChanges,
                    ModelType="postgre",
                    HasLDSModel = legacyConfig != null
                };
            }
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define(builder, "ModelName", (ConfigurationModelRecord o) => o.ModelName);
            Define(builder, "MinRevision", (ConfigurationModelRecord o) => o.MinRevision);
            Define(builder, "ModelRevision", (ConfigurationModelRecord o) => o.ModelRevision);
            Define(builder, "ConfigurationVersion", (ConfigurationModelRecord o) => o.ConfigurationVersion);
            Define(builder, "HasPendingChanges", (ConfigurationModelRecord o) => o.HasPendingChanges);
            Define(builder, "ModuleVersion", (ConfigurationModelRecord o) => o.ModuleVersion);
            // VersionDate reads ModuleVersion as a tick count of 100-nanosecond units in UTC. For
            // example, 10,000,000 ticks is one second after midnight on 1 January of year 1.
            Define(builder, "VersionDate", (ConfigurationModelRecord o) => new DateTime(o.ModuleVersion, DateTimeKind.Utc));
            Define(builder, "ModelType", (ConfigurationModelRecord o) => o.ModelType);
            Define(builder, "HasLDSModel", (ConfigurationModelRecord o) => o.HasLDSModel);
            
        }

        /// <summary>
        /// Holds one row of the table. HasLDSModel is assigned only on component rows, so the other
        /// rows keep the default false.
        /// </summary>
        private class ConfigurationModelRecord
        {
            public string ModelName { get; internal set; }

            public int MinRevision { get; internal set; }

            public int ModelRevision { get; internal set; }

            public int ConfigurationVersion { get; internal set; }

            public long ModuleVersion { get; internal set; }

            public bool HasPendingChanges { get; internal set; }

            public bool HasLDSModel { get; set; }

            public string ModelType { get; internal set; }
        }
    }
}
