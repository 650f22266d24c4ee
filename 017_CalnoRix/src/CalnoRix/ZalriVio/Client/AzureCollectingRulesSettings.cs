/*
 * Holds the rules that narrow which regions and resource groups are collected, as properties
 * tagged for the configuration layer with audit labels. A new instance starts with empty region
 * and resource group collections, the all-regions flag set and an empty wildcard filter.
 * SynchronizeChanges folds another instance into this one: the three keyed collections go through
 * ChangesetMerger and the results replace the current ones, while the flag and the filter are
 * simply overwritten from the copy.
 */
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Interfaces;

namespace CalnoRix.ZalriVio.Client
{
    public class AzureCollectingRulesSettings
    {
        public AzureCollectingRulesSettings()
        {
            // Default values
            Regions = new KeyedConfigurationCollection<AzureCollectingRulesRegion>();
            // The flag starts set even though Regions starts empty, so a fresh instance has the
            // all-regions flag on with no regions listed.
            SelectedAllRegions = true;
            // An empty string rather than null, so code reading the filter of a new instance gets
            // a non-null value.
            WildcardFilter = string.Empty;
            IncludedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
            ExcludedResourceGroups = new KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>();
        }

        private KeyedConfigurationCollection<AzureCollectingRulesRegion> _regions;
        /// <summary>
        /// IsCollection marks this as a keyed collection element for the configuration layer;
        /// AuditName is the label attached to it.
        /// </summary>
        [ConfigElement(IsCollection = true, AuditName = "Regions")]
        public KeyedConfigurationCollection<AzureCollectingRulesRegion> Regions
        {
            get { return _regions; }
            set { _regions = value; }
        }

        private string _wildcardFilter;
        [ConfigAttribute(AuditName = "Wildcard filter")]
        public string WildcardFilter
        {
            get { return _wildcardFilter; }
            set { _wildcardFilter = value; }
        }

        private bool _selectedAllRegions;
        [ConfigAttribute(AuditName = "Selected all regions")]
        public bool SelectedAllRegions
        {
            get { return _selectedAllRegions; }
            set { _selectedAllRegions = value; }
        }

        private KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> _includedResourceGroups;
        [ConfigElement(IsCollection = true, AuditName = "Included resource groups")]
        public KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> IncludedResourceGroups
        {
            get { return _includedResourceGroups; }
            set { _includedResourceGroups = value; }
        }

        private KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> _excludedResourceGroups;
        [ConfigElement(IsCollection = true, AuditName = "Excluded resource groups")]
        public KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath> ExcludedResourceGroups
        {
            get { return _excludedResourceGroups; }
            set { _excludedResourceGroups = value; }
        }

        /// <summary>
        /// The copy must not be null, since its members are read directly. Collections are merged
        /// through ChangesetMerger and the property takes whatever collection the merger returns,
        /// which need not be the instance held before the call.
        /// </summary>
        public void SynchronizeChanges(AzureCollectingRulesSettings copy)
        {
            Regions = global::FolderTreeSync.ChangesetMerger.MergeAzureCollectingRegions(Regions, copy.Regions);
            // Scalar values are not merged: the copy's flag and filter always win, even when they
            // are empty or false.
            SelectedAllRegions = copy.SelectedAllRegions;
            WildcardFilter = copy.WildcardFilter;
            IncludedResourceGroups = global::FolderTreeSync.ChangesetMerger.MergeAzureExcludedResourceGroups(IncludedResourceGroups, copy.IncludedResourceGroups);
            ExcludedResourceGroups = global::FolderTreeSync.ChangesetMerger.MergeAzureExcludedResourceGroups(ExcludedResourceGroups, copy.ExcludedResourceGroups);
        }
    }
}
