/*
 * Disposable catalog client contract with five asynchronous getters. Each takes a nullable long
 * version and returns a list of pricing, type-mapping, region, storage or snapshot items.
 */
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public interface ICuCatalogClient : IDisposable
    {
        Task<List<PriceCatalogItem>> GetEc2Pricing(long? version);
        Task<List<TypeMappingItem>> GetTypeMapping(long? version);
        Task<List<RegionItem>> GetRegions(long? version);
        Task<List<StorageItem>> GetStoragePricing(long? version);
        Task<List<SnapshotItem>> GetSnapshotPricing(long? version);
    }
}
