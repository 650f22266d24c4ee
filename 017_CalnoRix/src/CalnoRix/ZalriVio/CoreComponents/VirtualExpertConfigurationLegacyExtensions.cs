/*
 * Converts between the legacy VirtualExpertConfiguration and the core
 * VirtualExpertConfigurationModel. ToCoreModel copies ten settings from the legacy section and
 * four custom-configuration values from PublicConfiguration. FillFromCoreModel copies back only
 * the ten legacy-section settings, so the caller must write the four custom-configuration values
 * itself. The run-action setting crosses between two enum types by a cast, which carries the
 * underlying number, so members of both enums must share numeric values.
 */
using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public static class VirtualExpertConfigurationLegacyExtensions
    {
        /// <summary>
        /// Reads every property of legacyModel and of both PublicConfiguration custom-configuration
        /// sections, so all of them must be non-null.
        /// </summary>
        public static VirtualExpertConfigurationModel ToCoreModel(this VirtualExpertConfiguration legacyModel, PublicConfiguration publicConfiguration)
        {
            // DefaultBehaviorRunAction is cast by number into the core enum. For example, a legacy
            // member with value 2 becomes whichever core member has value 2.
            return new VirtualExpertConfigurationModel
            {
                EnableVirtualExpert = legacyModel.EnableVirtualExpert,
                EnableContextualNavigation = legacyModel.EnableContextualNavigation,
                EnableRecommendationsToRunActions = legacyModel.EnableRecommendationsToRunActions,
                EnableRecommendationsForContextualNavigation = legacyModel.EnableRecommendationsForContextualNavigation,
                DisplayProblemDescription = legacyModel.DisplayProblemDescription,
                EnableTagBasedRecommendations = legacyModel.EnableTagBasedRecommendAtions,
                EnablePostNavigationHighlights = legacyModel.EnablePostNavigationHighlights,
                DontDisplayHighlightsForUnstressedMetrics = legacyModel.DontDisplayHighlightsForUnstressedMetrics,
                EnableFeedbackCollection = legacyModel.EnableFeedbackCollection,
                DefaultBehaviorRunAction = (global::ZalriVio.Common.Enums.DefaultRunAction)legacyModel.DefaultBehaviorRunAction,
                DrilldownCustomConfigurationUserApprovedCommonConfig = publicConfiguration.DrillDownCustomConfiguration.UserApprovedCommonConfig,
                DrilldownCustomConfigurationIsScriptActionCollection = publicConfiguration.DrillDownCustomConfiguration.IsScriptActionCollection,
                VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig = publicConfiguration.VirtualExpertActionsCustomConfiguration.UserApprovedCommonConfig,
                VirtualExpertActionsCustomConfigurationIsScriptActionCollection = publicConfiguration.VirtualExpertActionsCustomConfiguration.IsScriptActionCollection
            };
        }

        public static void FillFromCoreModel(this VirtualExpertConfiguration legacyModel, VirtualExpertConfigurationModel coreModel)
        {
            // Mutates legacyModel in place, field for field, mirroring the first ten assignments
            // of ToCoreModel.
            legacyModel.EnableVirtualExpert = coreModel.EnableVirtualExpert;
            legacyModel.EnableContextualNavigation = coreModel.EnableContextualNavigation;
            legacyModel.EnableRecommendationsToRunActions = coreModel.EnableRecommendationsToRunActions;
            legacyModel.EnableRecommendationsForContextualNavigation = coreModel.EnableRecommendationsForContextualNavigation;
            legacyModel.DisplayProblemDescription = coreModel.DisplayProblemDescription;
            legacyModel.EnableTagBasedRecommendAtions = coreModel.EnableTagBasedRecommendations;
            legacyModel.EnablePostNavigationHighlights = coreModel.EnablePostNavigationHighlights;
            legacyModel.DontDisplayHighlightsForUnstressedMetrics = coreModel.DontDisplayHighlightsForUnstressedMetrics;
            legacyModel.EnableFeedbackCollection = coreModel.EnableFeedbackCollection;
            // This cast is the reverse of the one in ToCoreModel, so a value survives the round
            // trip only when both enums define it.
            legacyModel.DefaultBehaviorRunAction = (DefaultRunAction)coreModel.DefaultBehaviorRunAction;
        }
    }
}
