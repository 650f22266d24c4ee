/*
 * Fetches the machine catalogs of one site from a REST endpoint and maps each returned contract to
 * a CatalogDescriptor. The base address is read from a registry value, with a default when it is
 * unset, and the request goes through the base client's GetEntityAsync using the caller's
 * decorator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObviNex.API.Messages;
using ObviNex.API.Model;
using log4net;
using ObviNex.API.HttpCallDecorators;
using ObviNex.API.MonitorData;
using ObviNex.API;

namespace Monitoring
{
    internal class SiteCatalogClient : ObviNexRestClient, ICatalogClient
    {
        private static readonly ILog logger = LogManager.GetLogger("CatalogCloudApiClient");

        public SiteCatalogClient(IMonitorReporter monitorReporter, IHttpCallLogger httpCallLogger, ITokenProvider tokenProvider, string siteId)
            : base(monitorReporter, httpCallLogger, tokenProvider, null, siteId)
        {
            CwsAuthSchemaEnabled = true;
        }


        /// <summary>
        /// Fetches the list of Catalog Descriptors from Cloud API.
        /// </summary>
        /// <returns>IEnumerable of catalog descriptors</returns>

        public async Task<IEnumerable<CatalogDescriptor>> GetCatalogAsync(IHttpCallDecorator getCatalogsDecorator)
        {
            try
            {
                // The registry value, or the default given here, supplies only the base address;
                // the catalogs path is appended to it.
                string url = global::ObviNex.API.RegistryHelper.GetRegistryValueData<string>(global::ObviNex.API.RegistryHelper.ObviNexApi, "https://api.cloud.com") + "/cvad/manage/MachineCatalogs";
                var catalogApiResponse = await GetEntityAsync<ListCatalogApiResponse>(getCatalogsDecorator, EntityType.Catalogs, url);

                // A response with null Items becomes an empty sequence. Select is lazy, so the
                // mapping runs only when the caller enumerates the result.
                return catalogApiResponse.Items == null
                    ? Enumerable.Empty<CatalogDescriptor>()
                    : catalogApiResponse.Items.Select(MapCatalogApiResponseToCatalogDescriptors);
            }
            catch (Exception exception)
            {
                // Rethrown after logging, so a multi-site caller sees the failure and aborts its
                // whole collection.
                logger.Error("Failed to get catalogs from ObviNex.", exception);
                throw;
            }
        }

        /// <summary>
        /// Missing counts and Uid become 0, and a null Zone leaves ZoneName and ZoneUid null.
        /// MachinesArePhysical is true only when MachineType equals "Physical" in any letter case,
        /// so a null or any other type gives false. ResourceLocation is always set to null.
        /// </summary>
        private static CatalogDescriptor MapCatalogApiResponseToCatalogDescriptors(CatalogApiContract catalogApiContract)
        {
            var catalogDescriptor = new CatalogDescriptor
            {
                UUID = catalogApiContract.Id,
                Name = catalogApiContract.Name,
                Description = catalogApiContract.Description,
                ZoneName = catalogApiContract.Zone?.Name,
                ZoneUid = catalogApiContract.Zone?.Uid?.ToString(),
                AllocationType = catalogApiContract.AllocationType,
                SessionSupport = catalogApiContract.SessionSupport,
                UsedCount = catalogApiContract.UsedCount ?? 0,
                UnassignedCount = catalogApiContract.UnassignedCount ?? 0,
                MachinesArePhysical = string.Equals(catalogApiContract.MachineType, "Physical", StringComparison.OrdinalIgnoreCase),
                MinimumFunctionalLevel = catalogApiContract.MinimumFunctionalLevel,
                Uid = catalogApiContract.Uid ?? 0,
            };

            // Set default ResourceLocation
            catalogDescriptor.ResourceLocation = null;

            return catalogDescriptor;
        }
    }
}
