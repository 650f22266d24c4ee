using System;
using System.Collections.Generic;
using System.Linq;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Services.ResourceGroupsAllocation;
using AzureCloud.API.Settings;
using log4net;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// The connections' collecting rules, the primary connection's first: each resource group goes
    /// to the first connection whose rules take it, so connections that share a subscription do not
    /// collect the same groups twice.
    /// </summary>
    public sealed class CollectingRules : IAzureDataItemsAllocationService
    {
        private readonly ResourceGroupAllocationFilter filter = new ResourceGroupAllocationFilter(LogManager.GetLogger(typeof(CollectingRules)));

        public CollectingRules(AzureCollectingRulesSettings settings)
        {
            OrderedCollectingRules = new AzureCollectingRulesKeyedCollection();
            foreach (var rules in (settings?.CollectingRules ?? new List<AzureCollectingRulesSettingsItem>()).OrderByDescending(r => r.PrimaryConnection))
            {
                if (!OrderedCollectingRules.Contains(rules.ConnectionId))
                {
                    OrderedCollectingRules.Add(rules);
                }
            }

            PrimaryCollectingRules = OrderedCollectingRules.FirstOrDefault(r => r.PrimaryConnection);
        }

        public AzureCollectingRulesKeyedCollection OrderedCollectingRules { get; }

        public AzureCollectingRulesSettingsItem PrimaryCollectingRules { get; }

        public Dictionary<string, ICollection<ResourceGroup>> GetResourceGroupsSplittedByConnections(ICollection<ResourceGroup> resourceGroups)
        {
            var split = OrderedCollectingRules.ToDictionary(r => r.ConnectionId, r => (ICollection<ResourceGroup>)new List<ResourceGroup>(), StringComparer.OrdinalIgnoreCase);
            foreach (var resourceGroup in resourceGroups)
            {
                var rules = OrderedCollectingRules.FirstOrDefault(r => filter.Run(resourceGroup, r));
                if (rules != null)
                {
                    split[rules.ConnectionId].Add(resourceGroup);
                }
            }

            return split;
        }
    }
}
