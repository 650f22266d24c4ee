/*
 * Caches directory-schema metadata for one domain or forest: attribute definitions keyed by name,
 * and schema classes bound on first request. SetClasses walks a class's mandatory and optional
 * properties, fills caller-supplied name dictionaries and adds any unseen property to the shared
 * attribute cache. The string indexer binds a single attribute directly when it is not cached yet.
 * GetAttributes filters the cached attributes by name prefix and flags, and the async variants run
 * this work on pool threads, handing attribute lists back through an ISynchronizeInvoke target.
 * dsClassCollection binds each class once and rejects a schema holder from another forest.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.ActiveDirectory;
using System.Threading;

using System.DirectoryServices;
using CalnoRix.General;

namespace CalnoRix.DS
{
    /// <summary>
    /// Holds every attribute definition seen so far; entries come both from class walks and from
    /// single-name lookups, so the cache grows as classes and names are requested.
    /// </summary>
    public class dsAttributeCollection
    {
        /// <summary>
        /// Passed to dsAttribute when an attribute is bound by name in the indexer.
        /// </summary>
        private string mDomainName;
        private Boolean bLoadingCustomAttributes;

        /// <summary>
        /// Guards mColAttributes while SetClasses fills it and GetAttributes enumerates it, since
        /// both can run on pool threads.
        /// </summary>
        private Object mLock = new Object();

        /// <summary>
        /// Keys are sxCaseInsensitiveString; plain string names are converted implicitly on Add,
        /// ContainsKey and lookup.
        /// </summary>
        Dictionary<sxCaseInsensitiveString, dsAttribute> mColAttributes = new Dictionary<sxCaseInsensitiveString, dsAttribute> { };
        Dictionary<string, dsClass> mcolClasses = new Dictionary<string, dsClass> { };

        internal dsAttributeCollection() { }

        internal dsAttributeCollection(string sDomainName)
        {
            mDomainName = sDomainName;
        }

        /// <summary>
        /// Both dictionaries are filled in place with name-to-name entries, so the caller sees the
        /// results in the objects it passed in. Dictionary.Add throws if a name is already present,
        /// so each dictionary should start empty for this class.
        /// </summary>
        internal void SetClasses(dsClass oClass,
                                 ref Dictionary<sxCaseInsensitiveString, string> Mandatory,
                                 ref Dictionary<sxCaseInsensitiveString, string> Optional)
        {

            lock (mLock)
            {
                // A null class leaves both dictionaries and the cache unchanged.
                if (oClass == null)
                {
                    return;
                }
                
                System.DirectoryServices.ActiveDirectory.ActiveDirectorySchemaClass oSCRWClass = oClass.GetSchemaClass();
                
                IEnumerator sxEnum;
                sxEnum = oSCRWClass.MandatoryProperties.GetEnumerator();
                while (sxEnum.MoveNext() == true)
                {
                    System.DirectoryServices.ActiveDirectory.ActiveDirectorySchemaProperty oSchemaProperty = (System.DirectoryServices.ActiveDirectory.ActiveDirectorySchemaProperty)sxEnum.Current;

                    // The name goes into the caller's set even when the attribute is already
                    // cached; only the cache insert is skipped for repeats.
                    Mandatory.Add(oSchemaProperty.Name, oSchemaProperty.Name);
                    if (mColAttributes.ContainsKey(oSchemaProperty.Name) == false)
                    {
                        mColAttributes.Add(oSchemaProperty.Name, new dsAttribute(oSchemaProperty));
                    }
                }

                // Same pass for optional properties, so a property name shared with the mandatory
                // list is added to Optional as well.
                sxEnum = oSCRWClass.OptionalProperties.GetEnumerator();
                while (sxEnum.MoveNext() == true)
                {
                    System.DirectoryServices.ActiveDirectory.ActiveDirectorySchemaProperty oSchemaProperty = (System.DirectoryServices.ActiveDirectory.ActiveDirectorySchemaProperty)sxEnum.Current;

                    Optional.Add(oSchemaProperty.Name, oSchemaProperty.Name);

                    if (mColAttributes.ContainsKey(oSchemaProperty.Name) == false)
                    {
                        mColAttributes.Add(oSchemaProperty.Name, new dsAttribute(oSchemaProperty));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached attribute or binds it by name through mDomainName and caches it. A
        /// null or empty name throws at once, while any bind failure, including a dsAttribute that
        /// reports sLastError, surfaces as an "Unable to bind" exception with the cause as inner
        /// exception.
        /// </summary>
        public dsAttribute this[string sAttribute]
        {
            get
            {
                if (String.IsNullOrEmpty(sAttribute))
                {
                    throw new Exception("An attempt was made to fetch a null attribute.");
                }

                if (mColAttributes.ContainsKey(sAttribute) == false)
                {
                    try
                    {
                        dsAttribute oNewAttribute = new dsAttribute(mDomainName, sAttribute);

                        // The dsAttribute constructor reports a failed bind through sLastError
                        // rather than throwing, so it is turned into an exception here, before the
                        // broken object can be cached.
                        if (oNewAttribute.sLastError != null)
                        {
                            throw new Exception(oNewAttribute.sLastError);
                        }

                        mColAttributes.Add(sAttribute, oNewAttribute);

                        return oNewAttribute;
                    }
                    catch (Exception eE)
                    {
                        throw new Exception("Unable to bind to Attribute '" + sAttribute + "'.", eE);
                    }
                }
                else
                {
                    return (dsAttribute)mColAttributes[sAttribute];
                }
            }
        }

        /// <summary>
        /// Pool-thread entry for SetClassesAsync; any state that is not an AsyncLoadClassParams is
        /// ignored.
        /// </summary>
        private void DoLoadClassesWork(object asyncState)
        {
            var state = asyncState as AsyncLoadClassParams;
            if (state == null)
            {
                return;
            }

            SetClasses(state.oClass, ref state.Mandatory, ref state.Optional);
        }

        /// <summary>
        /// The work item holds references to the same dictionary objects, so the caller's Mandatory
        /// and Optional are filled on a pool thread after this method has returned.
        /// </summary>
        public void SetClassesAsync(dsClass oClass, ref Dictionary<sxCaseInsensitiveString, string> Mandatory, ref Dictionary<sxCaseInsensitiveString, string> Optional)
        {
            ThreadPool.QueueUserWorkItem(
              new WaitCallback(DoLoadClassesWork),
              new AsyncLoadClassParams(oClass, Mandatory, Optional));
        }

        /// <summary>
        /// A null filter returns every cached attribute; otherwise an attribute is kept only if all
        /// four checks pass. Any exception while building the list yields an empty list instead.
        /// </summary>
        public List<dsAttribute> GetAttributes(dsAttributeFilter oFilter)
        {
            try
            {
                lock (mLock)
                {
                    List<dsAttribute> lstAttributes = new List<dsAttribute>();

                    if (mColAttributes == null)
                    {
                        return lstAttributes;
                    }

                    foreach (dsAttribute oCurrentAttribute in mColAttributes.Values)
                    {
                        if (oFilter == null)
                        {
                            lstAttributes.Add(oCurrentAttribute);
                        }
                        else
                        {
                            //Non strict comparisson:
                            Boolean bMatchesString = false;
                            Boolean bMatchesMultiValue = false;
                            Boolean bMatchesSystem = false;
                            Boolean bMatchesIsString = false;

                            // Prefix match ignoring case. Example: filter "mail" against
                            // "mailNickname" gives length 12 ≥ 4 and a lowercased first four
                            // characters of "mail", so it matches; a name shorter than the filter
                            // fails the length check before Substring is reached.
                            bMatchesString = String.IsNullOrEmpty(oFilter.sFilter) ? true : (oCurrentAttribute.sName.Length >= oFilter.sFilter.Length && oCurrentAttribute.sName.ToLower().Substring(0, oFilter.sFilter.Length) == oFilter.sFilter.ToLower());
                            // Each flag, when false, lets every attribute through; when true it
                            // keeps only single-valued, non-system or string attributes
                            // respectively.
                            bMatchesMultiValue = oFilter.bHideMultiValue == false ? true : (oCurrentAttribute.IsSingleValue == true);
                            bMatchesSystem = oFilter.bHideSystemAttributes == false ? true : oCurrentAttribute.IsSystem == false;
                            bMatchesIsString = oFilter.bOnlyStringAttributes == false ? true : oCurrentAttribute.IsString == true;

                            if (bMatchesMultiValue == true && bMatchesIsString == true && bMatchesSystem == true && bMatchesString == true)
                            {
                                lstAttributes.Add(oCurrentAttribute);
                            }
                        }
                    }

                    return lstAttributes;
                }
            }
            catch
            {
                return new List<dsAttribute>();
            }
        }

        /// <summary>
        /// Receives the filtered list on the thread of the ISynchronizeInvoke passed to
        /// GetAttributesAsync.
        /// </summary>
        public delegate void dlgShowAttributes(List<dsAttribute> lstAttributes);

        /// <summary>
        /// All three arguments are required. The filtering runs on a pool thread and the callback
        /// is marshalled to Control, so the caller's UI thread is not blocked.
        /// </summary>
        public void GetAttributesAsync(System.ComponentModel.ISynchronizeInvoke Control, dsAttributeFilter oFilter, dlgShowAttributes CallBack)
        {
            if (Control == null || oFilter == null || CallBack == null)
            {
                throw new ArgumentNullException("One or more of the requiered arguments is missing.");
            }

            Boolean bSuccess = ThreadPool.QueueUserWorkItem(
             new WaitCallback(DoWork),
             new AsyncLoadAttirbutesParams(Control, oFilter, CallBack));
        }



        public void Dispose()
        {
            mColAttributes.Clear();
        }

        /// <summary>
        /// Pool-thread entry for GetAttributesAsync. It waits in 50 ms steps while
        /// bLoadingCustomAttributes is true, then filters under the lock.
        /// </summary>
        private void DoWork(Object asyncState)
        {
            var state = asyncState as AsyncLoadAttirbutesParams;
            if (state == null)
            {
                return;
            }

            while (this.bLoadingCustomAttributes == true)
            {
                System.Threading.Thread.Sleep(50);
            }

            List<dsAttribute> lstAttributes = GetAttributes(state.oFilter);
            // BeginInvoke queues the callback on Control's thread without waiting, so this worker
            // finishes independently of the callback.
            System.IAsyncResult Result = state.Control.BeginInvoke(state.CallBack, new object[] { lstAttributes });
        }

        /// <summary>
        /// Carries the class and the two target dictionaries through QueueUserWorkItem's single
        /// state object.
        /// </summary>
        private class AsyncLoadClassParams
        {
            public dsClass oClass;
            public Dictionary<sxCaseInsensitiveString, string> Mandatory;
            public Dictionary<sxCaseInsensitiveString, string> Optional;

            public AsyncLoadClassParams(dsClass oClass, Dictionary<sxCaseInsensitiveString, string> Mandatory, Dictionary<sxCaseInsensitiveString, string> Optional)
            {
                this.oClass = oClass;
                this.Mandatory = Mandatory;
                this.Optional = Optional;
            }
        }

        /// <summary>
        /// Carries the marshalling target, filter and callback through QueueUserWorkItem's single
        /// state object.
        /// </summary>
        private class AsyncLoadAttirbutesParams
        {
            public ISynchronizeInvoke Control;
            public dsAttributeFilter oFilter;
            public dlgShowAttributes CallBack;

            public AsyncLoadAttirbutesParams(ISynchronizeInvoke Control, dsAttributeFilter oFilter, dlgShowAttributes CallBack)
            {
                this.Control = Control;
                this.oFilter = oFilter;
                this.CallBack = CallBack;
            }
        }
    }

    public class dsAttributeFilter
    {
        private Boolean _bHideMultiValue = false;
        private Boolean _bHideSystemProperties = false;
        private Boolean _bOnlyStringAttributes = false;
        private string _sFilter = "";

        /// <summary>
        /// The constructor switches all three hiding flags to true, so a new filter shows only
        /// single-valued, non-system string attributes with no name prefix, unlike the field
        /// defaults of false.
        /// </summary>
        public dsAttributeFilter()
        {
            _sFilter = "";
            _bHideMultiValue = _bOnlyStringAttributes = _bHideSystemProperties = true;
        }

        public Boolean bHideMultiValue
        {
            get
            {
                return _bHideMultiValue;
            }
            set
            {
                _bHideMultiValue = value;
            }
        }

        public Boolean bHideSystemAttributes
        {
            get
            {
                return _bHideSystemProperties;
            }
            set
            {
                _bHideSystemProperties = value;
            }
        }

        public Boolean bOnlyStringAttributes
        {
            get
            {
                return _bOnlyStringAttributes;
            }
            set
            {
                _bOnlyStringAttributes = value;
            }
        }

        /// <summary>
        /// An empty or null prefix matches every name in GetAttributes.
        /// </summary>
        public string sFilter
        {

            get
            {
                return _sFilter;
            }
            set
            {
                _sFilter = value;
            }
        }
    }
    /// <summary>
    /// Binds schema classes by name for one forest and keeps each one after a successful bind, so
    /// later requests for the same name return the same dsClass.
    /// </summary>
    public class dsClassCollection
    {
        /// <summary>
        /// Holds a forest name, not a domain name: both constructors store a forest name here.
        /// </summary>
        private string mDomainName;

        private Dictionary<sxCaseInsensitiveString, dsClass> mcolSchemaClasses;

        internal dsClassCollection(dsDomain oDomain)
        {
            mDomainName = oDomain.oForest.Name;
            mcolSchemaClasses = new Dictionary<sxCaseInsensitiveString, dsClass> { };
        }

        internal dsClassCollection(string sForrestName)
        {
            mDomainName = sForrestName;
            mcolSchemaClasses = new Dictionary<sxCaseInsensitiveString, dsClass> { };
        }

        /// <summary>
        /// On a miss, MyGetClass binds and stores the class, so the lookup that follows finds it; a
        /// bind failure throws out of MyGetClass before that lookup is reached.
        /// </summary>
        public dsClass this[string sClass]
        {
            get
            {
                if (mcolSchemaClasses.ContainsKey(sClass) == false)
                {
                    dsClass oNewClass = MyGetClass(sClass, null);
                }

                return mcolSchemaClasses[sClass];
            }
        }

        /// <summary>
        /// Returns the cached class when present; a holder is only used, and checked against the
        /// forest, when the class has not been bound yet.
        /// </summary>
        public dsClass GetClass(string sClass, dsDomain oSchemaPartitionHolder)
        {
            dsClass oNewClass;
            if (mcolSchemaClasses.TryGetValue(sClass, out oNewClass) == false)
            {
                oNewClass = MyGetClass(sClass, oSchemaPartitionHolder);
            }
            return oNewClass;
        }
        public dsClass GetClass(string sClass)
        {
            return this.GetClass(sClass, null);
        }

        /// <summary>
        /// With a holder, the bind goes through that domain after checking that its forest name
        /// matches mDomainName, ignoring case; without one, it binds by forest name.
        /// </summary>
        private dsClass MyGetClass(string sClassName, dsDomain oSchemaPartitionHolder)
        {
            dsClass oNewClass = null;
            if (oSchemaPartitionHolder != null)
            {
                if (String.Compare(oSchemaPartitionHolder.oForest.Name, mDomainName, true) != 0)
                {
                    throw new System.ArgumentException("Illigal argument was passed to GetClass. Schema partition holder is not in the forest assigned to this class collection.");
                }
                oNewClass = new dsClass(oSchemaPartitionHolder, sClassName);
            }

            else
            {
                oNewClass = new dsClass(mDomainName, sClassName);
            }

            // dsClass signals a failed bind through sLastError, so a non-empty value becomes an
            // exception and nothing is cached.
            if (String.IsNullOrEmpty(oNewClass.sLastError) == false)
            {
                throw new Exception("Failed to bind to schema class " + sClassName);
            }

            // Only successfully bound classes reach the cache.
            mcolSchemaClasses.Add(sClassName, oNewClass);
            return oNewClass;
        }
    }
}
