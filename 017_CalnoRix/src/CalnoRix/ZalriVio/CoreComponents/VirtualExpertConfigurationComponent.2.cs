/*
 * Bridges the virtual expert core model and the legacy public configuration in both directions.
 * Loading converts the legacy section into the core model, and saving writes the model back into
 * that section and into the flag fields of two custom configuration sections. Validation makes
 * sure the actions flag is 1, and submits a changed copy when it is not.
 */
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The component wrap the virtual expert configuration class
    /// </summary>
    public class VirtualExpertConfigurationComponent : SingleObjectComponent<VirtualExpertConfigurationModel>
    {
        public VirtualExpertConfigurationComponent(CalnoRix.ZalriVio.Client.Interfaces.IPublicConfiguration publicConfiguration
            , IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> legacyConfigurationAdapter
            , IWriteCoreConfigurationClient coreConfigurationClient
            , IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // The descriptor assigned here is what the ModelDescriptor property returns.
            J = new ModelDescriptor() { ModelName = "virtual-expert-configuration", Priority = ModelPriority.High };
        }

        public override long MinSupportedRevision => 5;

        protected override VirtualExpertConfigurationModel GetCoreObjectFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig)
        {
            // A missing legacy configuration gives null rather than the default model.
            if (publicConfig == null)
            {
                return null;
            }

            // The whole configuration is passed along with its virtual expert section.
            return publicConfig.VirtualExpertConfiguration.ToCoreModel(publicConfig);
        }

        protected override void FillLegacyConfigurationFromCoreObject(VirtualExpertConfigurationModel obj)
        {
            // If PublicConfiguration or its virtual expert section is null, this writes to the
            // Default object instead.
            LegacyVirtualExpertConfiguration.FillFromCoreModel(obj);
            // These four flags are kept outside the virtual expert section, so each one is set on
            // its own drill-down or actions section.
            PublicConfiguration.DrillDownCustomConfiguration.IsScriptActionCollection = obj.DrilldownCustomConfigurationIsScriptActionCollection;
            PublicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig = obj.DrilldownCustomConfigurationUserApprovedCommonConfig;
            PublicConfiguration.VirtualExpertActionsCustomConfiguration.IsScriptActionCollection = obj.VirtualExpertActionsCustomConfigurationIsScriptActionCollection;
            PublicConfiguration.VirtualExpertActionsCustomConfiguration.UserApprovedCommonConfig = obj.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig;
        }

        protected override object GetLegacyConfigurationObject(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig) => publicConfig;

        /// <summary>
        /// Both categories are listed because this component's data comes from the virtual expert
        /// section and the drill-down agreement.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
            => new List<string> { nameof(CalnoRix.ZalriVio.Client.VirtualExpertConfiguration), "CustomDrillDownAgreement" };

        public override ModelDescriptor ModelDescriptor => J;
        public override int ConfigurationVersion => global::ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration.VirtualExpertConfigurationModel.ConfigurationVersion;

        private CalnoRix.ZalriVio.Client.VirtualExpertConfiguration LegacyVirtualExpertConfiguration => PublicConfiguration?.VirtualExpertConfiguration ?? CalnoRix.ZalriVio.Client.VirtualExpertConfiguration.Default;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Falls back to the default model so the flag check below never reads a null object.
            Object = Object ?? GetDefaultCoreObject();

            // If the flag is already 1, nothing is submitted, so repeated validation sends no
            // further changes.
            if (Object.VirtualExpertActionsCustomConfigurationIsScriptActionCollection == 1)
            {
                return;
            }

            // The flag is changed on the result of Clone rather than on Object, and that value is
            // then passed to SubmitChanges.
            var tempObjToSave = Object.Clone();
            tempObjToSave.VirtualExpertActionsCustomConfigurationIsScriptActionCollection = 1;
            await SubmitChanges(tempObjToSave, null, false);
        }

        protected override VirtualExpertConfigurationModel GetDefaultCoreObject() => VirtualExpertConfigurationModel.Default;
    }
}
