/*
 * Keeps per-folder counter stress thresholds on the client by mapping each stress-settings
 * container in a folder tree to a FolderStressCache, which is either shared with its parent or
 * built as its own copy. The constructor builds a default cache from the schema's default
 * counters, and BuildCache then stores the tree and walks it from the root outward. Set and Remove
 * write one counter for one table and filter into a record's cache, push the value down to
 * descendants that hold no value or an inherited one, and then raise CacheChanged with every
 * record that changed. Writes go through GetWritableFolderCache, which clones a shared cache
 * first, so a write lands in an object owned by that record alone. Every mutating entry point
 * locks syncRoot, but the three public getters do not.
 */
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class StressSettingsCache
    {
        /// <summary>
        /// Several keys can point to the same FolderStressCache object when StoreStressSettings
        /// decides a record can share its parent's cache.
        /// </summary>
        private CalnoRix.Collections.SynchronizedDictionary<paRepositoryRecord, FolderStressCache> folders;
        // Summary:
        //     put the folders that has their own stress settings inside
        private CalnoRix.Collections.SynchronizedDictionary<paRepositoryRecord, FolderStressCache> Folders
        {
            get
            {
                return folders;
            }
            set
            {
                folders = value;
            }
        }

        /// <summary>
        /// The tree our table settings are based upon
        /// </summary>
        private paFolderTree folderTree;

        // Summary:
        //     The default stress settings, used when no folder specific settings exist
        private FolderStressCache defaultStressCache;
        // Summary:
        //     No filter value passed
        public const string NULL_FILTER = "All";

        /// <summary>
        /// C# lock is reentrant on the same thread, so nested calls such as ResetStressCache into
        /// RemoveFromCache and AddToCache, or SetCounterStress into AddToCache, can lock again
        /// without blocking themselves.
        /// </summary>
        private readonly object syncRoot = new object();

        public StressSettingsCache()
        {
            // folderTree stays null until BuildCache runs. CanShareStressCache and
            // BuildFolderStressCache test it for null, but most other members assume BuildCache
            // has already been called.
            Folders = new SynchronizedDictionary<paRepositoryRecord, FolderStressCache>();
            // Built once per instance, this cache is the fallback for any record that has no entry
            // in Folders, and for null records.
            defaultStressCache = BuildDefaultStressCache();
        }

        /// <summary>
        /// Builds the cache using a tree folder
        /// </summary>
        public void BuildCache(paFolderTree tree)
        {
            // Previous entries are not cleared here. Each visited record's entry is overwritten,
            // and entries for records that are no longer reached stay in place until Clear is
            // called.
            lock (syncRoot)
            {
                // Summary:
                //     set our base tree pointer for any read or write
                this.folderTree = tree;
                // Summary:
                //     store all tree stress data into the cache
                this.StoreStressSettings(tree.RootFolder, this.defaultStressCache, true);
            }
        }

        /// <summary>
        /// Clear the cache
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                // Only the per-record entries are dropped. folderTree and the default cache are
                // kept, so AddToCache afterwards falls back to rebuilding from the root.
                Folders.Clear();
            }
        }

        /// <summary>
        /// Adds a container to cache
        /// </summary>
        public void AddToCache(paTreeContainerEntityRecord record)
        {
            lock (syncRoot)
            {
                paTreeContainerEntityRecord startRecord;
                // startRecord comes back as the topmost uncached record on the path up from the
                // record. Example: Root is cached, A is not, and the record B sits under A. The
                // walk moves startRecord to A and stops at Root, so A's whole subtree is rebuilt
                // under Root's cache.
                FolderStressCache folderStressCache = FindOwningFolderCache(record, out startRecord);
                // Summary:
                //     now we need to apply all settings to cache throughout the sub tree
                StoreStressSettings(startRecord, folderStressCache, true);
            }
        }

        /// <summary>
        /// Removes a container from cache
        /// </summary>
        public void RemoveFromCache(paTreeContainerEntityRecord record)
        {
            // Only the Folders keys are dropped. A FolderStressCache object that was shared with
            // other records stays reachable through their keys.
            lock (syncRoot)
            {
                // Summary:
                //     we remove the folder that is in the keys
                Folders.Remove(record);
                // Summary:
                //     if we have a record that's a folder on its own right,
                //     remove all container records that it has
                paFolderRecord paFolderRecord = record as paFolderRecord;
                if (paFolderRecord != null)
                {
                    // Every record that ExtractRecords returns as a tree container is removed, so
                    // a later AddToCache has to rebuild that part of the subtree.
                    foreach (paRepositoryRecord item in paFolderRecord.ExtractRecords(EntityTypes.TreeContainer))
                    {
                        Folders.Remove(item);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the stress cache for a given entity container
        /// </summary>
        public void ResetStressCache(paTreeContainerEntityRecord record)
        {
            lock (syncRoot)
            {
                // Nothing happens for a record that has no cache entry. Use AddToCache for those
                // records.
                if (Folders.ContainsKey(record))
                {
                    // The record's entry is rebuilt from its nearest cached ancestor and from its
                    // configured CustomStressSettings. Values written only into its old cache
                    // object are not carried over.
                    RemoveFromCache(record);
                    AddToCache(record);
                }
            }
        }

        /// <summary>
        /// Sets the stress threshold for a counter
        /// </summary>
        public List<paTreeContainerEntityRecord> Set(paTreeContainerEntityRecord record, CounterStressDescriptor toAdd,
            string table, string filter)
        {
            List<paTreeContainerEntityRecord> result = new List<paTreeContainerEntityRecord>();
            // Invalid input returns an empty list and raises no event.
            if (record == null || toAdd == null || string.IsNullOrEmpty(table) || string.IsNullOrEmpty(filter))
            {
                return result; // nothing to set
            }
            CounterStressCacheChangedEventArgs eventArgs;
            lock (syncRoot)
            {
                CachedCounterStressSettings cachedCounterStressSettings = new CachedCounterStressSettings(toAdd, record);
                // settings is passed by ref, so SetCachedCounterStressDescriptor can replace it.
                // That updated value is what reaches the descendants. A false return writes
                // nothing; for an uncached record it only triggers AddToCache.
                if (SetCounterStress(record, ref cachedCounterStressSettings, table, filter, toAdd.CounterName))
                {
                    PropagateCounterStress(record, cachedCounterStressSettings, table, filter, result);
                }
            }
            // Summary:
            //     fire last client event
            eventArgs = new CounterStressCacheChangedEventArgs(result, toAdd.CounterName, filter, table);
            // The event is raised outside the lock, and it is raised even when the list is empty
            // because SetCounterStress declined the write.
            OnCacheChanged(eventArgs);
            return result;
        }

        /// <summary>
        /// Removes a counter stress threshold
        /// The cache will first check if the item has a parent that has this counter, next is the current folder
        /// cache table
        /// and lastly the user interface cached settings if it exists
        /// </summary>
        public List<paTreeContainerEntityRecord> Remove(paTreeContainerEntityRecord record, string counterName, string table,
            string filter)
        {
            // Returns an empty list and raises no event when the input is invalid or when the
            // record has no value of its own for this counter.
            List<paTreeContainerEntityRecord> result = new List<paTreeContainerEntityRecord>();
            if (record == null || string.IsNullOrEmpty(counterName) || string.IsNullOrEmpty(table) ||
                string.IsNullOrEmpty(filter))
            {
                return result; // nothing to remove
            }
            CounterStressCacheChangedEventArgs eventArgs;
            lock (syncRoot)
            {
                // The early returns inside the lock leave without raising CacheChanged.
                FolderStressCache folderStressCache = GetFolderCache(record);
                if (folderStressCache == null)
                    return result; // no stress settings for this record
                if (folderStressCache.GetCachedCounterStressDescriptor(table, filter, counterName, false) == null)
                    return result; // no stress settings for this record
                // Removing a value means reverting to the parent's value. That value comes from
                // the parent's cache, or from the default cache when the parent has no entry or
                // the record has no parent.
                FolderStressCache folderStressCache2 = GetFolderCache(record.Parent);
                if (folderStressCache2 == null)
                    folderStressCache2 = this.defaultStressCache;
                CachedCounterStressSettings cachedCounterStressDescriptor =
                    folderStressCache2.GetCachedCounterStressDescriptor(table, filter, counterName, false);
                if (cachedCounterStressDescriptor != null)
                {
                    // The parent's value is copied under this filter and written the same way Set
                    // writes. It then flows down to descendants whose value is missing or
                    // inherited.
                    CachedCounterStressSettings cachedCounterStressSettings =
                        new CachedCounterStressSettings(cachedCounterStressDescriptor, filter);
                    if (SetCounterStress(record, ref cachedCounterStressSettings, table, filter,
                        counterName))
                    {
                        PropagateCounterStress(record, cachedCounterStressSettings, table, filter, result);
                    }
                }
                else
                    // Summary:
                    //     maybe we have a user interface non saved counter
                    //     remove tree temporary cache
                    RemoveTemporaryCounter(record, counterName, table, filter, result);
            }
            // Summary:
            //     fire last client event
            eventArgs = new CounterStressCacheChangedEventArgs(result, counterName, filter, table);
            OnCacheChanged(eventArgs);
            return result;
        }

        /// <summary>
        /// Gets the counters stress settings for a specific counter filter on a specific table
        /// </summary>
        public CachedStressDescriptorCollection GetCountersStressSettings(paTreeContainerEntityRecord record,
            string tableName, string counterName, string filterName)
        {
            // Counters are always returned keyed by counter name. Counters without a value for
            // this filter are left out.
            CachedStressDescriptorCollection result = new CachedStressDescriptorCollection();
            // Accounts and ProcessGroups are only answered for the root folder. Any other record
            // gets an empty collection for those tables.
            if (record != this.folderTree.RootFolder &&
                IsSpecialTable(tableName))
            {
                return result; // for performance measure we'll stick to root folder for those tables
            }
            FolderStressCache folderStressCache = GetFolderCache(record);
            // Summary:
            //     may be a new folder that we don't have in the cache yet, use auto generic settings
            if (folderStressCache == null)
                folderStressCache = this.defaultStressCache;
            TableStressCache tableCache = folderStressCache.GetTableCache(tableName);
            if (tableCache == null)
            {
                return result;
            }
            // The candidate counter names come from the default cache's table, so only counters
            // known to the schema defaults are listed, even when the folder's table holds others.
            foreach (string item in GetTableCounterNames(tableName))
            {
                CachedCounterStressSettings cachedCounterStressDescriptor =
                    tableCache.GetCachedCounterStressDescriptor(filterName, item, true);
                if (cachedCounterStressDescriptor != null)
                {
                    result[item] = cachedCounterStressDescriptor;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the cached counter stress thresholds from client side
        /// </summary>
        public CachedCounterStressSettings GetCachedCounterStressDescriptor(paTreeContainerEntityRecord record,
            string tableName, string filter, string counterName)
        {
            FolderStressCache folderStressCache = GetFolderCache(record);
            if (folderStressCache == null)
                folderStressCache = this.defaultStressCache;
            TableStressCache tableCache = folderStressCache.GetTableCache(tableName);
            if (tableCache == null)
            {
                return null;
            }
            // The requested filter is tried first. If it has no value, the "All" filter is looked
            // up with the flag set to false.
            CachedCounterStressSettings result = tableCache.GetCachedCounterStressDescriptor(filter, counterName, true);
            if (result == null)
            {
                result = tableCache.GetCachedCounterStressDescriptor(NULL_FILTER, counterName, false);
            }
            return result;
        }

        /// <summary>
        /// Gets the cached counters stress thresholds from client side
        /// </summary>
        public CachedCounterStressSettingsEx
            GetCachedCounterStressDescriptorEx(paTreeContainerEntityRecord record, string tableName, string counterName)
        {
            FolderStressCache folderStressCache = GetFolderCache(record);
            if (folderStressCache == null)
                folderStressCache = this.defaultStressCache;
            TableStressCache tableCache = folderStressCache.GetTableCache(tableName);
            if (tableCache == null)
            {
                return null;
            }
            // Returns the whole per-counter entry with all its filters, rather than a single
            // filter's settings.
            CachedCounterStressSettingsEx result = tableCache.GetCachedCounterStressDescriptorEx(counterName);
            if (result == null)
            {
                // If the folder's table lacks this counter, the default cache's table is tried.
                // result stays null if neither has it.
                defaultStressCache.Tables[tableName].CountersCollection.TryGetValue(counterName,
                    out result);
            }
            return result;
        }

        /// <summary>
        /// Reads the table from the default cache, which holds every table that has at least one
        /// schema default counter.
        /// </summary>
        private IEnumerable<string> GetTableCounterNames(string tableName)
        {
            return defaultStressCache.GetTableCache(tableName).CountersCollection
                .Keys;
        }

        /// <summary>
        /// Used by Remove when the parent has no value to revert to. It deletes the counter for
        /// this filter from the record and then, recursively, from its container children, adding
        /// each record it touches to changedRecords.
        /// </summary>
        private void RemoveTemporaryCounter(paTreeContainerEntityRecord record,
            string counterName, string tableName,
            string filter, List<paTreeContainerEntityRecord> changedRecords)
        {
            // Summary:
            //     no folder specific data, or maybe we put the "all" filter
            //     we apply first the settings on itself
            //     in common mode this is the first folder we will have thus our current default
            //     settings will be where we need them
            FolderStressCache folderStressCache = GetWritableFolderCache(record);
            // An uncached record stops the recursion, so its children are not visited either.
            if (folderStressCache != null)
            {
                TableStressCache tableStressCache;
                // A record whose cache lacks this table is neither reported nor descended into.
                if (folderStressCache.Tables.TryGetValue(tableName, out tableStressCache))
                {
                    // Summary:
                    //     remove the counter from the table
                    tableStressCache.RemoveCachedCounter(counterName, filter);
                    // Summary:
                    //     add to our client side list
                    changedRecords.Add(record);
                    paFolderRecord paFolderRecord = record as paFolderRecord;
                    if (paFolderRecord != null)
                    {
                        // Here the children are tree containers only. PropagateCounterStress also
                        // includes hypervisor hosts.
                        foreach (paRepositoryRecord child in paFolderRecord.ExtractRecords(
                                     EntityTypes.TreeContainer, false))
                        {
                            paTreeContainerEntityRecord paTreeContainerEntityRecord =
                                child as paTreeContainerEntityRecord;
                            if (paTreeContainerEntityRecord != null)
                            {
                                RemoveTemporaryCounter(paTreeContainerEntityRecord,
                                    counterName, tableName,
                                    filter, changedRecords);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds record to changedRecords, then walks its children (tree containers plus hypervisor
        /// hosts) and rewrites each child whose value for this counter and filter is missing or
        /// marked Inherited. A child with an explicit value keeps it, and its subtree is not
        /// visited.
        /// </summary>
        private void PropagateCounterStress(paTreeContainerEntityRecord record,
            CachedCounterStressSettings settings, string tableName,
            string filter, List<paTreeContainerEntityRecord> changedRecords)
        {
            // Summary:
            //     add to our client side list
            changedRecords.Add(record);
            paFolderRecord paFolderRecord = record as paFolderRecord;
            if (paFolderRecord != null)
            {
                foreach (paRepositoryRecord child in paFolderRecord.ExtractRecords(
                             EntityTypes.TreeContainer.With(eEntityType.HypervisorHost), false))
                {
                    paTreeContainerEntityRecord paTreeContainerEntityRecord =
                        child as paTreeContainerEntityRecord;
                    // This is a read-only lookup. The clone, when one is needed, happens inside
                    // SetCounterStress.
                    FolderStressCache folderStressCache = GetFolderCache(paTreeContainerEntityRecord);
                    if (folderStressCache != null)
                    {
                        CachedCounterStressSettings cachedCounterStressSettings =
                            folderStressCache.GetCachedCounterStressDescriptor(tableName,
                                filter, settings.StressDescriptor
                                    .CounterName, false);
                        // Example: the parent gets a new value, child C1 holds an inherited value
                        // and child C2 an explicit one. C1 is rewritten and its own children are
                        // visited, while C2 and everything below it stay unchanged.
                        if (cachedCounterStressSettings == null || cachedCounterStressSettings.Inherited)
                        {
                            // Each child gets its own copy under this filter, derived from the
                            // value just written above it.
                            cachedCounterStressSettings = new CachedCounterStressSettings(settings,
                                filter);
                            if (SetCounterStress(paTreeContainerEntityRecord,
                                ref cachedCounterStressSettings, tableName,
                                filter,
                                cachedCounterStressSettings.StressDescriptor.CounterName))
                            {
                                // Recursion continues only when the write succeeded, so a child
                                // without the table ends that branch.
                                PropagateCounterStress(paTreeContainerEntityRecord, cachedCounterStressSettings,
                                    tableName, filter, changedRecords);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes settings into the record's own table cache and combines them with the parent's
        /// entry for the same counter. It returns true only when something was written, and callers
        /// propagate only in that case.
        /// </summary>
        private bool SetCounterStress(paTreeContainerEntityRecord record,
            ref CachedCounterStressSettings settings, string tableName,
            string filter, string counterName)
        {
            // Summary:
            //     we resolve the parent stress cache if exists.
            //     note that we get the direct parent as in common mode if the
            //     parent didn't set it,
            //     it will be by default the same as the default settings at a higher level
            //     furthermore if parent doesn't exist the folder doesn't have settings of his own
            //     thus no big deal if we take current ability or not to have his own settings
            FolderStressCache folderStressCache = GetWritableFolderCache(record);
            // An uncached record is added to the cache but not written. The caller sees false and
            // skips propagation.
            if (folderStressCache == null)
            {
                AddToCache(record);
                return false;
            }
            TableStressCache tableCache = folderStressCache.GetTableCache(tableName);
            if (tableCache == null)
            {
                // A record whose cache lacks the table is skipped. This includes non-location
                // folders for Accounts and ProcessGroups.
                return false;
            }
            FolderStressCache folderStressCache2 = GetFolderCache(record.Parent);
            // Summary:
            //     use general settings instead
            if (folderStressCache2 == null)
                folderStressCache2 = defaultStressCache;
            TableStressCache tableStressCache = folderStressCache2.GetTableCache(tableName);
            if (tableStressCache == null)
            {
                // The parent's cache may not carry this table, for example a plain folder above a
                // location that asks for a special table. In that case the default table supplies
                // the reference entry.
                tableStressCache = defaultStressCache.GetTableCache(tableName);
            }
            CachedCounterStressSettingsEx cachedCounterStressDescriptorEx =
                tableStressCache.GetCachedCounterStressDescriptorEx(counterName);
            tableCache.SetCachedCounterStressDescriptor(
                cachedCounterStressDescriptorEx, ref settings,
                filter, counterName, tableName);
            return true;
        }

        /// <summary>
        /// Gets a container's folder stress cache
        /// </summary>
        private FolderStressCache FindOwningFolderCache(paTreeContainerEntityRecord record,
            out paTreeContainerEntityRecord startRecord)
        {
            // Starts at the record itself, so when its direct parent is already cached, only the
            // record and its subtree are stored.
            startRecord = record;
            // Summary:
            //     look for a folder that has their own stress settings
            //     they will as well have their containers in the cache, if we find the folder that has own stress
            //     then we
            //     break
            paFolderRecord paFolderRecord = record.Parent;
            while (paFolderRecord != null)
            {
                // The walk stops at the first ancestor that has an entry. Every record passed on
                // the way up has none.
                if (Folders.ContainsKey(paFolderRecord))
                {
                    break;
                }
                startRecord = paFolderRecord;
                paFolderRecord = paFolderRecord.Parent;
            }
            FolderStressCache result = null;
            // This covers a record with no cached ancestor, or with no parent at all. The rebuild
            // then starts from the root with the default cache, which re-stores the whole tree.
            if (paFolderRecord == null || !Folders.TryGetValue(paFolderRecord, out result))
            {
                // Summary:
                //     this is an error, no folder from the child sub tree exists, we return the root folder one
                startRecord = folderTree.RootFolder;
                // the default root folder settings
                return defaultStressCache;
            }
            return result;
        }

        /// <summary>
        /// Stores one entry for record and, when recursive is true and record is a folder, for each
        /// child flagged IsStressSettingsContainer, passing down the cache just chosen as the next
        /// parent cache.
        /// </summary>
        private void StoreStressSettings(paTreeContainerEntityRecord record,
            FolderStressCache parentCache, bool recursive)
        {
            FolderStressCache folderStressCache;
            if (CanShareStressCache(record, parentCache))
            {
                folderStressCache = parentCache;
                // The flag is set on the parent's own object too, so the owner and every sharer
                // clone it on their first write through GetWritableFolderCache.
                folderStressCache.IsShared = true;
            }
            else
                folderStressCache = BuildFolderStressCache(record, parentCache);
            // The indexer overwrites any earlier entry, which is what lets BuildCache and
            // AddToCache rebuild in place.
            this.Folders[record] = folderStressCache;
            paFolderRecord paFolderRecord = record as paFolderRecord;
            if (paFolderRecord != null & recursive)
            {
                // Only direct children are iterated here. Deeper records are reached through the
                // recursive call.
                foreach (paRepositoryRecord repositoryRecord in paFolderRecord.Children.Values)
                {
                    if (repositoryRecord.IsStressSettingsContainer)
                    {
                        StoreStressSettings(repositoryRecord as paTreeContainerEntityRecord,
                            folderStressCache, true);
                    }
                }
            }
        }

        private bool CanShareStressCache(paTreeContainerEntityRecord record,
            FolderStressCache parentCache)
        {
            // The root never shares, even though it is built from the default cache.
            if (parentCache == null || this.folderTree == null ||
                record == this.folderTree.RootFolder)
            {
                return false; // must be a different folder always from previous one
            }
            cuFolderTreeItem cuFolderTreeItem = record.TreeItemConfiguration as cuFolderTreeItem;
            if (cuFolderTreeItem != null)
            {
                // A record with its own configured thresholds always gets a freshly built cache.
                if (cuFolderTreeItem.CustomStressSettings != null)
                {
                    return false; // we always keep our own settings
                }
            }
            paTreeContainerEntityRecord paTreeContainerEntityRecord = record.Parent;
            if (paTreeContainerEntityRecord == null)
            {
                return false; // we can't remove our root folder
            }
            // Sharing requires the record and its parent to be on the same side of the
            // root-or-location split. Example: a Site under the root shares, a plain folder under
            // the root does not, and a plain folder under a plain folder shares. This matches
            // BuildFolderStressCache, which keeps the special tables only for root and location
            // containers.
            bool v = IsRootOrLocation(record);
            bool v2 = IsRootOrLocation(paTreeContainerEntityRecord);
            return v == v2;
        }

        private bool IsRootOrLocation(paTreeContainerEntityRecord record)
        {
            // The root counts as a location, so location children of the root fall on the same
            // side as it.
            if (record != folderTree.RootFolder)
            {
                return IsLocationContainer(record);
            }
            return true;
        }

        private bool IsLocationContainer(paTreeContainerEntityRecord record)
        {
            // Only Site, BranchIcon, LocationIcon and Cloud entity types count. A null record does
            // not.
            if (record == null)
            {
                return false;
            }
            if (record.EntityType != eEntityType.Site)
            {
                if (record.EntityType != eEntityType.BranchIcon)
                {
                    if (record.EntityType != eEntityType.LocationIcon)
                    {
                        return record.EntityType == eEntityType.Cloud;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a new cache table by table from the parent's cache. A table without configured
        /// thresholds copies the parent's counters. A configured table takes the record's values
        /// and fills any missing filters from the parent or from the configured "All" filter.
        /// </summary>
        private FolderStressCache BuildFolderStressCache(paTreeContainerEntityRecord record,
            FolderStressCache parentCache)
        {
            FolderStressCache folderStressCache = new FolderStressCache();
            // Only tables the parent has are considered, so a table can disappear further down the
            // tree but is never added.
            foreach (string item in parentCache.Tables.Keys)
            {
                if (folderTree != null)
                {
                    if (record != folderTree.RootFolder)
                    {
                        if (IsSpecialTable(item))
                        {
                            // Non-location folders below the root get no Accounts or ProcessGroups
                            // table at all.
                            if (!IsLocationContainer(record))
                            {
                                continue; // only the first level children can have both
                            }
                        }
                    }
                }
                TableStressCache tableStressCache = parentCache.Tables[item];
                TableStressCache tableStressCache2 = new TableStressCache(item);
                folderStressCache.Tables[item] = tableStressCache2;
                cuFolderTreeItem cuFolderTreeItem = record.TreeItemConfiguration as cuFolderTreeItem;
                RecordStressDescriptor recordStressDescriptor = null;
                if (cuFolderTreeItem == null || cuFolderTreeItem.CustomStressSettings == null)
                {
                    // Records without their own configuration use RecordStressDescriptor.Empty,
                    // whose lookups take the copy-from-parent path below.
                    recordStressDescriptor = RecordStressDescriptor.Empty;
                }
                else
                    recordStressDescriptor = cuFolderTreeItem.CustomStressSettings;
                TableStressDescriptor tableStressDescriptor;
                if (!recordStressDescriptor.TryGetTable(item, out tableStressDescriptor))
                {
                    tableStressCache2.CopyCountersFrom(tableStressCache);
                }
                else
                {
                    // Only counters the parent's table holds are stored. Example: the parent has
                    // c1 and c2 and the configuration lists c2 and c3. c1 is copied from the
                    // parent, c2 is built from the configuration, and c3 is dropped.
                    foreach (string item2 in UnionKeys(tableStressCache.CountersCollection.Keys, tableStressDescriptor.CountersStress.Keys))
                    {
                        CachedCounterStressSettingsEx cachedCounterStressSettingsEx = null;
                        if (tableStressCache.CountersCollection.TryGetValue(item2, out cachedCounterStressSettingsEx))
                        {
                            CounterStressDescriptorEx counterStressDescriptorEx;
                            CachedCounterStressSettingsEx cachedCounterStressSettingsEx2 = null;
                            if (tableStressDescriptor.CountersStress.TryGetValue(item2, out counterStressDescriptorEx))
                            {
                                cachedCounterStressSettingsEx2 =
                                    new CachedCounterStressSettingsEx(counterStressDescriptorEx, record);
                                // Each entity filter the configuration left out is filled in. It
                                // takes the configured "All" value when that was set explicitly,
                                // and otherwise the parent's value for that same filter.
                                foreach (string item3 in AlertsFactory.GetEntityStressFilters(item))
                                {
                                    if (!cachedCounterStressSettingsEx2.CountersFilterCollection.ContainsKey(item3))
                                    {
                                        CachedCounterStressSettings cachedCounterStressSettings = null;
                                        if (cachedCounterStressSettingsEx2.IsAllFilterExplicit)
                                        {
                                            cachedCounterStressSettings = cachedCounterStressSettingsEx2.CountersFilterCollection[NULL_FILTER];
                                        }
                                        else
                                            cachedCounterStressSettings = cachedCounterStressSettingsEx.CountersFilterCollection[item3];
                                        CachedCounterStressSettings cachedCounterStressSettings2 =
                                            new CachedCounterStressSettings(cachedCounterStressSettings, item3);
                                        cachedCounterStressSettingsEx2.CountersFilterCollection[item3] = cachedCounterStressSettings2;
                                    }
                                }
                            }
                            else
                                cachedCounterStressSettingsEx2 = new CachedCounterStressSettingsEx(cachedCounterStressSettingsEx);
                            tableStressCache2.CountersCollection[item2] = cachedCounterStressSettingsEx2;
                        }
                    }
                }
            }
            return folderStressCache;
        }

        /// <summary>
        /// Duplicate names collapse. Example: {a, b} and {b, c} give three keys. The order is
        /// whatever the dictionary enumerates, so callers must not depend on it.
        /// </summary>
        private IEnumerable<string> UnionKeys(ICollection<string> first,
            ICollection<string> second)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (string item in first)
            {
                dictionary[item] = item;
            }
            foreach (string item2 in second)
            {
                dictionary[item2] = item2;
            }
            return dictionary.Keys;
        }

        /// <summary>
        /// Build the default counters stress 
        /// </summary>
        private FolderStressCache BuildDefaultStressCache()
        {
            // Creates the base cache that every folder cache is derived from, one table per schema
            // table in ConsoleSchemaFactory.DefaultCounters.
            FolderStressCache folderStressCache = new FolderStressCache();
            var readOnlyDictionary = ConsoleSchemaFactory.DefaultCounters;
            foreach (var text in readOnlyDictionary.Keys)
            {
                CounterDescriptorCollection counterDescriptorCollection = readOnlyDictionary[text];
                List<string> entityStressFilters = AlertsFactory.GetEntityStressFilters(text);
                // Tables with no default counters are skipped, so the default cache, and every
                // cache built from it, lacks them.
                if (counterDescriptorCollection.Count > 0)
                {
                    TableStressCache tableStressCache = new TableStressCache(text);
                    CachedCounterStressSettingsExCollection cachedCounterStressSettingsExCollection =
                        new CachedCounterStressSettingsExCollection();
                    tableStressCache.CountersCollection = cachedCounterStressSettingsExCollection;
                    folderStressCache.Tables[text] = tableStressCache;
                    foreach (string text2 in counterDescriptorCollection.Keys)
                    {
                        // Builds on the value returned by ConfigManager.CloneElement instead of
                        // the schema's own StressDescriptorEx.
                        CounterStressDescriptorEx counterStressDescriptorEx =
                            ConfigManager.CloneElement(counterDescriptorCollection[text2].StressDescriptorEx);
                        CounterStressDescriptor counterStressDescriptor;
                        if (!counterStressDescriptorEx.CountersStressSettings.TryGetValue(NULL_FILTER,
                                out counterStressDescriptor))
                        {
                            // Each default counter is guaranteed an "All" entry. Later code reads
                            // CountersFilterCollection[NULL_FILTER] directly and relies on this.
                            counterStressDescriptorEx.CountersStressSettings[NULL_FILTER] =
                                new CounterStressDescriptor(text2, NULL_FILTER);
                        }
                        // Summary:
                        //     add settings for re cache reference not be null and eventually index will be obtained from
                        //     the table itself
                        CachedCounterStressSettingsEx cachedCounterStressSettingsEx2 =
                            new CachedCounterStressSettingsEx(counterStressDescriptorEx);
                        cachedCounterStressSettingsExCollection[text2] = cachedCounterStressSettingsEx2;
                        CachedCounterStressSettings cachedCounterStressSettings =
                            cachedCounterStressSettingsEx2.CountersFilterCollection[NULL_FILTER];
                        // Every entity filter for the table gets an entry. A filter with no
                        // explicit default copies the "All" value under its own filter name.
                        foreach (string text3 in entityStressFilters)
                        {
                            CachedCounterStressSettings cachedCounterStressSettings2;
                            if (!cachedCounterStressSettingsEx2.CountersFilterCollection.TryGetValue(text3,
                                    out cachedCounterStressSettings2))
                            {
                                cachedCounterStressSettings2 = new CachedCounterStressSettings(cachedCounterStressSettings,
                                    text3);
                                cachedCounterStressSettingsEx2.CountersFilterCollection[text3] = cachedCounterStressSettings2;
                            }
                        }
                    }
                }
            }
            return folderStressCache;
        }

        internal bool IsSpecialTable(string tableName)
        {
            // The comparison is exact and case-sensitive, so only these two spellings are treated
            // as special.
            if (tableName == "Accounts" || tableName == "ProcessGroups")
                return true;
            return false;
        }

        /// <summary>
        /// Use this before any write. A null record writes straight into the default cache, an
        /// uncached record returns null, and a shared cache is cloned first.
        /// </summary>
        private FolderStressCache GetWritableFolderCache(paTreeContainerEntityRecord record)
        {
            // Summary:
            //     we return the default if no folder specific required
            if (record == null)
            {
                return defaultStressCache;
            }
            FolderStressCache folderStressCache;
            if (!Folders.TryGetValue(record, out folderStressCache))
            {
                return null;
            }
            if (!folderStressCache.IsShared)
            {
                return folderStressCache;
            }
            // Only this record's key is repointed. Other records that shared the old object keep
            // it.
            FolderStressCache folderStressCache2 = folderStressCache.Clone();
            Folders[record] = folderStressCache2;
            return folderStressCache2;
        }

        /// <summary>
        /// Use this for reads only, since the object returned can be shared by several records. A
        /// null record maps to the default cache and an uncached record to null.
        /// </summary>
        private FolderStressCache GetFolderCache(paTreeContainerEntityRecord record)
        {
            if (record == null)
            {
                return defaultStressCache;
            }
            FolderStressCache result;
            if (!Folders.TryGetValue(record, out result))
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// Raised synchronously by Set and Remove after the lock is released, with the list of
        /// records whose settings changed.
        /// </summary>
        public event EventHandler<CounterStressCacheChangedEventArgs> CacheChanged;

        private void OnCacheChanged(CounterStressCacheChangedEventArgs eventArgs)
        {
            // With no subscribers, nothing is raised.
            if (this.CacheChanged != null)
            {
                this.CacheChanged(this, eventArgs);
            }
        }
    }
}
