using AzureCloud.API.Models;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.GeoRegions;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.SessionHosts;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Tenant;
using AzureCloud.API.Models.Usages;
using AzureCloud.API.Models.UserSessions;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Models.VirtualMachineScaleSets;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;
using AzureCloud.API.Models.Workspaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    /// <summary>
    /// The fetch routines the catalogue registers per data type: each reads its item's list through
    /// the item's fetch context and, on success, queues the items found below it.
    /// </summary>
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        public async Task<IReadOnlyCollection<ResourceGroup>> FetchResourceGroups(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken)
        {
            var groups = new List<ResourceGroup>();
            foreach (var subscription in await FetchConnectionSubscriptions(authHeader, cancellationToken))
            {
                var item = new ResourceGroupsSourceItem(subscription.subscriptionId, subscription.displayName);
                groups.AddRange((await azureApi.GetResourceGroups(authHeader, new ListOptions(item), cancellationToken)).value);
            }

            return groups;
        }

        public async Task<IReadOnlyCollection<Location>> FetchLocations(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken)
        {
            var locations = new List<Location>();
            foreach (var subscription in await FetchConnectionSubscriptions(authHeader, cancellationToken))
            {
                var item = new LocationsSourceItem(subscription.subscriptionId);
                locations.AddRange((await azureApi.GetLocations(authHeader, new ListOptions(item), cancellationToken)).value);
            }

            return locations;
        }

        /// <summary>
        /// Clears the cached lookup so the next call goes to the service again.
        /// </summary>
        public void ClearCache() => cache.Clear();

        private async Task<IEnumerable<Subscription>> FetchConnectionSubscriptions(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken)
        {
            var subscriptions = await FetchSubscriptions(authHeader, cancellationToken);
            return string.IsNullOrEmpty(subscriptionIdFilter) ? subscriptions : subscriptions.Where(MatchesSubscription);
        }

        private async Task<(AzureResponse, List<IAzureSourceItem>)> FetchAndExpand<T>(IAzureSourceItem sourceItem, Func<Task<T>> fetch, Action<T, List<IAzureSourceItem>> expand = null)
            where T : AzureResponse
        {
            var response = await AllocateItemsAsync(sourceItem, fetch);
            var items = new List<IAzureSourceItem>();
            if (!response.IsError)
            {
                expand?.Invoke(response, items);
            }

            return (response, items);
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsPagedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, () => azureApi.GetSubscriptions(az, new ListOptions(sourceItem), cancellationToken), (response, items) =>
            {
                if (!string.IsNullOrEmpty(subscriptionIdFilter))
                {
                    response.value = response.value.Where(MatchesSubscription).ToList();
                }

                if (!((SubscriptionsSourceItem)sourceItem).CreateDescendants)
                {
                    return;
                }

                foreach (var subscription in response.value)
                {
                    foreach (var child in GetSubscriptionChildren(subscription))
                    {
                        AddIfAllowedType(items, child);
                    }
                }
            });

        private IEnumerable<IAzureSourceItem> GetSubscriptionChildren(Subscription subscription)
        {
            var id = subscription.subscriptionId;
            yield return new TenantSourceItem(subscription.tenantId, id);
            yield return new ResourceGroupsSourceItem(id, subscription.displayName);
            yield return new LocationsSourceItem(id);
            yield return new GeoRegionsSourceItem(id);
            yield return new NetworkInterfacesSourceItem(id);
            yield return new VirtualMachinesAndDisksSourceItem(id);
            yield return new VirtualMachineScaleSetsSourceItem(id);
            if (!ignoredSubscriptions.Contains(id))
            {
                yield return new HealthSourceItem(id);
            }

            yield return new BudgetSourceItem(id);
            yield return new ReportRequest(id);

            var exportType = settingsAccessor.GetCostExportType();
            var costName = settingsAccessor.GetCostName();
            yield return new CostSourceItem(id, exportType, costName);
            yield return new ForecastCostSourceItem(id, exportType, costName);
            yield return new LastBillingMonthCostSourceItem(id, exportType, costName);
            yield return new RegionCostSourceItem(id, exportType, costName);
            yield return new AnnualCostSourceItem(id, exportType, costName);
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new TenantIdFetchContext { Source = this, Authorization = az, SourceItem = sourceItem, Token = cancellationToken };
            var filter = new TenantFilter { Tenant = (TenantSourceItem)sourceItem };
            return FetchAndExpand(sourceItem, context.FetchTenantIds, (response, items) => response.value = response.value.Where(filter.IsNotScopeTenant).ToList());
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsByRegionAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new ResourceGroupFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken };
            var parent = (ResourceGroupsSourceItem)sourceItem;
            return FetchAndExpand(sourceItem, context.FetchResourceGroups, (response, items) =>
            {
                // Only this connection's share of the groups is reported and walked.
                response.value = SelectResourceGroupsForConnection(response).ToList();
                if (!parent.CreateDescendants)
                {
                    return;
                }

                foreach (var group in response.value)
                {
                    AddIfAllowedType(items, new WorkspacesSourceItem(parent.SubscriptionId, group.Name));
                    AddIfAllowedType(items, new ApplicationGroupsSourceItem(parent.SubscriptionId, parent.SubscriptionName, group.Name));
                    AddIfAllowedType(items, new HostPoolsSourceItem(parent.SubscriptionId, parent.SubscriptionName, group.Name));
                }
            });
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsSortedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new HostPoolFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken };
            var parent = (HostPoolsSourceItem)sourceItem;
            return FetchAndExpand(sourceItem, context.FetchHostPools, (response, items) =>
            {
                foreach (var hostPool in response.value)
                {
                    hostPool.ResourceGroupName = parent.ResourceGroupName;
                    hostPool.SubscriptionName = parent.SubscriptionName;
                    AddIfAllowedType(items, new SessionHostsSourceItem(parent.SubscriptionId, parent.ResourceGroupName, hostPool.name));
                    AddIfAllowedType(items, new UserSessionsSourceItem(parent.SubscriptionId, parent.ResourceGroupName, hostPool.name));
                }
            });
        }

        private async Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsWithSecondaryAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            // The directory look-ups of the users' e-mail take the secondary header.
            var context = new UserSessionFetchContext { Loader = this, AuthHeader = az, UserAuthHeader = ms, SourceItem = sourceItem, CancellationToken = cancellationToken };
            var result = await FetchAndExpand(sourceItem, context.FetchUserSessions);
            if (!result.Item1.IsError)
            {
                await Task.WhenAll(((AzureBaseSimpleCollectionResponse<UserSession>)result.Item1).value.Select(context.ResolveUserEmailAsync));
            }

            return result;
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsBatchAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new GeoRegionFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken };
            return FetchAndExpand(sourceItem, context.FetchGeoRegions, (response, items) =>
            {
                foreach (var region in response.value)
                {
                    AddIfAllowedType(items, new UsagesSourceItem(sourceItem.SubscriptionId, region.name));
                }
            });
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsPagedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new UsageFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken };
            return FetchAndExpand(sourceItem, context.FetchUsages, (response, items) =>
            {
                response.value = response.value.Where(SelectorCache.Instance.HasUsage).ToList();
                foreach (var usage in response.value)
                {
                    usage.SubscriptionId = sourceItem.SubscriptionId;
                    usage.Location = ((UsagesSourceItem)sourceItem).RegionName;
                }
            });
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsRetryAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new ResourceGraphFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, ResourceGraphSourceItem = (IResourceGraphSourceItem)sourceItem, CancellationToken = cancellationToken };
            return FetchAndExpand(sourceItem, context.FetchResourceGraphItems, (response, items) =>
            {
                // One SKU query per location the machines and disks stand in.
                var locations = response.value.GroupBy(SelectorCache.Instance.SelectLocation).Select(SelectorCache.Instance.SelectGroupKey).Where(SelectorCache.Instance.IsNotNullOrWhiteSpace);
                foreach (var location in locations)
                {
                    AddIfAllowedType(items, new SkuDetailsSourceItem(sourceItem.SubscriptionId, location));
                }
            });
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsSequentialAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            var context = new ScaleSetFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken };
            return FetchAndExpand(sourceItem, context.FetchScaleSets, (response, items) =>
            {
                foreach (var scaleSet in response.value)
                {
                    AddIfAllowedType(items, new VirtualMachineScaleSetsVMsSourceItem(sourceItem.SubscriptionId, scaleSet.ResourceGroupName, scaleSet.Name));
                }
            });
        }

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsParallelAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new ScaleSetVmFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchScaleSetVms);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsFromCacheAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new SkuFetchContext { Loader = this, SkuFilter = ((SkuDetailsSourceItem)sourceItem).Location, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchSkus,
                (response, items) => response.value.ForEach(sku => sku.Location = ((SkuDetailsSourceItem)sourceItem).Location));

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsFilteredAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new MetricFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchMetrics);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsByTypeAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new NetworkInterfaceFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchNetworkInterfaces);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsWithRetryAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new HealthRecordFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchHealthRecords);

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsCachedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new PendingFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchWorkspaces);

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsThrottledAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new SessionHostFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchSessionHosts);

        private Task<(AzureResponse, List<IAzureSourceItem>)> AllocateGroupsStreamedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new DesktopFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchDesktops);

        private Task<(AzureResponse, List<IAzureSourceItem>)> CollectAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new LocationFetchContext { Loader = this, AuthHeader = az, SourceItem = sourceItem, CancellationToken = cancellationToken }.FetchLocations);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsFilteredAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, () => azureApi.GenerateCostDetailsReport(az, new GenerateReportRequest((ReportRequest)sourceItem), cancellationToken));

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsLegacyAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new CostsRequestContext { Loader = this, AuthHeader = az, CostItem = (ForecastCostSourceItem)sourceItem, CancellationToken = cancellationToken }.FetchForecastCosts,
                (response, items) => response.CostType = CostType.Forecast);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsBatchAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new LastBillingMonthCostFetchContext { Loader = this, AuthHeader = az, CostItem = (LastBillingMonthCostSourceItem)sourceItem, CancellationToken = cancellationToken }.FetchLastBillingMonthCosts,
                (response, items) => response.CostType = CostType.LastMonth);

        private Task<(AzureResponse, List<IAzureSourceItem>)> FetchItemsSortedAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken) =>
            FetchAndExpand(sourceItem, new RegionCostFetchContext { Loader = this, AuthHeader = az, CostItem = (RegionCostSourceItem)sourceItem, CancellationToken = cancellationToken }.FetchRegionCosts,
                (response, items) => response.CostType = CostType.Regions);
    }
}
