/*
 * Extension methods turn sequences of catalog service output contracts into the client's item
 * lists, one overload per contract type. Missing nullable values are replaced with defaults: false
 * for IsActive, zero for numeric fields and the current UTC time for Updated. All other fields are
 * copied unchanged. Each call builds its list immediately, so the source is enumerated once.
 */
using ZalriVio.CuCatalog.Contracts;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using TypeMappingOutputDataContract = ZalriVio.ValvaRex.Contracts.TypeMappingOutputDataContract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.CUCatalogService.Core
{
    public static class CoreServiceToDtoMappers
    {
        public static List<PriceCatalogItem> FromServiceContract(this IEnumerable<PriceCatalogOutputDataContract> serviceDto)
        {
            // An entry with a null Price becomes Price 0, so after mapping a missing price looks
            // the same as a real zero price.
            return serviceDto.Select(c => new PriceCatalogItem
            {
                IsActive = c.IsActive ?? false,
                Price = c.Price ?? 0,
                Updated = c.Updated ?? DateTime.UtcNow,
                OS = c.OS,
                Region = c.Region,
                Tenancy = c.Tenancy,
                Type = c.Type
            })
            .ToList();
        }

        /// <summary>
        /// The TypeMappingOutputDataContract here is the aliased type from the ValvaRex contracts
        /// namespace.
        /// </summary>
        public static List<TypeMappingItem> FromServiceContract(this IEnumerable<TypeMappingOutputDataContract> serviceDto)
        {
            return serviceDto.Select(c => new TypeMappingItem
            {
                IsActive = c.IsActive ?? false,
                Updated = c.Updated ?? DateTime.UtcNow,
                Cpu = c.Cpu ?? 0,
                Type = c.Type,
                Memory = c.Memory ?? 0
            })
            .ToList();
        }

        /// <summary>
        /// Regions have no price; only the flags, timestamp, display name and service URL are
        /// mapped.
        /// </summary>
        public static List<RegionItem> FromServiceContract(this IEnumerable<RegionOutputDataContract> serviceDto)
        {
            return serviceDto.Select(c => new RegionItem
            {
                IsActive = c.IsActive ?? false,
                Updated = c.Updated ?? DateTime.UtcNow,

                DisplayName = c.DisplayName,
                ServiceUrl = c.ServiceUrl
            })
            .ToList();
        }

        /// <summary>
        /// A null Updated is filled with the time of mapping, so mapping the same data twice can
        /// give different timestamps.
        /// </summary>
        public static List<SnapshotItem> FromServiceContract(this IEnumerable<SnapshotOutputDataContract> serviceDto)
        {
            return serviceDto.Select(c => new SnapshotItem
            {
                IsActive = c.IsActive ?? false,
                Price = c.Price ?? 0,
                Updated = c.Updated ?? DateTime.UtcNow,
                Region = c.Region
            })
            .ToList();
        }

        public static List<StorageItem> FromServiceContract(this IEnumerable<StorageOutputDataContract> serviceDto)
        {
            return serviceDto.Select(c => new StorageItem
            {
                IsActive = c.IsActive ?? false,
                Price = c.Price ?? 0,
                Updated = c.Updated ?? DateTime.UtcNow,
                Region = c.Region,
                StorageType = c.StorageType
            })
            .ToList();
        }
    }
}
