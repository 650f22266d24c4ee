using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API;
using AzureCloud.API.Exceptions;
using AzureCloud.API.Http;
using AzureCloud.API.Models;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.Budgets;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.GeoRegions;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.ManagedDisks;
using AzureCloud.API.Models.Metrics;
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
using AzureCloud.API.Settings;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace App
{
    /// <summary>
    /// The management REST interface over the API named client: each list is read at its item's
    /// path with the provider's API version, page after page while the answer names a next link.
    /// An answer other than success throws the service's error; the throttling headers of each
    /// answer update the asking item.
    /// </summary>
    public sealed class ResourceHttpService : IAzureManagementClient
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ResourceHttpService));

        private const string ComputeApiVersion = "api-version=2023-03-01";
        private const string ResourcesApiVersion = "api-version=2021-04-01";
        private const string SubscriptionsApiVersion = "api-version=2020-01-01";
        private const string NetworkApiVersion = "api-version=2023-04-01";
        private const string HealthApiVersion = "api-version=2020-05-01";
        private const string SkusApiVersion = "api-version=2021-07-01";
        private const string WebApiVersion = "api-version=2022-03-01";
        private const string LocationsApiVersion = "api-version=2022-12-01";
        private const string MetricsApiVersion = "api-version=2018-01-01";
        private const string DesktopVirtualizationApiVersion = "api-version=2022-02-10-preview";
        private const string ConsumptionApiVersion = "api-version=2023-05-01";
        private const string CostManagementApiVersion = "api-version=2023-03-01";
        private const string ResourceGraphApiVersion = "api-version=2021-03-01";

        private static readonly Dictionary<string, Type> ResourceGraphTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["microsoft.compute/virtualmachines"] = typeof(VirtualMachine),
            ["microsoft.azurestackhci/virtualmachines"] = typeof(VirtualMachine),
            ["microsoft.compute/disks"] = typeof(ManagedDisk),
            ["microsoft.compute/virtualmachinescalesets"] = typeof(VirtualMachineScaleSetsRecord),
            ["microsoft.compute/virtualmachinescalesets/virtualmachines"] = typeof(VirtualMachineScalesSetsVMsRecord),
        };

        private readonly IHttpClientFactory _httpClientFactory;
        private readonly SettingsAccessor _settingsAccessor;
        private readonly ConnectionType _connectionType;

        public ResourceHttpService(IHttpClientFactory httpClientFactory, SettingsAccessor settingsAccessor, ConnectionType connectionType)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _settingsAccessor = settingsAccessor ?? throw new ArgumentNullException(nameof(settingsAccessor));
            _connectionType = connectionType;
        }

        public Task<CostDetailsOperationResultsAzureResponse> GetCostDetailsOperationResults(string generateReportOperationResultsLocation, AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            Send<CostDetailsOperationResultsAzureResponse>(HttpMethod.Get, generateReportOperationResultsLocation, null, authenticationHeaderValue, azureBody, cancellationToken);

        public Task<Costs> GetCosts(AuthenticationHeaderValue authenticationHeaderValue, CostQueryOptions azureBody, CancellationToken cancellationToken) =>
            GetCostPages(authenticationHeaderValue, azureBody, cancellationToken);

        public Task<Costs> GetCostsForPeriod(AuthenticationHeaderValue authenticationHeaderValue, CostQueryOptions azureBody, CancellationToken cancellationToken) =>
            GetCostPages(authenticationHeaderValue, azureBody, cancellationToken);

        public Task<GenerateCostDetailsReportAzureResponse> GenerateCostDetailsReport(AuthenticationHeaderValue authenticationHeaderValue, GenerateReportRequest azureBody, CancellationToken cancellationToken) =>
            Send<GenerateCostDetailsReportAzureResponse>(HttpMethod.Post, Url(azureBody.Path, CostManagementApiVersion), azureBody.Body, authenticationHeaderValue, azureBody, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Subscription>> GetSubscriptions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Subscription>(azureBody, SubscriptionsApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<TenantIdDescription>> GetTenants(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<TenantIdDescription>(azureBody, SubscriptionsApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<HealthRecord>> GetHealthRecords(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<HealthRecord>(azureBody, HealthApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<VirtualMachineScaleSetsRecord>> GetVirtualMachineScaleSets(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<VirtualMachineScaleSetsRecord>(azureBody, ComputeApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<VirtualMachineScalesSetsVMsRecord>> GetVirtualMachineScaleSetVms(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<VirtualMachineScalesSetsVMsRecord>(azureBody, ComputeApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<ResourceGroup>> GetResourceGroups(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<ResourceGroup>(azureBody, ResourcesApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<NetworkInterface>> GetNetworkInterfaces(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<NetworkInterface>(azureBody, NetworkApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<SkuDetail>> GetSkuDetails(string location, AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<SkuDetail>(azureBody, SkusApiVersion + "&$filter=" + Uri.EscapeDataString($"location eq '{location}'"), authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<GeoRegion>> GetGeoRegions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<GeoRegion>(azureBody, WebApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Location>> GetLocations(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Location>(azureBody, LocationsApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Usage>> GetUsages(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Usage>(azureBody, ComputeApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Metric>> GetMetrics(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Metric>(azureBody, MetricsApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<HostPool>> GetHostPools(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<HostPool>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Workspace>> GetWorkspaces(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Workspace>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<SessionHost>> GetSessionHosts(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<SessionHost>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<UserSession>> GetUserSessions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<UserSession>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<AzureApplication>> GetAzureApplications(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<AzureApplication>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<AzureDesktop>> GetAzureDesktops(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<AzureDesktop>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<Budget>> GetBudgets(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<Budget>(azureBody, ConsumptionApiVersion, authenticationHeaderValue, cancellationToken);

        public Task<AzureBaseSimpleCollectionResponse<ApplicationGroup>> GetApplicationGroups(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken) =>
            GetList<ApplicationGroup>(azureBody, DesktopVirtualizationApiVersion, authenticationHeaderValue, cancellationToken);

        /// <summary>
        /// Posts the query to the Resource Graph at the given resource manager address (or the
        /// connection's own when none is given) and reads
        /// its rows (the "data" array) page after page while a skip token comes back; each row
        /// becomes the record class of its resource type, and rows of other types are left out.
        /// </summary>
        public async Task<AzureBaseSimpleCollectionResponse<IAzureResourceGraphBaseItem>> GetResourceGraphItems(string resourceManagerUrl, AuthenticationHeaderValue authenticationHeaderValue, ResourceGraphQueryOptions azureBody, CancellationToken cancellationToken)
        {
            // Without an address the query goes to the connection's own management API.
            var url = (resourceManagerUrl ?? AzureConstants.GetAbsoluteApiUrl(_connectionType, string.Empty)).TrimEnd('/') + "/providers/Microsoft.ResourceGraph/resources?" + _settingsAccessor.GetApiVersion(ResourceGraphApiVersion);
            var result = new AzureBaseSimpleCollectionResponse<IAzureResourceGraphBaseItem>();
            var body = azureBody.Body;
            body.Options = body.Options ?? new AzureCloud.API.Services.Dto.QueryRequestOptions();
            body.Options.SkipToken = null;

            while (true)
            {
                var page = await Send<ResourceGraphPage>(HttpMethod.Post, url, JsonConvert.SerializeObject(body), authenticationHeaderValue, azureBody, cancellationToken).ConfigureAwait(false);
                CopyEnvelope(page, result);
                foreach (var row in page.data ?? new List<JObject>())
                {
                    var type = (string)row["type"];
                    if (type != null && ResourceGraphTypes.TryGetValue(type, out var recordType))
                    {
                        result.value.Add((IAzureResourceGraphBaseItem)row.ToObject(recordType));
                    }
                }

                if (string.IsNullOrEmpty(page.skipToken))
                {
                    return result;
                }

                body.Options.SkipToken = page.skipToken;
            }
        }

        private async Task<AzureBaseSimpleCollectionResponse<T>> GetList<T>(ListOptions options, string apiVersion, AuthenticationHeaderValue authenticationHeaderValue, CancellationToken cancellationToken)
            where T : AzureBaseDataItem
        {
            var result = await Send<AzureBaseSimpleCollectionResponse<T>>(HttpMethod.Get, Url(options.Path, apiVersion), null, authenticationHeaderValue, options, cancellationToken).ConfigureAwait(false);
            var nextLink = result.nextLink;
            while (!string.IsNullOrEmpty(nextLink))
            {
                var page = await Send<AzureBaseSimpleCollectionResponse<T>>(HttpMethod.Get, nextLink, null, authenticationHeaderValue, options, cancellationToken).ConfigureAwait(false);
                result.value.AddRange(page.value ?? new List<T>());
                CopyEnvelope(page, result);
                nextLink = page.nextLink;
            }

            result.nextLink = null;
            return result;
        }

        private async Task<Costs> GetCostPages(AuthenticationHeaderValue authenticationHeaderValue, CostQueryOptions options, CancellationToken cancellationToken)
        {
            var result = await Send<Costs>(HttpMethod.Post, Url(options.Path, CostManagementApiVersion), options.Body, authenticationHeaderValue, options, cancellationToken).ConfigureAwait(false);
            var nextLink = result.properties?.nextLink;
            while (!string.IsNullOrEmpty(nextLink))
            {
                var page = await Send<Costs>(HttpMethod.Post, nextLink, options.Body, authenticationHeaderValue, options, cancellationToken).ConfigureAwait(false);
                result.properties.rows = result.properties.rows.Concat(page.properties?.rows ?? new object[0]).ToArray();
                CopyEnvelope(page, result);
                nextLink = page.properties?.nextLink;
            }

            return result;
        }

        private string Url(string path, string apiVersion)
        {
            return AzureConstants.GetAbsoluteApiUrl(_connectionType, path + "?" + _settingsAccessor.GetApiVersion(apiVersion));
        }

        private async Task<T> Send<T>(HttpMethod method, string url, string body, AuthenticationHeaderValue authenticationHeaderValue, ListOptions options, CancellationToken cancellationToken)
            where T : AzureResponse, new()
        {
            using (var client = _httpClientFactory.Create(AzureConstants.AzureApiClientName, options.Timeout))
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.Authorization = authenticationHeaderValue;
                request.Properties[RequestCounterMessageHandler.SourceItemTypeProperty] = options.SourceItem.GetType();
                if (options.SourceItem.ClientId != null)
                {
                    request.Properties[RequestCounterMessageHandler.ClientIdProperty] = options.SourceItem.ClientId;
                }

                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/json");
                }

                var stopwatch = Stopwatch.StartNew();
                using (var response = await client.SendAsync(request, cancellationToken).ConfigureAwait(false))
                {
                    var content = response.Content == null ? string.Empty : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    stopwatch.Stop();

                    if (!response.IsSuccessStatusCode)
                    {
                        Log.Warn($"event=RequestFailed method={method} url={url} status={(int)response.StatusCode}");
                        throw AzureApiException.FromErrorJson(content, response.StatusCode, url);
                    }

                    var result = (string.IsNullOrWhiteSpace(content) ? null : JsonConvert.DeserializeObject<T>(content)) ?? new T();
                    result.DataJSON = content;
                    result.StatusCode = response.StatusCode;
                    result.ReasonPhrase = response.ReasonPhrase;
                    result.TotalMilliseconds = stopwatch.ElapsedMilliseconds;
                    result.TimeStamp = DateTime.UtcNow;
                    result.ContentLength = response.Content?.Headers.ContentLength?.ToString() ?? content.Length.ToString();
                    result.Headers = response.Headers
                        .Concat(response.Content?.Headers ?? Enumerable.Empty<KeyValuePair<string, IEnumerable<string>>>())
                        .GroupBy(h => h.Key, StringComparer.OrdinalIgnoreCase)
                        .ToDictionary(g => g.Key, g => g.SelectMany(h => h.Value), StringComparer.OrdinalIgnoreCase);
                    if (result.Headers.TryGetValue(RateLimitHeaders.RemainingSubscriptionReadsHeader, out var remaining))
                    {
                        result.RemainingReads = remaining.FirstOrDefault();
                        if (int.TryParse(result.RemainingReads, out var reads))
                        {
                            options.SourceItem.ThrottlingInfo?.Update(new List<AzureThrottlingResponse>
                            {
                                new AzureThrottlingResponse { Key = RateLimitHeaders.RemainingSubscriptionReadsHeader, Value = reads },
                            });
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// A later page's figures describe the whole read: its status, reads left and headers,
        /// and the time and size of all pages together.
        /// </summary>
        private static void CopyEnvelope(AzureResponse page, AzureResponse result)
        {
            if (ReferenceEquals(page, result))
            {
                return;
            }

            result.StatusCode = page.StatusCode;
            result.ReasonPhrase = page.ReasonPhrase;
            result.RemainingReads = page.RemainingReads ?? result.RemainingReads;
            result.Headers = page.Headers;
            result.TimeStamp = page.TimeStamp;
            result.TotalMilliseconds += page.TotalMilliseconds;
            result.DataJSON = result.DataJSON == null ? page.DataJSON : result.DataJSON + page.DataJSON;
        }

        /// <summary>One page of Resource Graph rows.</summary>
        private sealed class ResourceGraphPage : AzureResponse
        {
            public List<JObject> data { get; set; }

            [JsonProperty("$skipToken")]
            public string skipToken { get; set; }

            public override IReadOnlyCollection<AzureBaseDataItem> GetItems() => new List<AzureBaseDataItem>();
        }
    }
}
