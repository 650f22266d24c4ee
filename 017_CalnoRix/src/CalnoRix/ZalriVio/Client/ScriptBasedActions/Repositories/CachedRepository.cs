/*
 * Keeps an in-memory map of script descriptors keyed by SBAId, which is loaded from and saved back
 * to an XML cache file whose path each subclass supplies. Loading replaces the map with the file's
 * contents and takes the file's store descriptor, then runs each registered convertor whose
 * ShouldConvert accepts that descriptor. Unloading saves the map and then empties it. When the
 * cache holds no descriptors, the store descriptor's sequence numbers are set to -1. Most map
 * access is guarded by the syncRoot lock inherited from RepositoryBase.
 */
using System.Collections.Generic;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    public abstract class CachedRepository : RepositoryBase
    {
        /// <summary>
        /// Convertors run in list order after every load; the constructor registers one.
        /// </summary>
        private List<ISBAConvertor> convertorsCollection = new List<ISBAConvertor>();
        /// <summary>
        /// Keyed by SBAId. A repeated id is handled differently on each path: loading keeps the
        /// last descriptor read, while AddInternal keeps the first.
        /// </summary>
        protected Dictionary<string, SBADescriptor> scriptCollection = new Dictionary<string, SBADescriptor>();

        public CachedRepository(ZalriVioStore store)
            : base(store)
        {
            convertorsCollection.Add(new Version71_SBAConvertor());
        }

        protected abstract string GetCacheFilePath();

        /// <summary>
        /// Ensures StoreDescripor is not null after loading. When the cache supplied none, a fresh
        /// descriptor starts with both sequence numbers at -1, the same values ResetStoreDescriptor
        /// writes for an empty cache.
        /// </summary>
        protected virtual void ValidateStoreDescriptor()
        {
            if (this.StoreDescripor == null)
            {
                this.StoreDescripor = new StoreDescriptor();
                this.StoreDescripor.PopularitySQN = -1;
                this.StoreDescripor.RepositorySQN = -1;
            }
        }

        public StoreDescriptor StoreDescripor{ get; set; }

        protected override void OnLoad()
        {
            LoadFromCache();
        }

        protected override void OnUnLoad()
        {
            SaveCache();
            scriptCollection.Clear();
        }

        protected virtual void LoadFromCache()
        {
            // Clearing first makes a reload replace the map rather than merge into it. Descriptors
            // with a null or empty SBAId are dropped, and a repeated SBAId keeps the last one read
            // from the file.
            lock (syncRoot)
            {
                scriptCollection.Clear();
                RepositoryCache cache = new RepositoryCache(GetCacheFilePath());
                cache.Open();
                foreach (SBADescriptor scriptAction in cache.SBACollection)
                {
                    if(string.IsNullOrEmpty(scriptAction.SBAId))
                    {
                        continue;
                    }
                    scriptCollection[scriptAction.SBAId] = scriptAction;
                }
                // If the cache gave a null descriptor, the reset below does nothing and
                // ValidateStoreDescriptor supplies a fresh one afterwards.
                this.StoreDescripor = cache.StoreDescriptor;
                //If there is no contnet, reset sqns
                if (cache.SBACollection.Count == 0)
                {
                    this.ResetStoreDescriptor();
                }
                
            }

            // Runs outside the lock, once the map and descriptor are in place. Each convertor then
            // receives the live map and store descriptor.
            this.ValidateStoreDescriptor();
            CheckConvertors();
        }

        /// <summary>
        /// Reads the map without taking syncRoot. Unlike the indexer, it has no guard for a null or
        /// empty id.
        /// </summary>
        public SBADescriptor TryGetDraftDescriptor(string id)
        {
            if (scriptCollection == null) { return null; }

            SBADescriptor descriptor;

            scriptCollection.TryGetValue(id, out descriptor);
            return descriptor;
        }


        private void CheckConvertors()
        {
            foreach (var itr in convertorsCollection)
            {
                if(itr.ShouldConvert(this.StoreDescripor))
                {
                    itr.Convert(this.scriptCollection, this.StoreDescripor);
                }
            }
        }

        /// <summary>
        /// Writes only while IsLoaded is true. RepositoryBase clears IsLoaded only after OnUnLoad
        /// returns, so the save that OnUnLoad triggers still reaches the file.
        /// </summary>
        public void SaveCache()
        {
            lock (syncRoot)
            {
                if (IsLoaded)
                {
                    // An empty map is saved with both sequence numbers at -1.
                    if(scriptCollection.Values.Count == 0)
                    {
                        this.ResetStoreDescriptor();
                    }
                    // Fill followed by Save writes the current store descriptor and every value in
                    // the map to the subclass's cache path.
                    RepositoryCache repositoryCache = new RepositoryCache(GetCacheFilePath());
                    repositoryCache.Fill(this.StoreDescripor, this.scriptCollection.Values);
                    repositoryCache.Save();
                }
            }

        }

        /// <summary>
        /// Lookup by SBAId under the lock. A null, empty or unknown id gives null rather than an
        /// exception.
        /// </summary>
        public SBADescriptor this[string id]
        {
            get
            {
                if (string.IsNullOrEmpty(id))
                {
                    return null;
                }

                SBADescriptor descriptor = null;
                lock (syncRoot)
                {
                    scriptCollection.TryGetValue(id, out descriptor);
                }
                return descriptor;
            }
        }

        public bool Contains(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            lock (syncRoot)
            {
                // Ensure that the collection contains the ID.
                // This is VERY IMPORTANT in case of multithreading, because SBAs are being deleted and
                // added from another thread.
                return scriptCollection.ContainsKey(id);
            }
        }

        /// <summary>
        /// Keeps the first descriptor stored under an SBAId. A second add with the same id is
        /// logged and ignored, leaving the existing entry untouched.
        /// </summary>
        protected void AddInternal(SBADescriptor item)
        {
            lock (syncRoot)
            {
                log.DebugFormat("CloudDebug: Internal Add for item {0}, with SBAId {1} from SQN {2}", item.Name, item.SBAId, item.SQN);
                if (!scriptCollection.ContainsKey(item.SBAId))
                {
                    scriptCollection[item.SBAId] = item;
                    log.DebugFormat("CloudDebug: Internal Insert Proceeded for item {0}, with SBAId {1} from SQN {2}", item.Name, item.SBAId, item.SQN);
                }
                else
                    log.DebugFormat("CloudDebug: Item Already existts {0}, with SBAId {1} from SQN {2}",this.scriptCollection[item.SBAId].Name, this.scriptCollection[item.SBAId].SBAId, this.scriptCollection[item.SBAId].SQN);
            }
        }

        /// <summary>
        /// Returns the removed descriptor, or null when the id was not present, so callers can tell
        /// whether anything changed.
        /// </summary>
        protected SBADescriptor RemoveInternal(string id)
        {
            lock (syncRoot)
            {
                SBADescriptor existItem;
                if (!scriptCollection.TryGetValue(id, out existItem))
                {
                    return null;
                }

                scriptCollection.Remove(id);
                return existItem;
            }
        }

        /// <summary>
        /// Copies the values under the lock and returns the copy, so callers can iterate it while
        /// other threads add or remove entries.
        /// </summary>
        public List<SBADescriptor> GetDescriptors()
        {
            List<SBADescriptor> resList = new List<SBADescriptor>();
            lock (syncRoot)
            {
                resList.AddRange(scriptCollection.Values);
            }
            return resList;
        }

        /// <summary>
        /// Same snapshot approach, for the keys only.
        /// </summary>
        public List<string> GetDescriptorsIds()
        {
            List<string> resList = new List<string>();
            lock (syncRoot)
            {
                resList.AddRange(scriptCollection.Keys);
            }
            return resList;
        }

        /// <summary>
        /// Sets both sequence numbers to -1 on the existing object; with a null descriptor it does
        /// nothing.
        /// </summary>
        protected void ResetStoreDescriptor()
        {
            if (this.StoreDescripor != null)
            {
                this.StoreDescripor.PopularitySQN = -1;
                this.StoreDescripor.RepositorySQN = -1;
            }
        }
    }
}
