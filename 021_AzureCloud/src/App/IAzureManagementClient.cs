/*
 * Declares the asynchronous calls the app uses to read cost reports, billing records and resource
 * listings. Every method takes an AuthenticationHeaderValue that authorizes the request and a
 * CancellationToken, and most also take a ListOptions body; the cost queries take
 * CostQueryOptions, report generation takes GenerateReportRequest and the resource graph call
 * takes ResourceGraphQueryOptions. Listing methods return an AzureBaseSimpleCollectionResponse of
 * a single record type, while the cost methods return Costs or report responses.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Services.CostDetailsReport.Models;
using AzureCloud.API.Models.Budgets;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.GeoRegions;
using AzureCloud.API.Models.HostPools;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.Metrics;
using AzureCloud.API.Models.NetworkInterfaces;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.SessionHosts;
using AzureCloud.API.Models.SKU;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Tenant;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.Usages;
using AzureCloud.API.Models.VirtualMachineScaleSets;
using AzureCloud.API.Models.VirtualMachineScalesSetVMs;
using AzureCloud.API.Models.Workspaces;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models.UserSessions;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.ApplicationGroups;

namespace App
{
    /// <summary>
    /// Being internal, it can be implemented or mocked only inside this assembly or one granted
    /// access to its internals.
    /// </summary>
    internal interface IAzureManagementClient
    {
        /// <summary>
        /// Besides the shared header, body and token, this method, GetSkuDetails and
        /// GetResourceGraphItems are the only ones taking an extra string; here it is the location
        /// of the report operation's results, supplied by the caller.
        /// </summary>
        Task<CostDetailsOperationResultsAzureResponse> GetCostDetailsOperationResults(string generateReportOperationResultsLocation, AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        /// <summary>
        /// GetCosts and GetCostsForPeriod have identical signatures, so a mix-up between them still
        /// compiles; which query runs depends only on the method chosen.
        /// </summary>
        Task<Costs> GetCosts(AuthenticationHeaderValue authenticationHeaderValue, CostQueryOptions azureBody, CancellationToken cancellationToken);
        Task<Costs> GetCostsForPeriod(AuthenticationHeaderValue authenticationHeaderValue, CostQueryOptions azureBody, CancellationToken cancellationToken);
        /// <summary>
        /// Returns GenerateCostDetailsReportAzureResponse, a different type from the one
        /// GetCostDetailsOperationResults returns, so requesting a report and reading its results
        /// go through separate calls.
        /// </summary>
        Task<GenerateCostDetailsReportAzureResponse> GenerateCostDetailsReport(AuthenticationHeaderValue authenticationHeaderValue, GenerateReportRequest azureBody, CancellationToken cancellationToken);
        /// <summary>
        /// Most methods from here on share one shape: header, ListOptions and token in, a
        /// collection response of one record type out, and an implementation must supply each of
        /// them.
        /// </summary>
        Task<AzureBaseSimpleCollectionResponse<Subscription>> GetSubscriptions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<TenantIdDescription>> GetTenants(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<HealthRecord>> GetHealthRecords(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<VirtualMachineScaleSetsRecord>> GetVirtualMachineScaleSets(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<VirtualMachineScalesSetsVMsRecord>> GetVirtualMachineScaleSetVms(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<ResourceGroup>> GetResourceGroups(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<NetworkInterface>> GetNetworkInterfaces(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a single location string ahead of the header, so SKU details for several locations
        /// need one call per location.
        /// </summary>
        Task<AzureBaseSimpleCollectionResponse<SkuDetail>> GetSkuDetails(string location, AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<GeoRegion>> GetGeoRegions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<Location>> GetLocations(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<Usage>> GetUsages(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<Metric>> GetMetrics(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<HostPool>> GetHostPools(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<Workspace>> GetWorkspaces(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<SessionHost>> GetSessionHosts(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<UserSession>> GetUserSessions(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<AzureApplication>> GetAzureApplications(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<AzureDesktop>> GetAzureDesktops(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<Budget>> GetBudgets(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        Task<AzureBaseSimpleCollectionResponse<ApplicationGroup>> GetApplicationGroups(AuthenticationHeaderValue authenticationHeaderValue, ListOptions azureBody, CancellationToken cancellationToken);
        /// <summary>
        /// Takes a resource manager URL first and returns items typed as
        /// IAzureResourceGraphBaseItem, so code needing members of a concrete item type has to test
        /// or cast each item.
        /// </summary>
        Task<AzureBaseSimpleCollectionResponse<IAzureResourceGraphBaseItem>> GetResourceGraphItems(string resourceManagerUrl, AuthenticationHeaderValue authenticationHeaderValue, ResourceGraphQueryOptions azureBody, CancellationToken cancellationToken);
    }
}
