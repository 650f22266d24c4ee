/*
 * Queries a cloud management API for one customer's inventory: sites, resource locations,
 * connectors and a customer name. Every request goes through the inherited GetEntityAsync with a
 * caller-supplied call decorator, against a root URL read from a registry value in the
 * constructor. Sites and the customer name both come from the same /cvad/manage/me response, and
 * sites are narrowed to the customer whose id matches CustomerId. Resource location lookups
 * remember a 401 in instance state and stop calling the API after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

using ObviNex.API;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.Messages;
using ObviNex.API.Model;
using ObviNex.API.MonitorData;

using log4net;

using Newtonsoft.Json;

namespace Monitoring
{
    class CloudPlatformClient : ObviNexRestClient, IInventoryQueries
    {
        /// <summary>
        /// Set when a resource locations request fails with 401; while true,
        /// GetResourceLocationsAsync returns empty without sending any request.
        /// </summary>
        private bool resourceLocationUnauthorized;

        private string ObviNexApiRoot;

        public CloudPlatformClient(IMonitorReporter monitorReporter, IHttpCallLogger httpCallLogger, ITokenProvider tokenProvider)
            : base(monitorReporter, httpCallLogger, tokenProvider, null, null)
        {
            this.ObviNexApiRoot = RegistryHelper.GetRegistryValueData<string>("ObviNexApi", "https://api.cloud.com");
        }

        private static readonly ILog logger = LogManager.GetLogger("PlatformClient");

        private string GetMeApiEndpointUri => this.ObviNexApiRoot + "/cvad/manage/me";

        public async Task<DataSet<Site>> GetSitesAsync(IHttpCallDecorator callDecorator)
        {
            logger.Info("Attempting to retrieve sites from /me endpoint for customerId:" + this.CustomerId);

            var meResponse = await this.GetEntityAsync<MeResponse>(callDecorator, EntityType.Site, this.GetMeApiEndpointUri);

            // A null Customers list yields an empty array, and a matching customer with null Sites
            // adds nothing; for example, two customers where one matches CustomerId and has three
            // sites give three Site objects.
            var sites = meResponse.Customers?.Where(this.IsCustomerSite).SelectMany(x => x.Sites ?? Enumerable.Empty<MeSite>()).Select(x => new Site { id = x.Id, displayName = x.Name }).ToArray() ?? new Site[0];

            logger.Info($"Successfully retrieved {sites.Length} sites from /me endpoint for customerId:{this.CustomerId}");

            return new DataSet<Site>(sites);
        }

        public async Task<IEnumerable<ResourceLocation>> GetResourceLocationsAsync(IHttpCallDecorator callDecorator)
        {
            try
            {
                if (this.resourceLocationUnauthorized)
                {
                    return EmptyResults<ResourceLocation>();
                }

                // Trailing slashes on the root are removed, so a root ending in '/' does not
                // produce a double slash before resourcelocations.
                var getResourceLocations = await this.GetEntityAsync<ListResourceLocationsResponse>(callDecorator, EntityType.ResourceLocations, this.ObviNexApiRoot.TrimEnd('/') + "/resourcelocations");

                // A missing items list is returned as an empty sequence rather than null.
                return getResourceLocations.items ?? EmptyResults<ResourceLocation>();
            }
            catch (RESTException ex)
            {
                // If resource locations are not supported, return empty.
                this.resourceLocationUnauthorized = ex.Code == HttpStatusCode.Unauthorized;
                // Any other REST status leaves the flag false so the next call tries again;
                // exceptions other than RESTException are not caught here.
                return EmptyResults<ResourceLocation>();
            }
        }

        public async Task<IEnumerable<CloudConnector>> GetCloudConnectorsAsync(IHttpCallDecorator callDecorator)
        {
            var cloudConnectors = (CloudConnector[])await this.GetEntityAsync(callDecorator, EntityType.CloudConnectors, this.ObviNexApiRoot + "/connectors?extendedData=true", typeof(CloudConnector[]));

            // A null deserialized array is replaced by an empty sequence.
            return cloudConnectors ?? EmptyResults<CloudConnector>();
        }

        public async Task<string> GetCustomerNameAsync(IHttpCallDecorator callDecorator)
        {
            try
            {
                logger.Info("Attempting to retrieve customer name from /me endpoint for customerId:" + this.CustomerId);

                // The value returned as the customer name is the VerifiedEmail field of the /me
                // response.
                string customerName = (await this.GetEntityAsync<MeResponse>(callDecorator, EntityType.Undefined, this.GetMeApiEndpointUri)).VerifiedEmail;

                logger.Info("Successfully retrieved customer name from /me endpoint for customerId:" + this.CustomerId);

                return customerName;
            }
            catch (Exception e)
            {
                // Every exception is logged and turned into a null name instead of reaching the
                // caller.
                logger.Warn("Failed to retrieve customer name from /me endpoint", e);
                return null;
            }
        }

        /// <summary>
        /// Ids compare ordinally ignoring case, so 'ABC' matches 'abc'.
        /// </summary>
        private bool IsCustomerSite(Customer customer) =>
            string.Equals(customer.Id, this.CustomerId, StringComparison.OrdinalIgnoreCase);
    }
}
