/*
 * Groups the five catalog lists (type mappings, prices, regions, snapshots, storage) with an
 * optional version number, so one object carries a whole set of catalog data.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.ValvaRex.Contracts
{
    public class CUExternalCatalogs
    {
        public List<TypeMappingItem> Typemapping { get; set; }
        public List<PriceCatalogItem> EC2Catalog { get; set; }
        public List<RegionItem> Regions { get; set; }
        public List<SnapshotItem> Snapshots { get; set; }
        public List<StorageItem> Storage { get; set; }
        public long? Version { get; set; }

        /// <summary>
        /// Every list starts empty rather than null, so items can be added at once; Version stays
        /// null until set.
        /// </summary>
        public CUExternalCatalogs()
        {
            Typemapping = new List<TypeMappingItem>();
            EC2Catalog = new List<PriceCatalogItem>();
            Regions = new List<RegionItem>();
            Snapshots = new List<SnapshotItem>();
            Storage = new List<StorageItem>();
        }
    }
}
