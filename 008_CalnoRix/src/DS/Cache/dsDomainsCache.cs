/*
 * Keeps an in-process cache of directory domain objects, built on the trusted-domain list that is
 * read from the operating system when the cache is constructed or refreshed. A lookup by NetBIOS
 * name, DNS name or SID first checks the initialized-domain dictionaries, then a list of domains
 * that failed before, then the trust list, and only then creates a domain object straight from the
 * given name. Registered AD connections are keyed by lowercased FQDN, and they decide whether a
 * domain object binds with explicit connection settings or is built from trust info and bound
 * later. Domain mode controls whether a primary connection and primary domain are used.
 */
using CalnoRix.General;
using System;
using System.Reflection;
using CalnoRix.Security;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Security.Principal;
using System.Security.Authentication;
using CalnoRix.API;
using System.Collections.Generic;
using System.Linq;
using CalnoRixCommonLIB;
using CalnoRix.DS.Exceptions;
using DS_DOMAIN_TRUSTS = CalnoRix.API.DomainLister.DS_DOMAIN_TRUSTS;

namespace CalnoRix.DS.Cache
{
    /// <summary>
    /// Represents dsCache.Domains
    /// </summary>
    public class dsDomainsCache
    {
        /// <summary>
        /// Backing field for the ADConnectionCollection property; the constructor sets it once and
        /// many methods also lock on it.
        /// </summary>
        private ADConnectionCollection _adConnections;

        /// <summary>
        /// Filled lazily by the arrDomains getter and returned unchanged on later reads.
        /// </summary>
        private dsDomain[] _arrDomains;

        /// <summary>
        /// Signature for the handlers of evntValidDomainFound, which GetDomainAsync raises with
        /// each domain it resolved.
        /// </summary>
        public delegate void dlgValidDomainFound(dsDomain oDomain);
        /// <summary>
        /// Occurs when a valid domain was discovered
        /// </summary>
        public event dlgValidDomainFound evntValidDomainFound;

        /// <summary>
        /// Signature for the handlers of evntInvalidDomainFound, which receive the domain name and
        /// an error text.
        /// </summary>
        public delegate void dlgInvalidDomainFound(string sDomain, string sError);
        /// <summary>
        /// Occurs when an erroneous domain was discovered
        /// </summary>
        public event dlgInvalidDomainFound evntInvalidDomainFound;

        /// <summary>
        /// Indicates that an AD connection is required, in-case that a requested domain is not reachable.
        /// </summary>
        public event EventHandler<ADConnectionRequiredEventArgs> ADConnectionRequired;

        /// <summary>
        /// Initialized domains, each stored under three lowercased keys (DNS name, NetBIOS name and
        /// SID text), so one object answers to any of these names.
        /// </summary>
        private Dictionary<string, dsDomain> _dictDomainsCacheByName = new Dictionary<string, dsDomain>();
        /// <summary>
        /// One entry per domain, keyed by lowercased DNS name; the dictDomains property exposes
        /// this dictionary and the finalizer disposes its values.
        /// </summary>
        private Dictionary<string, dsDomain> _dictDomainsCacheByDnsName= new Dictionary<string, dsDomain>();
        /// <summary>
        /// Maps a lowercased NetBIOS name to the error text from a failed initialization, so
        /// GetDomain throws at once on a later request for that name instead of trying again.
        /// </summary>
        private Dictionary<string, string> _dictFaultyDomains = new Dictionary<string, string>();
        /// <summary>
        /// Trust records keyed by lowercased NetBIOS name and also by DNS name, so one record
        /// usually appears under two keys; InitDomain also adds records here for domains found
        /// outside the trust list.
        /// </summary>
        private Dictionary<string, DS_DOMAIN_TRUSTS> _TrustedDomainsCacheByName = new Dictionary<string, DS_DOMAIN_TRUSTS>();
        /// <summary>
        /// Trust records keyed only by lowercased DNS name; records without a DNS name are not
        /// placed here, and this is the set that EnumTrustedDomains and EnumTrustedDomainsAsync
        /// iterate.
        /// </summary>
        private Dictionary<string, DS_DOMAIN_TRUSTS> _TrustedDomainsCacheByDnsName = new Dictionary<string, DS_DOMAIN_TRUSTS>();
        /// <summary>
        /// Taken by AddNewDomain and CacheDomain while they write the domain dictionaries.
        /// </summary>
        private readonly object _lockInitDomain = new object();
        /// <summary>
        /// Taken by GetDomain, TryGetInitializedDomain and GetInitializedDomain around their
        /// lookups in the name dictionary.
        /// </summary>
        private readonly object _lockEnumTrustedDomains = new object();
        /// <summary>
        /// Changed only through SetInDomainMode; while false, GetDomain() returns null,
        /// SetPrimaryADConnection does not change the primary, and the parameterless
        /// GetAssosicatedConnection does not fall back to the primary connection.
        /// </summary>
        private bool _inDomainMode = false;
        /// <summary>
        /// Built on the first call to IsNTAccountDomainUser and reused afterwards.
        /// </summary>
        private dsUnknownAccount _nTCurrentUser;

        internal dsDomainsCache()
        {

            // The collection is created before _initialize runs, so connection methods work even
            // when loading the trust list fails.
            ADConnectionCollection = new ADConnectionCollection();

            try
            {
                // Loads the trusted-domain list; any failure is written to the debug output and
                // not thrown, which leaves an empty trust list, so EnumTrustedDomainsAsync would
                // throw until RefreshDomainsCache succeeds.
                _initialize();
            }
            catch (Exception ex)
            {
                CalnoRix.API.apiHelperFunctions.OutputDebugString(CalnoRix.General.sxEventLog.GetExceptionDescription(ex, true));
            }
        }

        /// <summary>
        /// Finalizer that disposes each cached domain object. Each object appears once in the
        /// DNS-keyed dictionary, even though it appears up to three times in the name-keyed one.
        /// </summary>
        ~dsDomainsCache()
        {
            foreach (dsDomain oDomain in _dictDomainsCacheByDnsName.Values)
            {
                oDomain.DisposeSilently();
            }
            
        }

        #region "Helper"
        /// <summary>
        /// Logger named after the declaring type, found through reflection on the current method,
        /// and shared by all instances.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Logs at Verbose level; the message is built with string.Format, and if the format and
        /// arguments do not match, the raw format string is logged instead of throwing.
        /// </summary>
        public static void Verbose(string format, params object[] args)
        {
            string message;

            try
            {
                message = string.Format(format, args);
            }
            catch (Exception ex)
            {
                message = format;
            }

            log.Logger.Log(null, log4net.Core.Level.Verbose, message, null);
        }
        #endregion
        
        #region "Domains Properties"

        /// <summary>
        /// Returns the live DNS-keyed dictionary and not a copy, so callers see later additions and
        /// clears and must not change it while lookups run.
        /// </summary>
        public Dictionary<string, dsDomain> dictDomains
        {
            get
            {
                return _dictDomainsCacheByDnsName;
            }
        }

        /// <summary>
        /// Returns a list of all domains names
        /// </summary>
        /// <returns></returns>
        public List<string> lDomainNames
        {
            // Builds the list from the trust records, keeping only DNS names. Because one record
            // sits under both its NetBIOS and DNS keys, the Contains check removes the duplicate.
            // For example, a record with "CORP" and "corp.example.com" is visited twice but added
            // once.
            get
            {
                List<string> lRet = new List<string>();
                if (_TrustedDomainsCacheByName != null)
                {
                    foreach (DS_DOMAIN_TRUSTS oDomainTrust in _TrustedDomainsCacheByName.Values)
                    {
                        // A record without a DNS name is stored only under its NetBIOS key by
                        // addDomainTrust; here it is left out of the list and reported through
                        // evntInvalidDomainFound on every read of this property.
                        if (string.IsNullOrEmpty(oDomainTrust.DnsDomainName))
                        {
                            sxDebug.WriteLine("An empty DnsDomainName was found. Netbios name: " + oDomainTrust.NetbiosDomainName);
                            if (evntInvalidDomainFound != null) evntInvalidDomainFound(oDomainTrust.NetbiosDomainName, "DnsDomainName is null. Unsupported domain.");
                        }
                        else if (!lRet.Contains(oDomainTrust.DnsDomainName))
                        {
                            lRet.Add(oDomainTrust.DnsDomainName);
                        }
                    }
                }

                return lRet;
            }
        }

        /// <summary>
        /// Represents an array of all domains (initialized and uninitialized)
        /// </summary>
        /// <returns></returns>
        public dsDomain[] arrDomains
        {
            // On the first read, EnumTrustedDomains turns every trust record into a domain object,
            // and the DNS-keyed values are then copied into an array that later reads return as it
            // is.
            get
            {
                if (_arrDomains == null)
                {
                    Dictionary<string, dsDomain> dic = EnumTrustedDomains();
                    _arrDomains = new dsDomain[dictDomains.Count];

                    int i = 0;

                    foreach (dsDomain oDomain in dictDomains.Values)
                    {
                        _arrDomains[i] = oDomain;
                        i++;
                    }

                }
                return _arrDomains;
            }
        }
        #endregion

        /// <summary>
        /// Internal access to the connection collection, whose setter is private; public callers go
        /// through the wrapper methods of this class.
        /// </summary>
        internal ADConnectionCollection ADConnectionCollection
        {
            get
            {
                return _adConnections;
            }
            private set
            {
                _adConnections = value;
            }
        }



        /// <summary>
        /// This method is used to initialize the cache in an asynchronous way,
        /// after it was initialized in a thread-safe way which can cause GUI blocking.
        /// </summary>
        public void EnumTrustedDomainsAsync()
        {
            // Refuses to start when no DNS-keyed trust records were loaded, for example after the
            // constructor failed to read the trust list.
            if (_TrustedDomainsCacheByDnsName.Count == 0)
            {
                throw new System.Exception("No domains are discovered.");
            }
            // Starts one new thread per trust record and passes its NetBIOS name; each thread runs
            // GetDomainAsync, so results arrive through the two events on those worker threads, in
            // no fixed order.
            foreach (DS_DOMAIN_TRUSTS oTrustedDomain in _TrustedDomainsCacheByDnsName.Values)
            {
                System.Threading.Thread th = new System.Threading.Thread(GetDomainAsync);
                th.Start(oTrustedDomain.NetbiosDomainName);
            }
        }

        /// <summary>
        /// Refresh the cache
        /// </summary>
        public void RefreshDomainsCache()
        {
            // Clears all five domain and trust dictionaries but leaves registered AD connections
            // and domain mode as they are, then reloads the trust list. If reloading fails,
            // _initialize throws and the cache stays empty.
            _dictDomainsCacheByName.Clear();
            _dictDomainsCacheByDnsName.Clear();
            _dictFaultyDomains.Clear();
            _TrustedDomainsCacheByName.Clear();
            _TrustedDomainsCacheByDnsName.Clear();
            _initialize();
        }

        /// <summary>
        /// Gets the first domain in the list.
        /// This method is used when we assume that there is only one AD connection in the list, i.e. unit tests. 
        /// </summary>
        /// <returns></returns>
        public dsDomain GetFirstDomain()
        {
            // In domain mode this goes through the primary connection; otherwise it uses whichever
            // connection the collection enumerates first.
            if (_inDomainMode)
            {
                return GetDomain();
            }
            else
            {
                if (this.ADConnectionCollection.Count == 0)
                {
                    // Thrown outside domain mode when no connection was registered, since there is
                    // no FQDN to resolve.
                    throw new ADConnectionMissingException("No domain is available.");
                }

                return GetDomain(this.ADConnectionCollection.First().Value.FQDN);
            }


        }

        /// <summary>
        /// Gets the primary domain
        /// </summary>
        /// <returns></returns>
        public dsDomain GetDomain()
        {
            // Outside domain mode there is no primary domain, so callers get null and not an
            // exception.
            if (!_inDomainMode)
            {
                return null;
            }

            if (this.ADConnectionCollection.PrimaryADConnection == null)
            {
                // Without a primary connection, the process user's domain name is resolved through
                // the normal GetDomain lookup.
                return GetDomain(Environment.UserDomainName);
            }

            return GetDomain(this.ADConnectionCollection.PrimaryADConnection.FQDN);
        }

        /// <summary>
        /// Binds a connection to its domain object and registers it. The connection must be fully
        /// set. A domain not yet cached is created from the connection and cached; a cached domain
        /// gets the new connection, and the old one is put back if binding fails. Errors are logged
        /// and then rethrown, turned into DomainNotFoundException, or wrapped with the credential's
        /// user name.
        /// </summary>
        public void ApplyADConnection(ADConnection conn)
        {

            if (conn == null || !conn.IsFullySet())
            {
                throw new System.Exception("Invalid parameter for AD connection. Parameter missing.");
            }

            Verbose("Applying AD Connection for domain {0}", conn);

            // Looks only at domain objects already created; this step does not read the trust list
            // and does not contact the directory.
            dsDomain existingDomain = GetInitializedDomain(conn.FQDN);

            try
            {

                if (existingDomain == null)
                {
                    Verbose("Adding new domain object for the given connection - {0}", conn);
                    // this domain is not cached yet, just create it and cache it.
                    existingDomain = new dsDomain(conn);

                    Verbose("Refreshing cache for domain {0}", existingDomain);

                    // Refreshing the entry's property cache makes it bind right away, so bad
                    // credentials or an unreachable domain fail here, before the domain is cached
                    // or the connection is stored.
                    existingDomain.oDE.RefreshCache();

                    dsDomain newDomain = AddNewDomain(existingDomain);
                }
                else
                {
                    // this domain is already cached, set the conneciton on the object
                    ADConnection existingDomainConnection = existingDomain.ADConnection;

                    try
                    {
                        Verbose("Replacing existing domain connection");
                        // The previous connection is held in existingDomainConnection so it can be
                        // restored if the new one fails to bind.
                        existingDomain.SetConnection(conn);

                        Verbose("Refreshing cache for domain {0}", existingDomain);

                        existingDomain.oDE.RefreshCache();

                    }
                    catch (Exception ex)
                    {
                        log.Error("Error replacing existing domain connection.", ex);


                        Verbose("Restoring old connection for domain {0}", existingDomain);

                        // Puts the old connection back before rethrowing, so a failed apply does
                        // not leave the cached domain bound to connection settings that do not
                        // work.
                        existingDomain.SetConnection(existingDomainConnection);

                        throw ex;
                    }


                }

                // Stores the connection without applying it again, because the domain object has
                // already been given it above. This runs only after binding succeeded, so failed
                // connections are never registered.
                AddADConnection(conn, false);
            }
            catch (System.Security.Authentication.AuthenticationException ex)
            {
                log.Warn(string.Format("Error applying AD Connection {0}", conn), ex);
                throw ex;
            }
            catch (System.DirectoryServices.ActiveDirectory.ActiveDirectoryObjectNotFoundException ex)
            {
                log.Warn(string.Format("Error applying AD Connection {0}", conn), ex);
                // The directory call reported that the domain object was not found, so the error
                // is turned into DomainNotFoundException carrying the FQDN.
                throw new DomainNotFoundException(string.Format("Domain '{0}' could not be contacted.", conn.FQDN), ex);
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Error applying AD Connection {0}", conn), ex);
                // The error message names the user whose access failed: the credential's user when
                // the connection has one, otherwise the process user.
                IsxCredential cred = conn.GetCredntials();
                string sUser;
                string sUserDomain;

                if (cred != null)
                {
                    sUserDomain = cred.UserDomain;
                    sUser = cred.UserName;
                }
                else
                {
                    sUserDomain = Environment.UserDomainName;
                    sUser = Environment.UserName;
                }
                throw new System.Exception(string.Format("Failed to gain access to domain '{0}' with the specified credential ({1}\\{2})", conn.FQDN, sUserDomain, sUser), ex);
            }
        }

        /// <summary>
        /// Returns false and a null domain for an empty name or a name not yet initialized. The
        /// name is lowercased, and it may be a DNS name, a NetBIOS name or a SID text, since all
        /// three are keys in the name dictionary.
        /// </summary>
        public bool TryGetInitializedDomain(string name, out dsDomain domain)
        {
            domain = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            lock (_lockEnumTrustedDomains)
            {
                return (_dictDomainsCacheByName.TryGetValue(name.ToLower(), out domain));
            }

        }

        /// <summary>
        /// Adds ad AD connection but will not apply it to any existing domain object.
        /// Use ApplyADConnection() or SetPrimaryADConnection() if you want to replace an existing connection.
        /// </summary>
        /// <param name="conn"></param>
        public void AddADConnection(ADConnection conn)
        {
            // The public overload also pushes the connection onto a matching domain object that is
            // already initialized.
            AddADConnection(conn, true);
        }



        /// <summary>
        /// Registers or replaces the connection under its lowercased FQDN. When applyChanges is
        /// true and a domain object for that FQDN exists, it is given the connection at once,
        /// without the bind check that ApplyADConnection does.
        /// </summary>
        private void AddADConnection(ADConnection conn, bool applyChanges)
        {

            // must lock the collection, since the ado.net dataview enumerates the collection in a way
            // that may cause exception when it's still being updated.
            lock (this.ADConnectionCollection)
            {
                this.ADConnectionCollection[conn.FQDN.ToLower()] = conn;
            }

            dsDomain domain = null;
            if (applyChanges)
            {
                if (TryGetInitializedDomain(conn.FQDN, out domain))
                {
                    domain.SetConnection(conn);
                }
            }
        }

        /// <summary>
        /// Removes the connection stored under the lowercased FQDN and, if a domain object exists
        /// for that name, resets its connection.
        /// </summary>
        public void RemoveADConnection(string domainFQDN)
        {
            lock (this.ADConnectionCollection)
            {
                bool removed = this.ADConnectionCollection.Remove(domainFQDN.ToLower());
            }

            dsDomain domain = null;
            if (TryGetInitializedDomain(domainFQDN, out domain))
            {
                domain.ResetConnection();
            }
        }


        /// <summary>
        /// Gets the current primary AD connection
        /// </summary>
        /// <returns></returns>
        public ADConnection GetPrimaryADConnection()
        {
            // Read under the collection lock so it does not overlap writers that lock the same
            // object.
            lock (this.ADConnectionCollection)
            {
                return this.ADConnectionCollection.PrimaryADConnection;
            }
        }

        /// <summary>
        /// Sets the domain-mode flag that GetDomain(), GetFirstDomain, SetPrimaryADConnection and
        /// the parameterless GetAssosicatedConnection read.
        /// </summary>
        public void SetInDomainMode(bool inDomain)
        {
            this._inDomainMode = inDomain;
        }

        public bool IsInDomainMode
        {
            get
            {
                return this._inDomainMode;
            }
        }

        /// <summary>
        /// Sets the new primary AD connection. It applies the new connection on an existing memory domain object.
        /// </summary>
        /// <param name="conn"></param>
        public void SetPrimaryADConnection(ADConnection conn)
        {
            // The connection is bound and registered first, so if that throws, the current primary
            // stays unchanged.
            ApplyADConnection(conn);

            // Outside domain mode the connection is still applied and registered, but it does not
            // become the primary.
            if (!this._inDomainMode)
            {
                return;
            }

            lock (this.ADConnectionCollection)
            {
                if (this.ADConnectionCollection.PrimaryADConnection != null)
                {
                    // Clears the flag on the previous primary so that only the new connection is
                    // marked as primary.
                    this.ADConnectionCollection.PrimaryADConnection.IsPrimary = false;
                }
                conn.IsPrimary = true;
                this.ADConnectionCollection.PrimaryADConnection = conn;
            }
        }

        /// <summary>
        /// Returns a snapshot copied under the lock; later changes to the collection do not affect
        /// the array.
        /// </summary>
        public ADConnection[] GetADConnections()
        {
            ADConnection[] array = null;

            lock (this.ADConnectionCollection)
            {
                array = new ADConnection[this.ADConnectionCollection.Count];
                this.ADConnectionCollection.Values.CopyTo(array, 0);
            }

            return array;
        }

        /// <summary>
        /// Gets the AD connection associated with the given domain FQDN.
        /// If one is not associated, the primary one is returned.
        /// </summary>
        /// <param name="domainDnsName"></param>
        /// <returns></returns>
        public ADConnection GetAssosicatedConnection(string domainDnsName)
        {
            // The domain-mode flag decides the fallback, so outside domain mode an unregistered
            // name yields null.
            return GetAssosicatedConnection(domainDnsName, this._inDomainMode);
        }

        /// <summary>
        /// Gets the AD connection associated with the given domain FQDN.
        /// If one is not associated, the primary one is returned.
        /// </summary>
        /// <param name="domainDnsName"></param>
        /// <param name="primaryFallback"></param>
        /// <returns></returns>
        public ADConnection GetAssosicatedConnection(string domainDnsName, bool primaryFallback)
        {
            // A null or empty name returns the primary connection even when primaryFallback is
            // false, and this read happens outside the lock.
            if (string.IsNullOrEmpty(domainDnsName))
            {
                return this.ADConnectionCollection.PrimaryADConnection;
            }

            ADConnection conn = null;
            lock (this.ADConnectionCollection)
            {
                // The lookup key is lowercased, so "Corp.Example.com" finds a connection
                // registered as "corp.example.com".
                if (!this.ADConnectionCollection.TryGetValue(domainDnsName.ToLower(), out conn))
                {
                    if (primaryFallback)
                    {
                        conn = this.ADConnectionCollection.PrimaryADConnection;
                    }
                }

            }

            return conn;
        }

        /// <summary>
        /// Clears all ADConnections and removes the primary one.
        /// </summary>
        public void ClearADConnections()
        {

            // The keys are copied and the collection is cleared while the lock is held; domain
            // objects are reset afterwards, outside the lock, so the lock is not held while
            // connections are reset.
            List<string> appliedDomains = new List<string>();

            lock (this.ADConnectionCollection)
            {

                foreach (KeyValuePair<string, ADConnection> kvp in ADConnectionCollection)
                {
                    appliedDomains.Add(kvp.Key);
                }
                this.ADConnectionCollection.Clear();
            }

            foreach (string domain in appliedDomains)
            {
                dsDomain domObj = null;
                if (TryGetInitializedDomain(domain, out domObj))
                {
                    domObj.ResetConnection();
                }
            }



        }

        /// <summary>
        /// Creates the cached account from the current Windows identity's SID on the first call,
        /// then returns true when the account's authority differs from the machine name, compared
        /// without regard to case.
        /// </summary>
        public bool IsNTAccountDomainUser()
        {
            if (_nTCurrentUser == null)
            {
                SecurityIdentifier oId = WindowsIdentity.GetCurrent().User;
                _nTCurrentUser = new dsUnknownAccount(oId);
            }
            //my nt account domain is my machine domain!!!!... patch...
            return string.Compare(_nTCurrentUser.sAuthority, Environment.MachineName, true) != 0;




        }

        /// <summary>
        /// Like TryGetInitializedDomain, but returns null instead of a flag and does not create
        /// anything.
        /// </summary>
        private dsDomain GetInitializedDomain(string cacheKey)
        {
            dsDomain domainObj = null;

            if (string.IsNullOrEmpty(cacheKey))
            {
                return null;
            }

            lock (_lockEnumTrustedDomains)
            {
                _dictDomainsCacheByName.TryGetValue(cacheKey.ToLower(), out domainObj);
            }

            return domainObj;
        }


        /// <summary>
        /// Clears Handled and raises ADConnectionRequired, so a handler must set Handled for the
        /// caller to know a connection was supplied.
        /// </summary>
        void GetDomainHandler(ADConnectionRequiredEventArgs e)
        {
            e.Handled = false;

            if (ADConnectionRequired != null)
                ADConnectionRequired(this, e);


        }

        #region "Domain Manipulation"

        #region "GetDomain"

        /// <summary>
        /// Always creates a new domain object from the context and overwrites any cached entries
        /// with the same keys, unlike AddNewDomain, which keeps the first object.
        /// </summary>
        public dsDomain GetDomain(DirectoryContext directoryContext)
        {
            dsDomain oDomain = new dsDomain(directoryContext);
            CacheDomain(oDomain);
            return oDomain;
        }

        /// <summary>
        /// The one and only entry point to get a domain object.
        /// This method can initialize a domain object from any string. 
        /// It will find the domain and create an AD path to it.
        /// </summary>
        /// <param name="sDomain"></param>
        /// <returns></returns>
        public dsDomain GetDomain(string sDomain)
        {
            Verbose("Getting domain object {0}.", sDomain);

            lock (this._lockEnumTrustedDomains)
            {
                if (string.IsNullOrEmpty(sDomain))
                {
                    throw new System.Exception("An empty string was passed to dsCache.Domains.GetDomain.");
                }

                dsDomain retDomain;

                if (_dictDomainsCacheByName.ContainsKey(sDomain.ToLower()))
                {
                    retDomain = _dictDomainsCacheByName[sDomain.ToLower()];

                    // apply AD connection if this domain is created with trust info,
                    // and an AD connection is available.
                    try
                    {
                        // A domain built from trust info has no connection. If a fully set
                        // connection has since been registered under its DNS name, it is attached
                        // now; failures are only logged, so the cached object is still returned.
                        if (retDomain.IsCreatedWithTrustInfo)
                        {
                            if (retDomain.ADConnection == null)
                            {
                                ADConnection conn;
                                if (TryGetADConnection(retDomain.sDNSName.ToLower(), out conn))
                                {
                                    if (conn.IsFullySet())
                                    {
                                        Verbose("Applying domain connection to domain {0}", retDomain);
                                        retDomain.SetConnection(conn);
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error applying domain connection for domain {0}", sDomain), ex);
                    }

                    return retDomain;

                }



                // Fails fast for names whose earlier initialization failed; the message adds the
                // stored error text. The entry stays until RefreshDomainsCache clears it.
                if (_dictFaultyDomains.ContainsKey(sDomain.ToLower()))
                {
                    throw new System.Exception("Domain '" + sDomain + "' is unavailable.\n" + _dictFaultyDomains[sDomain.ToLower()]);
                }


                DS_DOMAIN_TRUSTS trustedDomain;

                if (_TrustedDomainsCacheByName.TryGetValue(sDomain.ToLower(), out trustedDomain))
                {
                    try
                    {
                        return InitTrustedDomain(trustedDomain);
                    }
                    catch (InvalidDomainIdentityException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        log.Error(string.Format("Error initializing trusted domain object ({0})", sDomain), ex);
                        // The error text is stored under the lowercased NetBIOS name, which the
                        // faulty-domain check above consults on later calls made with that name.
                        string dnsDomainName = trustedDomain.DnsDomainName.ToLower();
                        string netbiosDomainName = trustedDomain.NetbiosDomainName.ToLower();
                        if (!_dictFaultyDomains.ContainsKey(dnsDomainName))
                        {
                            _dictFaultyDomains[netbiosDomainName] = sxDebug.GetRecursiveException(ex, "\n");
                        }


                        throw new System.Exception("An error occurred while initializing domain object for '" + sDomain + "'.", ex);
                    }
                }
                else
                {
                    // Not in the trust list, so the name is resolved directly; InitDomain also
                    // adds the result to the trust dictionary for later lookups.
                    return InitDomain(sDomain);
                }
            }
        }

        /// <summary>
        /// Chooses how to build the object from a trust record: with the registered connection when
        /// it is fully set, otherwise from the trust info alone. The result goes through
        /// AddNewDomain.
        /// </summary>
        private dsDomain InitTrustedDomain(DS_DOMAIN_TRUSTS domainTrust)
        {


            dsDomain retDomain;

            ADConnection conn;
            // Connections are keyed by lowercased FQDN, so the trust's DNS name is lowercased
            // before the lookup.
            if (TryGetADConnection(domainTrust.DnsDomainName.ToLower(), out conn))
            {
                // Connection is found in the ADConnections collection
                if (conn.IsFullySet())
                {
                    // Connection has credentials.
                    try
                    {
                        retDomain = new dsDomain(conn);
                    }
                    catch (AuthenticationException ex)
                    {
                        // Only a connection with explicit credentials turns an authentication
                        // failure into InvalidDomainIdentityException; without credentials the
                        // original exception is rethrown.
                        if (conn.HasCredentials) // with explicit credentials, an authentication exception means the identity is invalid
                        {
                            //HACK: Set to "InvalidDomainIdentityException" because it's the only exception type handled to distinguish between invalid credentials and general domain connectivity error.
                            log.Error(string.Format("Failed to access domain with explicit credentials"), ex);
                            throw new CalnoRix.DS.Exceptions.InvalidDomainIdentityException(conn, "Failed to access domain with explicit credentials", ex);
                        }
                        throw;
                    }

                }
                else
                {
                    // Connection has no credentials.
                    // Might be explicitly disconnected or not specified at all.
                    // The domain is created by trust info, marked as created with trust info, 
                    // and will try to connect when needed.

                    retDomain = new dsDomain(domainTrust);
                    // The flag lets GetDomain attach a connection on a later lookup once a fully
                    // set one is registered.
                    retDomain.IsCreatedWithTrustInfo = true;
                }
            }
            else
            {
                //Connection is not specified for this domain

                // Domain is created by trust info and marked as created with 
                // trust info, so a connection is attempted once one is set.

                retDomain = new dsDomain(domainTrust);
                // Same as the branch above: no registered connection, so the object waits for one
                // to be attached by GetDomain later.
                retDomain.IsCreatedWithTrustInfo = true;

            }



            // If another object already holds these keys, the cache keeps it, but this new object
            // is the one returned.
            return AddNewDomain(retDomain);

        }


        /// <summary>
        /// Searches for a non-trusted domain in the ADConnection collection
        /// </summary>
        /// <param name="domainName"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private bool TryGetADConnection(string domainName, out ADConnection conn)
        {
            // The name is passed as it is; callers in this class lowercase it first to match the
            // stored keys.
            return this.ADConnectionCollection.TryGetValue(domainName, out conn);

        }



        /// <summary>
        /// Just uses the ADsPath to initilize a domain.
        /// </summary>
        /// <param name="oDE"></param>
        /// <returns></returns>
        public dsDomain GetDomainFromAnyDE(DirectoryEntry oDE)
        {
            try
            {
                // Reads the entry's distinguished name and turns it into a domain FQDN, so the
                // domain comes through the normal GetDomain lookup and may be created there. Any
                // failure, including a missing property, is wrapped with the entry's path.
                string sDistinguishedName = oDE.Properties["distinguishedName"][0].ToString().ToLower();
                string sDomain = dsDomain.GetDomainFQDNFromPath(sDistinguishedName);

                return GetDomain(sDomain);
            }
            catch (Exception ex)
            {
                throw new System.Exception("An error occurred while retrieving domain from any DE '" + oDE.Path + "'", ex);

            }
        }

        #endregion


        #endregion

        #region "Helper Functions"

        /// <summary>
        /// Creates a domain object from trust info for each DNS-keyed trust record that has a DNS
        /// name, is not yet initialized under its NetBIOS name, and has not failed before.
        /// Per-record failures go to the faulty list and do not stop the loop. Returns the live
        /// DNS-keyed dictionary.
        /// </summary>
        public Dictionary<string, dsDomain> EnumTrustedDomains()
        {

            foreach (DS_DOMAIN_TRUSTS oDomainTrust in _TrustedDomainsCacheByDnsName.Values)
            {
                try
                {
                    if (string.IsNullOrEmpty(oDomainTrust.DnsDomainName))
                    {
                        continue;

                    }
                    if (!_dictDomainsCacheByName.ContainsKey(oDomainTrust.NetbiosDomainName.ToLower()))
                    {
                        if (!_dictFaultyDomains.ContainsKey(oDomainTrust.NetbiosDomainName.ToLower()))
                        {
                            dsDomain oDomain = new dsDomain(oDomainTrust);
                            oDomain.IsCreatedWithTrustInfo = true;
                            // These objects are built from trust info only and marked for a
                            // connection to be attached later, so enumeration does not use
                            // registered connections.
                            AddNewDomain(oDomain);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string netbiosDomain = oDomainTrust.NetbiosDomainName.ToLower();
                    // Only the first error per NetBIOS name is kept; later failures for the same
                    // name are ignored.
                    lock (_dictFaultyDomains)
                    {
                        if (!_dictFaultyDomains.ContainsKey(netbiosDomain))
                        {
                            _dictFaultyDomains.Add(netbiosDomain, sxDebug.GetRecursiveException(ex));
                        }
                    }

                }
            }
            // result
            return dictDomains;

        }

        /// <summary>
        /// Check if a curtain domain is exists in cache
        /// </summary>
        /// <param name="sDomain"></param>
        /// <returns></returns>
        public bool ExistsInCache(string sDomain)
        {
            // Checks only initialized domains, under any of their three keys, and takes no lock.
            return _dictDomainsCacheByName.ContainsKey(sDomain.ToLower());
        }

        /// <summary>
        /// Checks if the domain exists inside the directory, whether cached or not
        /// </summary>
        /// <param name="sDomain"></param>
        /// <returns></returns>
        public bool IsDomainExists(string sDomain)
        {
            // Unlike ExistsInCache, this also counts names found in the trust dictionary; it does
            // not contact the directory.
            if (String.IsNullOrEmpty(sDomain))
            {
                throw new Exception("An emptry string was passed to IsDomainExists.");
            }
            string sNetbiosDomain = sDomain.ToLower();
            return (_dictDomainsCacheByName.ContainsKey(sNetbiosDomain) || _TrustedDomainsCacheByName.ContainsKey(sNetbiosDomain));
        }

        /// <summary>
        /// Adds the domain under its lowercased DNS name, NetBIOS name and SID, and under its DNS
        /// name in the DNS dictionary. Each key is added only if absent, so the first object cached
        /// for a name keeps it. The passed object is returned either way.
        /// </summary>
        dsDomain AddNewDomain(dsDomain oDomain)
        {
            lock (_lockInitDomain)
            {
                if (!_dictDomainsCacheByName.ContainsKey(oDomain.sDNSName.ToLower()))
                {
                    _dictDomainsCacheByName.Add(oDomain.sDNSName.ToLower(), oDomain);
                }

                if (!_dictDomainsCacheByName.ContainsKey(oDomain.sNETBIOSName.ToLower()))
                {
                    _dictDomainsCacheByName.Add(oDomain.sNETBIOSName.ToLower(), oDomain);
                }

                if (!_dictDomainsCacheByName.ContainsKey(oDomain.oSID.ToString().ToLower()))
                {
                    _dictDomainsCacheByName.Add(oDomain.oSID.ToString().ToLower(), oDomain);
                }


                if (!_dictDomainsCacheByDnsName.ContainsKey(oDomain.sDNSName.ToLower()))
                {
                    _dictDomainsCacheByDnsName.Add(oDomain.sDNSName.ToLower(), oDomain);
                }
            }

            return oDomain;
        }

        /// <summary>
        /// Writes with the indexer, replacing any existing object under the same keys, so the
        /// newest object wins.
        /// </summary>
        private void CacheDomain(dsDomain oDomain)
        {
            // lock to prevent concurrent modification.
            lock (_lockInitDomain)
            {
                _dictDomainsCacheByName[oDomain.sDNSName.ToLower()] = oDomain;
                _dictDomainsCacheByName[oDomain.sNETBIOSName.ToLower()] = oDomain;
                _dictDomainsCacheByName[oDomain.oSID.ToString()] = oDomain;
                _dictDomainsCacheByDnsName[oDomain.sDNSName.ToLower()] = oDomain;
            }
        }


        #endregion

        #region "Get Trusted Domains"

        /// <summary>
        /// Clears the name-keyed trust dictionary and reloads it from the operating system's
        /// trusted-domain list. A null result and any other failure are rethrown wrapped in one
        /// generic exception.
        /// </summary>
        void _initialize()
        {
            try
            {
                _TrustedDomainsCacheByName.Clear();
                DS_DOMAIN_TRUSTS[] arr = CalnoRix.API.DomainLister.GetTrustedDomains();

                if (arr == null)
                {
                    throw new System.Exception("No domains can be found.");
                }

                foreach (DS_DOMAIN_TRUSTS oDomainTrust in arr)
                {
                    addDomainTrust(oDomainTrust);
                }

            }
            catch (Exception ex)
            {
                throw new System.Exception("An error occurred in dsCache while getting domains.", ex);
            }

        }

        /// <summary>
        /// Adds a trust record to the trust dictionaries. For example, NetBIOS "CORP" with DNS
        /// "corp.example.com" gives name keys "corp" and "corp.example.com" and the DNS key
        /// "corp.example.com".
        /// </summary>
        void addDomainTrust(DS_DOMAIN_TRUSTS domainTrust)
        {
            if (!string.IsNullOrEmpty(domainTrust.NetbiosDomainName))
            {
                // The NetBIOS key is always overwritten, while the DNS key below is added to the
                // name dictionary only when that text is not already a key.
                _TrustedDomainsCacheByName[domainTrust.NetbiosDomainName.ToLower()] = domainTrust;
            }

            if (!string.IsNullOrEmpty(domainTrust.DnsDomainName))
            {
                if (!_TrustedDomainsCacheByName.ContainsKey(domainTrust.DnsDomainName.ToLower()))
                {
                    _TrustedDomainsCacheByName[domainTrust.DnsDomainName.ToLower()] = domainTrust;
                }

                _TrustedDomainsCacheByDnsName[domainTrust.DnsDomainName.ToLower()] = domainTrust;
            }

        }
        #endregion

        #region "Helper Functions"
        /// <summary>
        /// Thread entry point for EnumTrustedDomainsAsync. It resolves the domain through GetDomain
        /// and reports the result through the events. A handler of evntValidDomainFound that throws
        /// is caught and reported as an invalid domain.
        /// </summary>
        void GetDomainAsync(object oDomain)
        {
            string sDomain = Convert.ToString(oDomain);

            if (string.IsNullOrEmpty(sDomain))
            {
                return;
            }

            try
            {
                dsDomain retDomain = GetDomain(sDomain);

                if (evntValidDomainFound != null)
                {
                    evntValidDomainFound(retDomain);
                }
            }
            catch (Exception ex)
            {
                if (evntInvalidDomainFound != null)
                {
                    evntInvalidDomainFound(sDomain.ToString(), sxDebug.GetRecursiveException(ex));
                }
            }

        }

        /// <summary>
        /// Resolves a domain that is not in the trust list. It uses a fully set registered
        /// connection when there is one, otherwise it builds the object from the lowercased name.
        /// It then records a synthetic trust entry and caches the domain.
        /// </summary>
        private dsDomain InitDomain(string sDomain)
        {
            try
            {
                ADConnection conn;
                dsDomain domain = null;
                sDomain = sDomain.ToLower();
                if (TryGetADConnection(sDomain, out conn))
                {
                    if (conn.IsFullySet())
                    {
                        domain = new dsDomain(conn);
                    }
                }

                if (domain == null)
                {
                    domain = new dsDomain(sDomain);
                }



                // The synthetic trust record goes only into the name-keyed trust dictionary, so
                // EnumTrustedDomains and EnumTrustedDomainsAsync, which iterate the DNS-keyed one,
                // do not see it.
                DS_DOMAIN_TRUSTS domainTrust = new DS_DOMAIN_TRUSTS();
                domainTrust.DnsDomainName = domain.sDNSName;
                domainTrust.NetbiosDomainName = domain.sNETBIOSName;

                if (!string.IsNullOrEmpty(domain.sNETBIOSName))
                {
                    _TrustedDomainsCacheByName[domain.sNETBIOSName.ToLower()] = domainTrust;
                }

                // add also by dns name, as the child domain get caching by nb name first
                if (!string.IsNullOrEmpty(domain.sDNSName))
                {
                    _TrustedDomainsCacheByName[domain.sDNSName.ToLower()] = domainTrust;
                }

                // Any failure while building or caching is wrapped with the requested name;
                // nothing is added to the faulty list from here.
                return AddNewDomain(domain);
            }
            catch (Exception ex)
            {
                throw new System.Exception("An error occurred in dsDomainCache.InitDomain while initializing domain '" + sDomain + "'.", ex);
            }

        }

        #endregion

        /// <summary>
        /// A wrapper arround this.ADConnectionCollection to expose only necessary operations
        /// </summary>
        /// <param name="computerDomainFQDN"></param>
        /// <returns></returns>
        public ADConnection TryGetADConnection(string computerDomainFQDN)
        {
            // Returns null when no connection is registered. The name is looked up exactly as
            // given, while AddADConnection stores keys lowercased.
            ADConnection conn;
            bool result = this.ADConnectionCollection.TryGetValue(computerDomainFQDN, out conn);

            return conn;
        }

    }






}
