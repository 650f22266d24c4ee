/*
 * Adapts a blocking catalog service client to an asynchronous interface that fetches lists of
 * compute prices, type mappings, regions, storage prices and snapshot prices. Each public getter
 * puts the optional version into the request's Timestamp, runs the blocking call on the thread
 * pool, checks the response for a reported exception, and returns the one list field that matches
 * that call. The wrapper takes ownership of the injected client and disposes it along with itself.
 */
using CalnoRix.ZalriVio.ValvaRex.Contracts;
namespace CalnoRix.ZalriVio.Client.CUCatalogService.Wcf
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using global::CUCatalog.Contracts;

    public partial class CuCatalogWSClientWrapper : ICuCatalogClient, IDisposable
    {
        /// <summary>
        /// Shared by every getter and disposed by this wrapper, so callers should not dispose it
        /// themselves.
        /// </summary>
        private readonly CuCatalogWSClient _cuCatalogService;

        public CuCatalogWSClientWrapper(CuCatalogWSClient cuCatalogService)
        {
            this._cuCatalogService = cuCatalogService;
        }

        public async Task<List<PriceCatalogItem>> GetEc2Pricing(long? version)
        {
            // Task.Run moves the synchronous service call onto a thread-pool thread, so the
            // awaiting caller is not blocked while the request runs.
            var resp = await Task.Run(() => this._cuCatalogService.GetEc2Pricing(new CatalogRequest { Timestamp = version }));
            CheckResponseForError(resp);
            return resp.EC2Catalog;
        }

        public async Task<List<TypeMappingItem>> GetTypeMapping(long? version)
        {
            var resp = await Task.Run(() => this._cuCatalogService.GetTypeMapping(new CatalogRequest { Timestamp = version }));
            CheckResponseForError(resp);
            return resp.TypeMapping;
        }

        public async Task<List<RegionItem>> GetRegions(long? version)
        {
            var resp = await Task.Run(() => this._cuCatalogService.GetRegions(new CatalogRequest { Timestamp = version }));
            CheckResponseForError(resp);
            return resp.Regions;
        }
        public async Task<List<StorageItem>> GetStoragePricing(long? version)
        {
            var resp = await Task.Run(() => this._cuCatalogService.GetStoragePricing(new CatalogRequest { Timestamp = version }));
            CheckResponseForError(resp);
            return resp.Storage;
        }
        public async Task<List<SnapshotItem>> GetSnapshotPricing(long? version)
        {
            var resp = await Task.Run(() => this._cuCatalogService.GetSnapshotPricing(new CatalogRequest { Timestamp = version }));
            CheckResponseForError(resp);
            return resp.Snapshots;
        }

        /// <summary>
        /// A service-side failure comes back inside the response instead of as a fault, so it is
        /// turned into a plain Exception that carries only the message; otherwise the getter would
        /// return that response's list.
        /// </summary>
        private void CheckResponseForError(CatalogResponse response)
        {
            if (response.oException != null)
                throw new Exception(response.oException.Message);
        }

        /// <summary>
        /// With disposing false nothing is released, because the client is a managed object that
        /// may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this._cuCatalogService.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime not to run a finalizer for this object, since its cleanup has
            // already been done.
            GC.SuppressFinalize(this);
        }
    }
}
