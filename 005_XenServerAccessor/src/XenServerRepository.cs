using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using XenAPI;

namespace XenServerAccessor
{
    public class XenServerRepositoryRefreshEventArgs : EventArgs
    {
        #region 实例

        SyncResult<IXenRecordWrapper> _syncResult;

        public XenServerRepositoryRefreshEventArgs()
        {
            // A new, empty SyncResult is created for every event, so handlers never share result
            // lists between refreshes.
            SyncResult = new SyncResult<IXenRecordWrapper>();
        }

        public SyncResult<IXenRecordWrapper> SyncResult
        {
            get
            {
                return _syncResult;
            }
            private set
            {
                _syncResult = value;
            }
        }

        #endregion
    }

    public class XenServerRRDUpdatesEventArgs : EventArgs
    {
        #region 实例

        private List<RRD_Updates> _rrdupdates;

        public XenServerRRDUpdatesEventArgs()
        {
            RRDUpdates = new List<RRD_Updates>();
            Warnings = new List<Exception>();
        }

        public List<RRD_Updates> RRDUpdates
        {
            get
            {
                return _rrdupdates;
            }

            private set
            {
                _rrdupdates = value;
            }
        }

        public Exception Exception { get; set; }

        public List<Exception> Warnings { get; private set; }

        public XARepository Repository { get; set; }

        /// <summary>
        /// How often I'll be updating the RRD graphs
        /// </summary>
        public int RRDSampleInterval { get; set; }

        #endregion
    }

    public class HostRRDTimeskewDiscovered : EventArgs
    {
        #region 实例

        /// <summary>
        /// Gets and sets the host for which the RRD time skew ws discovered
        /// </summary>
        public string Host { get; set; }
        /// <summary>
        /// The actual time skew between rrd timestamp and current time
        /// </summary>
        public double TimeSkewInSeconds { get; set; }
        /// <summary>
        /// The number of RRD samples returned
        /// </summary>
        public int ReturnedSamples { get; set; }

        #endregion
    }

    /// <summary>
    /// This class implements the collection of XenServerAccessor collections.
    /// </summary>
    public class XARepository
    {
        #region 实例

        private string _poolId;
        private Dictionary<Type, System.Collections.IDictionary> _collections = new Dictionary<Type, System.Collections.IDictionary>();
        private object _syncObj = new object();
        private Dictionary<string, object> _addtionalData = new Dictionary<string, object>();

        /// <summary>
        /// This constructor initializes a new instance of the <see cref="XARepository"/> class.
        /// </summary>
        public XARepository()
        {
        }

        /// <summary>
        /// Add collection of specified type to repository
        /// </summary>
        /// <typeparam name="T">The XenAPI XenObject type</typeparam>
        /// <param name="collection">The collection of objects</param>
        public void Add<T>(Dictionary<XenRef<T>, T> collection) where T : XenObject<T>
        {
            // This replaces any cached collection of the same type without reporting new, existing
            // or deleted items. The caller's dictionary instance becomes the cache itself.
            this._collections[typeof(T)] = collection;
        }

        /// <summary>
        /// Syncronize a collection with method resulting a new one.
        /// The sync process also tracks the known objects and their modifications
        /// </summary>
        /// <typeparam name="T">XenObject type</typeparam>
        /// <param name="func">Syncronization function</param>
        /// <param name="session">Session</param>
        /// <returns>The SyncResult object, which contains the List of new items and updated/existing ones</returns>
        public SyncResult<T> Sync<T>(RepositoryFunc<T> func, Session session) where T : XenObject<T>
        {
            Dictionary<XenRef<T>, T> newCollection = null;
            try
            {
                newCollection = func(session);
            }
            catch(WebException e)
            {
                // A keep-alive failure usually means a pooled connection went stale, so the fetch
                // is retried exactly once. A second failure, or any other WebException, is passed
                // to the caller.
                if (e.Status == WebExceptionStatus.KeepAliveFailure)
                {
                    newCollection = func(session);
                }
                else
                {
                    throw e;
                }
            }

            // The fetch runs outside any lock, so a slow server call never blocks readers of the
            // cache.
            return this.Sync<T>(newCollection);
        }

        /// <summary>
        /// Sync the collection
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="newCollection"></param>
        /// <returns></returns>
        private SyncResult<T> Sync<T>(Dictionary<XenRef<T>, T> newCollection) where T : XenObject<T>
        {
            var result = new SyncResult<T>();

            // Get objects cache for specified type
            System.Collections.IDictionary objectsCacheDict;
            bool success = false;
            lock (this._syncObj)
            {
                // _syncObj guards only the type-to-dictionary map. Each per-type dictionary is
                // then locked on its own instance, so syncs of different types do not block each
                // other.
                success = this._collections.TryGetValue(typeof(T), out objectsCacheDict);
                if (!success)
                {
                    // If there were no previous collection of objects of this type
                    // then create one
                    objectsCacheDict = new Dictionary<XenRef<T>, T>();
                    this._collections[typeof(T)] = objectsCacheDict;
                }
            }

            // Populate a list of no more existing objects
            if (success) // to avoid cases when the cache dict might have been wiped out between the locks
            {
                // Keys are collected first and removed after the loop, because changing a
                // dictionary while enumerating it throws.
                List<XenRef<T>> deletedKeys = new List<XenRef<T>>();

                lock (objectsCacheDict)
                {
                    // Locate and iterate the items that don't exist anymore
                    foreach (XenRef<T> key in objectsCacheDict.Keys)
                    {
                        if (!newCollection.ContainsKey(key))
                        {
                            // Let's add the item to the deleted keys list and one would
                            // remove all the deleted items after the loop, as one
                            // can't modify (i.e. remove items) from the collection object
                            // being iterated
                            deletedKeys.Add(key);
                            // Also add to the SyncResult as deleted item
                            var obj = (T)objectsCacheDict[key];
                            result.DeletedItems.Add(obj);
                        }
                    }

                    // Remove the deleted items from dictionary
                    foreach (var key in deletedKeys)
                    {
                        objectsCacheDict.Remove(key);
                    }
                }
            }

            // Iterate new collection, detecting the new and existing items.
            foreach (var xo in newCollection)
            {
                // The lock is taken per item, so a reader may see some entries updated and others
                // not yet updated during a sync.
                lock (objectsCacheDict)
                {
                    // An entry that already exists is reported as existing even if its fields did
                    // not change. The stored value is always replaced with the new object.
                    if (objectsCacheDict.Contains(xo.Key))
                    {
                        result.ExistingItems.Add(xo.Value);
                    }
                    else
                    {
                        result.NewItems.Add(xo.Value);
                    }

                    objectsCacheDict[xo.Key] = xo.Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Get the recent collection of objects of specified type
        /// </summary>
        /// <typeparam name="T">Type of objects</typeparam>
        /// <returns>The array of object of specified type</returns>
        public T[] GetCollection<T>() where T : XenObject<T>
        {
            System.Collections.IDictionary objectsCache;
            Dictionary<XenRef<T>, T> result;

            lock (this._syncObj)
            {
                if (!this._collections.TryGetValue(typeof(T), out objectsCache))
                {
                    return new T[0];
                }
            }

            // A collection stored under a different dictionary type yields an empty array and does
            // not throw.
            result = objectsCache as Dictionary<XenRef<T>, T>;

            if (result == null)
                return new T[0];

            lock (result)
            {
                // The copy is taken under the per-type lock, so callers get a snapshot. Later
                // syncs do not change the returned array.
                return get_copy<T>(result);
            }
        }

        /// <summary>
        /// Get copy of the cached objects dictionary
        /// </summary>
        /// <typeparam name="T">object</typeparam>
        /// <param name="objectsCache"></param>
        /// <returns></returns>
        private T[] get_copy<T>(Dictionary<XenRef<T>, T> objectsCache) where T : XenObject<T>
        {
            T[] res = new T[objectsCache.Count];
            objectsCache.Values.CopyTo(res, 0);

            return res;
        }

        /// <summary>
        /// Get the recent collection of objects of specified type inside the input parameter BindingList
        /// </summary>
        /// <typeparam name="T">Type of objects</typeparam>
        /// <returns>The BindingList of object of specified type</returns>
        public void Fill<T>(BindingList<T> list) where T : XenObject<T>
        {
            var collection = GetCollection<T>();

            foreach (T item in collection)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// Fill the BindingList with the XenObjects, the validation function which returns true
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="validation"></param>
        public void Fill<T>(BindingList<T> list, Predicate<T> validation) where T : XenObject<T>
        {
            var collection = GetCollection<T>();

            foreach (T item in collection)
            {
                if (validation(item))
                    list.Add(item);
            }
        }

        /// <summary>
        /// Find an object
        /// </summary>
        /// <typeparam name="T">XenObject type</typeparam>
        /// <param name="obj">XenObject</param>
        /// <returns>XenObject or null</returns>
        public T FindObject<T>(T obj) where T : XenObject<T>
        {
            // A reference is built from the object itself, so the result is the cached instance
            // with the same opaque ref, not the argument.
            var refObj = new XenRef<T>(obj);
            return this.FindObjectByXenRef<T>(refObj);
        }

        /// <summary>
        /// Find an object
        /// </summary>
        /// <typeparam name="T">XenObject type</typeparam>
        /// <param name="refObj">XenObject reference</param>
        /// <returns>XenObject or null</returns>
        public T FindObjectByXenRef<T>(XenRef<T> refObj) where T : XenObject<T>
        {
            System.Collections.IDictionary objectsCache;
            lock (this._syncObj)
            {
                if (!this._collections.TryGetValue(typeof(T), out objectsCache) || objectsCache == null)
                    return null;
            }

            lock (objectsCache)
            {
                // Contains is checked first because indexing a non-generic IDictionary with a
                // missing key returns null instead of throwing. That makes the failed lookup
                // explicit.
                if (!objectsCache.Contains(refObj))
                {
                    return null;
                }

                return (T)objectsCache[refObj];
            }
        }

        /// <summary>
        /// Does the repository contains an object
        /// </summary>
        /// <typeparam name="T">XenObject type</typeparam>
        /// <param name="refObj">XenObject reference</param>
        /// <returns>true if the object is cached</returns>
        public bool Contains<T>(XenRef<T> refObj) where T : XenObject<T>
        {
            System.Collections.IDictionary objectsCache;
            lock (this._syncObj)
            {
                if (!this._collections.TryGetValue(typeof(T), out objectsCache) || objectsCache == null)
                    return false;
            }

            lock (objectsCache)
            {
                return objectsCache.Contains(refObj);
            }
        }

        public string PoolId { get => _poolId; set => _poolId = value; }

        public void SetAdditionalData(string key, object data)
        {
            // The dictionary's own instance is the lock, independent of _syncObj. An unknown key
            // gives null.
            lock (this._addtionalData)
            {
                this._addtionalData[key] = data;
            }
        }
        public object GetAdditionalData(string key)
        {
            object data;
            lock (this._addtionalData)
            {
                this._addtionalData.TryGetValue(key, out data);
            }
            return data;
        }
        #endregion
    }
}
