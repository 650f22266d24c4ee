/*
 * Keeps an in-memory set of five catalogs (EC2 prices, regions, snapshots, storage and type
 * mappings) and refreshes it on a one-shot timer. StartProvider arms the timer; when it fires,
 * UpdateCatalog runs through the static semaphore locker. UpdateCatalog loads the saved catalog
 * from disk, asks the catalog clients for changes since its Version, merges the two copies per
 * item key so the later Updated wins, then publishes and saves the result. The client factories
 * are set by OnSessionCreated or UpdateAvailableServers and must be set before a fetch runs,
 * because GetAllArtifacts enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using CalnoRix.ZalriVio.Client.Interfaces;
using System.Linq;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using log4net;

namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    public class CuCatalogProvider : ICUCatalogProvider, ICloudServicesConsumer
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static, so every provider instance shares this one locker around UpdateCatalog.
        /// </summary>
        private static readonly SemaphoreLocker m_SemaphoreLocker = new SemaphoreLocker();
        /// <summary>
        /// Replaced as a whole list under updateListLocker; GetAllArtifacts tries the factories in
        /// this order.
        /// </summary>
        private List<ICuCatalogClientFactory> m_clientFactories;
        /// <summary>
        /// Starts empty and is swapped for a new object only after a merge returns non-null, so
        /// readers never see a half-filled merge.
        /// </summary>
        public CUExternalCatalogs Catalog { get; private set; }
        /// <summary>
        /// Armed with Timeout.Infinite as the period, so it fires once; UpdateCatalog re-arms it,
        /// which keeps runs from overlapping.
        /// </summary>
        private Timer _pollTimer;
        private TimeSpan _updateInterval = TimeSpan.FromHours(24);
        private object updateListLocker = new object();
        private object updateDbLocker = new object();


        public CuCatalogProvider()
        {
            Catalog = new CUExternalCatalogs();
        }

        /// <summary>
        /// Fetches all five catalogs at once, each from the first client that answers without
        /// throwing, and stamps the result with the newest Updated tick found.
        /// </summary>
        public async Task<CUExternalCatalogs> GetChanges(Int64? catalogVersion)
        {
            var externalCatalogs = new CUExternalCatalogs();
            // Clamps the version into the range SQL and DateTime can hold; null is passed through
            // unchanged.
            catalogVersion = GetCatalogVersionForQuery(catalogVersion);

            var ec2CatalogTask = GetEC2Catalog(catalogVersion);
            var regionsTask = GetRegions(catalogVersion);
            var snapshotsTask = GetSnapshot(catalogVersion);
            var storageTask = GetStorage(catalogVersion);
            var typemappingTask = GetTypemapping(catalogVersion);

            // Failures inside each fetch are caught in GetAllArtifacts, so this await completes
            // with empty lists rather than faulting.
            await Task.WhenAll(ec2CatalogTask, regionsTask, snapshotsTask, storageTask, typemappingTask);

            externalCatalogs.EC2Catalog = ec2CatalogTask?.Result;
            externalCatalogs.Regions = regionsTask?.Result;
            externalCatalogs.Snapshots = snapshotsTask?.Result;
            externalCatalogs.Storage = storageTask?.Result;
            externalCatalogs.Typemapping = typemappingTask?.Result;

            // Version is the latest item's Updated.Ticks, not a counter; 0 when every list came
            // back empty.
            externalCatalogs.Version = GetMaxVersion(externalCatalogs);
            return externalCatalogs;
        }

        /// <summary>
        /// Tries each factory in turn: a new client is created, the operation is awaited while the
        /// client is alive, and the client is disposed afterwards. Any exception, from creation or
        /// from the call, is logged and the next factory is tried.
        /// </summary>
        private async Task<ReturnedCatalog> GetAllArtifacts<T, ReturnedCatalog>(T argument, Func<T, ICuCatalogClient, Task<ReturnedCatalog>> operationForCU) where ReturnedCatalog : new()
        {
            foreach (var cuCatalogFactory in m_clientFactories)
            {
                try
                {
                    using (var cuCatalogClient = cuCatalogFactory.CreateService())
                    {
                        // Awaiting inside the using keeps the client from being disposed before
                        // the call finishes.
                        return await operationForCU(argument, cuCatalogClient);
                    }
                }
                catch (Exception exc)
                {
                    Log.Error(exc);
                }
            }

            // Reached when no factory succeeds or the list is empty; the caller gets a new empty
            // list, not null.
            return new ReturnedCatalog();

        }


        /// <summary>
        /// Merges two catalog snapshots list by list. Each of the five lists has its own try, so a
        /// failure in one leaves that field unassigned and the others are still merged. It returns
        /// null only if the outer code throws.
        /// </summary>
        public async Task<CUExternalCatalogs> SyncCatalogs(CUExternalCatalogs first, CUExternalCatalogs second)
        {
            try
            {
                CUExternalCatalogs cUExternalCatalogs = new CUExternalCatalogs();
                if (first == null && second == null)
                {
                    return cUExternalCatalogs;
                }

                // When only one side exists, that same instance is returned, not a copy.
                if (first == null)
                {
                    return second;
                }

                if (second == null)
                {
                    return first;
                }

                List<PriceCatalogItem> priceCatalogItems;
                try
                {
                    // SyncList returns an empty list only when both sides are present; that empty
                    // list is the signal to merge by key. Both lists are then non-null, so the
                    // DicFrom helpers never hand null to SyncDictionary.
                    priceCatalogItems = SyncList(first.EC2Catalog, second.EC2Catalog);
                    if (priceCatalogItems != null && priceCatalogItems.Count == 0)
                    {
                        // Items are keyed by region, OS, type and tenancy; duplicates inside one
                        // list are collapsed first, keeping the later Updated.
                        priceCatalogItems = SyncDictionary(DicFromPriceLit(first.EC2Catalog), DicFromPriceLit(second.EC2Catalog));
                    }
                    cUExternalCatalogs.EC2Catalog = priceCatalogItems;
                }
                catch (Exception ex)
                {
                    Log.Error("Excpetion in SyncDictionary for EC2Catalog", ex);
                }

                List<RegionItem> regionItems;
                try
                {
                    regionItems = SyncList(first.Regions, second.Regions);
                    if (regionItems != null && regionItems.Count == 0)
                    {
                        regionItems = SyncDictionary(DicFromRegionList(first.Regions), DicFromRegionList(second.Regions));
                    }
                    cUExternalCatalogs.Regions = regionItems;
                }
                catch (Exception ex)
                {
                    Log.Error("Excpetion in SyncDictionary for Regions", ex);
                }

                List<SnapshotItem> snapshotItems;
                try
                {
                    snapshotItems = SyncList(first.Snapshots, second.Snapshots);
                    if (snapshotItems != null)
                    {
                        if (snapshotItems.Count == 0)
                        {
                            snapshotItems = SyncDictionary(DicFromSnapshotList(first.Snapshots), DicFromSnapshotList(second.Snapshots));
                        }
                    }
                    cUExternalCatalogs.Snapshots = snapshotItems;
                }
                catch (Exception ex)
                {
                    Log.Error("Excpetion in SyncDictionary for Snapshots", ex);
                }

                List<StorageItem> storageItems;
                try
                {
                    storageItems = SyncList(first.Storage, second.Storage);
                    if (storageItems != null)
                    {
                        if (storageItems.Count == 0)
                        {
                            storageItems = SyncDictionary(DicFromStorageList(first.Storage), DicFromStorageList(second.Storage));
                        }
                    }
                    cUExternalCatalogs.Storage = storageItems;
                }
                catch (Exception ex)
                {
                    Log.Error("Excpetion in SyncDictionary for Storage", ex);
                }

                List<TypeMappingItem> typeMappingItems;
                try
                {
                    typeMappingItems = SyncList(first.Typemapping, second.Typemapping);
                    if (typeMappingItems != null)
                    {
                        if (typeMappingItems.Count == 0)
                        {
                            typeMappingItems = SyncDictionary(DicFromTypemapping(first.Typemapping), DicFromTypemapping(second.Typemapping));
                        }
                    }
                    cUExternalCatalogs.Typemapping = typeMappingItems;
                }
                catch (Exception ex)
                {
                    Log.Error("Excpetion in SyncDictionary for Mapping ", ex);
                }

                // Takes the larger version, or whichever one exists. For example, a disk version
                // of 500 and a fetched version of 0 (nothing fetched) gives 500.
                if (!first.Version.HasValue)
                {
                    if (!second.Version.HasValue)
                    {
                        cUExternalCatalogs.Version = null;
                    }
                    else
                    {
                        cUExternalCatalogs.Version = second.Version;
                    }
                }
                else if (!second.Version.HasValue)
                {
                    cUExternalCatalogs.Version = first.Version;
                }
                else
                {
                    cUExternalCatalogs.Version = first.Version < second.Version ? second.Version : first.Version;
                }
                return cUExternalCatalogs;

            }
            catch (Exception ex)
            {
                Log.Error("Exception in SyncCatalogs", ex);
                return null;
            }
        }

        /// <summary>
        /// Each of these five getters passes the clamped version to one client call through
        /// GetAllArtifacts.
        /// </summary>
        private async Task<List<PriceCatalogItem>> GetEC2Catalog(Int64? version)
        {
            return await GetAllArtifacts<Int64?, List<PriceCatalogItem>>(version, async (catalogVersion, client) => await client.GetEc2Pricing(catalogVersion));
        }

        private async Task<List<RegionItem>> GetRegions(Int64? version)
        {
            return await GetAllArtifacts<Int64?, List<RegionItem>>(version, async (catalogVersion, client) => await client.GetRegions(catalogVersion));
        }

        private async Task<List<SnapshotItem>> GetSnapshot(Int64? version)
        {
            return await GetAllArtifacts<Int64?, List<SnapshotItem>>(version, async (catalogVersion, client) => await client.GetSnapshotPricing(catalogVersion));
        }

        private async Task<List<StorageItem>> GetStorage(Int64? version)
        {
            return await GetAllArtifacts<Int64?, List<StorageItem>>(version, async (catalogVersion, client) => await client.GetStoragePricing(catalogVersion));
        }

        private async Task<List<TypeMappingItem>> GetTypemapping(Int64? version)
        {
            return await GetAllArtifacts<Int64?, List<TypeMappingItem>>(version, async (catalogVersion, client) => await client.GetTypeMapping(catalogVersion));
        }

        /// <summary>
        /// Timer callback on a thread-pool thread; it blocks on the async update so the callback
        /// does not return before the run finishes.
        /// </summary>
        private void StartLookAndUpdate(object state)
        {
            LockAndRunUpdateArtifactory().GetAwaiter().GetResult();
        }

        public void OnSessionInitialized(ZalriVioSession session)
        {
        }

        /// <summary>
        /// Replaces the factory list with the services CloudDirector reports for this session.
        /// </summary>
        public void OnSessionCreated(ZalriVioSession session)
        {
            lock (updateListLocker)
            {
                m_clientFactories = CloudDirector.Director.GetCatalogServices(session);
            }
        }

        public void StartProvider()
        {
            // The first run happens one full interval (24 hours) after start, not immediately.
            _pollTimer = new Timer(StartLookAndUpdate, null, (int)_updateInterval.TotalMilliseconds, Timeout.Infinite);
        }

        /// <summary>
        /// Hands UpdateCatalog to the shared static locker's LockAsync.
        /// </summary>
        private async Task LockAndRunUpdateArtifactory()
        {
            await m_SemaphoreLocker.LockAsync(UpdateCatalog);
        }

        /// <summary>
        /// Builds a map keyed by (Region, StorageType). For a duplicate key the item with the
        /// strictly later Updated wins; on a tie the first one seen stays. A null list gives null.
        /// </summary>
        private Dictionary<Tuple<string, string>, StorageItem> DicFromStorageList(List<StorageItem> list)
        {
            if (list == null)
            {
                return null;
            }

            var newdicListStorage = new Dictionary<Tuple<string, string>, StorageItem>();
            foreach (StorageItem dBItem in list)
            {
                Tuple<string, string> dBkey = Tuple.Create(dBItem.Region, dBItem.StorageType);
                if (newdicListStorage.TryGetValue(dBkey, out var value))
                {
                    if (value.Updated < dBItem.Updated)
                    {
                        newdicListStorage[dBkey] = dBItem;
                    }
                }
                else
                {
                    newdicListStorage[dBkey] = dBItem;
                }
            }
            return newdicListStorage;
        }

        /// <summary>
        /// Same collapse as the storage map, keyed by (Region, OS, Type, Tenancy); tuple keys
        /// accept null parts.
        /// </summary>
        private Dictionary<Tuple<string, string, string, string>, PriceCatalogItem> DicFromPriceLit(List<PriceCatalogItem> list)
        {
            if (list == null)
            {
                return null;
            }
            var newdicCatalog = new Dictionary<Tuple<string, string, string, string>, PriceCatalogItem>();
            foreach (PriceCatalogItem dBItem in list)
            {
                Tuple<string, string, string, string> dBkey = Tuple.Create(dBItem.Region, dBItem.OS, dBItem.Type, dBItem.Tenancy);
                if (newdicCatalog.TryGetValue(dBkey, out var value))
                {
                    if (value.Updated < dBItem.Updated)
                    {
                        newdicCatalog[dBkey] = dBItem;
                    }
                }
                else
                {
                    newdicCatalog[dBkey] = dBItem;
                }
            }
            return newdicCatalog;
        }

        /// <summary>
        /// Keyed by DisplayName alone; a null DisplayName makes Dictionary throw, which the
        /// per-list try in SyncCatalogs catches.
        /// </summary>
        public Dictionary<string, RegionItem> DicFromRegionList(List<RegionItem> dBRegionCurrent)
        {
            if (dBRegionCurrent == null)
            {
                return null;
            }

            var newdicRegion = new Dictionary<string, RegionItem>();
            foreach (RegionItem dBItem in dBRegionCurrent)
            {
                if (newdicRegion.TryGetValue(dBItem.DisplayName, out var value))
                {
                    if (value.Updated < dBItem.Updated)
                    {
                        newdicRegion[dBItem.DisplayName] = dBItem;
                    }
                }
                else
                {
                    newdicRegion[dBItem.DisplayName] = dBItem;
                }
            }
            return newdicRegion;
        }

        /// <summary>
        /// One entry per Region, the later Updated winning.
        /// </summary>
        private Dictionary<string, SnapshotItem> DicFromSnapshotList(List<SnapshotItem> list)
        {
            if (list == null)
            {
                return null;
            }

            var newdicSnapshot = new Dictionary<string, SnapshotItem>();
            foreach (SnapshotItem dBItem in list)
            {
                if (newdicSnapshot.TryGetValue(dBItem.Region, out var value))
                {
                    if (value.Updated < dBItem.Updated)
                    {
                        newdicSnapshot[dBItem.Region] = dBItem;
                    }
                }
                else
                {
                    newdicSnapshot[dBItem.Region] = dBItem;
                }
            }
            return newdicSnapshot;
        }

        /// <summary>
        /// One entry per Type, the later Updated winning; ties keep the first seen.
        /// </summary>
        private Dictionary<string, TypeMappingItem> DicFromTypemapping(List<TypeMappingItem> list)
        {
            if (list == null)
            {
                return null;
            }

            var newdicMap = new Dictionary<string, TypeMappingItem>();
            foreach (TypeMappingItem dBItem in list)
            {
                if (newdicMap.TryGetValue(dBItem.Type, out var value))
                {
                    if (value.Updated < dBItem.Updated)
                    {
                        newdicMap[dBItem.Type] = dBItem;
                    }
                }
                else
                {
                    newdicMap[dBItem.Type] = dBItem;
                }
            }
            return newdicMap;
        }

        /// <summary>
        /// Resolves only the null cases. Both null gives null, and one null gives the other. Both
        /// present gives a new empty list, telling the caller to merge by key.
        /// </summary>
        private List<T> SyncList<T>(List<T> first, List<T> second)
        {
            if (first == null && second == null)
            {
                return null;
            }

            if (first == null)
            {
                return second;
            }

            if (second == null)
            {
                return first;
            }

            // An empty list here does not mean the inputs were empty; it means neither side could
            // be taken as it is.
            return new List<T>();
        }

        /// <summary>
        /// Unions two keyed maps. A key on both sides keeps the item with the later Updated. Both
        /// arguments must be non-null.
        /// </summary>
        private List<T> SyncDictionary<T, Key>(IDictionary<Key, T> dictFirst, IDictionary<Key, T> dictsecond) where T : PricedItem
        {
            var dBsyncList = new List<T>();
            // With one side empty, the other side's values are returned as they stand, without
            // comparison.
            if (dictFirst.Count == 0)
            {
                return dictsecond.Values.ToList();
            }
            if (dictsecond.Count == 0)
            {
                return dictFirst.Values.ToList();
            }

            foreach (KeyValuePair<Key, T> pair in dictFirst)
            {
                if (dictsecond.TryGetValue(pair.Key, out var value))
                {
                    var datetime = pair.Value.Updated;
                    // Only a strictly later first item wins. With Updated equal at 5 and 5, the
                    // second map's item is kept.
                    if (datetime.CompareTo(value.Updated) > 0)
                    {
                        dBsyncList.Add(pair.Value);
                    }
                    else
                    {
                        dBsyncList.Add(value);
                    }
                }
                else
                {
                    dBsyncList.Add(pair.Value);
                }
            }

            // Appends keys found only in the second map, after all keys of the first, so each key
            // appears exactly once.
            foreach (KeyValuePair<Key, T> pair in dictsecond)
            {
                if (!dictFirst.ContainsKey(pair.Key))
                {
                    dBsyncList.Add(pair.Value);
                }
            }
            return dBsyncList;
        }

        /// <summary>
        /// One refresh cycle: load from disk, fetch the changes, merge, publish, save, and always
        /// re-arm the timer. When nothing is on disk, a null version is sent, and the merge returns
        /// the fetched catalog as it is.
        /// </summary>
        private async Task UpdateCatalog()
        {
            try
            {
                var externalCatalogsFromDisk = CatalogToDiskManagment.LoadCatalog();
                var newExternalCatalogs = await GetChanges(externalCatalogsFromDisk?.Version);
                CUExternalCatalogs syncedCatalogs = await SyncCatalogs(externalCatalogsFromDisk, newExternalCatalogs);
                // Catalog and the disk copy stay untouched when the merge failed.
                if (syncedCatalogs != null)
                {
                    Catalog = syncedCatalogs;
                    CatalogToDiskManagment.SaveCatalogToDisk(Catalog);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }


            try
            {
                // Re-arms the one-shot timer even after a failed update; a timer already disposed
                // by OnSessionEnded throws ObjectDisposedException, which the empty catch absorbs.
                _pollTimer?.Change((int)_updateInterval.TotalMilliseconds, Timeout.Infinite);
            }
            catch { }
        }

        /// <summary>
        /// Stops further refreshes; a run already in progress still completes.
        /// </summary>
        public void OnSessionEnded(ZalriVioSession session)
        {
            _pollTimer?.Dispose();
        }

        /// <summary>
        /// Same replacement as OnSessionCreated; the next fetch uses the new list.
        /// </summary>
        public void UpdateAvailableServers(ZalriVioSession session)
        {
            lock (updateListLocker)
            {
                m_clientFactories = CloudDirector.Director.GetCatalogServices(session);
            }
        }

        /// <summary>
        /// request a catalog version that is always between 1753 and 9999
        /// </summary>
        private Int64? GetCatalogVersionForQuery(Int64? catalogVersion)
        {
            if (!catalogVersion.HasValue)
            {
                return null;
            }
            // Tick bounds: 0 becomes 552877920000000000, and a value above the upper bound becomes
            // 3155378975990000000.
            return Math.Min(3155378975990000000, Math.Max(552877920000000000, catalogVersion.Value)); //3155378975990000000 == max DateTime, 552877920000000000 == min SQL DateTime
        }

        /// <summary>
        /// Concatenates the five lists into one PricedItem list; each list must be non-null for
        /// AddRange.
        /// </summary>
        private long GetMaxVersion(CUExternalCatalogs externalCatalogs)
        {
            var l = new List<PricedItem>();
            l.AddRange(externalCatalogs.EC2Catalog);
            l.AddRange(externalCatalogs.Regions);
            l.AddRange(externalCatalogs.Snapshots);
            l.AddRange(externalCatalogs.Storage);
            l.AddRange(externalCatalogs.Typemapping);

            // All empty gives 0, which SyncCatalogs treats as a real version lower than any saved
            // one.
            if (!l.Any())
            {
                return 0;
            }

            // Picks the newest Updated among all items, as a tick count.
            return l.Max(a => a.Updated.Ticks);
        }
    }
}
