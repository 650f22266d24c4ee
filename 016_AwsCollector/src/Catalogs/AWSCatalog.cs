/*
 * Builds in-memory lookup tables from external catalog lists and answers price and type-mapping
 * queries against them. CreateCatalogWorker must run before any lookup: it fills each table only
 * when its source list is non-null, then returns this same instance. Each lookup returns a
 * sentinel (PRICE_ERROR or CPU_ERROR) when its table was never built, an argument is null, or a
 * key is missing. The builders key items by region and other fields. On a duplicate key they keep
 * the first stored object and copy Price and Updated onto it from a strictly newer item.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.ValvaRex.Contracts;

namespace AwsCollector.Catalogs
{
    public class AWSCatalog : ICatalog 
    {

        /// <summary>
        /// Sentinel returned by the price lookups whenever any check or key lookup fails.
        /// </summary>
        public static int PRICE_ERROR = -17;
        /// <summary>
        /// Sentinel for GetTypeMapping; it also fills the memory output, so memory comes back as
        /// -16.0 on a miss.
        /// </summary>
        public static int CPU_ERROR = -16;

        private Dictionary<string, TypeMappingItem> _typeMapping;
        /// <summary>
        /// Nested lookup keyed by region, then OS, then instance type, then lowercased tenancy.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>>> _priceCatalogItemsDict;
        private Dictionary<string, SnapshotItem> _snapshotDict;
        /// <summary>
        /// Keyed by region, then storage type.
        /// </summary>
        private Dictionary<string, Dictionary<string, StorageItem>> _storageDict;

        /// <summary>
        /// Mutates this instance rather than building a new one. A null list leaves its field as it
        /// was: null on the first call, or the table built by an earlier call.
        /// </summary>
        public ICatalog CreateCatalogWorker(CUExternalCatalogs catalogs)
        {
            if (catalogs.Snapshots != null)
            {
                _snapshotDict = CreateSnapshotDictionary(catalogs.Snapshots);
            }
            if (catalogs.Typemapping != null)
            {
                _typeMapping = CreateTypeMappingDictionary(catalogs.Typemapping);
            }
            if (catalogs.Storage != null)
            {
                _storageDict = CreateStorageDictionary(catalogs.Storage);
            }
            if (catalogs.EC2Catalog != null)
            {
                _priceCatalogItemsDict = CreatePriceCatalogDictionary(catalogs.EC2Catalog);
            }
            return this;
        }

        public double GetCatalogPrice(string region, string os, string instanceType, string tenancy)
        {
            // Region, OS and instance type must match the catalog keys exactly, because only
            // tenancy is normalised below.
            if (_priceCatalogItemsDict == null || region == null || os == null || instanceType == null || tenancy == null) return PRICE_ERROR;
            // Only the exact lowercase "default" maps to "shared". For example, "Default" fails
            // this test and is lowercased to "default", so it is looked up under "default" rather
            // than "shared".
            if (tenancy == "default") tenancy = "shared";
            // Catalog tenancy keys are lowercased when the table is built, so lowercasing here
            // lets "Dedicated" match an entry stored as "dedicated".
            tenancy = tenancy.ToLower();
            double result = PRICE_ERROR;
            Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>> v1;
            if (_priceCatalogItemsDict.TryGetValue(region, out v1)){
                Dictionary<string, Dictionary<string, PriceCatalogItem>> v2;
                if (v1.TryGetValue(os, out v2))
                {
                    Dictionary<string, PriceCatalogItem> v3;
                    if (v2.TryGetValue(instanceType, out v3)) {
                        PriceCatalogItem v4;
                        if (v3.TryGetValue(tenancy, out v4)) {
                            // If any of the four levels misses, result keeps PRICE_ERROR, which is
                            // -17.0 after conversion to double.
                            result = (double)v4.Price;
                        }
                    }
                }
            }
            return result;
        }

        public double GetSnapshotPrice(string region)
        {
            if (_snapshotDict == null || region == null) return PRICE_ERROR;
            double result = PRICE_ERROR;
            // Holds one price per region, the newest one chosen when the table was built.
            if (_snapshotDict.TryGetValue(region, out SnapshotItem v1)) result = (double)v1.Price;
            return result;
        }

        public double GetStoragePrice(string region, string storageType)
        {
            if (_storageDict == null || region == null || storageType == null) return PRICE_ERROR;
            // Two-level lookup: region first, then storage type. A miss at either level falls
            // through to PRICE_ERROR.
            if (_storageDict.TryGetValue(region, out Dictionary<string, StorageItem> v1))
            {
                if (v1.TryGetValue(storageType, out StorageItem v2))
                {
                    return (double)v2.Price;
                }
            }
            return PRICE_ERROR;
        }

        /// <summary>
        /// Both outputs are set to the sentinel first, so a caller always receives assigned values
        /// even when the type is unknown.
        /// </summary>
        public void GetTypeMapping(string type, out int cpu, out double memory)
        {
            cpu = CPU_ERROR;
            memory = CPU_ERROR;
            if (_typeMapping == null || type == null) return;
            if (_typeMapping.TryGetValue(type, out TypeMappingItem v1))
            {
                cpu = v1.Cpu;
                memory = v1.Memory;
            }
        }

        /// <summary>
        /// A duplicate region does not replace the stored object. It updates that object in place,
        /// so the SnapshotItem instance from the input list is itself modified.
        /// </summary>
        private Dictionary<string, SnapshotItem> CreateSnapshotDictionary(List<SnapshotItem> list)
        {
            Dictionary<string, SnapshotItem> result = new Dictionary<string, SnapshotItem>();
            foreach (SnapshotItem item in list)
            {
                if (result.TryGetValue(item.Region, out SnapshotItem val))
                {
                    if (val.Updated < item.Updated)
                    {
                        val.Price = item.Price;
                        val.Updated = item.Updated;
                    }
                }
                else
                {
                    result[item.Region] = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Keyed by Type. On a duplicate, only Price and Updated are copied onto the first stored
        /// item, so Cpu and Memory stay those of the first item seen for that type.
        /// </summary>
        private Dictionary<string, TypeMappingItem> CreateTypeMappingDictionary(List<TypeMappingItem> list)
        {
            Dictionary<string, TypeMappingItem> result = new Dictionary<string, TypeMappingItem>();
            foreach (TypeMappingItem item in list)
            {
                if (result.TryGetValue(item.Type, out TypeMappingItem val))
                {
                    if (val.Updated < item.Updated)
                    {
                        val.Price = item.Price;
                        val.Updated = item.Updated;
                    }
                }
                else
                {
                    result[item.Type] = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Groups items by region, then storage type. A new region gets its inner dictionary
        /// created before the item is stored in it.
        /// </summary>
        private Dictionary<string, Dictionary<string, StorageItem>> CreateStorageDictionary(List<StorageItem> list)
        {
            Dictionary<string, Dictionary<string, StorageItem>> result = new Dictionary<string, Dictionary<string, StorageItem>>();
            foreach (StorageItem item in list)
            {
                if (result.TryGetValue(item.Region, out Dictionary<string, StorageItem> val1))
                {
                    if (val1.TryGetValue(item.StorageType, out StorageItem val2))
                    {
                        if (val2.Updated < item.Updated)
                        {
                            val2.Price = item.Price;
                            val2.Updated = item.Updated;
                        }
                    }
                    else
                    {
                        // The region already exists but this storage type is new, so the item is
                        // added to the existing inner dictionary.
                        result[item.Region][item.StorageType] = item;
                    }
                }
                else
                {
                    result[item.Region] = new Dictionary<string, StorageItem>();
                    result[item.Region][item.StorageType] = item;
                }
            }
            return result;
        }

        /// <summary>
        /// Only tenancy is lowercased at every level, which keeps the leaf keys in line with
        /// GetCatalogPrice's lowercased query. Region, OS and Type are stored exactly as given.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>>> CreatePriceCatalogDictionary(List<PriceCatalogItem> list)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>>> result = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>>>();
            foreach (PriceCatalogItem item in list)
            {
                if (result.TryGetValue(item.Region, out Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>> val1))
                {
                    if (val1.TryGetValue(item.OS, out Dictionary<string, Dictionary<string, PriceCatalogItem>> val2))
                    {
                        if (val2.TryGetValue(item.Type, out Dictionary<string, PriceCatalogItem> val3))
                        {
                            if (val3.TryGetValue(item.Tenancy.ToLower(), out PriceCatalogItem val4))
                            {
                                // When a duplicate region, OS, type and tenancy arrives, only the
                                // stored entry's Price and Updated are overwritten, and only when the
                                // new entry is strictly newer, so the newest price wins in any order.
                                // An equal Updated keeps the price that came first in the list.
                                if (val4.Updated < item.Updated)
                                {
                                    val4.Price = item.Price;
                                    val4.Updated = item.Updated;
                                }
                            }
                            else
                            {
                                // The first item seen for this tenancy becomes the stored object
                                // that later duplicates update in place.
                                val3[item.Tenancy.ToLower()] = item;
                            }
                        }
                        else
                        {
                            // The instance type is new under this OS, so a fresh tenancy map is
                            // created before the item is inserted.
                            val2[item.Type] = new Dictionary<string, PriceCatalogItem>();
                            val2[item.Type][item.Tenancy.ToLower()] = item;
                        }
                    }
                    else
                    {
                        // The OS is new under this region, so both lower levels are created before
                        // the item becomes their only leaf.
                        val1[item.OS] = new Dictionary<string, Dictionary<string, PriceCatalogItem>>();
                        val1[item.OS][item.Type] = new Dictionary<string, PriceCatalogItem>();
                        val1[item.OS][item.Type][item.Tenancy.ToLower()] = item;
                    }
                }
                else
                {
                    // A new region starts a full chain of empty maps down to the tenancy level,
                    // holding just this item.
                    result[item.Region] = new Dictionary<string, Dictionary<string, Dictionary<string, PriceCatalogItem>>>();
                    result[item.Region][item.OS] = new Dictionary<string, Dictionary<string, PriceCatalogItem>>();
                    result[item.Region][item.OS][item.Type] = new Dictionary<string, PriceCatalogItem>();
                    result[item.Region][item.OS][item.Type][item.Tenancy.ToLower()] = item;
                }
            }
            return result;
        }
    }
}
