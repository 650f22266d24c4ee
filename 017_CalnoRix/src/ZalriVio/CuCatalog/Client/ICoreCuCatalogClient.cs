using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.Client.Base;
using ZalriVio.CuCatalog.Contracts;

namespace ZalriVio.CuCatalog.Client
{
    /// <summary>
    /// The catalog service: each call takes the catalog version and a correlation id and returns
    /// that catalog's entries.
    /// </summary>
    public interface ICoreCuCatalogClient : IDisposable
    {
        Task<ServiceResponse<List<PriceCatalogOutputDataContract>>> GetEc2Pricing(CatalogInputDataContract input, Guid correlationId);

        Task<ServiceResponse<List<ValvaRex.Contracts.TypeMappingOutputDataContract>>> GetTypeMapping(CatalogInputDataContract input, Guid correlationId);

        Task<ServiceResponse<List<RegionOutputDataContract>>> GetRegions(CatalogInputDataContract input, Guid correlationId);

        Task<ServiceResponse<List<StorageOutputDataContract>>> GetStoragePricing(CatalogInputDataContract input, Guid correlationId);

        Task<ServiceResponse<List<SnapshotOutputDataContract>>> GetSnapshotPricing(CatalogInputDataContract input, Guid correlationId);
    }
}
