/*
 * Searches Active Directory for computer objects under a selected domain and organizational unit,
 * either on a worker thread with results raised as events or synchronously for callers.
 * QueryDomainAsync takes a new query id under a lock, wraps the name filter in wildcards, raises
 * SearchingActiveDirectory and starts a thread running DoQueryDomain. The worker compares its own
 * id with the current _queryId at several points and drops its work once a newer query has
 * started. When RetriveDomain is set, the worker first resolves the domain and OU through the
 * shared ADSearchLocation and then clears the flag. Results or the error go out through
 * QueryDomainFinished, followed by SearchingFinished, and machine counts from a finished query can
 * later be bucketed and sent to the cloud logger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using libCalnoRixCommonGUI;
using log4net;
using CalnoRix.DS;
using CalnoRix.DS.Cache;
using CalnoRix.Security;
using System.Threading;
using System.Reflection;
using CalnoRix.Core.CalnoRix.CloudLogger;
using libSecureStream;

namespace CalnoRix.ZalriVio.Client.Query
{
    /// <summary>
    /// Holds the search location, the selection state and the query counter, which are shared
    /// between the calling thread and the worker threads started by QueryDomainAsync.
    /// </summary>
    public class ADQueryHelper
    {
        #region Members

        // Fields
        private bool _retriveDomain;
        /// <summary>
        /// DNS name of the domain to query; when it is empty QueryDomainAsync does nothing, and it
        /// is cleared together with the root search when domain retrieval fails.
        /// </summary>
        private string _selectedDomain;
        /// <summary>
        /// OU path of the search root; a successful retrieval replaces it with the resolved OUDN.
        /// </summary>
        private string _selectedRootSearch;
        private DirectoryEntry _selecteDirectoryEntry;
        /// <summary>
        /// Written as text into every cloud log entry sent by onLogOrganizationSize.
        /// </summary>
        private Guid m_OrgId;
        /// <summary>
        /// When true, logMachineCount records counts and LogOrganizationSizeEntries sends them.
        /// </summary>
        private bool m_noComputers;
    
        /// <summary>
        /// Incremented once per async query; a worker whose own id no longer matches has been
        /// superseded and stops.
        /// </summary>
        private int _queryId;
        /// <summary>
        /// Guards the increment so two concurrent calls to QueryDomainAsync get distinct ids.
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// Every query method updates its domain or OU before searching, so all callers work on
        /// this one object.
        /// </summary>
        private ADSearchLocation adSearchLocation;

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Category and event ids for cloud log entries: 7 carries the server count, 8 the
        /// workstation count and 9 the total count.
        /// </summary>
        private const int GeneralLogCategory = 1;
        private const int ServersEventId = 7;
        private const int WorkstationsEventId = 8;
        private const int ComputersEventId = 9;

        #endregion

        #region Public Properties

        // Getters
        public string OUDN
        {
            // Reads the shared search location, so the value reflects whichever update ran last.
            get { return adSearchLocation.OUDN; }
        }

        // Getters
        public string DomainName
        {
            get { return this.adSearchLocation.DomainName; }
        }

        // Getters
        public bool IsDefaultSearchLocation
        {
            get { return this.adSearchLocation.IsDefaultSearchLocation; }
        }

        // Getters
        public dsDomain Domain
        {
            get { return this.adSearchLocation.oDomain; }
        }

        /// <summary>
        /// Id of the most recently started async query.
        /// </summary>
        public int QueryId
        {
            get { return _queryId; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Set by LoadSearchLocation when the domain came from the cache, or by MarkRetriveDomain;
        /// DoQueryDomain clears it only after the location resolves, so a failed retrieval is
        /// retried on the next query.
        /// </summary>
        public bool RetriveDomain
        {
            get
            {
                return this._retriveDomain;
            }
            private set
            {
                this._retriveDomain = value;
            }
        } // RetriveDomain

        // Getters and setters
        public string SelectedDomain
        {
            get
            {
                return this._selectedDomain;
            }
            set
            {
                this._selectedDomain = value;
            }
        } // SelectedDomain

        public string SelectedRootSearch
        {
            get
            {
                return this._selectedRootSearch;
            }
            set
            {
                this._selectedRootSearch = value;
            }
        } // SelectedRootSearch

        public DirectoryEntry SelecteDirectoryEntry
        {
            get
            {
                return this._selecteDirectoryEntry;
            }
            set
            {
                this._selecteDirectoryEntry = value;
            }
        } // SelecteDirectoryEntry

        #endregion

        #region Events

        public event EventHandler SearchingActiveDirectory;

        /// <summary>
        /// Raised on the calling thread before the worker starts, so subscribers see it before any
        /// result event.
        /// </summary>
        private void OnSearchingActiveDirectory(int queryId)
        {
            if (SearchingActiveDirectory != null)
            {
                // Invoke
                SearchingActiveDirectory(this, EventArgs.Empty);
            } // if
        } // OnSearchingActiveDirectory

        public event EventHandler SearchingFinished;

        /// <summary>
        /// A superseded query raises nothing: if query 3 ends after query 4 has started, _queryId
        /// is 4 and the check returns; an id of zero or less always passes.
        /// </summary>
        private void OnSearchingFinished(int queryId)
        {
            if (queryId != this._queryId && queryId > 0)
            {
                // another query is running so no doing invocation because this query has now been terminated
                return;
            }

            if (SearchingFinished != null)
            {
                // Invoke
                SearchingFinished(this, EventArgs.Empty);
            } // if
        } // OnSearchingFinished

        public event EventHandler<QueryDomainFinishedEventArgs> QueryDomainFinished;

        /// <summary>
        /// Raised on the worker thread; it carries either a result list with a null exception or a
        /// null list with the exception.
        /// </summary>
        private void OnQueryDomainFinished(string domainName, ResultMachineInfoCollection listViewItems, Exception objException, bool selectInUI)
        {
            if (QueryDomainFinished != null)
            {
                QueryDomainFinished(this, new QueryDomainFinishedEventArgs(domainName, listViewItems, objException, selectInUI));
            } // if
        } // OnQueryDomainFinished

        public event EventHandler ShowCurrentSearchLocation;

        private void OnShowCurrentSearchLocation()
        {
            if (ShowCurrentSearchLocation != null)
            {
                // Invoke
                ShowCurrentSearchLocation(this, EventArgs.Empty);
            } // if
        }

        public event EventHandler<EnableOUSelectionEventArgs> EnableOUSelection;

        /// <summary>
        /// Raised from the finally block of domain retrieval, with true whether retrieval succeeded
        /// or failed.
        /// </summary>
        private void OnEnableOUSelection(bool enable)
        {
            if (EnableOUSelection != null)
            {
                EnableOUSelection(this, new EnableOUSelectionEventArgs(enable));
            } // if
        } // OnEnableOUSelection

        #endregion

        #region Constructor

        /// <summary>
        /// noComputers turns on machine counting, and orgId tags the cloud log entries.
        /// </summary>
        public ADQueryHelper(bool noComputers, Guid orgId)
        {
            this.adSearchLocation = new ADSearchLocation();
            m_noComputers = noComputers;
            m_OrgId = orgId;
        }

        #endregion

        #region Private Methods – QueryDomainAsync

        /// <summary>
        /// With no selected domain it returns before raising any event. Filter trace: "*pc01*" is
        /// trimmed to "pc01" and becomes "*pc01*", while "***" trims to empty and becomes "*".
        /// </summary>
        public void QueryDomainAsync(string machineFilter)
        {
            if (string.IsNullOrEmpty(this.SelectedDomain)) return;

            int queryId;
            lock (syncRoot)
            {
                // Prefix increment, so the first query gets 1 and each new call invalidates every
                // earlier worker.
                queryId = ++_queryId;
            }

            if (machineFilter != null) machineFilter = machineFilter.Trim('*');
            if (machineFilter.IsNullOrEmpty()) // Query takes a serious amount of time so just *-ing won't work.
                machineFilter = "*";
            else
                machineFilter = "*" + machineFilter + "*";
            
            OnSearchingActiveDirectory(queryId);
            object args = new QueryArguments(machineFilter, queryId);

            // Within a seperate thread, begin to search for Computers within the Root Search OU.
            Thread QueryDomainThread = new Thread(new ParameterizedThreadStart(this.DoQueryDomain));
            // The thread is not joined, so the method returns at once and results arrive only
            // through the events.
            QueryDomainThread.Start(args);
        }


        /// <summary>
        /// Only when RetriveDomain is set and a domain is selected does it resolve the domain and
        /// OU into the shared location and return the OUDN; in every other case it returns an empty
        /// string, and it never clears RetriveDomain.
        /// </summary>
        public string GetRootSearch()
        {
            if (this.RetriveDomain)
            {
                // there is a selected domain and therefore we load the base administrative location
                if (!string.IsNullOrEmpty(this.SelectedDomain))
                {
                    this.adSearchLocation.UpdateDomain(dsCache.Domains.GetDomain(this.SelectedDomain));
                    this.adSearchLocation.UpdateOU(this.SelectedRootSearch);

                    return this.adSearchLocation.OUDN;
                }//if
            }//if

            return string.Empty;
        }//GetRootSearch


        // Retrieve the Computers. By default will return 1k at a time.
        private void DoQueryDomain(object argument)
        {
            int queryId;
            string machineFilter;
            try
            {
                // On a cast failure it logs and returns before the try/finally below, so no
                // SearchingFinished is raised for that query.
                queryId = ((QueryArguments)argument).QueryId2;
                machineFilter = ((QueryArguments)argument).MachineFilter;
            }
            catch (InvalidCastException exc)
            {
                log.Error("Error retrieving arguments for AD search", exc);
                return;
            }

            // Set only when domain retrieval throws; it is passed with the finished event and
            // makes the catch clear the selection.
            bool selectInUI = false;

            try
            {
                _ = this.adSearchLocation.IsDomainInitialized;

                // retrive the domain
                if (this.RetriveDomain)
                {
                    try
                    {
                        // Credentials for the selected domain are validated before the domain is
                        // looked up in the cache.
                        bool isAuthenticated = CredentialsCache.ValidateNow(this.SelectedDomain);

                        this.adSearchLocation.UpdateDomain(dsCache.Domains.GetDomain(this.SelectedDomain));
                        this.adSearchLocation.UpdateOU(this.SelectedRootSearch);
                        // Writes the resolved distinguished name back so later reads of
                        // SelectedRootSearch see the normalized path.
                        this.SelectedRootSearch = this.adSearchLocation.OUDN;
                        this.SelecteDirectoryEntry = this.adSearchLocation.GetSearchRoot();

                        OnShowCurrentSearchLocation();

                        // Reached only on success; any exception above skips it, so the next query
                        // retries retrieval.
                        RetriveDomain = false;
                    }
                    catch
                    {
                        // show option to select other location
                        selectInUI = true;
                        // Rethrown to the outer catch, which reports the error and, because
                        // selectInUI is now true, clears the selection.
                        throw;
                    } // catch
                    finally
                    {
                        // Broadcast in case UI is displayed
                        OnEnableOUSelection(true);
                    } // finally
                } // if Retrieve

                // Matches on dnsHostName; the escaping keeps '*' so wildcards still work, so
                // "*pc(1)*" gives "(&(objectclass=computer)(dnsHostName=*pc\281\29*))".
                string ldapQuery = "(&(objectclass=computer)(dnsHostName=" + EscapeLdapFilterValue(machineFilter) + "))";
                string[] strArrPropertiesToLoad = new string[] { "name", "dNSHostName", "description", "samAccountName", "operatingSystem" };

                // Checked before the LDAP search so a superseded query skips it; the finally still
                // runs, but OnSearchingFinished suppresses the event because the ids differ.
                if (queryId != this._queryId)
                {
                    // Quit this thread. This is intended behaviour, occures when the query is cancelled
                    return;
                }
                using (var entry = this.adSearchLocation.GetSearchRoot())
                using (var searcher = SecureDirectory.CreateDirectorySearcher(entry, ldapQuery, strArrPropertiesToLoad, SearchScope.Subtree))
                {
                    // A non-zero page size makes DirectorySearcher use a paged search, so FindAll
                    // can return more entries than one server page holds.
                    searcher.PageSize = 1000;
                    ResultMachineInfoCollection listViewItems = new ResultMachineInfoCollection();
                    using (var results = searcher.FindAll())
                    {
                        // The domain's DNS name is handed to each ResultMachineInfo as the suffix.
                        string dnsSuffix = this.adSearchLocation.oDomain.sDNSName;
                        foreach (SearchResult entryCurrentMachine in results)
                        {
                            // Checked for each result so a cancel takes effect during enumeration;
                            // the partial list is dropped without any finished result.
                            if (queryId != this._queryId)
                            {
                                return;
                            }

                            ResultMachineInfo machineInfo = new ResultMachineInfo(entryCurrentMachine, dnsSuffix);

                            listViewItems.Add(machineInfo);
                        } // foreach
                    } // using search results

                    if (queryId != this._queryId)
                    {
                        return;
                    }
                    // Counting runs before the finished event, so a handler that calls
                    // LogOrganizationSizeEntries sees this query's counts.
                    this.logMachineCount(listViewItems);
                    this.OnQueryDomainFinished(this.SelectedDomain, listViewItems, null, selectInUI);
                } // using searcher entry
            } // try
            catch (Exception exception)
            {
                // Captured before the selection may be cleared, so the event still names the
                // domain that failed.
                var currentDomain = this.SelectedDomain;
                if (selectInUI)
                {
                    this.SelectedDomain = string.Empty;
                    this.SelectedRootSearch = string.Empty;
                }
                this.OnQueryDomainFinished(currentDomain, null, exception, selectInUI);
            } // catch
            finally
            {
                // Runs after success, failure and every early return inside the try.
                this.OnSearchingFinished(queryId);
            } // finally
        } // private - DoQueryDomain

        /// <summary>
        /// Searches for an exact name match without applying SelectedRootSearch; with several hits
        /// the last one enumerated is returned, and with none it returns null.
        /// </summary>
        public ResultMachineInfo QueryMachineName(string machineName)
        {
            ResultMachineInfo machineInfo = null;
            string dnsSuffix;

            try
            {
                this.adSearchLocation.UpdateDomain(dsCache.Domains.GetDomain(this.SelectedDomain));
            } // try
            catch (Exception exc)
            {
                // The Source value lets callers tell a domain lookup failure from a search
                // failure.
                throw new Exception("Failed to load domain: " + exc.Message + ": " + exc.InnerException?.Message) { Source = "UpdateDomain" };
            } // catch

            try
            {
                string ldapQuery = "(&(objectclass=computer)(name=" + EscapeLdapFilterValue(machineName) + "))";
                string[] strArrPropertiesToLoad = new string[] {
                            "name", "dNSHostName", "description", "samAccountName", "operatingSystem"};

                using (var entry = this.adSearchLocation.GetSearchRoot())
                using (var searcher = SecureDirectory.CreateDirectorySearcher(entry, ldapQuery, strArrPropertiesToLoad, SearchScope.Subtree))
                using (var results = searcher.FindAll())
                {
                    dnsSuffix = this.adSearchLocation.oDomain.sDNSName;

                    // One at a time.
                    foreach (SearchResult entryCurrentMachine in results)
                    {
                        machineInfo = new ResultMachineInfo(entryCurrentMachine, dnsSuffix);
                    }
                } // using
            } // try
            catch (Exception exctn)
            {
                // Only the inner exception's message is used; when there is none, the
                // null-conditional yields null and the text ends after the colon.
                throw new Exception("Failed to search machine in domain: " + exctn.InnerException?.Message) { Source = "SearchMachine" };
            }

            return machineInfo;
        }

        /// <summary>
        /// An iterator: because of yield return, nothing here runs, not even the domain update,
        /// until the caller starts enumerating, and errors surface then. An empty name becomes "*",
        /// which matches every computer, and the OU is applied only when it is non-empty. The
        /// searcher and results are disposed when enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<ResultMachineInfo> QueryForComputers(string machineName)
        {
            try
            {
                ADSearchLocation sl = this.adSearchLocation; dsDomainsCache domainCache = dsCache.Domains;
                dsDomain d = domainCache.GetDomain(this.SelectedDomain);
                sl.UpdateDomain(d);

                if (!string.IsNullOrEmpty(this.SelectedRootSearch))
                    this.adSearchLocation.UpdateOU(this.SelectedRootSearch);
            }	// try
            catch (Exception exc)
            {
                Exception newExc = new Exception("Failed to load domain: " + exc.Message + ": " + exc.InnerException?.Message) { Source = "UpdateDomain" };
                throw newExc;
            }	// catch

            string wildcardSymbol = "*";
            if (String.IsNullOrEmpty(machineName)) machineName = wildcardSymbol;
            string ldapQuery = "(&(objectclass=computer)(name=" + EscapeLdapFilterValue(machineName) + "))";
            string[] strArrPropertiesToLoad = new string[]{ "name", "dNSHostName", "description", 
                "samAccountName", "operatingSystem"};
            using (DirectoryEntry entry = this.adSearchLocation.GetSearchRoot())
            using (DirectorySearcher searcher = SecureDirectory.CreateDirectorySearcher(entry, ldapQuery, strArrPropertiesToLoad, SearchScope.Subtree))
            {
                searcher.PageSize = 1000;
                using (SearchResultCollection results = searcher.FindAll())
                {
                    string dnsSuffix = this.adSearchLocation.oDomain.sDNSName;
                    foreach (SearchResult entryCurrentMachine in results)
                    {
                        ResultMachineInfo machineInfo = new ResultMachineInfo(entryCurrentMachine, dnsSuffix);
                        yield return machineInfo;
                    }
                }
            }
        }

        private static string EscapeLdapFilterValue(string value)
        {
            // Null or empty is returned unchanged. Backslash is replaced first so the escapes
            // added later are not escaped again: "a(b" becomes "a\28b", whereas the reverse order
            // would give "a\5c28b".
            if (string.IsNullOrEmpty(value)) return value;
            return value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        #endregion

        #region RetriveMachineInfo

        #region Organizations data query

        /// <summary>
        /// Runs only with m_noComputers. A machine with a blank OS name counts in neither servers
        /// nor workstations but does count in the total: 3 "Windows Server" machines, 6 other
        /// machines and 1 blank give 3, 6 and 10. Errors are logged, not thrown, so the finished
        /// event still follows.
        /// </summary>
        private void logMachineCount(ResultMachineInfoCollection result)
        {
            try
            {
                if (this.m_noComputers)
                {
                    int servers = 0;
                    int workstations = 0;
                    foreach (ResultMachineInfo entryCurrentMachine in result)
                    {
                        if (!string.IsNullOrEmpty((entryCurrentMachine.OperatingSystemName)))
                        {
                            if (entryCurrentMachine.OperatingSystemName.ToLower().Contains("server"))
                            {
                                servers++;
                            }
                            else
                            {
                                workstations++;
                            } //if
                        }
                    }//foreach
                    // A new object replaces the previous query's counts on every completed query.
                    this.machineCounter = new MachineCounts();
                    this.machineCounter.Servers = servers;
                    this.machineCounter.Workstations = workstations;
                    this.machineCounter.TotalComputers = result.Count;
                }//if
            }//try
            catch (Exception exc)
            {
                log.Error("Unexpected error occurred during log organization size.", exc);
            }
        }//private LogMachineCount

        /// <summary>
        /// Counts from the last completed async query, read by LogOrganizationSizeEntries.
        /// </summary>
        private class MachineCounts
        {
            public int Servers { get; set; }
            public int Workstations { get; set; }
            public int TotalComputers { get; set; }
        }//MachineCounts
        private MachineCounts machineCounter;

        /// <summary>
        /// Packs the filter and the id into one object because ParameterizedThreadStart passes a
        /// single argument.
        /// </summary>
        private class QueryArguments
        {
            public string MachineFilter;
            public int QueryId2;

            public QueryArguments(string machineFilter, int queryId)
            {
                this.MachineFilter = machineFilter;
                this.QueryId2 = queryId;
            }
        }//QueryArguments

        /// <summary>
        /// Sends three entries from machineCounter, so it expects a query to have completed first
        /// with counting turned on.
        /// </summary>
        public void LogOrganizationSizeEntries()
        {
            if (this.m_noComputers)
            {
                this.onLogOrganizationSize(ServersEventId, this.machineCounter.Servers);
                this.onLogOrganizationSize(WorkstationsEventId, this.machineCounter.Workstations);
                this.onLogOrganizationSize(ComputersEventId, this.machineCounter.TotalComputers);
            }
        }

        /// <summary>
        /// Start and end times are both the current time; NumAttribute1 gets the size bucket, not
        /// the raw count.
        /// </summary>
        private void onLogOrganizationSize(int eventId, Int32 count)
        {
            CloudEventEntry cloudEventEntry = new CloudEventEntry();

            cloudEventEntry.EndTime = DateTime.Now;
            cloudEventEntry.CategoryId = GeneralLogCategory;
            cloudEventEntry.EventId = eventId;
            cloudEventEntry.StartTime = System.DateTime.Now;
            cloudEventEntry.NumAttribute1 = this.TranslateComputersToString(count);
            cloudEventEntry.TextAttribute1 = this.m_OrgId.ToString();

            CloudLogger.Logger.Log(cloudEventEntry);
        }//onLogOrganizationSize

        /// <summary>
        /// Maps a count to a bucket from 0 to 9 by upper bounds: 250 gives 2 (100 to 499), 12000
        /// gives 6 and 150000 gives 9, while zero or less gives 0.
        /// </summary>
        private Int32 TranslateComputersToString(Int32 computers)
        {
            if (computers <= 0)
            {
                return 0;
            }
            if (computers <= 99)
            {
                return 1;
            }
            if (computers <= 499)
            {
                return 2;
            }
            if (computers <= 999)
            {
                return 3;
            }
            if (computers <= 4999)
            {
                return 4;
            }
            if (computers <= 9999)
            {
                return 5;
            }
            if (computers <= 19999)
            {
                return 6;
            }
            if (computers <= 49999)
            {
                return 7;
            }
            if (computers <= 99999)
            {
                return 8;
            }
            return 9;
        }//TranslateComputersToString

        #endregion
        #endregion

        #region Public methods - SearchLocationManager

        /// <summary>
        /// The method loads the active directory search location
        /// </summary>
        public void LoadSearchLocation()
        {           
            string domain = String.Empty;
            string ou = String.Empty;

            // Fills domain and ou from the stored search location.
            this.adSearchLocation.Load(out domain, out ou);

            this.SelectedDomain = domain;
            this.SelectedRootSearch = ou;
            // Create the entry with the credentials
            this.SelecteDirectoryEntry = SecureDirectory.CreateDirectoryEntry(ou);

            // If domain is empty, load it from the cache
            if (String.IsNullOrEmpty(this.SelectedDomain))
            {
                try
                {
                    // Falls back to the first cached domain and marks it for retrieval; if there
                    // is no AD connection the exception is swallowed and SelectedDomain stays
                    // empty, so QueryDomainAsync then returns at once.
                    this.SelectedDomain = dsCache.Domains.GetFirstDomain().sDNSName;
                    this.RetriveDomain = true;
                }
                catch (ADConnectionMissingException)
                {
                }
            }
        }// LoadSearchLocation

        /// <summary>
        /// The method save the active directory query information
        /// </summary>
        /// <param name="selectedDomain">The selected domain</param>
        /// <param name="selectedRootSearch">The selected root seach</param>
        public void SaveSearchLocation(string selectedDomain, string selectedRootSearch)
        {
            this.adSearchLocation.Save(selectedDomain, selectedRootSearch);
        }//SaveSearchLocation

        /// <summary>
        /// The method sets whether the domain is to be retrieved on the next query
        /// </summary>
        public void MarkRetriveDomain(bool val)
        {
            // Setting true makes the next DoQueryDomain re-resolve the domain and OU and refresh
            // SelectedRootSearch and SelecteDirectoryEntry.
            this.RetriveDomain = val;
        }

        #endregion
    }
}
