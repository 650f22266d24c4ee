/*
 * Maps Azure collecting-rule settings onto the communication model item, keeping the wildcard
 * filter and all-regions flag as they are and flattening the region and resource group collections
 * into string lists.
 */
using System.Linq;
using CalnoRix.Communication;

namespace CalnoRix.ZalriVio.Client.Extensions
{ 
    public static class AzureConnectionExtensions
    {
        /// <summary>
        /// Each entry's Value gives a region name or a resource group folder path, and each list is
        /// built with ToList, so it is not affected by later changes to the source collections.
        /// </summary>
        public static AzureCollectingRulesSettingsCommunicationModelItem ToCommunicationAzureCollectingRulesSettings(this AzureCollectingRulesSettings collectingRulesSettings) => new AzureCollectingRulesSettingsCommunicationModelItem
        {
            WildcardFilter = collectingRulesSettings.WildcardFilter,
            Regions = collectingRulesSettings.Regions.Select(x => x.Value.Name).ToList(),
            SelectedAllRegions = collectingRulesSettings.SelectedAllRegions,
            IncludedResourceGroups = collectingRulesSettings.IncludedResourceGroups.Select(x => x.Value.FolderPath).ToList(),
            ExcludedResourceGroups = collectingRulesSettings.ExcludedResourceGroups.Select(x => x.Value.FolderPath).ToList()
        };
    }
}
