/*
 * Keeps a single VirtualExpertConfigurationModel in step with the legacy PublicConfiguration by
 * overriding hooks of SingleObjectComponent. The legacy-to-core direction uses ToCoreModel. The
 * core-to-legacy direction uses FillFromCoreModel for the legacy VirtualExpertConfiguration
 * section and writes four custom-configuration values straight into PublicConfiguration.
 * ValidateConfiguration fills in a default object when none is loaded. If the actions
 * IsScriptActionCollection value is not 1, it submits a clone with that value set to 1.
 */
using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Models;
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class VirtualExpertConfigurationComponent : SingleObjectComponent<VirtualExpertConfigurationModel>,
        IVirtualExpertConfigurationComponent
    {
        public VirtualExpertConfigurationComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer) :
            base(
                publicConfiguration,
                legacyConfigurationAdapter,
                coreConfigurationClient,
                jsonSerializer)
        {
        }

        /// <summary>
        /// Field initializers run before the base constructor, so this descriptor is already set if
        /// the base constructor reads ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "virtual-expert-configuration",
            Priority = IndexSequence.MinIndex,
        };

        public override long MinSupportedRevision => 5L;

        protected override VirtualExpertConfigurationModel GetCoreObjectFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // A null publicConfig yields null. Otherwise the model is built from the
            // VirtualExpertConfiguration section plus the two custom-configuration sections.
            return publicConfig?.VirtualExpertConfiguration.ToCoreModel(publicConfig);
        }

        protected override void FillLegacyConfigurationFromCoreObject(VirtualExpertConfigurationModel obj)
        {
            // LegacyModel falls back to VirtualExpertConfiguration.Default when the configuration
            // or its section is null. FillFromCoreModel then writes into that fallback instance.
            var legacyModel = LegacyModel;
            legacyModel.FillFromCoreModel(obj);
            // These four values are not copied by FillFromCoreModel. They live in the
            // DrillDownCustomConfiguration and VirtualExpertActionsCustomConfiguration sections,
            // so they are set here.
            PublicConfiguration.DrillDownCustomConfiguration.IsScriptActionCollection = obj.DrilldownCustomConfigurationIsScriptActionCollection;
            PublicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig = obj.DrilldownCustomConfigurationUserApprovedCommonConfig;
            PublicConfiguration.VirtualExpertActionsCustomConfiguration.IsScriptActionCollection = obj.VirtualExpertActionsCustomConfigurationIsScriptActionCollection;
            PublicConfiguration.VirtualExpertActionsCustomConfiguration.UserApprovedCommonConfig = obj.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig;
        }

        protected override object GetLegacyConfigurationObject(PublicConfiguration publicConfig)
        {
            // The whole PublicConfiguration is returned because the core object draws on three of
            // its sections, not only VirtualExpertConfiguration.
            return publicConfig;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>()
            {
                nameof(PublicConfiguration.VirtualExpertConfiguration),
                "CustomDrillDownAgreement"
            };
        }

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => VirtualExpertConfigurationModel.ConfigurationVersion;

        private VirtualExpertConfiguration LegacyModel => PublicConfiguration?.VirtualExpertConfiguration ?? VirtualExpertConfiguration.Default;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Replacing a missing object with the default gives the check below a value to read.
            Object = Object ?? GetDefaultCoreObject();
            // The default object holds 0 here, so a fresh default always leads to one submission
            // with the value 1. The change goes through a clone passed to SubmitChanges, not by
            // mutating Object in place.
            if (Object.VirtualExpertActionsCustomConfigurationIsScriptActionCollection != 1)
            {
                var clone = Object.Clone();
                clone.VirtualExpertActionsCustomConfigurationIsScriptActionCollection = 1;
                await this.SubmitChanges(clone, null, false);
            }
        }

        protected override VirtualExpertConfigurationModel GetDefaultCoreObject()
        {
            // All feature flags start on and the run action starts as Both. Both
            // UserApprovedCommonConfig values start at 1 and both IsScriptActionCollection values
            // start at 0.
            return new VirtualExpertConfigurationModel
            {
                EnableVirtualExpert = true,
                EnableContextualNavigation = true,
                EnableRecommendationsToRunActions = true,
                EnableRecommendationsForContextualNavigation = true,
                DisplayProblemDescription = true,
                EnableTagBasedRecommendations = true,
                EnablePostNavigationHighlights = true,
                DontDisplayHighlightsForUnstressedMetrics = true,
                EnableFeedbackCollection = true,
                DefaultBehaviorRunAction = DefaultRunAction.Both,
                DrilldownCustomConfigurationUserApprovedCommonConfig = 1,
                DrilldownCustomConfigurationIsScriptActionCollection = 0,
                VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig = 1,
                VirtualExpertActionsCustomConfigurationIsScriptActionCollection = 0
            };
        }
    }
}
