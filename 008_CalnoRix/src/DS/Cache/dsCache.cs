using System;
using System.Collections.Generic;
using System.DirectoryServices;
using log4net;

// ReSharper disable once CheckNamespace
namespace CalnoRix.DS.Cache
{
    /// <summary>
    /// provides several caches (dictionaries) for Directory Services objects (users, groups, contacts, etc.).
    /// </summary>
    public class dsCache
    {

        #region events

        /// <summary>
        /// delegate to handle gui events
        /// </summary>
        public static event dsObjectsCache.dlgObjectCacheErrorOccured evntObjectsCacheErrorOccured;

        /// <summary>
        /// delegate to handle gui events
        /// </summary>
        public static event dsObjectsCache.dlgObjectsCacheFlushed evntObjectsCacheFlushed;

        /// <summary>
        /// delegate to handle gui events
        /// </summary>
        public static event dsObjectsCache.dlgObjectsCachesChanged evntObjectsCacheChanged;

        /// <summary>
        /// delegate to handle the gui event "objects cache is ready"
        /// </summary>
        public static event dsObjectsCache.dlgObjectsCacheInitDone evntObjectsCacheInitDone;

        /// <summary>
        /// wires the events of an objects cache to the static events of this class.
        /// </summary>
        /// <param name="pCache">dsObjectsCache object as reference</param>
        private static void addEventHandlerToObejctCache (dsObjectsCache pCache)
        {
            // wire events
            pCache.evntErrorOccured += new dsObjectsCache.dlgObjectCacheErrorOccured (dsCache_evtErrorOccured);
            // All registered caches share these four static handlers, so a subscriber to the
            // dsCache events hears from every cache and must use the sender or event args to tell
            // them apart.
            pCache.evntObjectCacheChanged += new dsObjectsCache.dlgObjectsCachesChanged (dsCache_evntObjectsCacheChanged);
            pCache.evntObjectCacheFlushed += new dsObjectsCache.dlgObjectsCacheFlushed (dsCache_evntObjectsCacheFlushed);
            pCache.evntObjectCacheInitDone += new dsObjectsCache.dlgObjectsCacheInitDone (dsCache_evntObjectsCacheInitDone);
        }
        
        private static void dsCache_evntObjectsCacheInitDone (dsObjectsCache oSender, bool bSaveAction)
        {
            // Each relay checks its static event for null first, because raising an event with no
            // subscribers would throw NullReferenceException. Cache notifications are simply
            // dropped until the user interface subscribes.
            if (dsCache.evntObjectsCacheInitDone != null) {
                // The original sender and flag are passed through unchanged, so subscribers can
                // tell which named cache finished its initial load.
                evntObjectsCacheInitDone (oSender, bSaveAction);
            }
        }


        /// <summary>
        /// delgates gui events which are occurs in the objects cache.
        /// </summary>
        /// <param name="oSender">dsObjectsCache object as reference</param>
        /// <param name="oErrorOccured">Exception object</param>
        private static void dsCache_evtErrorOccured (dsObjectsCache oSender, Exception oErrorOccured)
        {
            if (dsCache.evntObjectsCacheErrorOccured != null) {
                evntObjectsCacheErrorOccured (oSender, oErrorOccured);
            }
        }

        /// <summary>
        /// called on cache change
        /// </summary>
        /// <param name="oChangedObjectsCacheEventArgs">changed objects</param>
        private static void dsCache_evntObjectsCacheChanged (dsObjectCacheChangedEventArgs oChangedObjectsCacheEventArgs)
        {
            if (dsCache.evntObjectsCacheChanged != null) {
                evntObjectsCacheChanged (oChangedObjectsCacheEventArgs);
            }
        }

        /// <summary>
        /// called on cache flush
        /// </summary>
        /// <param name="oFlushedopbjectsCacheEventArgs">flushed objects</param>
        private static void dsCache_evntObjectsCacheFlushed (dsObjectCacheFlushedEventArgs oFlushedopbjectsCacheEventArgs)
        {
            if (dsCache.evntObjectsCacheFlushed != null) {
                evntObjectsCacheFlushed (oFlushedopbjectsCacheEventArgs);
            }
        }

        #endregion events

        #region member

        /// <summary>
        /// the unknown accounts cache 
        /// </summary>
        private static dsUnkownAccountsCache _UnkownAccountsCache = null;

        /// <summary>
        /// the domain cache
        /// </summary>
        private static dsDomainsCache _DomainCache = null;

        /// <summary>
        /// the group expander cache
        /// </summary>
        private static dsGroupExpanderCache _GroupExpanderCache = null;

        /// <summary>
        /// the schemena cache
        /// </summary>
        private static dsForestSchemeCache _SchemeCache = null;

        /// <summary>
        /// a dictionary with dynamic generated object caches (Users, Contacts, etc.)
        /// </summary>
        private static Dictionary<string, dsObjectsCache> _ObjectsCacheDictionary = new Dictionary<string, dsObjectsCache>();

        #endregion member

        #region public-member

        /// <summary>
        /// unknown accounts cache 
        /// </summary>
        public static dsUnkownAccountsCache UnkownAccountsCache {
            get {
                // The unknown accounts cache is created on first access and kept for the life of
                // the process. The check and the assignment are not synchronized, so two threads
                // reaching this first could each create an instance.
                if (_UnkownAccountsCache == null) {
                    _UnkownAccountsCache = new dsUnkownAccountsCache ();
                }
                return (dsUnkownAccountsCache)_UnkownAccountsCache;
            }
        }

        public static dsDomainsCache Domains {
            get {
                // The domains cache is created on first read and then reused; later calls always
                // return the same instance.
                if (_DomainCache == null) {
                    _DomainCache = new dsDomainsCache ();
                }
                return (dsDomainsCache)_DomainCache;
            }
        }

        public static dsGroupExpanderCache GroupExpander {
            get {
                // The group expander cache is created on first read and then reused for the life
                // of the process.
                if (_GroupExpanderCache == null) {
                    _GroupExpanderCache = new dsGroupExpanderCache ();
                }
                return (dsGroupExpanderCache)_GroupExpanderCache;
            }
        }

        /// <summary>
        /// DS schema cache
        /// </summary>
        public static dsForestSchemeCache SchemeCache {
            get {
                // The schema cache is built on first access, so the first read pays the cost of
                // construction.
                if (_SchemeCache == null) {
                    _SchemeCache = new dsForestSchemeCache ();
                }
                return (dsForestSchemeCache)_SchemeCache;
            }
        }

        /// <summary>
        /// dynamic generated user caches
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public static Dictionary<string, dsObjectsCache> ObjectsCacheDictionary {
            get {
                // This returns the live dictionary rather than a copy. Entries added here bypass
                // the event wiring that the AddObjectsCacheInstance overloads perform.
                return _ObjectsCacheDictionary;
            }
        }

        #endregion public-member

        #region public-methods

        /// <summary>
        /// adds a ds objects cache instance
        /// </summary>
        /// <param name="bAsync">build the cache asynchronously</param>
        /// <param name="sCacheName">cache name</param>
        /// <param name="sIndexProperty">cache index property</param>
        /// <param name="arrPropertiesToLoad">properties to load</param>
        /// <param name="oRoot">root</param>
        /// <returns>dsObjectsCache object</returns>
        public static dsObjectsCache AddObjectsCacheInstance (bool bAsync, string sCacheName, string sIndexProperty, string[] arrPropertiesToLoad, DirectoryEntry oRoot)
        {
            if (!_ObjectsCacheDictionary.ContainsKey (sCacheName)) {
                var oNewCache = new dsObjectsCache  (bAsync, sCacheName, sIndexProperty, arrPropertiesToLoad, oRoot);
                _ObjectsCacheDictionary.Add (sCacheName, oNewCache);
                // Each new cache is wired to the static relay handlers exactly once, only when it
                // is first added. A name that already exists returns the stored instance without
                // rewiring, so a cache never forwards the same notification twice.
                addEventHandlerToObejctCache (oNewCache);
                
                return oNewCache;
            }
            // A duplicate name returns the cache already registered under it. The index property,
            // properties to load, root and filter passed in this call are ignored, so the caller
            // may get a cache built with different settings.
            return (dsObjectsCache)_ObjectsCacheDictionary [sCacheName];
        }

        /// <summary>
        /// adds a ds objects cache instance
        /// </summary>
        /// <param name="sCacheName">cache name</param>
        /// <param name="sIndexProperty">cache index property</param>
        /// <param name="arrPropertiesToLoad">properties to load</param>
        /// <param name="oRoot">root</param>
        /// <param name="sFilter">filter as ldap filter string</param>
        /// <returns>dsObjectsCache object</returns>
        public static dsObjectsCache AddObjectsCacheInstance (bool bAsync, string sCacheName, string sIndexProperty, string[] arrPropertiesToLoad, DirectoryEntry oRoot, string sFilter)
        {
            // Same name-keyed lookup as the first overload. The filter is only applied when the
            // cache is new.
            if (!_ObjectsCacheDictionary.ContainsKey (sCacheName)) {
                var oNewCache = new dsObjectsCache (bAsync, sCacheName, sIndexProperty, arrPropertiesToLoad, oRoot, sFilter);
                _ObjectsCacheDictionary.Add (sCacheName, oNewCache);
                addEventHandlerToObejctCache (oNewCache);

                return oNewCache;
            }
            return (dsObjectsCache)_ObjectsCacheDictionary [sCacheName];
        }

        public static dsObjectsCache AddObjectsCacheInstance (bool bAsync, string sCacheName, string sIndexProperty, string[] arrPropertiesToLoad, DirectoryEntry oRoot, string sFilter, SearchScope eSearchScope)
        {
            // The search scope takes effect only when no cache with this name exists yet.
            if (!_ObjectsCacheDictionary.ContainsKey (sCacheName)) {
                var oNewCache = new dsObjectsCache (bAsync, sCacheName, sIndexProperty, arrPropertiesToLoad, oRoot, sFilter, eSearchScope);
                _ObjectsCacheDictionary.Add (sCacheName, oNewCache);
                addEventHandlerToObejctCache (oNewCache);

                return oNewCache;
            }
            return (dsObjectsCache)_ObjectsCacheDictionary [sCacheName];
        }

        public static dsObjectsCache AddObjectsCacheInstance (
            bool bAsync, 
            string sCacheName, 
            string sIndexProperty, 
            string[] arrPropertiesToLoad, 
            DirectoryEntry oRoot, 
            string sFilter, 
            SearchScope eSearchScope, 
            List<string> lstExcludeOUs)
        {
            // The excluded OUs take effect only when this call creates the cache. An existing
            // cache keeps its own list.
            if (!_ObjectsCacheDictionary.ContainsKey (sCacheName)) {
                var oNewCache = new dsObjectsCache (bAsync, sCacheName, sIndexProperty, arrPropertiesToLoad, oRoot, sFilter, eSearchScope, lstExcludeOUs);
                _ObjectsCacheDictionary.Add (sCacheName, oNewCache);
                addEventHandlerToObejctCache (oNewCache);

                return oNewCache;
            }
            return (dsObjectsCache)_ObjectsCacheDictionary [sCacheName];
        }

        /// <summary>
        /// adds a ds objects cache instance
        /// </summary>
        /// <param name="sCacheName">cache name</param>
        /// <param name="sIndexProperty">cache index property</param>
        /// <param name="arrPropertiesToLoad">properties to load</param>
        /// <param name="oRoot">root</param>
        /// <param name="sFilter">filter as ldap filter string</param>
        /// <param name="eSearchScope">search scope</param>
        /// <param name="lstExcludeOUs">list of exclude OUs</param>
        /// <param name="arrSecondaryIndexes">secondary index properties</param>
        /// <returns>dsObjectsCache object</returns>
        public static dsObjectsCache AddObjectsCacheInstance (
            bool                    bAsync, 
            string                  sCacheName, 
            string                  sIndexProperty, 
            string[]                arrPropertiesToLoad, 
            DirectoryEntry          oRoot, 
            string                  sFilter, 
            SearchScope             eSearchScope, 
            List<string>            lstExcludeOUs,
            IEnumerable<string>     arrSecondaryIndexes)
        {
            // The secondary indexes are used only on creation. A cache returned by name keeps
            // whatever indexes it was built with.
            if (!_ObjectsCacheDictionary.ContainsKey(sCacheName)) {
                var oNewCache = new dsObjectsCache(bAsync, sCacheName, sIndexProperty, arrPropertiesToLoad, oRoot, sFilter, eSearchScope, lstExcludeOUs, arrSecondaryIndexes);
                _ObjectsCacheDictionary.Add(sCacheName, oNewCache);
                addEventHandlerToObejctCache(oNewCache);

                return oNewCache;
            }
            return (dsObjectsCache)_ObjectsCacheDictionary[sCacheName];
        }

        /// <summary>
        /// adds a ds objects cache instance based on a existing objecs
        /// </summary>
        /// <param name="oObjectCache">ds objects cache object (must be created first!)</param>
        /// <returns>dsObjectsCache object</returns>
        public static dsObjectsCache AddObjectsCacheInstance (dsObjectsCache oObjectCache)
        {
            // Unlike the other overloads, this one throws on a duplicate name rather than
            // returning the stored cache, because the caller built the instance and it would
            // otherwise stay unregistered and unwired. A null oObjectCache fails here when
            // sCacheName is read.
            if (!_ObjectsCacheDictionary.ContainsKey (oObjectCache.sCacheName)) {
                // The cache is stored under its own sCacheName, so a later lookup or
                // RemoveCacheInstance must use that same name.
                _ObjectsCacheDictionary.Add (oObjectCache.sCacheName, oObjectCache);
                addEventHandlerToObejctCache (oObjectCache);
                return oObjectCache;
            }
            throw new Exception ("A cache with the same name already exists.");
        }

        /// <summary>
        /// removes a cache instance given by its name
        /// </summary>
        /// <param name="sCacheName">name of the cache</param>
        public static void RemoveCacheInstance (string sCacheName)
        {
            // Removing a name that is not registered does nothing, so the method can be called
            // repeatedly for the same name.
            if (!_ObjectsCacheDictionary.ContainsKey (sCacheName)) {
                return;
            }
            // The stored value can only be null if null was placed in the dictionary directly
            // through the public ObjectsCacheDictionary. Checking here keeps Remove reachable in
            // that case.
            if (_ObjectsCacheDictionary [sCacheName] != null) {
                // The cache is disposed before its entry is removed. The relay handlers attached
                // when it was added are not detached here, so any event it raises while disposing
                // still reaches the static events.
                _ObjectsCacheDictionary [sCacheName].Dispose ();
            }
            var b = _ObjectsCacheDictionary.Remove (sCacheName);
        }

        #endregion public-methods
    }
}
