/*
 * Links the backup-and-zip settings held in the legacy PublicConfiguration section to a core
 * configuration model published under a fixed model name. Its overrides give the
 * SingleObjectComponent base a default model, a conversion from the legacy section to the core
 * model, a way to write a core model back into that section, and the legacy category and object to
 * watch. Every legacy read goes through one selector on CopBackupAndZipConfiguration. The
 * conversions themselves live in the FolderTreeSync mapper extensions.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;
using FolderTreeSync;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    // ReSharper disable once UnusedMember.Global
    public class CopBackupAndZipConfigurationComponent : SingleObjectComponent<CopBackupAndZipConfigurationModel>,
        ICopBackupAndZipConfigurationComponent
    {
        /// <summary>
        /// The descriptor is created once per component and returned unchanged by ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "cop-backup-and-zip-configuration",
            Priority = IndexSequence.MinIndex
        };

        public CopBackupAndZipConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) 
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => CopBackupAndZipConfigurationModel.ConfigurationVersion;

        protected override CopBackupAndZipConfigurationModel GetDefaultCoreObject() => CopBackupAndZipConfigurationModelHelper.DefaultModel;

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // A missing object is replaced with the defaults so later reads never see null. An
            // object that is already set stays as it is, whatever the flag says.
            Object = Object ?? CopBackupAndZipConfigurationModelHelper.DefaultModel;
            return Task.FromResult(0);
        }

        public override long MinSupportedRevision => 5;

        /// <summary>
        /// The only accessor for the legacy section, shared by the fill, read and watch paths.
        /// </summary>
        private Func<PublicConfiguration, COPBackupAndZipConfiguration> GetCopBackupAndZipConfiguration => source => source.CopBackupAndZipConfiguration;

        protected override void FillLegacyConfigurationFromCoreObject(CopBackupAndZipConfigurationModel model)
        {
            // If the section is null, a new object is filled instead, so FillFromCoreModel never
            // receives null.
            var config = GetCopBackupAndZipConfiguration(PublicConfiguration) ?? new COPBackupAndZipConfiguration();
            config.FillFromCoreModel(model);
        }

        protected override CopBackupAndZipConfigurationModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // ToCopCoreModel copies the six settings from the selected section into a new core
            // model.
            return GetCopBackupAndZipConfiguration(publicConfig).ToCopCoreModel();
        }

        /// <summary>
        /// The category name matches the section that the selector reads.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { "COPBackupAndZipConfiguration" };

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig) => GetCopBackupAndZipConfiguration(publicConfig);
    }
}
