/*
 * Describes Azure collecting rules with three immutable models. The settings model gathers region
 * models, an all-regions flag, a wildcard filter string and two lists of resource group path
 * models, one for included and one for excluded groups. Each model takes its values in the
 * constructor and exposes them through getter-only properties. Nothing is validated, so null
 * collections or strings are stored as given, and the settings model keeps the collection
 * references it receives rather than copies.
 */
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class AzureCollectingRulesSettingsModel
    {
        private readonly IReadOnlyCollection<AzureCollectingRulesRegionModel> _regions;
        private readonly bool _selectedAllRegions;
        private readonly string _wildcardFilter;
        private readonly IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> _includedResourceGroups;
        /// <summary>
        /// Both lists use the same element type, so only the property an entry came from tells an
        /// included path from an excluded one.
        /// </summary>
        private readonly IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> _excludedResourceGroups;

        public AzureCollectingRulesSettingsModel(
            IReadOnlyCollection<AzureCollectingRulesRegionModel> regions,
            bool selectedAllRegions,
            string wildcardFilter,
            IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> includedResourceGroups,
            IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> excludedResourceGroups
        )
        {
            _regions = regions;
            _wildcardFilter = wildcardFilter;
            _selectedAllRegions = selectedAllRegions;
            _includedResourceGroups = includedResourceGroups;
            _excludedResourceGroups = excludedResourceGroups;
        }

        public IReadOnlyCollection<AzureCollectingRulesRegionModel> Regions => _regions;
        public bool SelectedAllRegions => _selectedAllRegions;
        public string WildcardFilter => _wildcardFilter;

        public IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> IncludedResourceGroups =>
            _includedResourceGroups;

        public IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> ExcludedResourceGroups =>
            _excludedResourceGroups;
    }

    public class AzureCollectingRulesExcludedResourceGroupPathModel
    {
        private readonly string _folderPath;

        public AzureCollectingRulesExcludedResourceGroupPathModel(string folderPath)
        {
            _folderPath = folderPath;
        }

        public string FolderPath => _folderPath;
    }

    /// <summary>
    /// Holds only a region name, with no index, unlike the RegionIndex kept by the AWS connection.
    /// </summary>
    public class AzureCollectingRulesRegionModel
    {
        private readonly string _name;

        public AzureCollectingRulesRegionModel(string name)
        {
            _name = name;
        }

        public string Name => _name;
    }
}
