/*
 * Connects the uploader settings model to the legacy UploaderSettings section under the category
 * "HRUploader". Conversion happens through extension methods: ToModel reads the section, and the
 * model fills the section back. It declares the name "uploader-settings", priority five, and the
 * default model. Validation does no license check; it only replaces a missing Object with the
 * default and completes synchronously.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Models;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class UploaderSettingsComponent : SingleObjectComponent<UploaderSettingsModel>
    {
        public UploaderSettingsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = "uploader-settings", Priority = Priority.Five
            };
        }
        
        public override long MinSupportedRevision => 5;

        protected override UploaderSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Converts the legacy section through its ToModel extension, with no null test here.
            return publicConfig.UploaderSettings.ToModel();
        }

        protected override void FillLegacyConfigurationFromCoreObject(UploaderSettingsModel obj)
        {
            // The direction is reversed from the other components: the model writes into the live
            // legacy UploaderSettings object.
            obj.FillLegacyUploaderSettings(PublicConfiguration.UploaderSettings);
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            return publicConfig.UploaderSettings;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "HRUploader" };
        }

        public override ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => UploaderSettingsModel.ConfigurationVersion;
        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Keeps an existing Object untouched. Only a null Object is replaced by the default
            // model, so validation guarantees a non-null Object afterwards.
            Object = Object ?? UploaderSettingsModel.DefaultModel;

            // No asynchronous work is done, so an already completed task is returned.
            return Task.CompletedTask;
        }

        protected override UploaderSettingsModel GetDefaultCoreObject()
        {
            return UploaderSettingsModel.DefaultModel;
        }
    }
}
