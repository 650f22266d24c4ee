/*
 * Filters source items down to allowed runtime types and picks, from the allocation service's
 * split of resource groups across connections, the groups keyed to this catalog's client.
 */
using System;
using System.Collections.Generic;
using AzureCloud.API.Models;
using AzureCloud.API.Models.ResourceGroups;

namespace App
{
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        private void AddIfAllowedType(List<IAzureSourceItem> addedItems, IAzureSourceItem item)
        {
            // Matches the exact runtime type, so a subclass of an allowed type is skipped unless
            // listed itself.
            if (allowedItemTypes.Contains(item.GetType()))
            {
                addedItems.Add(item);
            }
        }

        private ICollection<ResourceGroup> SelectResourceGroupsForConnection(AzureBaseSimpleCollectionResponse<ResourceGroup> resourceGroupsResponse)
        {
            var resourceGroupsSeparatedBySub = allocationService.GetResourceGroupsSplittedByConnections(resourceGroupsResponse.value);

            // Groups assigned to other connections are dropped.
            return resourceGroupsSeparatedBySub[clientId];
        }
    }
}
