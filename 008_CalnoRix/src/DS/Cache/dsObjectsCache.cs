/*
 * Loads directory objects returned by an LDAP search into an in-memory dictionary keyed by the
 * lowercased value of one index attribute, with optional secondary indexes that group objects by
 * the value of other attributes. Construction stores the search settings and calls StartInit,
 * which runs Init on the calling thread or on a new one; Init builds the secondary index
 * collection, validates settings, extends the filter and load list, then pages through the search
 * results. Each loaded object is subscribed to, so property edits re-key the main and secondary
 * indexes and raise the cache's change event. FlushAll, RevertChanges and RefreshAll act on every
 * cached object, and Select answers LDAP-style filters from the indexes where it can.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using CalnoRix.General;
using libSecureStream;
using System.Collections;
/// <summary>
/// This is a cache class that supports one main index value and unlimited number of secondary index valules
/// </summary>
namespace CalnoRix.DS.Cache
{
    ///<summary>
    ///This is an LDAP objects cache class.
    ///<value>
    ///dsObjectsCache holds objects from Active Directory in a dictionary for fast access. It holds information that is cached in objects of type dsCachedObject where each instance represents  a directory object. In addition, this clsss has features like tracking, reverting, fushing, refreshing as well as an event based mechanism.
    ///</value></summary>
    public class dsObjectsCache
    {
        #region "Delegates"
        /// <summary>
        /// Raised for each object that fails to load, for each duplicate key found during Init, and
        /// for each object that fails to flush; loading and flushing go on after it.
        /// </summary>
        public delegate void dlgObjectCacheErrorOccured(dsObjectsCache oObjectClassInstance, System.Exception exp);
        public event dlgObjectCacheErrorOccured evntErrorOccured;

        #endregion

        #region "Fields"

        /// <summary>
        /// Used only as the display name, which ToString returns.
        /// </summary>
        protected string _sCacheName = string.Empty;
        /// <summary>
        /// Search filter; InitFields may wrap it with an index-presence clause before the search
        /// runs.
        /// </summary>
        protected string _sFilter = string.Empty;
        /// <summary>
        /// Main index attribute; InitFields lowercases it, and keys in the main dictionary are
        /// lowercased values of it.
        /// </summary>
        protected string _sIndexProp = string.Empty;
        /// <summary>
        /// Attributes the search loads; InitFields appends the index, secondary and
        /// distinguishedName attributes when they are missing.
        /// </summary>
        protected string[] _arrProp2Load = new string[] { };
        protected System.DirectoryServices.SearchScope _eSearchScope = System.DirectoryServices.SearchScope.Subtree;
        /// <summary>
        /// Main store, keyed by lowercased index value; keys that turned up more than once during
        /// Init are removed from it.
        /// </summary>
        protected Dictionary<String, dsCachedObject> _dictObjectsCache = new Dictionary<String, dsCachedObject>();
        protected DirectoryEntry _oRootDE;
        /// <summary>
        /// Set whenever a cached object reports a property change.
        /// </summary>
        protected DateTime _dtLastChanged = DateTime.MinValue;
        protected DateTime _dtLastFlushed = DateTime.MinValue;
        /// <summary>
        /// Starts at construction time and is reset at the end of each successful Init.
        /// </summary>
        protected DateTime _dtLastRefreshed = DateTime.Now;
        /// <summary>
        /// Set by any property change and read by FlushAll, which does nothing while it is false.
        /// </summary>
        protected bool _bHasChanged = false;
        /// <summary>
        /// Every object that shared a key during Init, keyed by the lowercased key; the first list
        /// entry is the object that had been added to the main store.
        /// </summary>
        protected Dictionary<String, List<dsCachedObject>> _dictDuplicateObjects = new Dictionary<string, List<dsCachedObject>>();
        /// <summary>
        /// Distinguished-name suffixes; a search result whose DN ends with any of them is skipped.
        /// </summary>
        protected List<string> _lstExcludeOUs;
        /// <summary>
        /// Replaced in every Init from _colSecondaryIndexes, so changes to that list take effect on
        /// the next Init or RefreshAll.
        /// </summary>
        private dsSecondeyIndexCollection _oSecondaryIndexCollection = new dsSecondeyIndexCollection();
        protected IEnumerable<string> _colSecondaryIndexes;
        /// <summary>
        /// When set, an empty index attribute no longer aborts an object, and InitFields does not
        /// add the index-presence clause to a non-empty filter.
        /// </summary>
        protected dsCacheKeyGenerator _oKeyGen;


        #endregion

        #region "Constructors"

        /// <summary>
        /// Stores only the name and does not run Init; the remaining settings must be set through
        /// properties before StartInit is called.
        /// </summary>
        public dsObjectsCache(string sCacheName)
        {
            _sCacheName = sCacheName;
        }
        /// <summary>
        /// Every constructor below stores its arguments before StartInit, because Init reads these
        /// fields; a setting left out keeps its field default, such as Subtree scope or no
        /// secondary indexes.
        /// </summary>
        public dsObjectsCache(bool bAsync, string sCacheName, String sIndexProperty, String[] arrPropertiesToLoad, DirectoryEntry oRoot)
        {
            _arrProp2Load = arrPropertiesToLoad;
            _sCacheName = sCacheName;
            _sIndexProp = sIndexProperty;
            _oRootDE = oRoot;
            StartInit(bAsync);
        }
        public dsObjectsCache(bool bAsync, string sCacheName, String sIndexProperty, String[] arrPropertiesToLoad, DirectoryEntry oRoot, String sFilter)
        {
            _arrProp2Load = arrPropertiesToLoad;
            _sCacheName = sCacheName;
            _sIndexProp = sIndexProperty;
            _oRootDE = oRoot;
            _sFilter = sFilter;
            StartInit(bAsync);
        }
        public dsObjectsCache(bool bAsync, string sCacheName, String sIndexProperty, String[] arrPropertiesToLoad, DirectoryEntry oRoot, String sFilter, System.DirectoryServices.SearchScope eSearchScope)
        {
            _arrProp2Load = arrPropertiesToLoad;
            _sCacheName = sCacheName;
            _sIndexProp = sIndexProperty;
            _oRootDE = oRoot;
            _sFilter = sFilter;
            _eSearchScope = eSearchScope;
            StartInit(bAsync);
        }
        public dsObjectsCache(bool bAsync, string sCacheName, String sIndexProperty, String[] arrPropertiesToLoad, DirectoryEntry oRoot, String sFilter, System.DirectoryServices.SearchScope eSearchScope, List<string> lstExcludeOUs)
        {
            _arrProp2Load = arrPropertiesToLoad;
            _sCacheName = sCacheName;
            _sIndexProp = sIndexProperty;
            _oRootDE = oRoot;
            _sFilter = sFilter;
            _eSearchScope = eSearchScope;
            _lstExcludeOUs = lstExcludeOUs;
            StartInit(bAsync);
        }
        public dsObjectsCache(bool bAsync, string sCacheName, String sIndexProperty, String[] arrPropertiesToLoad, DirectoryEntry oRoot, String sFilter, System.DirectoryServices.SearchScope eSearchScope, List<string> lstExcludeOUs, IEnumerable<string> arrSecondaryIndexes)
        {
            _arrProp2Load = arrPropertiesToLoad;
            _sCacheName = sCacheName;
            _sIndexProp = sIndexProperty;
            _oRootDE = oRoot;
            _sFilter = sFilter;
            _eSearchScope = eSearchScope;
            _lstExcludeOUs = lstExcludeOUs;
            _colSecondaryIndexes = arrSecondaryIndexes;
            StartInit(bAsync);
        }

        #endregion
        /// <summary>
        /// Storing the date format. It is stored in STATIC so it will be consistant throughout the object lifetime.
        /// </summary>
        static string _sgDateFormat = "yyyyMMddHHmmss'.0Z'";
        /// <summary>
        /// Gets and Sets the date format, in static. This assures that dates will be consistent throughout the object lifetime.
        /// Default to yyyyMMddHHmmss'.0Z' unless otherwise is specified
        /// </summary>
        public static string DateFormat
        {
            // The format is static, so all caches in the process share it; an empty or null value
            // falls back to the current thread culture's long date pattern.
            get
            {
                if (string.IsNullOrEmpty(_sgDateFormat))
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongDatePattern; ;
                }
                else
                    return _sgDateFormat;
            }
            set
            {
                _sgDateFormat = value;
            }
        }

        #region "Events"
        public delegate void dlgObjectsCachesChanged(dsObjectCacheChangedEventArgs Args);
        internal event dlgObjectsCachesChanged evntObjectCacheChanged;
        public delegate void dlgObjectsCacheFlushed(dsObjectCacheFlushedEventArgs Args);
        internal event dlgObjectsCacheFlushed evntObjectCacheFlushed;
        public delegate void dlgObjectsCacheInitDone(dsObjectsCache oObjectsCacheInstance, bool bWithErrors);
        internal event dlgObjectsCacheInitDone evntObjectCacheInitDone;

        #endregion

        #region "Properties"
        /// <summary>
        ///  The name of the object cache.
        /// <br /> Example: When Object cache is used to cache all users in a site, cache name might be set as 'AD Users Cache'.
        /// </summary>
        public string sCacheName
        {
            get { return _sCacheName; }
        }
        /// <summary>
        /// The filter for the objects cache
        /// <br /> Example: When Object cache is used to cache all users in a site, filter might be set as <code>'(&(objectClass=organizationalunit)(!useraccountcontrol:1.2.840.113556.1.4.803:=2))'</code>.
        /// </summary>
        public string sFilter { get { return _sFilter; } set { _sFilter = value; } }
        /// <summary>
        /// Gets or sets the key property
        /// </summary>
        public string sIndexProp { get { return _sIndexProp; } set { _sIndexProp = value; } }
        public string[] arrPropertiesInCache { get { return _arrProp2Load; } set { _arrProp2Load = value; } }
        public DirectoryEntry oRootDE { get { return _oRootDE; } set { _oRootDE = value; } }
        public System.DirectoryServices.SearchScope eSearchScope { get { return _eSearchScope; } set { _eSearchScope = value; } }
        public Dictionary<String, dsCachedObject> dictObjectsCache { get { return _dictObjectsCache; } }
        public bool bHasChanged { get { return _bHasChanged; } }
        /// <summary>
        /// Retrieves a cached object from cache using it's key .
        /// <br /> Example: If the cache is of all users, key indicates the sAMAccountName of the user and cached object would be an instance of the dsCacheObject class that has all the properties of a user account.
        /// </summary>
        public dsCachedObject this[String sKey]
        {
            // Lookup is case-insensitive because the key is lowercased the same way Init stores
            // it; an unknown key gives null, while a null or empty key throws.
            get
            {
                if (String.IsNullOrEmpty(sKey))
                {
                    throw new Exception("An attempt was made to retireve a Cache Object instance with an empty key.");
                }
                if (!_dictObjectsCache.ContainsKey(sKey.ToLower()))
                {
                    return null;
                }
                return _dictObjectsCache[sKey.ToLower()];
            }
        }
        public DateTime dtLastChanged { get { return _dtLastChanged; } }
        public DateTime dtlastFlushed { get { return _dtLastFlushed; } }
        public DateTime dtLastRefreshed { get { return _dtLastRefreshed; } }
        public List<string> lstExcludeOUs { get { return _lstExcludeOUs; } set { _lstExcludeOUs = value; } }
        public IEnumerable<string> colSecondaryIndexes { get { return _colSecondaryIndexes; } set { _colSecondaryIndexes = value; } }
        public dsCacheKeyGenerator oKeyGen { get { return _oKeyGen; } set { _oKeyGen = value; } }

        #endregion

        #region "Initialization"

        /// <summary>
        /// Called by Init before any search; the two exceptions it throws reach Init's outer
        /// handler and come back wrapped with the search parameters.
        /// </summary>
        protected void CheckErrors()
        {
            if (null == _oRootDE)
            {
                throw new Exception("Objects cache can not be initalized without a valid directory entry.");
            }
            if (string.IsNullOrEmpty(_sIndexProp))
            {
                throw new Exception("Objects cache can not be initialized without a valid Index Property.");
            }
            if (_arrProp2Load == null)
            {
                _arrProp2Load = new string[] { };
            }
        }

        /// <summary>
        /// Provides an implimantation spot for child classese to initialize the fields before the normal Init happens
        /// </summary>
        protected virtual void InitFields()
        {

            // Lowercasing here makes later comparisons of attribute names and the "(x=*)" clause
            // consistent with the stored keys.
            _sIndexProp = _sIndexProp.ToLower();
            if (CalnoRix.General.sxArrays.ExistInArray(_sIndexProp, _arrProp2Load, false) == false)
            {
                CalnoRix.General.sxArrays.AddValueToStringArray(ref _arrProp2Load, _sIndexProp);
            }
            // Secondary attributes must be loaded, otherwise AddObject would find no values and
            // skip every object.
            foreach (dsSeconderyIndex oSecondaryIndex in _oSecondaryIndexCollection)
            {
                if (CalnoRix.General.sxArrays.ExistInArray(oSecondaryIndex.sIndexProp, _arrProp2Load, false) == false)
                {
                    CalnoRix.General.sxArrays.AddValueToStringArray(ref _arrProp2Load, oSecondaryIndex.sIndexProp);
                }
            }
            // Excluded reads distinguishedName from each result, so it is requested only when
            // exclusions are in effect.
            if (_lstExcludeOUs != null)
            {
                if (_lstExcludeOUs.Count > 0)
                {
                    if (CalnoRix.General.sxArrays.ExistInArray("distinguishedName", _arrProp2Load, false) == false)
                    {
                        CalnoRix.General.sxArrays.AddValueToStringArray(ref _arrProp2Load, "distinguishedName");
                    }
                }
            }
            // Example: index "sAMAccountName" becomes "samaccountname"; an empty filter turns into
            // "(&(samaccountname=*))", and "(objectClass=user)" turns into
            // "(&(samaccountname=*)(objectClass=user))".
            string sIndexFilter = "(" + _sIndexProp + "=*)";
            if (String.IsNullOrEmpty(_sFilter))
            {
                _sFilter = "(&" + sIndexFilter + ")";
            }
            else
            {
                // The containment test is case-insensitive, so a filter that already requires the
                // index attribute in this exact form is left as it is.
                if (!_sFilter.ToLower().Contains(sIndexFilter.ToLower()))
                {
                    // With a key generator, objects lacking the index attribute can still be
                    // keyed, so the filter is not narrowed to those that have it.
                    if (_oKeyGen == null)
                    {
                        _sFilter = "(&" + sIndexFilter + _sFilter + ")";
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Causes the object cache to start the init proccess. If bAsync is false, it will not return until all objects are loaded into cache. Otherwise, it will return immediately.
        /// </summary>
        public void StartInit(bool bAsync)
        {
            // In synchronous mode all objects are loaded when this returns; in asynchronous mode
            // callers learn of completion through evntObjectCacheInitDone.
            if (bAsync == false)
            {
                Init();
            }
            else
            {
                System.Threading.Thread oInitThread = new System.Threading.Thread(Init);
                oInitThread.Start();
            }
        }
        /// <summary>
        /// This is where cache objects get initialized. No one but child classes should call this method as it calls shall be handled in the constructors.
        /// </summary>
        public virtual void Init()
        {
            try
            {
                // The collection must be rebuilt before InitFields, which reads it to extend the
                // load list, and before the loop, which fills it.
                _oSecondaryIndexCollection = new dsSecondeyIndexCollection(_colSecondaryIndexes, _sIndexProp);
                CheckErrors();

                InitFields();

                bool bWithErrors = false;
                // A page size makes the searcher page through large result sets; PageSize and the
                // result collection are set inside using blocks so both are disposed when loading
                // ends.
                DirectorySearcher oSearcher = SecureDirectory.CreateDirectorySearcher(_oRootDE, _sFilter, _arrProp2Load, _eSearchScope);
                using (oSearcher)
                {
                    oSearcher.PageSize = 1000;
                    SearchResultCollection oSRC = oSearcher.FindAll();
                    using (oSRC)
                    {
                        foreach (SearchResult oSR in oSRC)
                        {
                            // Each result has its own try, so one bad object is reported through
                            // evntErrorOccured and the loop carries on.
                            try
                            {
                                if (Excluded(oSR))
                                {
                                    continue;
                                }
                                // Only the first value of the index attribute is read; a missing
                                // or empty attribute yields null.
                                String sIndexValue = (oSR.Properties[_sIndexProp] == null || oSR.Properties[_sIndexProp].Count == 0) ? null : Convert.ToString(oSR.Properties[_sIndexProp][0]);
                                if (String.IsNullOrEmpty(sIndexValue))
                                {
                                    // Without a key generator an empty index value throws here;
                                    // the general catch below reports it and the object is
                                    // skipped.
                                    if (_oKeyGen == null)
                                    {
                                        throw new Exception("Object '" + oSR.Path + "'has an empty value in index property '" + _sIndexProp + "'.");
                                    }
                                }
                                dsCachedObject oNewCacheObject = new dsCachedObject(_sIndexProp, oSR, _oKeyGen);
                                // The key is read back from the new cached object and lowercased,
                                // which is also how the indexer and RecordExists look keys up.
                                sIndexValue = oNewCacheObject.sIndexValue.ToLower();
                                if (_dictObjectsCache.ContainsKey(sIndexValue))
                                {
                                    // Key is already present. The new object is not added, and the object previously in the cache
                                    // is removed once all objects are loaded.
                                    throw new DuplicateKeyException(oNewCacheObject);
                                }
                                else
                                {
                                    _dictObjectsCache.Add(sIndexValue, oNewCacheObject);
                                }
                                // Subscriptions come after the dictionary add, so an object
                                // rejected as a duplicate is neither subscribed nor placed in a
                                // secondary index.
                                oNewCacheObject.OnCachedPropertyChanged += new dsCachedObject.dsCachedObjectChangedHandler(oCO_evntCacheObjectChanged);
                                oNewCacheObject.OnCachedObjectFlushed += new dsCachedObject.dsCachedObjectFlushedHandler(oCO_evntCachedObjectFlushed);
                                foreach (dsSeconderyIndex oSecondaryIndex in _oSecondaryIndexCollection)
                                {
                                    oSecondaryIndex.AddObject(oNewCacheObject);
                                }
                            }
                            catch (DuplicateKeyException ex)
                            {
                                // Example: three results with key "jdoe". The second creates the
                                // list holding the first and second and raises two events; the
                                // third is appended with one event; after the loop "jdoe" is
                                // removed from the main store.
                                bWithErrors = true;
                                String sKey = ex.oCachedObject.sIndexValue.ToLower();
                                if (_dictDuplicateObjects.ContainsKey(sKey) == false)
                                {
                                    _dictDuplicateObjects.Add(sKey, new List<dsCachedObject>());
                                    _dictDuplicateObjects[sKey].Add(_dictObjectsCache[sKey]);
                                    if (evntErrorOccured != null)
                                    {
                                        evntErrorOccured.Invoke(this, new DuplicateKeyException(_dictObjectsCache[sKey]));
                                    }
                                }
                                _dictDuplicateObjects[sKey].Add(ex.oCachedObject);
                                if (evntErrorOccured != null)
                                {
                                    evntErrorOccured.Invoke(this, ex);
                                }
                            }
                            catch (Exception ex)
                            {
                                bWithErrors = true;
                                if (evntErrorOccured != null)
                                {
                                    evntErrorOccured.Invoke(this, new Exception("An error occurred while trying to add '" + oSR.Path + "' to cache", ex));
                                }
                            }
                        }
                    }
                }
                // Duplicate keys are dropped from the main store only after the whole search, so
                // every clash is gathered before removal; lookups for such a key then return null.
                foreach (String sKey in _dictDuplicateObjects.Keys)
                {
                    if (_dictObjectsCache.ContainsKey(sKey) == true)
                    {
                        _dictObjectsCache.Remove(sKey);
                    }
                }
                // The refresh time and the done event are reached only when the search as a whole
                // succeeded; per-object failures show only as bWithErrors being true.
                _dtLastRefreshed = DateTime.Now;
                if (evntObjectCacheInitDone != null)
                {
                    evntObjectCacheInitDone.Invoke(this, bWithErrors);
                }
            }
            catch (Exception ex)
            {
                // Any failure outside the per-object handler is rethrown with the filter, index,
                // root path, scope and load list attached.
                throw new Exception("An error occurred while initializing objects cache with the following parameters:\nFilter: " + _sFilter + "\nIndex Property: " + _sIndexProp + "\nSearch Root: " + (_oRootDE == null ? string.Empty : _oRootDE.Path) + "\nSearch Scope: " + _eSearchScope.ToString() + "\nProperties to load: " + sxArrays.ConvertArrayToString(_arrProp2Load, ';'), ex);
            }
        }

        /// <summary>
        /// Matching is a case-insensitive suffix test on the first distinguishedName value; for
        /// example, an entry "OU=Old,DC=x" excludes "CN=A,OU=Old,DC=x".
        /// </summary>
        protected virtual bool Excluded(SearchResult oSR)
        {
            if (_lstExcludeOUs == null)
            {
                return false;
            }
            foreach (string sNoOU in _lstExcludeOUs)
            {
                if (oSR.Properties["distinguishedName"][0].ToString().ToLower().EndsWith(sNoOU.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps a single object's flush notice in cache-level arguments for subscribers; Init
        /// wires every object it loads to this handler.
        /// </summary>
        protected void oCO_evntCachedObjectFlushed(dsChachedObjectFlushedEventArgs oFlushEA)
        {
            if (evntObjectCacheFlushed != null)
            {
                dsObjectCacheFlushedEventArgs oArgs = new dsObjectCacheFlushedEventArgs(this, oFlushEA);
                evntObjectCacheFlushed.Invoke(oArgs);
            }
        }
        /// <summary>
        /// Indexes are updated before listeners run, so a handler calling Select or the indexer
        /// sees the new values.
        /// </summary>
        protected void oCO_evntCacheObjectChanged(dsCachedObjectChangedEventArgs oArgs)
        {
            ReIndex(oArgs);
            if (evntObjectCacheChanged != null)
            {
                evntObjectCacheChanged.Invoke(new dsObjectCacheChangedEventArgs(this, oArgs));
            }
            _bHasChanged = true;
            _dtLastChanged = DateTime.Now;
        }
        /// <summary>
        /// When the main index attribute changes, the entry under the old key is removed, the
        /// object takes its new index value from the changed property, and it is added under that
        /// value.
        /// </summary>
        protected void ReIndex(dsCachedObjectChangedEventArgs oArgs)
        {
            try
            {
                String sProp = oArgs.oProperty.sName.ToLower();
                if (sProp == _sIndexProp.ToLower())
                {
                    if (this._dictObjectsCache.ContainsKey(oArgs.oCachedObject.sIndexValue))
                    {
                        Boolean bRemoved = this._dictObjectsCache.Remove(oArgs.oCachedObject.sIndexValue);
                    }
                    oArgs.oCachedObject.SetIndexValue(oArgs.oProperty);
                    _dictObjectsCache.Add(oArgs.oCachedObject.sIndexValue, oArgs.oCachedObject);
                }

                // A secondary index bucket is found by its old value, rebuilt by joining the old
                // values with newlines; for example, old values "a" and "b" give the bucket key
                // "a\nb".
                foreach (dsSeconderyIndex oSecondaryIndex in _oSecondaryIndexCollection)
                {
                    if (oSecondaryIndex.sIndexProp.ToLower() == sProp)
                    {
                        String sNewValue = "";
                        foreach (String sVal in oArgs.lstOldValue)
                        {
                            if (!string.IsNullOrEmpty(sNewValue))
                            {
                                sNewValue += "\n";
                            }
                            sNewValue += sVal;
                        }
                        oSecondaryIndex.RemoveObjectSmartly(sNewValue, oArgs.oCachedObject);
                    }
                }
            }
            catch (Exception) { }
        }

        #region "Other Functions"

        /// <summary>
        /// Disposes every cached object, then empties the main store and the secondary buckets; the
        /// duplicate list is left as it is.
        /// </summary>
        public void Dispose()
        {
            foreach (dsCachedObject oCachedObject in _dictObjectsCache.Values)
            {
                oCachedObject.Dispose(true);
            }
            _dictObjectsCache.Clear();
            if (_oSecondaryIndexCollection != null)
            {
                _oSecondaryIndexCollection.Dispose();
            }
        }
        /// <summary>
        /// Runs Init on the calling thread; Init builds a new secondary index collection, so old
        /// buckets are not reused.
        /// </summary>
        public void RefreshAll()
        {
            _dictObjectsCache.Clear();
            _dictDuplicateObjects.Clear();
            Init();
        }
        /// <summary>
        /// Only objects that report changes are asked to revert.
        /// </summary>
        public void RevertChanges()
        {
            foreach (dsCachedObject oCachedObject in this._dictObjectsCache.Values)
            {
                if (oCachedObject.bHasChaned)
                {
                    oCachedObject.Revert();
                }
            }
        }
        /// <summary>
        /// Each changed object is flushed in turn and its result gathered into one cache-level
        /// argument; a failure is reported through evntErrorOccured and the next object is still
        /// flushed.
        /// </summary>
        public void FlushAll()
        {
            if (!this.bHasChanged)
            {
                return;
            }
            dsObjectCacheFlushedEventArgs oArgs = new dsObjectCacheFlushedEventArgs(this);
            foreach (dsCachedObject oCachedObject in _dictObjectsCache.Values)
            {
                try
                {
                    if (oCachedObject.bHasChaned)
                    {
                        oArgs.addObjectFlushed(oCachedObject.Flush(true));
                    }
                }
                catch (Exception ex)
                {
                    if (evntErrorOccured != null)
                    {
                        evntErrorOccured.Invoke(this, new Exception("An error occurred while flushing '" + oCachedObject.ToString() + "'.", ex));
                    }
                }
            }
            // The flush time and the cache-level event follow even when some objects failed to
            // flush.
            _dtLastFlushed = DateTime.Now;

            if (this.evntObjectCacheFlushed != null)
            {
                this.evntObjectCacheFlushed.Invoke(oArgs);
            }
        }
        /// <summary>
        /// Builds the cached object straight from a directory entry with the cache's load list;
        /// Dictionary.Add throws if the lowercased key is already present.
        /// </summary>
        public void AddRecord(DirectoryEntry oDE, String sIndexValue)
        {
            dsCachedObject oCachedObject = new dsCachedObject(_sIndexProp, oDE, _arrProp2Load, sIndexValue);
            string sKey = oCachedObject.sIndexValue;
            _dictObjectsCache.Add(sKey.ToLower(), oCachedObject);
            foreach (dsSeconderyIndex seconderyIndex in _oSecondaryIndexCollection)
            {
                seconderyIndex.AddObject(oCachedObject);
            }
            // Only property changes are forwarded for records added this way; no flush handler is
            // attached.
            oCachedObject.OnCachedPropertyChanged += new dsCachedObject.dsCachedObjectChangedHandler(oCO_evntCacheObjectChanged);

        }
        /// <summary>
        /// Same as the entry-based overload but takes an object built elsewhere, whose sIndexValue
        /// becomes the lowercased key.
        /// </summary>
        public void AddRecord(dsCachedObject oCachedObject)
        {
            String sKey = oCachedObject.sIndexValue;
            _dictObjectsCache.Add(sKey.ToLower(), oCachedObject);
            foreach (dsSeconderyIndex seconderyIndex in _oSecondaryIndexCollection)
            {
                seconderyIndex.AddObject(oCachedObject);
            }
            oCachedObject.OnCachedPropertyChanged += new dsCachedObject.dsCachedObjectChangedHandler(oCO_evntCacheObjectChanged);
        }
        /// <summary>
        /// The object's sIndexValue is used as stored on the object, without lowercasing, both for
        /// the check and for the removal.
        /// </summary>
        public void Remove(dsCachedObject oCachedObject)
        {
            if (!_dictObjectsCache.ContainsKey(oCachedObject.sIndexValue))
            {
                return;
            }
            Boolean bRemoved = _dictObjectsCache.Remove(oCachedObject.sIndexValue);
            // Only the main entry and the change subscription are dropped; the object stays in any
            // secondary index buckets.
            oCachedObject.OnCachedPropertyChanged -= oCO_evntCacheObjectChanged;
        }
        /// <summary>
        /// Indicates if the record is in the objects cache.
        /// </summary>
        public bool RecordExists(String sKey)
        {
            return _dictObjectsCache.ContainsKey(sKey.ToLower());
        }
        public bool ExistsInDuplicates(String sKey)
        {
            // Duplicate keys are stored lowercased and this check does not lowercase, so callers
            // must pass the key in lowercase.
            return _dictDuplicateObjects.ContainsKey(sKey);
        }

        public override string ToString()
        {
            return _sCacheName;
        }
        /// <summary>
        /// Picks the cheapest path: a direct key lookup when the filter has an exact equality on
        /// the index attribute, otherwise secondary buckets for exact equalities on indexed
        /// attributes, otherwise a scan of every object; each candidate is still checked against
        /// the whole filter.
        /// </summary>
        public List<dsCachedObject> Select(dsCacheLDAPQueryString oFilter)
        {
            List<dsCachedObject> lstRetValue = new List<dsCachedObject>();
            String sValueToLookFor = null;
            Boolean bReachedEnd = false;
            List<String[]> oSecondaryIndexToLookIn = new List<String[]>();
            foreach (dsCacheLDAPQueryNode oAtomicNode in oFilter.oAtomicNodes.Values)
            {
                // Once any node names the index attribute, with any operator, this stays true for
                // the rest of the loop and lets the full scan stop after its first match.
                bReachedEnd = (bReachedEnd == true ? true : oAtomicNode.sAttribute.ToLower() == _sIndexProp.ToLower());
                if (oAtomicNode.IsEqualConditionWithoutWildcard)
                {
                    if (oAtomicNode.sAttribute.ToLower() == _sIndexProp.ToLower())
                    {
                        // If several exact equalities name the index attribute, the last one wins.
                        sValueToLookFor = oAtomicNode.sComparableValue;
                    }
                    else if (_oSecondaryIndexCollection.Contains(oAtomicNode.sAttribute))
                    {
                        oSecondaryIndexToLookIn.Add(new String[] { oAtomicNode.sAttribute, oAtomicNode.sComparableValue });
                    }
                }
            }
            // Example: "(&(samaccountname=jdoe)(mail=x))" returns at most the object keyed "jdoe",
            // and only if its mail also matches.
            if (!string.IsNullOrEmpty(sValueToLookFor))
            {
                dsCachedObject oCO = this[sValueToLookFor];
                if (oCO != null)
                {
                    if (oFilter.Satisfies(oCO))
                    {
                        lstRetValue.Add(oCO);
                    }
                }
                return lstRetValue;
            }
            // Candidates from several buckets are merged by index value, so an object found in two
            // buckets is returned once.
            if (oSecondaryIndexToLookIn.Count > 0)
            {
                Dictionary<String, dsCachedObject> dictPreliminary = new Dictionary<string, dsCachedObject>();
                foreach (String[] aSecondaryProp in oSecondaryIndexToLookIn)
                {
                    foreach (dsCachedObject oCO in _oSecondaryIndexCollection[aSecondaryProp[0]][aSecondaryProp[1]])
                    {
                        if (!dictPreliminary.ContainsKey(oCO.sIndexValue))
                        {
                            if (oFilter.Satisfies(oCO))
                            {
                                dictPreliminary.Add(oCO.sIndexValue, oCO);
                            }
                        }
                    }
                }
                lstRetValue.AddRange(dictPreliminary.Values);
            }
            else
            {
                // Example: "(samaccountname=j*)" has a wildcard, so no index is used, and because
                // it names the index attribute the scan returns only the first match.
                foreach (dsCachedObject oCO in _dictObjectsCache.Values)
                {
                    if (oFilter.Satisfies(oCO))
                    {
                        lstRetValue.Add(oCO);
                        if (bReachedEnd)
                        {
                            break;
                        }
                    }
                }
            }
            return lstRetValue;
        }
        /// <summary>
        /// Parses the text into a query tree and runs the overload above.
        /// </summary>
        public List<dsCachedObject> Select(String sFilter)
        {
            return Select(new dsCacheLDAPQueryString(sFilter));
        }
        #endregion
        #region "Seconderies"
        #region "Classes"
        /// <summary>
        /// Groups cached objects by the string value of one attribute, so a value maps to every
        /// object holding it.
        /// </summary>
        public class dsSeconderyIndex
        {
            private sxCaseInsensitiveString _sName;
            private Dictionary<sxCaseInsensitiveString, List<dsCachedObject>> _dictQueryableObjects = new Dictionary<sxCaseInsensitiveString, List<dsCachedObject>>();
            internal dsSeconderyIndex(sxCaseInsensitiveString sName)
            {
                _sName = sName;
            }
            public String sIndexProp
            {
                get
                {
                    return _sName.ToString();
                }
            }
            /// <summary>
            /// Objects lacking the attribute, or having no values for it, are left out of every
            /// bucket; a null string value is stored under the empty key.
            /// </summary>
            internal void AddObject(dsCachedObject oCO)
            {
                String sProperty = "";
                if (oCO[_sName.ToString()] != null)
                {
                    if (oCO[_sName.ToString()].lstValues.Count > 0)
                    {
                        sProperty = oCO[_sName.ToString()].GetValueAsString();
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
                if (sProperty == null)
                {
                    sProperty = "";
                }
                if (!_dictQueryableObjects.ContainsKey(sProperty))
                {
                    _dictQueryableObjects.Add(sProperty, new List<dsCachedObject>());
                }
                _dictQueryableObjects[sProperty].Add(oCO);
            }
            /// <summary>
            /// A missing value yields a new empty list that is not stored; an existing value yields
            /// the live bucket, so changes made to it alter the index.
            /// </summary>
            public List<dsCachedObject> this[String sPropValue]
            {
                get
                {
                    if (sPropValue == null)
                    {
                        sPropValue = "";
                    }
                    if (!_dictQueryableObjects.ContainsKey(sPropValue))
                    {
                        return new List<dsCachedObject>();
                    }
                    List<dsCachedObject> lstObjects = _dictQueryableObjects[sPropValue];
                    return lstObjects;
                }
            }
            /// <summary>
            /// Moves an object from its old bucket to the one for its current value; if no bucket
            /// exists for the old value it returns without re-adding the object.
            /// </summary>
            internal void RemoveObjectSmartly(String oldValue, dsCachedObject oCachedObject_)
            {
                if (!_dictQueryableObjects.ContainsKey(oldValue))
                {
                    return;
                }
                List<dsCachedObject> oCachedObject = this[oldValue];
                if (oCachedObject.Remove(oCachedObject_))
                {
                    // Emptied buckets are removed so they do not stay behind as empty entries.
                    if (oCachedObject.Count == 0)
                    {
                        Boolean bRemoved = _dictQueryableObjects.Remove(oldValue);
                    }
                }
                AddObject(oCachedObject_);
            }
            public void Dispose()
            {
                _dictQueryableObjects.Clear();
            }
        }
        /// <summary>
        /// Holds one secondary index per attribute name and acts as its own enumerator.
        /// </summary>
        public class dsSecondeyIndexCollection : System.Collections.IEnumerator, System.Collections.IEnumerable
        {
            Dictionary<sxCaseInsensitiveString, dsSeconderyIndex> _dictAttributeName2SecondaryIndex;
            internal dsSecondeyIndexCollection()
            {
                _dictAttributeName2SecondaryIndex = new Dictionary<sxCaseInsensitiveString, dsSeconderyIndex>();
            }
            /// <summary>
            /// A null name list leaves the collection empty; names repeated or equal to the main
            /// index attribute, compared case-insensitively by ToLower, are skipped.
            /// </summary>
            internal dsSecondeyIndexCollection(IEnumerable<string> arrAttributeName, String sMainAttribute)
            {
                _dictAttributeName2SecondaryIndex = new Dictionary<sxCaseInsensitiveString, dsSeconderyIndex>();
                if (arrAttributeName == null)
                {
                    return;
                }
                foreach (string sAttributeName_ in arrAttributeName)
                {
                    if (!_dictAttributeName2SecondaryIndex.ContainsKey(sAttributeName_))
                    {
                        if (sMainAttribute.ToLower() != sAttributeName_.ToLower())
                        {
                            _dictAttributeName2SecondaryIndex.Add(sAttributeName_, new dsSeconderyIndex(sAttributeName_));
                        }
                    }
                }
            }
            /// <summary>
            /// Asking for an attribute with no index throws rather than returning null; Select
            /// checks Contains first.
            /// </summary>
            public dsSeconderyIndex this[sxCaseInsensitiveString sAttributeName]
            {
                get
                {
                    if (!_dictAttributeName2SecondaryIndex.ContainsKey(sAttributeName))
                    {
                        throw new Exception("There is no secondary index for Attribute " + sAttributeName + ".");
                    }
                    else
                    {
                        return _dictAttributeName2SecondaryIndex[sAttributeName];
                    }
                }
            }
            public int iSecondaryIndexesCount
            {
                get
                {
                    return _dictAttributeName2SecondaryIndex.Count;
                }
            }
            public Boolean Contains(String sAttributeName)
            {
                return this._dictAttributeName2SecondaryIndex.ContainsKey(sAttributeName);
            }
            /// <summary>
            /// Enumeration state is shared by the whole collection, so only one enumeration can run
            /// at a time; starting a new foreach restarts it for every enumeration still in
            /// progress.
            /// </summary>
            IEnumerator _enum;
            /// <summary>
            /// Valid only after GetEnumerator has run, since _enum is set there.
            /// </summary>
            public object Current
            {
                get
                {
                    return _enum.Current;
                }
            }

            public bool MoveNext()
            {
                return _enum.MoveNext();
            }

            public void Reset()
            {
                this._enum.Reset();
            }

            /// <summary>
            /// Each call captures a fresh enumerator over the indexes and returns this collection
            /// as the enumerator.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                _enum = this._dictAttributeName2SecondaryIndex.Values.GetEnumerator();
                return this;
            }
            /// <summary>
            /// Disposes each index, then clears the map, so the collection is empty afterwards.
            /// </summary>
            public void Dispose()
            {
                foreach (dsSeconderyIndex oSecondary in this)
                {
                    oSecondary.Dispose();
                }
                _dictAttributeName2SecondaryIndex.Clear();
            }
        }
        #endregion
        /// <summary>
        /// Returns the live collection, which each Init replaces, so a reference taken before
        /// RefreshAll no longer reflects the cache.
        /// </summary>
        public dsSecondeyIndexCollection SecondaryIndexes
        {
            get
            {
                return _oSecondaryIndexCollection;
            }
        }


        #endregion
    }
}
