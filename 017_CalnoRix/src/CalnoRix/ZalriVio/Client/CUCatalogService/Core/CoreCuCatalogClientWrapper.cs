/*
 * Wraps an injected catalog client so that five catalog lookups (EC2 pricing, type mappings,
 * regions, storage pricing, snapshot pricing) share one pattern. Each lookup makes a fresh
 * correlation GUID and logs the start. It then sends a catalog input built from the requested
 * version, logs the returned status code, correlation id and item count, and converts the returned
 * data into local item lists with FromServiceContract. Disposing the wrapper disposes the wrapped
 * client.
 */
using ZalriVio.CuCatalog.Client;
using ZalriVio.CuCatalog.Contracts;
using log4net;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.CUCatalogService.Core
{
    public partial class CoreCuCatalogClientWrapper : ICuCatalogClient, IDisposable
    {
        // Define the CuCatalogService client to be used by the dependency injection
        private readonly ICoreCuCatalogClient _catalogService;

        /// <summary>
        /// Static, so one logger serves every wrapper instance.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("CoreCuCatalogClientWrapper");

        // Parameterized constructor
        public CoreCuCatalogClientWrapper(ICoreCuCatalogClient catalogService)
        {
            // Stored as given; every Get method and Dispose dereference it.
            _catalogService = catalogService;
        }

        public async Task<List<PriceCatalogItem>> GetEc2Pricing(long? version)
        {
            // A new GUID per call lets the start log line be matched with the success line and
            // with the service's own logs.
            var correlationId = Guid.NewGuid();
            Log.Debug($"Request GetEc2Pricing request_state=start correlation_id={correlationId}");
            // Exceptions from the client propagate unchanged, so no success line is logged for a
            // failed call.
            var ec2PricingOutputDataContracts = await _catalogService.GetEc2Pricing(CreateCatalogInput(version), correlationId);
            // The success line logs the correlation id echoed by the service rather than the local
            // one. When Data is null, data_count is written as an empty value.
            Log.Debug($"Request GetEc2Pricing request_state=success status_code={ec2PricingOutputDataContracts.StatusCode} correlation_id={ec2PricingOutputDataContracts.CorrelationId} data_count={ec2PricingOutputDataContracts.Data?.Count}");
            // A null Data yields a null result rather than an empty list, so callers must handle
            // null.
            return ec2PricingOutputDataContracts.Data?.ToList().FromServiceContract();
        }

        /// <summary>
        /// Same pattern as GetEc2Pricing, for type mappings.
        /// </summary>
        public async Task<List<TypeMappingItem>> GetTypeMapping(long? version)
        {
            var correlationId = Guid.NewGuid();
            Log.Debug($"Request GetTypeMapping request_state=start correlation_id={correlationId}");
            var typeMappingOutputDataContracts = await _catalogService.GetTypeMapping(CreateCatalogInput(version), correlationId);
            Log.Debug($"Request GetTypeMapping request_state=success status_code={typeMappingOutputDataContracts.StatusCode} correlation_id={typeMappingOutputDataContracts.CorrelationId} data_count={typeMappingOutputDataContracts.Data?.Count}");
            return typeMappingOutputDataContracts.Data?.ToList().FromServiceContract();
        }

        /// <summary>
        /// Same pattern as GetEc2Pricing, for regions.
        /// </summary>
        public async Task<List<RegionItem>> GetRegions(long? version)
        {
            var correlationId = Guid.NewGuid();
            Log.Debug($"Request GetRegions request_state=start correlation_id={correlationId}");
            var regionsOutputDataContracts = await _catalogService.GetRegions(CreateCatalogInput(version), correlationId);
            Log.Debug($"Request GetRegions request_state=success status_code={regionsOutputDataContracts.StatusCode} correlation_id={regionsOutputDataContracts.CorrelationId} data_count={regionsOutputDataContracts.Data?.Count}");
            return regionsOutputDataContracts.Data?.ToList().FromServiceContract();
        }

        /// <summary>
        /// Same pattern as GetEc2Pricing, for storage pricing.
        /// </summary>
        public async Task<List<StorageItem>> GetStoragePricing(long? version)
        {
            var correlationId = Guid.NewGuid();
            Log.Debug($"Request GetStoragePricing request_state=start correlation_id={correlationId}");
            var storageOutputDataContracts = await _catalogService.GetStoragePricing(CreateCatalogInput(version), correlationId);
            Log.Debug($"Request GetStoragePricing request_state=success status_code={storageOutputDataContracts.StatusCode} correlation_id={storageOutputDataContracts.CorrelationId} data_count={storageOutputDataContracts.Data?.Count}");
            return storageOutputDataContracts.Data?.ToList().FromServiceContract();
        }

        /// <summary>
        /// Same pattern as GetEc2Pricing, for snapshot pricing.
        /// </summary>
        public async Task<List<SnapshotItem>> GetSnapshotPricing(long? version)
        {
            var correlationId = Guid.NewGuid();
            Log.Debug($"Request GetSnapshotPricing request_state=start correlation_id={correlationId}");
            var snapshotOutputDataContracts = await _catalogService.GetSnapshotPricing(CreateCatalogInput(version), correlationId);
            Log.Debug($"Request GetSnapshotPricing request_state=success status_code={snapshotOutputDataContracts.StatusCode} correlation_id={snapshotOutputDataContracts.CorrelationId} data_count={snapshotOutputDataContracts.Data?.Count}");
            return snapshotOutputDataContracts.Data?.ToList().FromServiceContract();
        }

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses can override this to release their own resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The wrapped client is disposed only on the explicit Dispose path.
            if (disposing)
            {
                _catalogService.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// The version becomes the input's Timestamp unchanged, so version 5 sends Timestamp 5 and
        /// a null version sends a null Timestamp.
        /// </summary>
        private CatalogInputDataContract CreateCatalogInput(long? version)
        {
            return new CatalogInputDataContract()
            {
                Timestamp = version
            };
        }
    }
}
