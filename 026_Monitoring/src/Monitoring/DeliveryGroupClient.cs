/*
 * Collects every delivery group for one site by paging through a remote management API and turns
 * each returned record into the shared DeliveryGroup model. GetDeliveryGroupsAsync builds each
 * page request with BuildDeliveryGroupsApiUri, passing the page size and the continuation token
 * from the previous response. It maps each page's items with MapToDeliveryGroup, which stamps the
 * site id the client was built with. Paging stops on a page with no item list, on an empty
 * continuation token, or when the request limit is passed, which throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using ObviNex.API;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Messages;
using ObviNex.API.MonitorData;
using ObviNex.API.Model;

namespace Monitoring
{
    /// <summary>
    /// Client to retrieve Delivery Group information from ObviNex.
    /// For cloud deployments, this is a separate API at api.cloud.com/cvad/manage/DeliveryGroups
    /// </summary>
    internal class DeliveryGroupClient : ObviNexRestClient, IDeliveryGroupQueries
    {
        /// <summary>
        /// The logger name differs from the class name, so log filters must use this string.
        /// </summary>
        private static readonly ILog LOG = LogManager.GetLogger("DeliveryGroupCloudApiClient");
        /// <summary>
        /// Lazy evaluates the settings lookup only once, on first use, and every later call in the
        /// process reuses that page size; 250 is the fallback argument.
        /// </summary>
        private static readonly Lazy<int> s_deliveryGroupPageSize = new Lazy<int>(() =>
            RegistryHelper.GetRegistryValueData("DeliveryGroupPageSize", 250));

        /// <summary>
        /// Copied onto every mapped group as its SiteId.
        /// </summary>
        private readonly string _siteId;


        public DeliveryGroupClient(IMonitorReporter monitorReporter, IHttpCallLogger httpCallLogger, ITokenProvider tokenProvider, string siteId)
            : base(monitorReporter, httpCallLogger, tokenProvider, null, siteId)
        {
            // Set after the base constructor has run, so it affects only later calls made through
            // the base class.
            CwsAuthSchemaEnabled = true;
            _siteId = siteId;
        }

        public async Task<IEnumerable<DeliveryGroup>> GetDeliveryGroupsAsync(IHttpCallDecorator callDecorator)
        {
            try
            {
                var allDeliveryGroups = new List<DeliveryGroup>();
                string continuationToken = null;
                // A value of zero or below makes BuildDeliveryGroupsApiUri leave out the limit
                // parameter, so the server chooses the page size.
                var pageSize = s_deliveryGroupPageSize.Value;
                const int maxPaginationAttempts = 100;

                // BOUNDED LOOP: Safety limit to prevent infinite loops from malformed API responses
                for (int paginationCount = 0; ; paginationCount++)
                {
                    // The check uses greater-than, so counts 0 through 100 are allowed: up to 101
                    // pages are requested, and the throw happens before the 102nd request.
                    if (paginationCount > maxPaginationAttempts)
                    {
                        throw new InvalidOperationException($"Maximum pagination attempts ({maxPaginationAttempts}) exceeded. This may indicate an infinite loop condition with continuation token: '{continuationToken}'");
                    }

                    var uri = BuildDeliveryGroupsApiUri(continuationToken, pageSize);

                    // Each await fetches one page, so pages are requested one after another, in
                    // order.
                    var apiResponse = await GetEntityAsync<ListDeliveryGroupApiResponse>(callDecorator, EntityType.DeliveryGroups, uri);

                    // Process page items
                    if (apiResponse.Items == null)
                    {
                        // A missing item list ends paging even if a continuation token was sent;
                        // an empty list does not, and paging goes on while a token is present.
                        break;
                    }

                    // ToArray maps the page right away, before the continuation token is read.
                    var deliveryGroups = apiResponse.Items.Select(MapToDeliveryGroup).ToArray();
                    allDeliveryGroups.AddRange(deliveryGroups);

                    // Check if we should continue to next page
                    continuationToken = apiResponse.ContinuationToken;
                    // Null and empty tokens both end the loop, so the last page needs no special
                    // marker.
                    if (string.IsNullOrEmpty(continuationToken))
                    {
                        // No more pages - exit loop
                        break;
                    }
                }

                return allDeliveryGroups;
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to get delivery groups from ObviNex.", ex);
                // Only logs; the bare throw rethrows the exception with its stack intact, and the
                // partial list is dropped.
                throw;
            }
        }

        /// <summary>
        /// Builds the API URI with optional limit and continuation token parameters.
        /// API endpoint: https://api.cloud.com/cvad/manage/DeliveryGroups
        /// </summary>
        /// <param name="continuationToken">Optional token for retrieving subsequent pages of results</param>
        /// <param name="limit">Maximum number of results to return per page</param>
        /// <returns>Formatted API URI with query parameters</returns>
        private static string BuildDeliveryGroupsApiUri(string continuationToken, int limit)
        {
            // The base address is read from settings on every call, once per page, so a change to
            // the setting applies from the next page request.
            var baseUri = global::ObviNex.API.RegistryHelper.GetRegistryValueData<string>(global::ObviNex.API.RegistryHelper.ObviNexApi, "https://api.cloud.com") + "/cvad/manage/DeliveryGroups";
            var parameters = new List<string>();

            // Add limit parameter if specified (for page size control)
            if (limit > 0)
            {
                parameters.Add($"limit={limit}");
            }

            // Add continuation token if provided (for pagination)
            if (!string.IsNullOrEmpty(continuationToken))
            {
                // The token is escaped because it is opaque text that may contain characters
                // reserved in a query string.
                parameters.Add($"continuationToken={Uri.EscapeDataString(continuationToken)}");
            }

            // For example, limit 250 and token "a b" give "?limit=250&continuationToken=a%20b"
            // after the base address, and with no parameters the bare base address is returned.
            return parameters.Count > 0
                ? $"{baseUri}?{string.Join("&", parameters)}"
                : baseUri;
        }

        private DeliveryGroup MapToDeliveryGroup(DeliveryGroupApiContract contract)
        {
            // The API id fills both Id and Uuid. Null flags become false and null counts become 0,
            // so callers cannot tell a missing value from a real zero. The block of fields at the
            // end always gets 0.
            return new DeliveryGroup
            {
                Id = contract.Id,
                Uuid = contract.Id,
                Name = contract.Name,
                FullName = contract.FullName,
                InMaintenanceMode = contract.InMaintenanceMode ?? false,
                DeliveryKind = contract.DeliveryType,
                DesktopKind = contract.SharingKind,
                DesktopsFaulted = contract.DesktopsFaulted ?? 0,
                MinimumFunctionalLevel = contract.MinimumFunctionalLevel,
                TotalApplications = contract.TotalApplications ?? 0,
                TotalDesktops = contract.TotalDesktops ?? 0,
                DesktopsAvailable = contract.DesktopsAvailable ?? 0,
                DesktopsUnregistered = contract.DesktopsUnregistered ?? 0,
                SessionCount = contract.SessionCount ?? 0,
                DesktopsDisconnected = contract.DesktopsDisconnected ?? 0,
                SessionSupport = contract.SessionSupport,
                IsRemotePC = contract.IsRemotePC ?? false,
                HasBeenPromoted = contract.HasBeenPromoted ?? false,
                HasBeenPromotedFrom = contract.HasBeenPromotedFrom,
                SiteId = _siteId,

                Description = contract.Description,
                Enabled = contract.Enabled ?? false,
                RequireUserHomeZone = contract.RequireUserHomeZone ?? false,
                IsBroken = contract.IsBroken ?? false,

                // Fields not available from Cloud API (set to defaults)
                FailedSessions = 0,
                PublishedDesktopsInUse = 0,
                ApplicationInstanceCount = 0,
                AvaialableMachineCount = 0,
                DistinctCountApplicationInUse = 0,
                ComputerCount = 0,
                DistinctCountPublishedApplications = 0,
                UserSessions = 0,
                PreparingDesktops = 0,
                NeverRegisteredDesktops = 0
            };
        }
    }
}
