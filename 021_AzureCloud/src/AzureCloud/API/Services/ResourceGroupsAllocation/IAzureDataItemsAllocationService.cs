/*
 * Splits resource groups by connection key, and exposes the ordered and the primary collecting
 * rules.
 */
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Settings;
using System.Collections.Generic;

namespace AzureCloud.API.Services.ResourceGroupsAllocation
{
    public interface IAzureDataItemsAllocationService
    {
        Dictionary<string, ICollection<ResourceGroup>> GetResourceGroupsSplittedByConnections(
          ICollection<ResourceGroup> resourceGroups);

        AzureCollectingRulesKeyedCollection OrderedCollectingRules { get; }

        AzureCollectingRulesSettingsItem PrimaryCollectingRules { get; }
    }
}
