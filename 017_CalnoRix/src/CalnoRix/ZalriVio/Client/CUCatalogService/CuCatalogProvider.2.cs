/*
 * Keeps a locally cached cloud price catalog current. SyncChanges reads the catalog saved on disk,
 * requests the changes past its version, merges the two, and writes the merge to both the Catalog
 * property and disk. GetChanges runs five independent fetches (EC2 pricing, regions, snapshots,
 * storage, type mapping) at the same time through the shared Get helper and joins them into one
 * CUExternalCatalogs. SyncCatalogs merges two such catalogs part by part and keeps the higher
 * version. After each pass the sync timer is armed for one more run.
 */
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.MasterService.CuCatalogServices;
using Common.Logging;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.Client.ConfigurationsServices;
using CalnoRix.ZalriVio.Configuration.Contracts.SettingsManagement;
using CalnoRix.ZalriVio.Configuration.Contracts.SettingsManagement.CloudProviders;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public partial class CuCatalogProvider : ICUCatalogProvider, ICloudServicesConsumer
    {
        private async Task SyncChanges()
        {
            // When nothing is loaded from disk, oldCatalog and its version are null. GetChanges
            // then receives a null version, and the merge returns the fetched catalog unchanged.
            var oldCatalog = CatalogToDiskManagment.LoadCatalog();
            long? oldCatalogVersion = oldCatalog?.Version;
            var newCatalog = await GetChanges(oldCatalogVersion);
            var latestCatalog = await SyncCatalogs(oldCatalog, newCatalog);

            // A null merge result means SyncCatalogs failed. In that case the current Catalog and
            // the disk copy are both left as they were.
            if (latestCatalog != null)
            {
                Catalog = latestCatalog;
                CatalogToDiskManagment.SaveCatalogToDisk(Catalog);
            }
            // The period Timeout.Infinite makes the timer fire only once, so the next run is
            // scheduled _catalogSyncInterval after this pass ends. Any exception from Change, such
            // as one from a disposed timer, is swallowed.
            try { _catalogSyncTimer?.Change((int)_catalogSyncInterval.TotalMilliseconds, Timeout.Infinite); }
            catch { }
        }

        public async Task<CUExternalCatalogs> GetChanges(Nullable<long> version)
        {
            CUExternalCatalogs changes = new CUExternalCatalogs();

            Task<List<PriceCatalogItem>> ec2Task;
            Task<List<RegionItem>> regionTask;
            Task<List<SnapshotItem>> snapshotTask;
            Task<List<StorageItem>> storageTask;
            Task<List<TypeMappingItem>> mappingTask;
            // The version sent to every fetch is the one SetVersionVariable derives from the
            // caller's version, not necessarily the raw argument.
            Nullable<long> catalogVersion = SetVersionVariable(version);

            //  Parallele Listen Aufgaben
            ec2Task = GetEC2Catalog(catalogVersion);
            regionTask = GetRegionCatalog(catalogVersion);
            snapshotTask = GetSnapshotCatalog(catalogVersion);
            storageTask = GetStorageCatalog(catalogVersion);
            mappingTask = GetTypeMappingCatalog(catalogVersion);

            // All five requests are started before anything is awaited, so they run concurrently.
            // If any of them faults, this await rethrows and GetChanges returns no partial
            // catalog.
            await Task.WhenAll(new Task[]
                {
                    ec2Task,
                    regionTask,
                    snapshotTask,
                    storageTask,
                    mappingTask
                });

            // Every task has finished by this point, so reading Result does not block.
            changes.EC2Catalog = ec2Task?.Result;
            changes.Regions = regionTask?.Result;
            changes.Snapshots = snapshotTask?.Result;
            changes.Storage = storageTask?.Result;
            changes.Typemapping = mappingTask?.Result;
            // The combined version is computed from the fetched parts by GetLatestVersionNumber,
            // not copied from the requested version.
            changes.Version = GetLatestVersionNumber(changes);
            return changes;
        }


        /// <summary>
        /// Merges catalog2Sync as the base with syncWithCatalog as the incoming data. The method
        /// contains no await, so the returned task is already complete when the call returns.
        /// </summary>
        public async Task<CUExternalCatalogs> SyncCatalogs(CUExternalCatalogs catalog2Sync, CUExternalCatalogs syncWithCatalog)
        {
            try
            {
                CUExternalCatalogs result = new CUExternalCatalogs();
                // If exactly one side is null, the other is returned as that same instance rather
                // than a merged copy. If both are null, the result is a fresh, empty catalog.
                if((catalog2Sync == null) && (syncWithCatalog == null)) return result;
                if (catalog2Sync == null) return syncWithCatalog;
                if (syncWithCatalog == null) return catalog2Sync;

                #region SyncECatalog
                try
                {
                    // SyncList is tried first. Only when it returns a non-null empty list is the
                    // part rebuilt with SyncDictionary, over dictionaries built from each side's
                    // list. A null from SyncList is stored as null.
                    var ec2List = SyncList<CalnoRix.ZalriVio.ValvaRex.Contracts.PriceCatalogItem>(catalog2Sync.EC2Catalog, syncWithCatalog.EC2Catalog);
                    if ((ec2List != null) && (ec2List.Count == 0))
                    {
                        var ec2Dic = SyncDictionary(GetEc2PriceDic(catalog2Sync.EC2Catalog), GetEc2PriceDic(syncWithCatalog.EC2Catalog));
                        ec2List = ec2Dic;
                    }
                    result.EC2Catalog = ec2List;
                }
                catch (Exception ex)
                {
                    // A failure is logged, and the EC2 part keeps whatever value the new result
                    // instance started with. The remaining four parts are still merged.
                    Logger.Error("Excpetion in SyncDictionary for EC2Catalog", ex);
                }
                #endregion

                #region SyncRegions
                try
                {
                    // Regions follow the same list-first, dictionary-fallback rule, with the
                    // dictionaries built by DicFromRegionList.
                    var regionList = SyncList<CalnoRix.ZalriVio.ValvaRex.Contracts.RegionItem>(catalog2Sync.Regions, syncWithCatalog.Regions);
                    if ((regionList != null) && (regionList.Count == 0))
                    {
                        var regionDic = SyncDictionary(DicFromRegionList(catalog2Sync.Regions), DicFromRegionList(syncWithCatalog.Regions));
                        regionList = regionDic;
                    }
                    result.Regions = regionList;
                }
                catch (Exception ex)
                {
                    Logger.Error("Excpetion in SyncDictionary for Regions", ex);
                }
                #endregion

                #region SyncSnapshot
                try
                {
                    // Snapshots use the same rule, keyed through GetSnapshotsDic.
                    var snapshotList = SyncList<CalnoRix.ZalriVio.ValvaRex.Contracts.SnapshotItem>(catalog2Sync.Snapshots, syncWithCatalog.Snapshots);
                    if ((snapshotList != null) && (snapshotList.Count == 0))
                    {
                        var snapshotDic = SyncDictionary(GetSnapshotsDic(catalog2Sync.Snapshots), GetSnapshotsDic(syncWithCatalog.Snapshots));
                        snapshotList = snapshotDic;
                    }
                    result.Snapshots = snapshotList;
                }
                catch (Exception ex)
                {
                    Logger.Error("Excpetion in SyncDictionary for Snapshots", ex);
                }
                #endregion

                #region SyncStorage
                try
                {
                    // Storage uses the same rule, keyed through GetStorageDic.
                    var storageList = SyncList<CalnoRix.ZalriVio.ValvaRex.Contracts.StorageItem>(catalog2Sync.Storage, syncWithCatalog.Storage);
                    if ((storageList != null) && (storageList.Count == 0))
                    {
                        var storageDic = SyncDictionary(GetStorageDic(catalog2Sync.Storage), GetStorageDic(syncWithCatalog.Storage));
                        storageList = storageDic;
                    }
                    result.Storage = storageList;
                }
                catch (Exception ex)
                {
                    Logger.Error("Excpetion in SyncDictionary for Storage", ex);
                }
                #endregion

                #region SyncMapping
                try
                {
                    // Type mappings use the same rule, keyed through GetTypeMappingDic.
                    var mappingList = SyncList<CalnoRix.ZalriVio.ValvaRex.Contracts.TypeMappingItem>(catalog2Sync.Typemapping, syncWithCatalog.Typemapping);
                    if ((mappingList != null) && (mappingList.Count == 0))
                    {
                        var mappingDic = SyncDictionary(GetTypeMappingDic(catalog2Sync.Typemapping), GetTypeMappingDic(syncWithCatalog.Typemapping));
                        mappingList = mappingDic;
                    }
                    result.Typemapping = mappingList;
                }
                catch (Exception ex)
                {
                    Logger.Error("Excpetion in SyncDictionary for Mapping ", ex);
                }
                #endregion

               // A missing version falls back to the other side's version, and two missing
               // versions give null. When both are present the larger one wins: 5 and 8 give 8, 8
               // and 5 give 8, and equal values keep catalog2Sync's.
               if (!catalog2Sync.Version.HasValue & !syncWithCatalog.Version.HasValue)
               {
                    result.Version = null;
                }
                else if (!catalog2Sync.Version.HasValue)
                {
                    result.Version = syncWithCatalog.Version.Value;
                }
                else if (!syncWithCatalog.Version.HasValue)
                {
                    result.Version = catalog2Sync.Version.Value;
                }
                else
                {
                    result.Version = catalog2Sync.Version.Value < syncWithCatalog.Version.Value && catalog2Sync.Version.HasValue && syncWithCatalog.Version.HasValue ? syncWithCatalog.Version.Value : catalog2Sync.Version.Value;
                }

                return result;
            }
            catch (Exception ex)
            {
                // Returning null tells SyncChanges to keep the existing catalog and skip the disk
                // write.
                Logger.Error("Exception in SyncCatalogs", ex);
                return null;
            }
        }

        /// <summary>
        /// Each fetcher passes the version to the shared Get helper, along with a lambda that calls
        /// one client endpoint using the version and client that Get supplies.
        /// </summary>
        private async Task<List<RegionItem>> GetRegionCatalog(Nullable<long> version)
        {
            return await Get<Nullable<long>, List<RegionItem>>(version, async (catalogVersion, client) => await client.GetRegions(catalogVersion));
        }

        private async Task<List<PriceCatalogItem>> GetEC2Catalog(Nullable<long> version)
        {
            // The EC2 pricing list is fetched the same way, through GetEc2Pricing.
            return await Get<Nullable<long>, List<PriceCatalogItem>>(version, async (catalogVersion, client) => await client.GetEc2Pricing(catalogVersion));
        }

        private async Task<List<SnapshotItem>> GetSnapshotCatalog(Nullable<long> version)
        {
            return await Get<Nullable<long>, List<SnapshotItem>>(version, async (catalogVersion, client) => await client.GetSnapshotPricing(catalogVersion));
        }

        private async Task<List<StorageItem>> GetStorageCatalog(Nullable<long> version)
        {
            return await Get<Nullable<long>, List<StorageItem>>(version, async (catalogVersion, client) => await client.GetStoragePricing(catalogVersion));
        }

        private async Task<List<TypeMappingItem>> GetTypeMappingCatalog(Nullable<long> version)
        {
            // The type mapping list is fetched the same way, through GetTypeMapping.
            return await Get<Nullable<long>, List<TypeMappingItem>>(version, async (catalogVersion, client) => await client.GetTypeMapping(catalogVersion));
        }
    }
}
