using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Utils;

namespace App
{
    /// <summary>
    /// The costs of one kind of cost query, kept from its last answer per subscription: the cost of
    /// each resource, the overall totals of each resource group and subscription, the
    /// subscription's total (as the forecast gives it) and its costs by region and by month. Ids
    /// compare without regard to case; what a query did not name has no cost (HasCost false).
    /// </summary>
    internal sealed class CostCalculator : ICostRecordProvider
    {
        private readonly ExportType _costExportType;
        private readonly ConcurrentDictionary<string, CostRecord> _itemCosts = new ConcurrentDictionary<string, CostRecord>();
        private readonly ConcurrentDictionary<string, ItemsContainerCost> _containerCosts = new ConcurrentDictionary<string, ItemsContainerCost>();
        private readonly ConcurrentDictionary<string, IReadOnlyCollection<CostRecord>> _regionCosts = new ConcurrentDictionary<string, IReadOnlyCollection<CostRecord>>();
        private readonly ConcurrentDictionary<string, IReadOnlyCollection<CostRecord>> _annualCosts = new ConcurrentDictionary<string, IReadOnlyCollection<CostRecord>>();

        public CostCalculator(ExportType costExportType)
        {
            _costExportType = costExportType;
        }

        public CostRecord GetItemCostRecord(string resourceId) =>
            _itemCosts.TryGetValue(resourceId.NormalizeAzureString() ?? string.Empty, out var record) ? record : new CostRecord { ResouceId = resourceId };

        public ItemsContainerCost GetContainerCostRecord(string containerId) =>
            _containerCosts.TryGetValue(containerId.NormalizeAzureString() ?? string.Empty, out var container) ? container : new ItemsContainerCost(containerId, _costExportType);

        public IReadOnlyCollection<CostRecord> GetRegionCosts(string subscriptionId) =>
            _regionCosts.TryGetValue(SubscriptionKey(subscriptionId), out var records) ? records : new List<CostRecord>();

        public IReadOnlyCollection<CostRecord> GetAnnualCosts(string subscriptionId) =>
            _annualCosts.TryGetValue(SubscriptionKey(subscriptionId), out var records) ? records : new List<CostRecord>();

        /// <summary>
        /// Keeps each resource's cost (the rows of one resource, as days of a month, add up) and
        /// adds it to its resource group's and subscription's overall totals; returns
        /// the ids of the resources named and of the containers whose totals they change.
        /// </summary>
        public IReadOnlyCollection<string> PrepareCostData(Cost cost)
        {
            var subscriptionPath = SubscriptionPath(cost.SubscriptionId);
            foreach (var key in _itemCosts.Keys.Where(k => k.StartsWith(subscriptionPath + "/", StringComparison.Ordinal)))
            {
                _itemCosts.TryRemove(key, out _);
            }

            foreach (var key in _containerCosts.Keys.Where(k => k == subscriptionPath || k.StartsWith(subscriptionPath + "/", StringComparison.Ordinal)))
            {
                _containerCosts.TryRemove(key, out _);
            }

            var ids = new List<string>();
            foreach (var record in cost.CostRecords.Where(r => r.HasCost && !string.IsNullOrEmpty(r.ResouceId)))
            {
                var id = record.ResouceId.NormalizeAzureString();
                Add(_itemCosts.GetOrAdd(id, _ => new CostRecord { ResouceId = record.ResouceId }), record);
                ids.Add(id);

                var resourceGroup = AzureStringUtils.ExtractResourceGroupNameFromAzureId(id);
                var containers = resourceGroup == null
                    ? new[] { subscriptionPath }
                    : new[] { subscriptionPath, subscriptionPath + "/resourcegroups/" + resourceGroup };
                foreach (var containerId in containers)
                {
                    Add(_containerCosts.GetOrAdd(containerId, _ => new ItemsContainerCost(containerId, _costExportType)).All, record);
                    ids.Add(containerId);
                }
            }

            return ids.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// The forecast's rows (per resource group) add up to the subscription's forecast, kept as
        /// the subscription's own cost.
        /// </summary>
        public IReadOnlyCollection<string> PrepareForecastCostData(Cost cost)
        {
            var subscriptionPath = SubscriptionPath(cost.SubscriptionId);
            var total = new CostRecord { ResouceId = subscriptionPath };
            foreach (var record in cost.CostRecords.Where(r => r.HasCost))
            {
                Add(total, record);
            }

            _itemCosts[subscriptionPath] = total;
            return new[] { subscriptionPath };
        }

        public IReadOnlyCollection<string> PrepareRegionsCostData(Cost cost)
        {
            _regionCosts[SubscriptionKey(cost.SubscriptionId)] = cost.CostRecords.Where(r => r.HasCost).ToList();
            return new[] { SubscriptionPath(cost.SubscriptionId) };
        }

        public IReadOnlyCollection<string> PrepareAnnualCostData(Cost cost)
        {
            _annualCosts[SubscriptionKey(cost.SubscriptionId)] = cost.CostRecords.Where(r => r.HasCost).OrderBy(r => r.BillingMonth).ToList();
            return new[] { SubscriptionPath(cost.SubscriptionId) };
        }

        private static string SubscriptionKey(string subscriptionIdOrPath) =>
            ((subscriptionIdOrPath ?? string.Empty).Contains("/") ? subscriptionIdOrPath.ExtractSubscriptionIdFromAzureId() : subscriptionIdOrPath).NormalizeAzureString() ?? string.Empty;

        private static string SubscriptionPath(string subscriptionId) => "/subscriptions/" + SubscriptionKey(subscriptionId);

        private static void Add(CostRecord total, CostRecord record)
        {
            total.Cost += record.Cost;
            total.HasCost = true;
            total.Currency = record.Currency;
            total.ResourceLocation = total.ResourceLocation ?? record.ResourceLocation;
            total.BillingMonth = total.BillingMonth ?? record.BillingMonth;
        }
    }
}
