/*
 * Wraps one Active Directory object held in a DirectoryEntry and gives derived directory classes
 * common reads, writes, moves, deletion and disposal. Each constructor binds _oDE in its own way:
 * passed in, opened from an LDAP string, taken from the first search result, or built from a
 * domain's LDAP string plus a distinguished name. The domain-only constructor leaves it null.
 * Reads go through the oDE getter, which throws while _oDE is null, and the domain, distinguished
 * name and name are fetched on first use and cached in fields. SetProperty uses the forest schema
 * cache to choose a single- or multi-value write, and MoveTo clears the cached distinguished name
 * so it is read again after the move.
 */
using System;
using CalnoRix.General;
using System.DirectoryServices;
using CalnoRix.Collections;
using libSecureStream;
using CalnoRix.ADOHelperClasses;
using CalnoRix.DS.Cache;
namespace CalnoRix.DS
{
    /// <summary>
    /// The most base class of all other Directory Services Classes.
    /// Implements IDisposable interface.
    /// </summary>
    public class dsBaseObject : sxBindableObject
    {
        /// <summary>
        /// Raised through FireNonCriticalErrorEvent with the exception passed to it.
        /// </summary>
        public event dlgNonCriticalErrorEvent evntNonCriticalErrorEvent;
        /// <summary>
        /// Object type given to the constructor; Domain makes oDom return this object itself.
        /// </summary>
        protected e_ADType _eAccountType;
        /// <summary>
        /// Bound directory entry; null until a constructor or derived class sets it, and null again
        /// after DeleteTree.
        /// </summary>
        protected DirectoryEntry _oDE = null;
        /// <summary>
        /// Cached Name value, filled by sName on the first read while it is empty.
        /// </summary>
        private string _sName;
        /// <summary>
        /// Distinguished Name of the object.
        /// </summary>
        private string _sDistinguishedName;
        /// <summary>
        /// Domain object the class belongs to.
        /// </summary>
        private dsDomain _oDom;

        /// <summary>
        /// Implements Object Dispose pattern.
        /// Indicates whether the object was disposed.
        /// </summary>
        private bool _bDisposed;

        #region Constructors
        /// <summary>
        /// Accepts only Domain and leaves _oDE unset, so oDE throws until a derived class assigns
        /// the entry.
        /// </summary>
        protected dsBaseObject(e_ADType AccountType)
        {
            if (AccountType != e_ADType.Domain)
                throw new Exception("Directory Services Base Object not properly initalizied. This constructor can only accomodate domains.");

            _eAccountType = AccountType;
        }

        protected dsBaseObject(e_ADType AccountType, DirectoryEntry oDE)
        {
            _eAccountType = AccountType;
            _oDE = oDE;
        }

        /// <summary>
        /// Creates Directory Services Base Object using LDAP URI.
        /// </summary>
        /// <param name="sLDAPString">LDAP URI</param>
        protected dsBaseObject(e_ADType AccountType, string sLDAPString) 
        {
            try
            {
                _eAccountType = AccountType;

                // Opens the entry through SecureDirectory; any failure is rethrown with the LDAP
                // string in the message.
                _oDE = SecureDirectory.CreateDirectoryEntry(sLDAPString);
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while trying to create Directory Services Base Object with LDAP String '" + sLDAPString, exp);
            }
        }

        protected dsBaseObject(e_ADType AccountType, dsUnknownAccount oUKA) 
        {
            try
            {
                _eAccountType = AccountType;

                // Shares the unknown account's DirectoryEntry instance rather than opening a new
                // one, so both objects refer to the same entry.
                _oDE=oUKA.oDE;
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while initializing Directory Services Base Object with Unkown Account '"+oUKA.ToString()+"'",exp);
            }
        }

        protected dsBaseObject(e_ADType eObjectType, DirectoryEntry oDE, string sFilter, SearchScope oScope)
        {
            _eAccountType = eObjectType;

            if (oDE == null)
                throw new Exception("An attempt was made to create a Directory Services Base Object using a null Directory Entry as search root.");

            DirectorySearcher DS = null;

            try
            {
                // Searches below oDE with the given filter and scope; only the first hit is used.
                DS = new DirectorySearcher(oDE, sFilter, new string[] { "name,samaccountname" }, oScope);

                SearchResult SR = DS.FindOne();

                // An empty result becomes an exception, so this constructor never finishes with
                // _oDE null.
                if (SR == null)
                    throw new Exception("No results found.");

                _oDE = SR.GetDirectoryEntry();
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while trying to initialize a Directory Services Base Object with the following parameters:\nDirectory Entry: " + oDE.Path + "\nFilter: " + sFilter + "\nScope: " + oScope.ToString(), exp);
            }
            finally
            {
                // The searcher is disposed on success and on failure; the entry returned by
                // GetDirectoryEntry stays open as _oDE.
                if(DS!=null)
                    DS.Dispose();
            }
        }

        protected dsBaseObject(e_ADType eObjectType, string sDistinguishedName, dsDomain oDom) 
        {
            try
            {
                _eAccountType = eObjectType;
                // The path is plain concatenation, so the distinguished name must be a bare DN
                // that fits directly after the domain's LDAP string.
                _oDE = new DirectoryEntry(oDom.sDomainLDAPString+sDistinguishedName);
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while trying to create Directory Services Base Object with LDAP String '" + sDistinguishedName, exp);
            }
        }
        #endregion

        /// <summary>
        /// Formats with string.Format. If the format and arguments don't match, for example because
        /// of a stray brace, it logs the raw format string instead of throwing. Output goes to the
        /// verbose logger at log4net Verbose level.
        /// </summary>
        public static void Verbose(string format, params object[] args)
        {
            string log;
            try
            {
                log = string.Format(format, args);
            }
            catch (Exception)
            {
                log = format;
            }
            LOGGERS.VERBOSE_LOGGER.Logger.Log(null, log4net.Core.Level.Verbose, (object)log, (Exception)null);
        }

        /// <summary>
        /// Same formatting fallback as Verbose, but writes to the performance logger.
        /// </summary>
        public static void LogPerformance(string format, params object[] args)
        {
            string log;
            try
            {
                log = string.Format(format, args);
            }
            catch (Exception)
            {
                log = format;
            }
            LOGGERS.PERF_LOGGER.Logger.Log(null, log4net.Core.Level.Verbose, (object)log, (Exception)null);
        }

        /// <summary>
        /// Inverse view of _bDisposed: true while disposal is still due; setting it to false marks
        /// the object disposed.
        /// </summary>
        protected virtual bool _bDisposedRequierd
        {
            get { return (!_bDisposed); }
            set { _bDisposed = !value; }
        }

        public virtual DirectoryEntry oDE
        {
            get
            {
                // Every reader of oDE fails here while no entry is bound, for example after
                // DeleteTree.
                if (_oDE == null)
                    throw new Exception("Directory Entry is NULL");

                return _oDE;
            }
        }

        public dsDomain oDom 
        {
            get 
            {
                // A domain object is its own domain, so no cache lookup is needed.
                if (_eAccountType == e_ADType.Domain)
                    return (dsDomain)this;

                try
                {
                    // Resolved once through the domain cache from the entry, then kept in _oDom
                    // for later reads.
                    if (_oDom==null)
                        _oDom = dsCache.Domains.GetDomainFromAnyDE(oDE);

                    return _oDom;
                }
                catch (Exception exp)
                {
                    throw new Exception("An error occurred while retriving domain object for '" + ToString() + "'", exp);
                }
            }
        }

        public string sDistinguishedName
        {
            get
            {
                try
                {
                    // Read from the directory when the cache is empty; MoveTo resets it to empty
                    // so the next read reflects the new location.
                    if (string.IsNullOrEmpty(_sDistinguishedName))
                        _sDistinguishedName = (string)oDE.InvokeGet("distinguishedName");

                    return _sDistinguishedName;
                }
                catch (Exception exp)
                {
                    throw new Exception("Unable to retrieve distinguishedName from '" + ToString() + "'.", exp);
                }
            }
        }

        public string[] OUs
        {
            get
            {
                try
                {
                    // Loads canonicalName into the property cache explicitly before it is read
                    // from Properties.
                    oDE.RefreshCache(new string[] { "canonicalName" });

                    PropertyValueCollection oPVC = _oDE.Properties["canonicalName"];

                    string[] sOU = null;

                    // Each value is split on '/' and each segment is prefixed with the one before
                    // it. For example, "a.b/Sales/East/jdoe" becomes "a.b", "a.b/Sales",
                    // "a.b/Sales/East", "jdoe"; the resize then drops the last item, the object's
                    // own name, leaving only its containers.
                    foreach (string sDNOU in oPVC)
                    {
                        sOU = sDNOU.Split('/');

                        for (int i = 1; i < sOU.Length - 1; i++)
                            sOU[i] = sOU[i - 1] + "/" + sOU[i];
                    }

                    Array.Resize(ref sOU, sOU.Length - 1);
                    
                    return sOU;
                }
                catch (Exception exp)
                {
                    throw new Exception("An error occurred while retrieving OUs for object '" + oDE.Path + "'.", exp);
                }
            }
        }

        public string sName 
        {
            get
            {
                try
                {
                    // Cached after the first non-empty read of Name.
                    if (string.IsNullOrEmpty(_sName))
                        _sName = System.Convert.ToString(oDE.Properties["Name"].Value);

                    return _sName;
                }
                catch (Exception exp)
                {
                    throw new Exception("An error occurred while retrieving object name for '" + oDE.ToString() + "'.", exp);
                }
            }
        }

        public dsOU OU
        {
            get
            {
                try
                {
                    // Derives the container path from the distinguished name and builds a new dsOU
                    // on every read.
                    string sOUPath = dsOU.GetOUPathFromDistinguishedName(this.sDistinguishedName);

                    return new dsOU(this.oDom, sOUPath);
                }
                catch (Exception exp)
                {
                    throw new Exception("Unable to retrive objects' container.", exp);
                }
            }
        }

        #region Destructor
        ~dsBaseObject() 
        {
            // Finalizer path into Dispose, which releases _oDE unless disposal already ran or was
            // suppressed.
            this.Dispose(false);
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Retrieves Active Directory property from underlying Directory Entry object.
        /// </summary>
        /// <param name="sPropName">Property name (case insensitive).</param>
        /// <returns>Property rertieved.</returns>
        public object GetADProp(string sPropName) 
        {
            try
            {
                // Reads through InvokeGet; failures are wrapped with the property name and the
                // entry path.
                return oDE.InvokeGet(sPropName);
            }
            catch (Exception exp)
            {
                throw new Exception("Unable to retrieve property '" + sPropName + "' for object '" + oDE.Path + "'.", exp);
            }
        }
        /// <summary>
        /// Retrieves a multi value Active Directory property from underlying Directory Entry object.
        /// </summary>
        /// <param name="sPropName">Property name (case in-sensitive).</param>
        /// <returns>Property rertieved.</returns>
        public object[] GetADPropMultiValue(string sPropName) 
        {
            try
            {
                // A null value yields a null result, and an array is returned as object[]. A
                // single value is wrapped in a one-element array, so one string becomes { string
                // }.
                object oObj = oDE.InvokeGet(sPropName);

                object[] arrObj = null;

                if (oObj != null)
                {
                    if (oObj.GetType().IsArray)
                        arrObj = (object[])oObj;
                    else 
                    {
                        arrObj = new object[1];

                        arrObj[0] = oObj;
                    }
                }

                return arrObj;
            }
            catch (Exception exp)
            {
                throw new Exception("Unable to retrieve property '" + sPropName + "' for object '" + oDE.Path + "'.", exp);
            }
        }
        /// <summary>
        /// Clears specified propert of the object.
        /// </summary>
        /// <param name="sProperty">Name of property to clear.</param>
        public void ClearProperty(string sProperty) 
        {
            try
            {
                // Uses the field rather than oDE and only changes the property cache; the change
                // reaches the directory when the entry is committed.
                _oDE.Properties[sProperty].Clear();
            }
            catch (Exception exp)
            {
                throw new Exception("Unable to clear Property '"+sProperty+"' of object '"+ToString()+"'",exp);
            }
        }

        public void SetProperty(object[] arrValue, string sProperty) 
        {
            try
            {
                // A null array means the property is cleared instead of set.
                if (arrValue == null)
                {
                    ClearProperty(sProperty);
                    return;
                }

                // The forest's schema cache decides the write path, so the attribute must be known
                // there.
                if (!dsCache.SchemeCache[this.oDom.oForest.Name].Attributes[sProperty].IsSingleValue)
                {
                    // Multi-value attributes are replaced, not appended to: existing values are
                    // cleared before the new ones are added.
                    ClearProperty(sProperty);
                    SetMultiValueProperty(arrValue, sProperty);
                }
                else
                {
                    // GetUpperBound(0) is the last index: one value gives 0 and passes, two values
                    // give 1 and throw, and an empty array gives -1 and passes.
                    if (arrValue.GetUpperBound(0) > 0)
                        throw new Exception("An attempt to update a single value attribute with a multi value.");

                    SetSingleValueProperty(arrValue, sProperty);

                }
            }
            catch (Exception exp)
            {
                throw new Exception("An error occurred while settings proerty '" + sProperty + "' to '" + sxArrays.ConvertArrayToString(arrValue, ';') + "'", exp);
            }
        }

        public void SetProperty(string sValue, string sProperty) 
        {
            // Wraps the string in a one-element array, so it goes through the same schema check as
            // any array.
            SetProperty(new object[] { sValue }, sProperty);
        }

        public void Dispose(bool disposing)
        {
            try
            {
                // Runs at most once; later calls, and calls after SuppressDispose, return here.
                // Any exception raised during disposal is swallowed.
                if (!_bDisposedRequierd)
                    return;

                _bDisposedRequierd = false;

                GC.SuppressFinalize(this);

                if (_oDE != null)
                    _oDE.Dispose();
            }
            catch { }
        }

        public void DeleteTree() 
        {
            try 
            {
                // Deletes the object and its children; _oDE is then disposed and set to null, so
                // later oDE reads throw.
                _oDE.DeleteTree();
                _oDE.Dispose();

                _oDE = null;
            }
            catch (Exception exp)
            {
                throw new Exception("An error eccoured while deleting '" + _oDE.Path + "'.",exp);
            }
        }

        public static bool IsInOUList(dsBaseObject oDSObject, System.Collections.Generic.List<string> lstOUs) 
        {
            try
            {
                // A null list yields false. Matching is a case-insensitive suffix test on the
                // distinguished name, so "CN=x,OU=Sales,DC=a" matches "ou=sales,dc=a".
                if (lstOUs == null)
                    return false;

                string sDN = oDSObject.sDistinguishedName.ToLower();

                foreach (string sOU in lstOUs)
                    if (sDN.EndsWith(sOU.ToLower()))
                        return true;

                return false;
            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occurred while checking if object '"+oDSObject.ToString()+"' is in OU list.",exp);
            }
        }

        public void MoveTo(DirectoryEntry oTargetContainer) 
        {
            try
            {
                // An entry bound by SID is replaced by one bound by distinguished name before the
                // move. sDistinguishedName is read before the old entry is disposed, because on a
                // first read it is fetched through that entry.
                if (oDE.Path.ToUpper().Contains("/<SID="))
                {
                    DirectoryEntry oDERpl = new DirectoryEntry(oDom.sDomainLDAPString + sDistinguishedName);

                    oDE.Dispose();

                    _oDE = oDERpl;
                }

                _oDE.MoveTo(oTargetContainer);
                // The move is committed at once, and the cached distinguished name is cleared so
                // the next read returns the new one.
                _oDE.CommitChanges();
                _sDistinguishedName = string.Empty;
            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occure while moving '" + sDistinguishedName + "' to '" + oTargetContainer.Path + "'.", exp);
            }
        }

        public void MoveTo(DirectoryEntry oTargetContainer, bool bFlushUncommitedChanges, bool bCommit) 
        {
            try
            {
                // When requested, pending changes are committed and the property cache is reloaded
                // before the move.
                if (bFlushUncommitedChanges) 
                {
                    oDE.CommitChanges();
                    oDE.RefreshCache();
                }

                if (oDE.Path.ToUpper().Contains("/<SID=")) 
                {
                    DirectoryEntry oDERpl = new DirectoryEntry(oDom.sDomainLDAPString + sDistinguishedName);

                    oDE.Dispose();

                    _oDE = oDERpl;
                }

                _oDE.MoveTo(oTargetContainer);
                // The cached name is cleared whether or not bCommit is set; without bCommit the
                // caller must commit the move.
                _sDistinguishedName = string.Empty;

                if (bCommit) 
                    _oDE.CommitChanges();

            }
            catch (Exception exp)
            {
                throw new Exception("An unexpected error occure while moving '" + sDistinguishedName + "' to '" + oTargetContainer.Path + "'.", exp);
            }
        }

        public override string ToString()
        {
            try
            {
                // Returns the entry path, or an empty string when no entry is bound, so it can be
                // used inside error messages without throwing.
                return oDE.Path;
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Marks the object disposed and removes it from finalization, so neither Dispose nor the
        /// finalizer will dispose _oDE afterwards.
        /// </summary>
        public void SuppressDispose() 
        {
            _bDisposed=true;
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Private Functions
        private void SetSingleValueProperty(object[] arrValue, string sProperty)
        {
            // Flattened text of the values, used as the new cn and in error messages.
            string sValue = sxArrays.GetStringFromArray(arrValue);
            try
            {
                // cn is the relative name, so it is changed by Rename instead of InvokeSet.
                // Pending changes are committed before the rename; other properties are only set
                // in the cache and still need a commit.
                if (sProperty.ToLower() == "cn") 
                {
                    _oDE.CommitChanges();
                    _oDE.Rename("cn=" + sValue);
                }
                else
                    _oDE.InvokeSet(sProperty, arrValue);
            }
            catch (Exception exp)
            {
                throw new Exception("Unable to set Property '"+sProperty+"' of object '"+ToString()+"' to '"+sValue+"'.",exp);
            }
        }

        private void SetMultiValueProperty(object[] arrValue, string sProperty)
        {
            string sValue = sxArrays.GetStringFromArray(arrValue);
            try
            {

                // Appends to whatever is already in the property cache; SetProperty clears it
                // first.
                _oDE.Properties[sProperty].AddRange(arrValue);
            }
            catch (Exception exp)
            {
                throw new Exception("Unable to add range to Property '"+sProperty+"' of object '"+ToString()+"'. Value: '"+sValue+"'.\n",exp);
            }
        }
        #endregion

        protected void FireNonCriticalErrorEvent(Exception exp)
        {
            // Invoked only when there are subscribers.
            if (evntNonCriticalErrorEvent != null)
                evntNonCriticalErrorEvent(exp);
        }
    }
}
