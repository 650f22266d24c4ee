/*
 * Fetches sites, resource locations and connectors for the current customer through the inherited
 * InvokeAPI, and returns empty collections instead of null. Sites come from a profile response,
 * keeping only customers whose id matches CustomerID. Resource location listing remembers an
 * Unauthorized rejection for the life of the instance and makes no further calls after it.
 */
namespace ObviNex.API.Clients
{
    using ObviNex.API.Helpers;
    using ObviNex.API.HttpCallDecorators;
    using ObviNex.API.Messages;
    using ObviNex.API.Model;
    using ObviNex.API.MonitorData;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    public class PlatformClient : RestClient
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PlatformClient");
        /// <summary>
        /// Once set by a 401 failure, ListResourceLocations returns empty without calling the API,
        /// so the flag never clears.
        /// </summary>
        private bool _IsResourceLocationEnumerationRejected;
        private string s_discoveryUrl;

        public PlatformClient(ITokenProvider tokenProvider)
            : base(tokenProvider, null, null)
        {
            // The default is used when the "ObviNexApi" setting is absent; it only affects
            // resource locations.
            this.s_discoveryUrl = ConfigHelper.GetSetting<string>("ObviNexApi", "https://api.cloud.com");
        }

        public async Task<DataSet<Site>> ListSites(IHttpCallDecorator decorator)
        {
            s_Log.Info("Attempting to retrieve sites from /me endpoint for customerId:" + this.CustomerID);
            var meResponse = await InvokeAPI<MeResponse>(decorator, EntityType.Site, "https://api.cloud.com/cvad/manage/me");

            // If Customers is null, or a matching customer has null Sites, the result is empty.
            // Sites of every matching customer are flattened into one array.
            var sites = meResponse.Customers?.Where(IsCurrentCustomer).SelectMany(customer => customer.Sites ?? Enumerable.Empty<MeSite>())
                .Select(meSite => new Site { id = meSite.Id, displayName = meSite.Name })
                .ToArray() ?? new Site[0];
            s_Log.Info($"Successfully retrieved {sites.Length} sites from /me endpoint for customerId:{this.CustomerID}");

            return new DataSet<Site>(sites);
        }

        public async Task<IEnumerable<ResourceLocation>> ListResourceLocations(IHttpCallDecorator decorator)
        {
            try
            {
                if (_IsResourceLocationEnumerationRejected)
                {
                    return EmptyArray<ResourceLocation>();
                }

                // TrimEnd avoids a double slash. For example, a setting ending in "/" still yields
                // ".../resourcelocations".
                var resourceLocationResponse = await InvokeAPI<ListResourceLocationsResponse>(decorator, EntityType.ResourceLocations, $@"{this.s_discoveryUrl.TrimEnd('/')}/resourcelocations");

                return resourceLocationResponse.items ?? EmptyArray<ResourceLocation>();
            }
            catch (RESTException ex)
            {
                // Any other REST failure leaves the flag false, so the next call retries.
                // Exceptions other than RESTException propagate to the caller.
                _IsResourceLocationEnumerationRejected = (ex.Code == HttpStatusCode.Unauthorized);
                return EmptyArray<ResourceLocation>();
            }
        }

        public async Task<IEnumerable<CloudConnector>> ListConnectionServers(IHttpCallDecorator decorator)
        {
            // The untyped overload returns an object that is cast to the array type. A null result
            // becomes an empty array.
            var connectors = (CloudConnector[])await InvokeAPI(decorator, EntityType.CloudConnectors, $"https://agenthub.citrixworkspacesapi.net/{this.CustomerID}/EdgeServers?ConnectorType=All&extendeddata=true", typeof(CloudConnector[]));
            return connectors ?? EmptyArray<CloudConnector>();
        }

        private bool IsCurrentCustomer(Customer customer)
        {
            // The comparison ignores case, so "ABC" matches "abc".
            return string.Equals(customer.Id, CustomerID, StringComparison.OrdinalIgnoreCase);
        }
    }
}
