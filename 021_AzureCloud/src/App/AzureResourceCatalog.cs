/*
 * Routes requests for Azure source items to fetch routines chosen by data type, and decides which
 * item types the catalog may produce, based on settings. The constructor checks and stores the
 * clients and settings. It fills the fetchers map with one delegate per AzureDataType and builds
 * allowedItemTypes. Cost-query and AVD switches gate parts of that list. FetchSourceItems hands
 * each parent item to that dispatch. FetchSubscriptions lists subscriptions through the management
 * client's retry wrapper and turns any failure into an empty list.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.SessionHosts;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Tenant;
using AzureCloud.API.Models.UserSessions;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Models.VirtualMachineScaleSets;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;
using AzureCloud.API.Models.Workspaces;
using AzureCloud.API.Services.ResourceGroupsAllocation;
using AzureCloud.API.Settings;
using log4net;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    /// <summary>
    /// Converts Azure API responses to AzureSourceItems.
    /// </summary>
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        /// <summary>
        /// One static logger is shared by every instance of the catalog.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(AzureResourceCatalog));

        /// <summary>
        /// Management API client; FetchSubscriptions also relies on its FetchWithRetry wrapper and
        /// the Match result it returns.
        /// </summary>
        private readonly IAzureManagementClient azureApi;
        private readonly ITokenClient graphApi;
        private readonly IDataProcessor retryJitter;
        private readonly ISettingsAccessor settingsAccessor;
        private readonly IAzureDataItemsAllocationService allocationService;
        private readonly ITimestamps options;
        /// <summary>
        /// Read from settings once, when the catalog is constructed.
        /// </summary>
        private readonly HashSet<string> ignoredSubscriptions;
        /// <summary>
        /// Passed into the SubscriptionsSourceItem that FetchSubscriptions uses as its list
        /// options.
        /// </summary>
        private readonly string subscriptionIdFilter;
        private readonly string clientId;

        /// <summary>
        /// Gets resources of the specified type in the response and add it to the list.
        /// </summary>
        private readonly Dictionary<AzureDataType, Func<IAzureSourceItem, AuthenticationHeaderValue, AuthenticationHeaderValue, CancellationToken, Task<(AzureResponse, List<IAzureSourceItem>)>>> fetchers
            = new Dictionary<AzureDataType, Func<IAzureSourceItem, AuthenticationHeaderValue, AuthenticationHeaderValue, CancellationToken, Task<(AzureResponse, List<IAzureSourceItem>)>>>();

        /// <summary>
        /// Filled only by the constructor, in insertion order; a List does not remove duplicates,
        /// so a type listed again in additionalTypes appears twice.
        /// </summary>
        private readonly List<Type> allowedItemTypes = new List<Type>();

        /// <summary>
        /// Keys compare ordinally and ignore case, so "ABC" and "abc" share one entry; the
        /// concurrent dictionary lets several threads read and write it at the same time.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> cache = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Constructor
        /// </summary>
        public AzureResourceCatalog(
           IAzureManagementClient azureApiProvider,
           ITokenClient msGraphApiProvider,
           IDataProcessor jitterDelay,
           ISettingsAccessor settings,
           IAzureDataItemsAllocationService itemsAllocationService,
           string clientId,
           string subscriptionIdFilter,
           IReadOnlyCollection<Type> additionalTypes,
           ITimestamps timestamps
        )
        {
            // These three dependencies are required, and a null argument fails construction at
            // once with ArgumentNullException.
            azureApi = azureApiProvider ?? throw new ArgumentNullException(nameof(azureApiProvider));
            graphApi = msGraphApiProvider ?? throw new ArgumentNullException(nameof(msGraphApiProvider));
            retryJitter = jitterDelay ?? throw new ArgumentNullException(nameof(jitterDelay));
            // Unlike the three above, settings and the allocation service are stored without a
            // null check; settings is read straight away on the next line.
            settingsAccessor = settings;
            allocationService = itemsAllocationService;
            ignoredSubscriptions = settingsAccessor.GetIgnoreSubscriptionsHealth();
            this.subscriptionIdFilter = subscriptionIdFilter;
            this.clientId = clientId;
            options = timestamps;

            // Raises the process-wide HTTP connection limit to at least 10 and never lowers it: a
            // limit of 2 becomes 10, while a limit of 20 stays 20.
            ServicePointManager.DefaultConnectionLimit = Math.Max(10, ServicePointManager.DefaultConnectionLimit);

            // Dictionary.Add throws on a repeated key, so registering any AzureDataType twice
            // makes construction fail; each data type therefore maps to exactly one routine.
            fetchers.Add(AzureDataType.Subscriptions, FetchItemsPagedAsync);
            fetchers.Add(AzureDataType.Tenant, FetchItemsAsync);
            fetchers.Add(AzureDataType.GeoRegion, AllocateGroupsBatchAsync);
            fetchers.Add(AzureDataType.VirtualMachineAndDisk, AllocateGroupsRetryAsync);
            fetchers.Add(AzureDataType.Usages, AllocateGroupsPagedAsync);
            fetchers.Add(AzureDataType.Metrics, AllocateGroupsFilteredAsync);
            fetchers.Add(AzureDataType.NetworkInterfaces, FetchItemsByTypeAsync);
            fetchers.Add(AzureDataType.ResourceGroups, FetchItemsByRegionAsync);
            fetchers.Add(AzureDataType.HostPools, AllocateGroupsSortedAsync);
            // The lambda adapts a method with a different signature: it drops the second header
            // (ms) and passes the Azure header before the item.
            fetchers.Add(AzureDataType.ApplicationGroups, (item, az, ms, token) => GetApplicationGroups(az, item, token));
            fetchers.Add(AzureDataType.Health, FetchItemsWithRetryAsync);
            fetchers.Add(AzureDataType.Workspaces, AllocateGroupsCachedAsync);
            fetchers.Add(AzureDataType.SessionHosts, AllocateGroupsThrottledAsync);
            fetchers.Add(AzureDataType.UserSessions, AllocateGroupsWithSecondaryAsync);
            fetchers.Add(AzureDataType.Application, (item, az, ms, token) => GetApplications(az, item, token));
            fetchers.Add(AzureDataType.AzureBaseDesktops, AllocateGroupsStreamedAsync);
            fetchers.Add(AzureDataType.Budgets, (item, az, ms, token) => GetBudgets(az, item, token));
            fetchers.Add(AzureDataType.Costs, (item, az, ms, token) => GetCosts(az, item, token));
            fetchers.Add(AzureDataType.ForecastCosts, FetchItemsLegacyAsync);
            fetchers.Add(AzureDataType.LastBillingMonthCosts, FetchItemsBatchAsync);
            fetchers.Add(AzureDataType.RegionCosts, FetchItemsSortedAsync);
            // Unlike the other adapters, this one passes the item before the Azure header,
            // matching GetCostAsync's parameter order.
            fetchers.Add(AzureDataType.AnnualCosts, (item, az, ms, token) => GetCostAsync(item, az, token));
            fetchers.Add(AzureDataType.VirtualMachineScaleSets, FetchItemsSequentialAsync);
            fetchers.Add(AzureDataType.VirtualMachineScaleSetsVMs, FetchItemsParallelAsync);
            fetchers.Add(AzureDataType.SkuDetails, FetchItemsFromCacheAsync);
            fetchers.Add(AzureDataType.RunCostDetailsReportGeneration, FetchItemsFilteredAsync);
            fetchers.Add(AzureDataType.Location, CollectAsync);

            // These base types are allowed under every configuration.
            allowedItemTypes.Add(typeof(SubscriptionsSourceItem));
            allowedItemTypes.Add(typeof(NetworkInterfacesSourceItem));
            allowedItemTypes.Add(typeof(TenantSourceItem));
            allowedItemTypes.Add(typeof(ResourceGroupsSourceItem));
            allowedItemTypes.Add(typeof(LocationsSourceItem));
            allowedItemTypes.Add(typeof(BudgetSourceItem));

            // Cost item types are allowed only when cost queries are switched on in settings.
            if (settings.IsCostQueriesEnabled)
            {
                allowedItemTypes.Add(typeof(CostSourceItem));
                allowedItemTypes.Add(typeof(ForecastCostSourceItem));
                allowedItemTypes.Add(typeof(LastBillingMonthCostSourceItem));
                allowedItemTypes.Add(typeof(RegionCostSourceItem));
                allowedItemTypes.Add(typeof(AnnualCostSourceItem));
            }

            allowedItemTypes.Add(typeof(HealthSourceItem));
            allowedItemTypes.Add(typeof(VirtualMachinesAndDisksSourceItem));

            allowedItemTypes.Add(typeof(VirtualMachineScaleSetsSourceItem));

            allowedItemTypes.Add(typeof(VirtualMachineScaleSetsVMsSourceItem));

            // AVD types need both the configuration flag and the registry flag. Each type also
            // needs every switch above it. For example, IsSessionHostsEnabled true with
            // IsHostPoolsEnabled false allows no session hosts, and user sessions further need
            // host pools and session hosts.
            if (settings.AvdSettings.IsAvdEnabledByConfiguration && settings.AvdSettings.IsAvdEnabledByRegistry)
            {
                if (settings.AvdSettings.IsWorkspacesEnabled)
                {
                    allowedItemTypes.Add(typeof(WorkspacesSourceItem));

                    // Application groups, and below them remote applications, depend on workspaces
                    // being enabled.
                    if (settings.AvdSettings.IsApplicationGroupsEnabled)
                    {
                        allowedItemTypes.Add(typeof(ApplicationGroupsSourceItem));

                        if (settings.AvdSettings.IsRemoteAppsEnabled)
                        {
                            allowedItemTypes.Add(typeof(ApplicationsSourceItem));
                        }
                    }

                    if (settings.AvdSettings.IsHostPoolsEnabled)
                    {
                        allowedItemTypes.Add(typeof(HostPoolsSourceItem));

                        if (settings.AvdSettings.IsSessionHostsEnabled)
                        {
                            allowedItemTypes.Add(typeof(SessionHostsSourceItem));

                            if (settings.AvdSettings.IsUserSessionsEnabled)
                            {
                                allowedItemTypes.Add(typeof(UserSessionsSourceItem));
                            }
                        }
                    }
                }
            }

            // SKU details and report requests are allowed whatever the cost or AVD settings are.
            allowedItemTypes.Add(typeof(SkuDetailsSourceItem));
            allowedItemTypes.Add(typeof(ReportRequest));

            // Caller-supplied types are appended after the built-in ones; AddRange throws
            // ArgumentNullException if additionalTypes is null.
            allowedItemTypes.AddRange(additionalTypes);
        }

        /// <summary>
        /// Gets the result of a REST call.
        /// </summary>
        /// <param name="parentResource">The source item.</param>
        /// <param name="az">The bearer token for the Azure API connection.</param>
        /// <param name="ms">The bearer token for the Microsoft API connection.</param>
        /// <param name="cancellationToken">An event that will cancel the request when triggered.</param>
        public async Task<(AzureResponse, List<IAzureSourceItem>)> FetchSourceItems(IAzureSourceItem parentResource, AuthenticationHeaderValue az, AuthenticationHeaderValue ms, CancellationToken cancellationToken)
        {
            // Goes through the routine registered for the parent item's data type.
            return await GetRequestedSourceItemAndProcessorAsync(parentResource, az, ms, cancellationToken);
        }

        /// <summary>
        /// Gets the result of a REST call.
        /// </summary>
        /// <param name="az">The bearer token for the Azure API connection.</param>
        /// <param name="cancellationToken">An event that will cancel the request when triggered.</param>
        public async Task<IReadOnlyCollection<Subscription>> FetchSubscriptions(AuthenticationHeaderValue az, CancellationToken cancellationToken)
        {
            // The listing call runs inside the client's retry wrapper. The returned value is then
            // split by Match into a success branch and a failure branch, rather than being awaited
            // for an exception.
            var action = await azureApi.FetchWithRetry(async () =>
            {
                log.Info($"INITIAL apiCall for getting subscription  Initiation");
                // ConfigureAwait(false) lets the continuation resume on any thread instead of the
                // captured context.
                var output = await azureApi.GetSubscriptions(az, new ListOptions(new SubscriptionsSourceItem(subscriptionIdFilter)), cancellationToken).ConfigureAwait(false);

                return output;
            });

            return action.Match(
                  result =>
                  {
                      // Results are copied into a fresh list, so the caller does not hold the
                      // response object's own collection.
                      var intermediate = new List<Subscription>();

                      // A null response yields an empty list rather than an error.
                      if (result != null)
                      {
                          foreach (var subscription in result.value)
                          {
                              intermediate.Add(subscription);
                          }
                      }
                      return intermediate;
                  },
                  exception =>
                  {
                      // Failures are logged, then swallowed. Callers receive an empty list either
                      // way, so they cannot tell "no subscriptions" from a failed call.
                      log.Info($"INITIAL apiCall for getting subscription  exception");
                      log.Error(exception);

                      return new List<Subscription>();
                  }
            );
        }
    }
}
