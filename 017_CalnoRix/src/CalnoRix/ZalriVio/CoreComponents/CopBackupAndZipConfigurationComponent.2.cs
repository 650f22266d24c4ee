/*
 * Converts one backup-and-zip settings object between the legacy
 * `PublicConfiguration.CopBackupAndZipConfiguration` section and a core
 * `CopBackupAndZipConfigurationModel`. The legacy-to-core path reads that section and converts it
 * with `ToModel`. The core-to-legacy path copies a model into the section with `FillFromModel`.
 * Wherever no object is present, `CopBackupAndZipConfigurationModelHelper.DefaultModel` supplies
 * it.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class CopBackupAndZipConfigurationComponent : SingleObjectComponent<CopBackupAndZipConfigurationModel>
    {
        // ReSharper disable once TooManyDependencies
        public CopBackupAndZipConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) :
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // `ModelDescriptor` is a get-only property, so the constructor is the only place it
            // can be assigned.
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "cop-backup-and-zip-configuration",
                Priority = PublicConfigurationCoreComponent.DefaultConfigurationComonentPriority
            };
        }

        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => CopBackupAndZipConfigurationModel.ConfigurationVersion;

        protected override CopBackupAndZipConfigurationModel GetDefaultCoreObject()
        {
            return CopBackupAndZipConfigurationModelHelper.DefaultModel;
        }

        public override Task ValidateConfiguration(Boolean isComponentLoadedFromServiceOnly)
        {
            // Only swaps a null `Object` for the default model and ignores the flag, so the
            // returned task is already complete.
            Object = Object ?? CopBackupAndZipConfigurationModelHelper.DefaultModel;
            return Task.FromResult(0);
        }

        public override long MinSupportedRevision => 5;

        /// <summary>
        /// Every read goes through this one selector, so all methods work on the same legacy
        /// section.
        /// </summary>
        private Func<PublicConfiguration, COPBackupAndZipConfiguration> GetLegacyConfiguration => publicConfig => publicConfig.CopBackupAndZipConfiguration;

        protected override void FillLegacyConfigurationFromCoreObject(CopBackupAndZipConfigurationModel model)
        {
            // A null section falls back to a new instance, so `FillFromModel` always has a target.
            var localConfiguration = GetLegacyConfiguration(PublicConfiguration) ??
                                     new COPBackupAndZipConfiguration();

            localConfiguration.FillFromModel(model);
        }

        protected override CopBackupAndZipConfigurationModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Converts the section as read, with no null fallback.
            return GetLegacyConfiguration(publicConfig).ToModel();
        }

        /// <summary>
        /// `nameof` yields the type name "COPBackupAndZipConfiguration", which serves as the single
        /// legacy category.
        /// </summary>
        protected override IEnumerable<String> GetLegacyConfigurationCategories() =>
            new List<String> {nameof(COPBackupAndZipConfiguration)};

        protected override Object GetLegacyConfigurationObject(PublicConfiguration publicConfig) =>
            GetLegacyConfiguration(publicConfig);
    }
}
