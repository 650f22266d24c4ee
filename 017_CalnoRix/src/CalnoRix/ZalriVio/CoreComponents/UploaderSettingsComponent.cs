/*
 * Exposes the uploader settings as a single configuration object and keeps it in step with the
 * uploader section of the legacy public configuration. The base class calls the protected
 * overrides to read the core model from legacy settings, write it back, and pick the object and
 * categories to use, while the extension methods convert between the two shapes.
 */
using ZalriVio.ConfigurationModels.Models.UploaderSettings;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class UploaderSettingsComponent : SingleObjectComponent<UploaderSettingsModel>, IUploaderSettingsComponent
    {
        /// <summary>
        /// Registered as "uploader-settings" with the lowest index priority,
        /// IndexSequence.MinIndex.
        /// </summary>
        private readonly ModelDescriptor modelDescriptor = new ModelDescriptor
        {
            ModelName = "uploader-settings", Priority = IndexSequence.MinIndex
        };

        public UploaderSettingsComponent(IPublicConfiguration publicConfiguration,
         IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
         IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
         : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision => 5;
        protected override UploaderSettingsModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
            => publicConfig.UploaderSettings.ToModel();

        /// <summary>
        /// Writes into the UploaderSettings already held by PublicConfiguration, not into the
        /// configuration passed to the read methods.
        /// </summary>
        protected override void FillLegacyConfigurationFromCoreObject(UploaderSettingsModel obj)
            => obj.FillLegacyUploaderSettings(PublicConfiguration.UploaderSettings);

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
            => publicConfig.UploaderSettings;

        /// <summary>
        /// Names "HRUploader" as the only legacy category this component covers.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
            => new List<string> { "HRUploader" };

        public override ModelDescriptor ModelDescriptor => modelDescriptor;

        public override int ConfigurationVersion { get => UploaderSettingsModel.ConfigurationVersion; }

        /// <summary>
        /// Ensures Object is never null after validation by using the default model when nothing
        /// was loaded, whatever the flag says, and returns a task that has already completed.
        /// </summary>
        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            Object = Object ?? UploaderSettingsModel.DefaultModel;

            return Task.FromResult(0);
        }

        protected override UploaderSettingsModel GetDefaultCoreObject() => UploaderSettingsModel.DefaultModel;
    }
}
