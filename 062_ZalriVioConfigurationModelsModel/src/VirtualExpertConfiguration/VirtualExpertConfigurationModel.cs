/*
 * Holds the virtual expert settings as fourteen mutable fields behind plain properties: nine
 * booleans, a DefaultRunAction and four short values. Two instances are equal only when all
 * fourteen match. Equals, GetHashCode and Clone each list the same fourteen properties, so a new
 * setting must be added to all three to take part in comparisons, hashing and copies. The class
 * has no explicit constructor, so new instances start with field defaults and are filled through
 * the setters, as Clone does. GetKey gives every instance the same key.
 */
using System;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common.Enums;

namespace ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration
{
    /// <summary>
    /// collection of all VE configuration settings
    /// </summary>
    public class VirtualExpertConfigurationModel : ICoreKeyedModel, IEquatable<VirtualExpertConfigurationModel>
    {
        /// <summary>
        /// Nine boolean flags follow; each is read and written only through its matching property,
        /// and all of them take part in Equals, GetHashCode and Clone.
        /// </summary>
        private bool _enableVirtualExpert;
        private bool _enableContextualNavigation;
        private bool _enableRecommendationsToRunActions;
        private bool _enableRecommendationsForContextualNavigation;
        private bool _displayProblemDescription;
        private bool _enableTagBasedRecommendations;
        private bool _enablePostNavigationHighlights;
        private bool _dontDisplayHighlightsForUnstressedMetrics;
        private bool _enableFeedbackCollection;
        /// <summary>
        /// Compared second in Equals but hashed tenth; that is fine because the hash only needs a
        /// fixed order of its own, not the order Equals uses.
        /// </summary>
        private DefaultRunAction _defaultBehaviorRunAction;
        /// <summary>
        /// These four short values are stored and compared as raw numbers; the class gives them no
        /// range check of its own.
        /// </summary>
        private short _drilldownCustomConfigurationUserApprovedCommonConfig;
        private short _drilldownCustomConfigurationIsScriptActionCollection;
        private short _virtualExpertActionsCustomConfigurationUserApprovedCommonConfig;
        private short _virtualExpertActionsCustomConfigurationIsScriptActionCollection;

        /// <summary>
        /// Static and fixed at 1, so it belongs to the type rather than an instance and plays no
        /// part in equality, hashing or cloning.
        /// </summary>
        public static int ConfigurationVersion => 1;

        /// <summary>
        /// Enables the virtual expert recommendation engine on this computer
        /// </summary>
        public bool EnableVirtualExpert
        {
            get => _enableVirtualExpert;
            set => _enableVirtualExpert = value;
        }

        /// <summary>
        /// Enables the optional contextual navigation feature in the Organization tree, allowing you to navigate to problematic objects that are related to the selected object.
        /// </summary>
        public bool EnableContextualNavigation
        {
            get => _enableContextualNavigation;
            set => _enableContextualNavigation = value;
        }

        /// <summary>
        /// When enabled, recommendations from the Virtual Expert will actively open corresponding actions allowing you to immediately view any available contextual actions or troubleshooting data.
        /// </summary>
        public bool EnableRecommendationsToRunActions
        {
            get => _enableRecommendationsToRunActions;
            set => _enableRecommendationsToRunActions = value;
        }

        /// <summary>
        /// When enabled, the Virtual Expert will actively highlight problems and provide suggestions when selecting the next object in the Organization tree (based on contextual navigation).
        /// </summary>
        public bool EnableRecommendationsForContextualNavigation
        {
            get => _enableRecommendationsForContextualNavigation;
            set => _enableRecommendationsForContextualNavigation = value;
        }

        /// <summary>
        /// When enabled, in addition to the root cause title, a brief description explaining the problem will be displayed in the Virtual Expert's left column header.
        /// </summary>
        public bool DisplayProblemDescription
        {
            get => _displayProblemDescription;
            set => _displayProblemDescription = value;
        }

        public bool EnableTagBasedRecommendations
        {
            get => _enableTagBasedRecommendations;
            set => _enableTagBasedRecommendations = value;
        }

        public bool EnablePostNavigationHighlights
        {
            get => _enablePostNavigationHighlights;
            set => _enablePostNavigationHighlights = value;
        }

        public bool DontDisplayHighlightsForUnstressedMetrics
        {
            get => _dontDisplayHighlightsForUnstressedMetrics;
            set => _dontDisplayHighlightsForUnstressedMetrics = value;
        }

        public bool EnableFeedbackCollection
        {
            get => _enableFeedbackCollection;
            set => _enableFeedbackCollection = value;
        }

        public DefaultRunAction DefaultBehaviorRunAction
        {
            get => _defaultBehaviorRunAction;
            set => _defaultBehaviorRunAction = value;
        }
			
        public short DrilldownCustomConfigurationUserApprovedCommonConfig
        {
            get => _drilldownCustomConfigurationUserApprovedCommonConfig;
            set => _drilldownCustomConfigurationUserApprovedCommonConfig = value;
        }

        public short DrilldownCustomConfigurationIsScriptActionCollection
        {
            get => _drilldownCustomConfigurationIsScriptActionCollection;
            set => _drilldownCustomConfigurationIsScriptActionCollection = value;
        }

        public short VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig
        {
            get => _virtualExpertActionsCustomConfigurationUserApprovedCommonConfig;
            set => _virtualExpertActionsCustomConfigurationUserApprovedCommonConfig = value;
        }

        public short VirtualExpertActionsCustomConfigurationIsScriptActionCollection
        {
            get => _virtualExpertActionsCustomConfigurationIsScriptActionCollection;
            set => _virtualExpertActionsCustomConfigurationIsScriptActionCollection = value;
        }

        /// <summary>
        /// Returns the same key for every instance regardless of its settings, so the key never
        /// tells two configurations apart.
        /// </summary>
        public string GetKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Null yields false, and the same reference yields true without reading any field.
        /// </summary>
        public bool Equals(VirtualExpertConfigurationModel other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            // The && chain stops at the first differing setting; two copies that differ only in
            // DefaultBehaviorRunAction fail at the second comparison.
            return EnableVirtualExpert == other.EnableVirtualExpert &&
                   DefaultBehaviorRunAction == other.DefaultBehaviorRunAction &&
                   EnableContextualNavigation == other.EnableContextualNavigation &&
                   EnableRecommendationsToRunActions == other.EnableRecommendationsToRunActions &&
                   EnableRecommendationsForContextualNavigation == other.EnableRecommendationsForContextualNavigation &&
                   DisplayProblemDescription == other.DisplayProblemDescription &&
                   EnableTagBasedRecommendations == other.EnableTagBasedRecommendations &&
                   EnablePostNavigationHighlights == other.EnablePostNavigationHighlights &&
                   DontDisplayHighlightsForUnstressedMetrics == other.DontDisplayHighlightsForUnstressedMetrics &&
                   EnableFeedbackCollection == other.EnableFeedbackCollection &&
                   DrilldownCustomConfigurationUserApprovedCommonConfig == other.DrilldownCustomConfigurationUserApprovedCommonConfig &&
                   DrilldownCustomConfigurationIsScriptActionCollection == other.DrilldownCustomConfigurationIsScriptActionCollection &&
                   VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig == other.VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig &&
                   VirtualExpertActionsCustomConfigurationIsScriptActionCollection == other.VirtualExpertActionsCustomConfigurationIsScriptActionCollection;
        }

        /// <summary>
        /// The as cast turns null or an object of another type into null, which the typed overload
        /// answers with false; a subclass instance still casts and is compared field by field.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as VirtualExpertConfigurationModel);
        }

        /// <summary>
        /// Starts from a fixed seed, then for each of the fourteen settings multiplies by the same
        /// constant and adds that value's hash. Because every setter is public, changing any
        /// setting after storing the instance in a hash-based collection changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Changing the seed, the multiplier or the line order changes every hash value,
                // but not which instances are equal.
                var hashCode = -1903792530;
                hashCode = hashCode * -1521134295 + EnableVirtualExpert.GetHashCode();
                hashCode = hashCode * -1521134295 + EnableContextualNavigation.GetHashCode();
                hashCode = hashCode * -1521134295 + EnableRecommendationsToRunActions.GetHashCode();
                hashCode = hashCode * -1521134295 + EnableRecommendationsForContextualNavigation.GetHashCode();
                hashCode = hashCode * -1521134295 + DisplayProblemDescription.GetHashCode();
                hashCode = hashCode * -1521134295 + EnableTagBasedRecommendations.GetHashCode();
                hashCode = hashCode * -1521134295 + EnablePostNavigationHighlights.GetHashCode();
                hashCode = hashCode * -1521134295 + DontDisplayHighlightsForUnstressedMetrics.GetHashCode();
                hashCode = hashCode * -1521134295 + EnableFeedbackCollection.GetHashCode();
                hashCode = hashCode * -1521134295 + DefaultBehaviorRunAction.GetHashCode();
                hashCode = hashCode * -1521134295 + DrilldownCustomConfigurationUserApprovedCommonConfig.GetHashCode();
                hashCode = hashCode * -1521134295 + DrilldownCustomConfigurationIsScriptActionCollection.GetHashCode();
                hashCode = hashCode * -1521134295 + VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig.GetHashCode();
                hashCode = hashCode * -1521134295 + VirtualExpertActionsCustomConfigurationIsScriptActionCollection.GetHashCode();
                return hashCode;
            }
        }


        /// <summary>
        /// Builds a new instance with the parameterless constructor and copies each of the fourteen
        /// settings through its setter, so the clone Equals its source and later setter calls on
        /// either leave the other's fields unchanged.
        /// </summary>
        public VirtualExpertConfigurationModel Clone()
        {
            return new VirtualExpertConfigurationModel()
            {
                EnableVirtualExpert = EnableVirtualExpert,
                EnableContextualNavigation = EnableContextualNavigation,
                EnableRecommendationsToRunActions = EnableRecommendationsToRunActions,
                EnableRecommendationsForContextualNavigation = EnableRecommendationsForContextualNavigation,
                DisplayProblemDescription = DisplayProblemDescription,
                EnableTagBasedRecommendations = EnableTagBasedRecommendations,
                EnablePostNavigationHighlights = EnablePostNavigationHighlights,
                DontDisplayHighlightsForUnstressedMetrics = DontDisplayHighlightsForUnstressedMetrics,
                EnableFeedbackCollection = EnableFeedbackCollection,
                DefaultBehaviorRunAction = DefaultBehaviorRunAction,
                DrilldownCustomConfigurationUserApprovedCommonConfig = DrilldownCustomConfigurationUserApprovedCommonConfig,
                DrilldownCustomConfigurationIsScriptActionCollection = DrilldownCustomConfigurationIsScriptActionCollection,
                VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig = VirtualExpertActionsCustomConfigurationUserApprovedCommonConfig,
                VirtualExpertActionsCustomConfigurationIsScriptActionCollection = VirtualExpertActionsCustomConfigurationIsScriptActionCollection
            };
        }
    }
}
