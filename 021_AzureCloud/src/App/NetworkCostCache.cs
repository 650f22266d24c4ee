/*
 * Keeps network cost records keyed by resource name, matched without regard to case. Each batch
 * passed to CacheNetworkCosts is merged into what is already stored, and GetResourceNetworkCost
 * gives null for a name that was never cached.
 */
using System;
using System.Collections.Generic;
using AzureCloud.API.Models.Costs;

namespace App
{
    internal class NetworkCostCache : INetworkCostCache
    {
        private System.Collections.Generic.Dictionary<string, ResourceNetworkCostDataItem> _storedNetworkCosts;

        public NetworkCostCache()
        {
            _storedNetworkCosts = new Dictionary<string, ResourceNetworkCostDataItem>(StringComparer.OrdinalIgnoreCase);
        }

        public void CacheNetworkCosts(Dictionary<string, ResourceNetworkCostDataItem> retrievedResults)
        {
            foreach (var entry in retrievedResults)
            {
                // Indexer assignment overwrites instead of throwing, so a later batch replaces an
                // earlier record for the same name, e.g. "VM1" then "vm1" keeps only the second.
                _storedNetworkCosts[entry.Key] = entry.Value;
            }
        }

        public ResourceNetworkCostDataItem GetResourceNetworkCost(string resourceName)
        {
            if (!_storedNetworkCosts.TryGetValue(resourceName, out var networkCost))
            {
                return null;
            }

            return networkCost;
        }
    }
}
