using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Services.ResourceGroupsAllocation;
using AzureCloud.API.Settings;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// The connections' collecting rules, the primary connection's first: each resource group goes
    /// to the first connection whose rules take it, so connections that share a subscription do not
    /// collect the same groups twice.
    /// </summary>
    public sealed class CollectingRules : IAzureDataItemsAllocationService
    {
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
                var rules = OrderedCollectingRules.FirstOrDefault(r => Takes(r, resourceGroup));
                if (rules != null)
                {
                    split[rules.ConnectionId].Add(resourceGroup);
                }
            }

            return split;
        }

        /// <summary>
        /// An excluded group is never taken and an included one always; any other group is taken
        /// when its region is selected and its name matches the wildcard filter (* and ?), if any.
        /// </summary>
        private static bool Takes(AzureCollectingRulesSettingsItem rules, ResourceGroup resourceGroup)
        {
            if (Contains(rules.ExcludedResourceGroups, resourceGroup.Name))
            {
                return false;
            }

            if (Contains(rules.IncludedResourceGroups, resourceGroup.Name))
            {
                return true;
            }

            var regionSelected = rules.SelectedAllRegions || Contains(rules.Regions, resourceGroup.Location);
            return regionSelected && (string.IsNullOrEmpty(rules.WildcardFilter) ||
                Regex.IsMatch(resourceGroup.Name ?? string.Empty, "^" + Regex.Escape(rules.WildcardFilter).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase));
        }

        private static bool Contains(IEnumerable<string> values, string value) =>
            values != null && value != null && values.Contains(value, StringComparer.OrdinalIgnoreCase);
    }
}
