/*
 * Keeps an in-memory copy of a directory object's attributes, keyed by lowercased attribute name,
 * and writes edited values back to the directory. One of three internal constructors fills the
 * dictionary from a search result or a DirectoryEntry and records the value of the chosen index
 * attribute. Each property's change event is routed to OnPropertyChanged, which marks the object
 * dirty and re-raises the change with the object attached. Flush writes the changed non-virtual
 * properties through a lazily created DirectoryEntry and commits them, then reloads every
 * non-virtual property through RefreshCache and reports what was written. Dispose releases the
 * entry and the cached properties.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace CalnoRix.DS.Cache
{
    public class dsCachedObject
    {
        #region Private Members

        /// <summary>
        /// Guards Dispose so that clean-up runs once, whether it is reached from code or from the
        /// finalizer.
        /// </summary>
        private bool m_bIsDisposed;
        protected string _sPath;
        protected string _sIndexValue;
        protected string _sIndexAttrib;
        protected DirectoryEntry _oDE;
        /// <summary>
        /// Set by OnPropertyChanged when any cached property changes; both Flush overloads return
        /// early while it is false.
        /// </summary>
        protected bool _bHasChanged;
        /// <summary>
        /// True only when the index value came from a key generator because the search result had
        /// no usable index value.
        /// </summary>
        protected bool _bVirtualKey;
        /// <summary>
        /// Keys are always the lowercased attribute name, which lets the indexer find names given
        /// in any case.
        /// </summary>
        protected Dictionary<string, dsCachedProperty> _dictValues = new Dictionary<string, dsCachedProperty>();

        protected DateTime _dtLastChanged = DateTime.MinValue;
        protected DateTime _dtLastFlushed = DateTime.MinValue;
        /// <summary>
        /// Starts at construction time, since the values have just been read from the directory.
        /// </summary>
        protected DateTime _dtLastRefreshed = DateTime.Now;

        #endregion

        #region Constructors

        public dsCachedObject()
        {
        }

        #endregion

        #region Internal Constructors

        /// <summary>
        /// Copies every property returned by the search. The property whose name matches
        /// sIndexAttrib case-insensitively, e.g. "CN" against "cn", is flagged as the index and
        /// supplies sIndexValue. If none matches, the thrown exception is itself caught and
        /// wrapped, so callers get the outer message with the real cause as inner exception.
        /// </summary>
        internal dsCachedObject(string sIndexAttrib, SearchResult oSearchResult)
        {
            _sPath = oSearchResult.Path;
            _sIndexAttrib = sIndexAttrib;

            bool bIndexValueFound = false;
            try
            {
                foreach (string sProperty in oSearchResult.Properties.PropertyNames)
                {
                    dsCachedProperty oNewProperty;
                    if (sProperty.ToLower() == sIndexAttrib.ToLower())
                    {
                        oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), oSearchResult.Properties[sProperty], true);
                        _sIndexValue = oNewProperty.GetValueAsString();
                        bIndexValueFound = true;
                    }
                    else
                    {
                        oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), oSearchResult.Properties[sProperty]);
                    }

                    _dictValues.Add(sProperty.ToLower(), oNewProperty);
                    // Subscribing here means every cached property, the index included, feeds the
                    // object's dirty flag.
                    oNewProperty.PropertyChanged += OnPropertyChanged;
                }

                if (!bIndexValueFound)
                {
                    throw new Exception("Index value can not be found in properties collection.");
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred while initializing CacheObject '" + sPath + "' with index attribute '" + sIndexAttrib + "'.", Ex);
            }
        }


        /// <summary>
        /// Builds the cache from an entry that is already open, reading only the listed attributes.
        /// Names repeated in lstAttribs, in any case, are kept once. The index attribute takes its
        /// value from sEntryName rather than from the entry, so it must appear in lstAttribs or
        /// construction fails.
        /// </summary>
        internal dsCachedObject(string sIndexAttrib, DirectoryEntry oDirEntry, string[] lstAttribs, string sEntryName)
        {
            _sPath = oDirEntry.Path;
            _sIndexAttrib = sIndexAttrib;

            bool bIndexValueFound = false;
            try
            {
                foreach (string sProperty in lstAttribs)
                {
                    if (!_dictValues.ContainsKey(sProperty.ToLower()))
                    {
                        dsCachedProperty oNewProperty; 

                        if (sProperty.ToLower() == sIndexAttrib.ToLower())
                        {
                            oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), new string[] { sEntryName }, true);
                            _sIndexValue = oNewProperty.GetValueAsString();
                            bIndexValueFound = true;
                        }
                        else
                        {
                            oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), oDirEntry.Properties[sProperty]);
                        }

                        _dictValues.Add(sProperty.ToLower(), oNewProperty);
                        oNewProperty.PropertyChanged += OnPropertyChanged;
                    }
                }

                if (!bIndexValueFound)
                {
                    throw new Exception("Index value can not be found in properties collection.");
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred while initializing CacheObject '" + sPath + "' with index attribute '" + sIndexAttrib + "'.", Ex);
            }
        }


        /// <summary>
        /// Like the first constructor, but the index property is kept only when its first value is
        /// non-empty. Otherwise, if a key generator is given, a virtual index is built after all
        /// other properties are cached, so GenerateKey receives this partly built object with those
        /// properties already in place.
        /// </summary>
        internal dsCachedObject(string sIndexAttrib, SearchResult oSearchResult, dsCacheKeyGenerator oKeyGenerator)
        {
            _sPath = oSearchResult.Path;
            _sIndexAttrib = sIndexAttrib;

            bool bIndexValueFound = false;
            try
            {
                dsCachedProperty oNewProperty;
                foreach (string sProperty in oSearchResult.Properties.PropertyNames)
                {
                    if (sProperty.ToLower() == sIndexAttrib.ToLower())
                    {
                        // Reset on each index match because the variable outlives the loop:
                        // without it, an unusable index property would re-add the previous
                        // iteration's property under a second key.
                        oNewProperty = null;
                        if (oSearchResult.Properties[sProperty] != null)
                        {
                            if (oSearchResult.Properties[sProperty].Count > 0)
                            {
                                if (!string.IsNullOrEmpty(Convert.ToString(oSearchResult.Properties[sProperty][0])))
                                {
                                    oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), oSearchResult.Properties[sProperty], true);
                                    _sIndexValue = oNewProperty.GetValueAsString();
                                    bIndexValueFound = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        oNewProperty = new dsCachedProperty(this, sProperty.ToLower(), oSearchResult.Properties[sProperty]);
                    }

                    if (oNewProperty != null)
                    {
                        _dictValues.Add(sProperty.ToLower(), oNewProperty);
                        oNewProperty.PropertyChanged += OnPropertyChanged;
                    }
                }

                if (!bIndexValueFound)
                {
                    if (oKeyGenerator != null)
                    {
                        oNewProperty = new dsCachedProperty(this, _sIndexAttrib.ToLower(), new string[] { oKeyGenerator.GenerateKey(this) }, true);
                        // Virtual properties are skipped by Flush and left untouched by
                        // RefreshCache.
                        _bVirtualKey = true;
                        oNewProperty.bVirtual = true;
                        _sIndexValue = oNewProperty.GetValueAsString();
                        _dictValues.Add(_sIndexAttrib.ToLower(), oNewProperty);
                        oNewProperty.PropertyChanged += OnPropertyChanged;
                    }
                    else
                    {
                        throw new Exception("Index value can not be found in properties collection.");
                    }
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred while initializing CacheObject '" + sPath + "' with index attribute '" + sIndexAttrib + "'.", Ex);
            }
        }

        #endregion

        #region Events

        internal delegate void dsCachedObjectChangedHandler(dsCachedObjectChangedEventArgs Args);
        /// <summary>
        /// Raised from OnPropertyChanged for each change to any cached property.
        /// </summary>
        internal event dsCachedObjectChangedHandler OnCachedPropertyChanged;


        internal delegate void dsCachedObjectFlushedHandler(dsChachedObjectFlushedEventArgs oFlushEA);
        /// <summary>
        /// Raised after a flush that wrote changes, unless the internal Flush overload is told to
        /// suppress it.
        /// </summary>
        internal event dsCachedObjectFlushedHandler OnCachedObjectFlushed;

        #endregion

        #region Finalize / Dispose

        ~dsCachedObject()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Runs once; when disposing is true it also cancels finalization. Disposes the cached
        /// DirectoryEntry and each cached property, then empties the dictionary; any exception
        /// during clean-up is swallowed.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (m_bIsDisposed) return;
            m_bIsDisposed = true;

            if (disposing)
                GC.SuppressFinalize(this);

            // Empty object's cache
            try
            {
                if (_oDE != null)
                {
                    _oDE.Dispose();
                }
                foreach (dsCachedProperty oProperty in _dictValues.Values)
                {
                    oProperty.Dispose();
                }
                _dictValues.Clear();
            }
            catch
            {
                // Suppress exception
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates the stored index value from a property. Only the property named as the index
        /// attribute, compared case-insensitively, is accepted; any other property throws.
        /// </summary>
        internal void SetIndexValue(dsCachedProperty oProperty)
        {
            if (_sIndexAttrib.ToLower() != oProperty.sName.ToLower())
            {
                throw new Exception("Invalid request to change index value. Index property is marked as " + _sIndexAttrib);
            }

            _sIndexValue = oProperty.GetValueAsString();
        }

        #endregion

        #region Public Properties

        public Dictionary<string, dsCachedProperty> dictValues               { get { return _dictValues; } }
        public string sPath                                                  { get { return _sPath; } }
        /// <summary>
        /// Leading and trailing whitespace is removed on every read, while the stored value keeps
        /// it.
        /// </summary>
        public string sIndexValue                                            { get { return _sIndexValue.Trim(); } }
        public string sIndexAttrib                                           { get { return _sIndexAttrib; } }
        public bool bHasChaned                                               { get { return _bHasChanged; } }
        /// <summary>
        /// Created from the stored path on first use and reused afterwards; Flush and RefreshCache
        /// go through here, and Dispose releases it.
        /// </summary>
        public DirectoryEntry oDE 
        { 
            get
            {
                try
                {
                    if (_oDE == null)
                    {
                        _oDE = new DirectoryEntry(_sPath);
                    }

                    return _oDE;
                }
                catch (Exception Ex)
                {
                    throw new Exception("Unable to get DirectoryEntry for '" + _sPath + "'.", Ex);
                }
            }
        }
        /// <summary>
        /// Lookup lowercases the name, so "Mail" and "mail" find the same property. An unknown name
        /// returns null, while a null or empty name throws.
        /// </summary>
        public dsCachedProperty this[string sProperty]
        {
            get
            {
                if (string.IsNullOrEmpty(sProperty))
                {
                    throw new Exception("An attempt was made to retrieve a propery using an empty index.");
                }
                if (!_dictValues.ContainsKey(sProperty.ToLower()))
                {
                    return null;
                }
                return _dictValues[sProperty.ToLower()];
            }
        }
        public DateTime dtLastChanged                                       { get { return _dtLastChanged; } }
        public DateTime dtLastFlushed                                       { get { return _dtLastFlushed; } }
        public DateTime dtLastRefreshed                                     { get { return _dtLastRefreshed; } }
        public bool bVirtualKey                                             { get { return _bVirtualKey; } }
        #endregion

        #region Public Methods

        public override string ToString()
        {
            return _sPath;
        }

        /// <summary>
        /// Reloads the entry from the directory and replaces each non-virtual cached property with
        /// a fresh one built from the reloaded values, keeping the index flag on the index
        /// attribute; virtual properties stay as they are. The replacements are new objects, so
        /// references held elsewhere still point to the old ones.
        /// </summary>
        public void RefreshCache()
        {
            try
            {
                oDE.RefreshCache();

                // Keys are collected first because the dictionary cannot be modified while it is
                // being enumerated.
                List<string> lstValidKeys = new List<string>();
                foreach (string sKey in _dictValues.Keys)
                {
                    if (!_dictValues[sKey].bVirtual)
                    {
                        lstValidKeys.Add(sKey);
                    }
                }
                foreach (string sKey in lstValidKeys)
                {
                    _dictValues.Remove(sKey);
                    PropertyValueCollection oPropVals = oDE.Properties[sKey];
                    dsCachedProperty oNewProperty = new dsCachedProperty(this, sKey, oPropVals, (sKey.ToLower() == sIndexAttrib.ToLower() ? true : false));
                    _dictValues.Add(sKey.ToLower(), oNewProperty);
                    // The new property must be subscribed again, or its changes would no longer
                    // mark the object dirty.
                    _dictValues[sKey.ToLower()].PropertyChanged += OnPropertyChanged;
                }

                _dtLastRefreshed = DateTime.Now;
            }
            catch (Exception Ex)
            {
                throw new Exception("An unexpected error occurred while refreshing cache for '" + _sPath + "'.", Ex);
            }
        }

        /// <summary>
        /// Asks each changed property to undo its pending change; unchanged properties are left
        /// alone.
        /// </summary>
        public void Revert()
        {
            foreach (dsCachedProperty oProperty in _dictValues.Values)
            {
                if (oProperty.bHasChanged)
                {
                    oProperty.Revert();
                }
            }
        }

        /// <summary>
        /// Writes pending changes to the directory. Each changed non-virtual property is set on the
        /// entry and the whole set is committed once. The cache is then reloaded before the dirty
        /// flag is cleared and the flushed event is raised. Returns without touching the directory
        /// when nothing changed, and wraps any failure with the object's path.
        /// </summary>
        public void Flush()
        {
            try
            {
                dsChachedObjectFlushedEventArgs oFlushEA = new dsChachedObjectFlushedEventArgs(this);

                if (!_bHasChanged)
                {
                    return;
                }

                foreach (dsCachedProperty oProperty in _dictValues.Values)
                {
                    if (oProperty.bHasChanged)
                    {
                        if (!oProperty.bVirtual)
                        {
                            oDE.InvokeSet(oProperty.sName, oProperty.arrValues);
                            oFlushEA.AddFlushedProperty(oProperty);
                        }
                    }
                }
                // CommitChanges sends all the InvokeSet values in one write; RefreshCache then
                // rebuilds the cache from what the directory now holds.
                oDE.CommitChanges();
                RefreshCache();
                _bHasChanged = false;
                if (OnCachedObjectFlushed != null) OnCachedObjectFlushed(oFlushEA);
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred while flushing cached data for '" + _sPath + "'.", Ex);
            }
        }

        /// <summary>
        /// Follows the same write sequence as Flush, but returns the event arguments, which hold no
        /// properties when nothing changed. It also lets the caller skip the event, records the
        /// flush time, and names a failing property with its values joined by ';'.
        /// </summary>
        internal dsChachedObjectFlushedEventArgs Flush(bool bSuppressEvent)
        {
            try
            {
                dsChachedObjectFlushedEventArgs oFlushEA = new dsChachedObjectFlushedEventArgs(this);

                if (!_bHasChanged)
                {
                    return oFlushEA;
                }

                foreach (dsCachedProperty oProperty in _dictValues.Values)
                {
                    if (oProperty.bHasChanged)
                    {
                        if (!oProperty.bVirtual)
                        {
                            try
                            {
                                oDE.InvokeSet(oProperty.sName, oProperty.arrValues);
                            }
                            catch (Exception Ex)
                            {
                                throw new Exception("An error occurred while setting '" + oProperty.sName + "' to '" + CalnoRix.General.sxArrays.ConvertArrayToString(oProperty.arrValues, ';') + "'", Ex);
                            }
                            oFlushEA.AddFlushedProperty(oProperty);
                        }
                    }
                }
                oDE.CommitChanges();
                RefreshCache();
                _dtLastFlushed = DateTime.Now;
                if (!bSuppressEvent)
                {
                    if (OnCachedObjectFlushed != null) OnCachedObjectFlushed(oFlushEA);
                }
                return oFlushEA;
            }
            catch (Exception Ex)
            {
                throw new Exception("An error occurred while flushing cached data for '" + _sPath + "'.", Ex);
            }
        }        

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Handler attached to every cached property: it marks the object changed, stamps the
        /// change time and re-raises the change wrapped with this object, so listeners can see
        /// which object it belongs to.
        /// </summary>
        private void OnPropertyChanged(dsCachedPropertyChangedEventArgs Args)
        {
            _bHasChanged = true;
            _dtLastChanged = DateTime.Now;
            if (OnCachedPropertyChanged != null)
            {
                OnCachedPropertyChanged(new dsCachedObjectChangedEventArgs(this, Args));
            }
        }

        #endregion

    }
}
