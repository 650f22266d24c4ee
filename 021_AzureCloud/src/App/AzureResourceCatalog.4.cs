/*
 * Gathers helpers that the catalog's Azure fetch logic relies on: a subscription filter, a cache
 * of selector and predicate delegates for LINQ queries, and a set of per-request context objects.
 * Each context stores the catalog, an authorization header, a source item or cost item, and a
 * cancellation token in fields. It then exposes one parameterless method that forwards those
 * values to the matching call on the catalog's azureApi client. Because the values sit in fields,
 * a context can serve as a delegate target and be invoked later, but every field the method reads
 * must be set before it runs.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.GeoRegions;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Tenant;
using AzureCloud.API.Models.Usages;
using System.Net.Http.Headers;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Metrics;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Models.VirtualMachineScaleSets;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;

namespace App
{
    partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        /// <summary>
        /// Returns true only when the subscription's id equals subscriptionIdFilter under an
        /// ordinal, case-insensitive comparison, so "ABC-1" matches "abc-1" with no culture rules
        /// applied.
        /// </summary>
        private bool MatchesSubscription(Subscription subscription)
        {
            // A null subscriptionIdFilter makes this return false, while a null subscriptionId
            // throws because Equals is called on it.
            return subscription.subscriptionId.Equals(subscriptionIdFilter, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Pairs one shared instance with static delegate fields whose targets can be the instance
        /// methods below, letting queries reuse one delegate instead of creating a new one per
        /// call.
        /// </summary>
        [global::System.Serializable]
        private sealed class SelectorCache
        {
            /// <summary>
            /// The instance methods read no instance state, so this single object can serve every
            /// caller.
            /// </summary>
            public static readonly AzureResourceCatalog.SelectorCache Instance = new AzureResourceCatalog.SelectorCache();
            /// <summary>
            /// The static delegate fields have no initializer and stay null until something assigns
            /// them.
            /// </summary>
            public static Func<Subscription, string> SubscriptionIdSelector;
            public static Func<Subscription, string> SubscriptionKeySelector;
            public static Func<ResourceGroup, string> ResourceGroupNameSelector;
            public static Func<IAzureResourceGraphBaseItem, string> LocationSelector;
            public static Func<IGrouping<string, IAzureResourceGraphBaseItem>, string> GroupKeySelector;
            public static Func<string, bool> IsNotBlank;
            public static Func<Usage, bool> HasCurrentUsage;

            internal string SelectSubscriptionId(Subscription subscription) => subscription.subscriptionId;

            /// <summary>
            /// Returns the same subscriptionId as SelectSubscriptionId, so keying by one and
            /// projecting by the other give identical strings.
            /// </summary>
            internal string SelectSubscriptionKey(Subscription subscription) => subscription.subscriptionId;

            internal string SelectResourceGroupName(ResourceGroup resourceGroup) => resourceGroup.Name;

            internal string SelectLocation(IAzureResourceGraphBaseItem item) => item.Location;

            /// <summary>
            /// For a grouping built with SelectLocation, this key is the shared Location string of
            /// the items in the group.
            /// </summary>
            internal string SelectGroupKey(IGrouping<string, IAzureResourceGraphBaseItem> group) => group.Key;

            /// <summary>
            /// Filters out null, empty and whitespace-only strings: "eastus" passes, while "" and "
            /// " do not.
            /// </summary>
            internal bool IsNotNullOrWhiteSpace(string value) => !string.IsNullOrWhiteSpace(value);

            /// <summary>
            /// Keeps only usages whose currentValue is nonzero, so 0 is dropped and any other
            /// value, negative ones included, passes.
            /// </summary>
            internal bool HasUsage(Usage usage) => usage.currentValue != 0;

            public SelectorCache()
            {
            }
        }

        /// <summary>
        /// Carries the arguments for a tenant list request so that FetchTenantIds can run without
        /// parameters.
        /// </summary>
        private sealed class TenantIdFetchContext
        {
            public AzureResourceCatalog Source;

            public AuthenticationHeaderValue Authorization;

            public IAzureSourceItem SourceItem;

            public CancellationToken Token;

            /// <summary>
            /// Builds a new ListOptions from SourceItem on each call and returns the client's task
            /// without awaiting it, so failures reach whoever awaits the result. Source must be
            /// non-null or the call throws before the client is reached.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<TenantIdDescription>> FetchTenantIds() => Source.azureApi.GetTenants(Authorization, new ListOptions(SourceItem), Token);
        }

        /// <summary>
        /// Predicate holder for excluding the scope tenant from a tenant list; Tenant must be
        /// assigned before IsNotScopeTenant runs.
        /// </summary>
        private sealed class TenantFilter
        {
            public TenantSourceItem Tenant;

            /// <summary>
            /// Uses invariant-culture, case-insensitive rules, unlike the ordinal comparison in
            /// MatchesSubscription. It returns false for the scope tenant and true for every other
            /// tenant, so Where with this predicate drops the scope tenant. A null TenantId throws.
            /// </summary>
            internal bool IsNotScopeTenant(TenantIdDescription tenant) => !tenant.TenantId.Equals(Tenant.ScopeTenantId, StringComparison.InvariantCultureIgnoreCase);
        }

        private sealed class ResourceGroupFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Same shape as FetchTenantIds: a fresh ListOptions on each call and the task returned
            /// unawaited.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<ResourceGroup>> FetchResourceGroups() => Loader.azureApi.GetResourceGroups(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class NetworkInterfaceFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<NetworkInterface>> FetchNetworkInterfaces() => Loader.azureApi.GetNetworkInterfaces(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class HealthRecordFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<HealthRecord>> FetchHealthRecords() => Loader.azureApi.GetHealthRecords(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class ScaleSetFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<VirtualMachineScaleSetsRecord>> FetchScaleSets() => Loader.azureApi.GetVirtualMachineScaleSets(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class ScaleSetVmFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<VirtualMachineScalesSetsVMsRecord>> FetchScaleSetVms() => Loader.azureApi.GetVirtualMachineScaleSetVms(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        /// <summary>
        /// The only list context with an extra argument: SkuFilter goes ahead of the header in the
        /// GetSkuDetails call and is forwarded unchanged.
        /// </summary>
        private sealed class SkuFetchContext
        {
            public AzureResourceCatalog Loader;

            public string SkuFilter;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<SkuDetail>> FetchSkus() => Loader.azureApi.GetSkuDetails(SkuFilter, AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        /// <summary>
        /// Unlike the list contexts, the cost contexts hold a typed cost source item rather than an
        /// IAzureSourceItem, and they wrap it in CostQueryOptions instead of ListOptions.
        /// </summary>
        private sealed class CostsRequestContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public ForecastCostSourceItem CostItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Only the forecast goes to GetCostsForPeriod. The last billing month, region,
            /// annual and base contexts below all call GetCostsAsync, and their CostItem type alone
            /// sets the query.
            /// </summary>
            internal Task<Costs> FetchForecastCosts() => Loader.azureApi.GetCostsForPeriod(AuthHeader, new CostQueryOptions(CostItem), CancellationToken);
        }

        private sealed class LastBillingMonthCostFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public LastBillingMonthCostSourceItem CostItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Apart from the declared type of CostItem, this context matches the region, annual
            /// and base cost contexts that follow.
            /// </summary>
            internal Task<Costs> FetchLastBillingMonthCosts() => Loader.azureApi.GetCosts(AuthHeader, new CostQueryOptions(CostItem), CancellationToken);
        }

        private sealed class RegionCostFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public RegionCostSourceItem CostItem;

            public CancellationToken CancellationToken;

            internal Task<Costs> FetchRegionCosts() => Loader.azureApi.GetCosts(AuthHeader, new CostQueryOptions(CostItem), CancellationToken);
        }

        private sealed class AnnualCostFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public AnnualCostSourceItem CostItem;

            public CancellationToken CancellationToken;

            internal Task<Costs> FetchAnnualCosts() => Loader.azureApi.GetCosts(AuthHeader, new CostQueryOptions(CostItem), CancellationToken);
        }

        private sealed class BaseCostFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public BaseCostSourceItem CostItem;

            public CancellationToken CancellationToken;

            internal Task<Costs> FetchBaseCosts() => Loader.azureApi.GetCosts(AuthHeader, new CostQueryOptions(CostItem), CancellationToken);
        }

        /// <summary>
        /// ResourceGraphSourceItem builds the query options; the client posts them to its own
        /// resource manager address.
        /// </summary>
        private sealed class ResourceGraphFetchContext
        {
            public AzureResourceCatalog Loader;

            public IAzureSourceItem SourceItem;

            public AuthenticationHeaderValue AuthHeader;

            public IResourceGraphSourceItem ResourceGraphSourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Passes null as the first argument of GetResourceGraphItems and builds
            /// ResourceGraphQueryOptions from ResourceGraphSourceItem, which must therefore be
            /// assigned before the call.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<IAzureResourceGraphBaseItem>> FetchResourceGraphItems() => Loader.azureApi.GetResourceGraphItems(null, AuthHeader, new ResourceGraphQueryOptions(ResourceGraphSourceItem), CancellationToken);
        }

        private sealed class GeoRegionFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Like the other list contexts, it reads SourceItem only to build ListOptions and
            /// passes the token straight through, so cancellation handling belongs to the client.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<GeoRegion>> FetchGeoRegions() => Loader.azureApi.GetGeoRegions(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class UsageFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// The usage list returned here contains every usage the client returns; zero values
            /// are only removed where a caller applies HasUsage.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<Usage>> FetchUsages() => Loader.azureApi.GetUsages(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class MetricFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Each call builds new options and returns a new task, so invoking it twice yields two
            /// independent tasks.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<Metric>> FetchMetrics() => Loader.azureApi.GetMetrics(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class HostPoolFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Loader must be assigned; reading azureApi through a null Loader throws a
            /// NullReferenceException before any task exists.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<HostPool>> FetchHostPools() => Loader.azureApi.GetHostPools(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed class ApplicationGroupFetchContext
        {
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            public CancellationToken CancellationToken;

            /// <summary>
            /// Returns the client's task directly, so exceptions the client throws synchronously
            /// surface at this call, not at the await.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<ApplicationGroup>> FetchApplicationGroups() => Loader.azureApi.GetApplicationGroups(AuthHeader, new ListOptions(SourceItem), CancellationToken);
        }

        private sealed partial class PendingFetchContext
        {
            /// <summary>
            /// Holds the same four values as the list contexts; because the class is partial, its
            /// members can be spread across several declarations.
            /// </summary>
            public AzureResourceCatalog Loader;

            public AuthenticationHeaderValue AuthHeader;

            public IAzureSourceItem SourceItem;

            /// <summary>
            /// CancellationToken is a struct, so the stored copy still observes cancellation of the
            /// source it came from.
            /// </summary>
            public CancellationToken CancellationToken;
        }
    }
}
