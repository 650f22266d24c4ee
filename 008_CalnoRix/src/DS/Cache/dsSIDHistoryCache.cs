/*
 * Builds an in-memory map from each SID in a directory object's SIDHistory attribute to that
 * object's current objectSid, across every domain listed in dsCache.Domains, and resolves a
 * historical SID to a dsUnknownAccount for the current SID. Loading is either synchronous, one
 * domain after another on the calling thread, or asynchronous. In the asynchronous case a
 * dedicated thread queues one thread-pool work item per domain and raises evntCacheInitDone
 * afterwards. Every read and write of the map locks on the dictionary itself, and errors inside a
 * domain's search go to evntNonCriticalErrorEvent instead of stopping the load.
 */
using System;
using System.DirectoryServices;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;

using CalnoRix.LogIt;
using CalnoRix.General;

namespace CalnoRix.DS.Cache
{
    public class dsSIDHistoryCache
    {
        /// <summary>
        /// Most wait handles passed to one WaitHandle.WaitAll call in initCache.
        /// </summary>
        const int MAX_BLOCKING_COUNT = 5;
        /// <summary>
        /// Timeout in milliseconds for each WaitHandle.WaitAll call in initCache.
        /// </summary>
        const int WAIT_SIDHISTORY_CACHE_INIT_PROBE_INTERVAL = 100;

        /// <summary>
        /// The key is a SID from SIDHistory and the value is the objectSid of the object that
        /// carries it. This dictionary is also the lock object.
        /// </summary>
        private Dictionary<SecurityIdentifier, SecurityIdentifier> m_dicSIDHistory = new Dictionary<SecurityIdentifier, SecurityIdentifier>();
        public event dlgNonCriticalErrorEvent evntNonCriticalErrorEvent;
        /// <summary>
        /// Raised from the loader thread at the end of initCache. It is not raised when there are
        /// no domains or when loading throws.
        /// </summary>
        internal event dlgCacheInitDone evntCacheInitDone;
        public delegate void dlgCacheInitDone();

        /// <summary>
        /// With bAsync true the constructor returns at once and loads on a background thread. With
        /// false it blocks until every domain has been searched.
        /// </summary>
        public dsSIDHistoryCache(bool bAsync)
        {
            if (bAsync)
                initCacheAsync();
            else
                InitCache();
        }

        /// <summary>
        /// Leaves the map empty, so InitCache or Refresh must be called before GetAccount can find
        /// anything.
        /// </summary>
        public dsSIDHistoryCache()
        {
        }


        public void InitCache()
        {
            int iDomainsCount;
            
            try
            {
                iDomainsCount = dsCache.Domains.arrDomains.Length;

                // Passing no wait event marks a synchronous run, so loadSIDHistoryCached skips the
                // Set in its finally block. Search errors per domain are reported through
                // evntNonCriticalErrorEvent, so the catch below is reached by failures outside
                // those searches, such as reading dsCache.Domains.
                foreach (dsDomain oDomain in dsCache.Domains.arrDomains)
                    loadSIDHistoryCached(new paramsCacheThread(oDomain, null));
            }
            catch (Exception e)
            {
                throw new Exception("An unexpected error occurred during dsSIDHistoryCache.InitCache.", e);
            }
        }

        private void initCacheAsync()
        {
            Thread InitCacheThread;
            
            // The thread runs initCache, so the caller returns before any domain is loaded.
            InitCacheThread = new Thread(new ThreadStart(initCache));
            InitCacheThread.Start();
        }

        public void Refresh()
        {
            // Clearing happens under the lock, but the reload adds entries from a new thread after
            // the lock is released, so GetAccount can miss SIDs until that reload has added them.
            lock (m_dicSIDHistory)
            {
                if (m_dicSIDHistory.Count > 0)
                    m_dicSIDHistory.Clear();

                initCacheAsync();
            }
        }


        private void initCache()
        {
            try
            {
                int iCounter = 0;
                int iDomainsCount = dsCache.Domains.arrDomains.Length;
                ManualResetEvent[] arrManualResetEvents = new ManualResetEvent[iDomainsCount];

                // With no domains, nothing is queued and evntCacheInitDone is not raised.
                if (iDomainsCount == 0)
                    return;

                foreach (dsDomain oDomain in dsCache.Domains.arrDomains)
                {
                    arrManualResetEvents[iCounter] = new ManualResetEvent(false);
                    // Each work item gets its own event, which loadSIDHistoryCached sets in its
                    // finally block whether or not the search succeeds.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(loadSIDHistoryCached), new paramsCacheThread(oDomain, arrManualResetEvents[iCounter]));
                    iCounter++;
                }

                List<ManualResetEvent> lstBlocked;
                for (int i = 0; i < iDomainsCount;i++ )
                {
                    lstBlocked = new List<ManualResetEvent>();
                    // Events are waited on in groups of at most MAX_BLOCKING_COUNT rather than all
                    // at once.
                    while (lstBlocked.Count < MAX_BLOCKING_COUNT && i < iDomainsCount)
                    {
                        lstBlocked.Add(arrManualResetEvents[i]);
                        i++;
                    }
                    if (lstBlocked.Count > 0)
                    {
                        // Each group wait ends once all its events are set or after
                        // WAIT_SIDHISTORY_CACHE_INIT_PROBE_INTERVAL milliseconds, whichever comes
                        // first.
                        WaitHandle.WaitAll(lstBlocked.ToArray(), WAIT_SIDHISTORY_CACHE_INIT_PROBE_INTERVAL);
                        lstBlocked.Clear();
                    }
                }

                if (evntCacheInitDone != null)
                    evntCacheInitDone();
            }
            catch (Exception e)
            {
                throw new Exception("An unexpected error occurred during dsSIDHistoryCache.InitCache.", e);
            }
        }

        private void loadSIDHistoryCached(Object oState)
        {
            // oState is a paramsCacheThread on both paths: InitCache passes one directly and
            // initCache passes one through the thread pool.
            paramsCacheThread oParams = oState as paramsCacheThread;
            dsDomain oDomain = oParams.oDomain;
            ManualResetEvent evntWaitObject = oParams.evntWaitObject;
            // LDAP filter matching objects that have any SIDHistory value. Only SIDHistory and
            // objectSid are fetched.
            string sFilter = "(&(&SIDHistory=*))";
            string[] arrPropertiesToLoad = new string[] { "SIDHistory", "objectSid" };

            try
            {
                DirectorySearcher oResults = new DirectorySearcher(oDomain.oDE, sFilter, arrPropertiesToLoad, SearchScope.Subtree);

                using (oResults)
                {
                    // A nonzero PageSize makes the search paged, so results beyond the server's
                    // size limit are still returned.
                    oResults.PageSize = 1000;

                    using (SearchResultCollection SearchResults = oResults.FindAll())
                    {
                        foreach (SearchResult oResult in SearchResults)
                        {
                            try
                            {
                                // objectSid comes back as a binary SID and is parsed from offset
                                // 0. A missing value leaves it null, and the object is then
                                // skipped.
                                SecurityIdentifier oObjectSID = oResult.Properties["objectSid"] != null && oResult.Properties["objectSid"].Count > 0 ? new SecurityIdentifier((byte[])oResult.Properties["objectSid"][0], 0) : null;
                                ResultPropertyValueCollection lstSIDHistory = oResult.Properties["SIDHistory"] != null && oResult.Properties["SIDHistory"].Count > 0 ? oResult.Properties["SIDHistory"] : null;

                                if (lstSIDHistory != null)
                                {
                                    // Each history SID of the object maps to the same current
                                    // objectSid. A bad value is reported and the remaining values
                                    // are still added.
                                    if (oObjectSID != null)
                                        foreach (var objSIDHistory in lstSIDHistory)
                                            try
                                            {
                                                SecurityIdentifier oSIDHistory = new SecurityIdentifier((byte[])objSIDHistory, 0);

                                                if (oSIDHistory != null)
                                                    addSIDHistoryToCache(oSIDHistory, oObjectSID);
                                            }
                                            catch (Exception e)
                                            {
                                                if (evntNonCriticalErrorEvent != null)
                                                    evntNonCriticalErrorEvent(e);
                                            }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one search result is reported, and the loop goes on
                                // with the next result.
                                if (evntNonCriticalErrorEvent != null)
                                    evntNonCriticalErrorEvent(e);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure of the whole search for this domain is wrapped with the filter, domain
                // and property list and then reported rather than thrown, so the other domains
                // still load.
                string sErrorMessage = "An error occurred while initializing objects cache for sid history with the following parameters:" + "\n" +
                                      "Filter: " + sFilter + "\n" +
                                      "Search Root Domain: " + Convert.ToString(oDomain) + "\n" +
                                      "Properties to load: " + sxArrays.ConvertArrayToString(arrPropertiesToLoad, ';') + "\n";

                Exception newException = new Exception(sErrorMessage, e);

                if (evntNonCriticalErrorEvent != null)
                    evntNonCriticalErrorEvent(newException);
            }
            finally
            {
                // The event is set in finally so the waiting initCache thread is released even
                // when the search fails.
                if (evntWaitObject != null) 
                    evntWaitObject.Set();
            }

        }

        /// <summary>
        /// Builds a new dsUnknownAccount for the current SID on each call instead of caching it,
        /// and passes paramsResolveOrder through unchanged.
        /// </summary>
        public dsUnknownAccount GetAccount(SecurityIdentifier oSID, params string[] paramsResolveOrder)
        {
            string sObjectSID = String.Empty;

            try
            {
                if (oSID == null)
                    throw new Exception("An attempt to retrieve an Unknown account from cache using null SID.");

                // The lowercased string form is kept only for the error message.
                sObjectSID = oSID.ToString().ToLower();

                lock (m_dicSIDHistory)
                {
                    if (m_dicSIDHistory.ContainsKey(oSID))
                        return new dsUnknownAccount(m_dicSIDHistory[oSID], paramsResolveOrder);
                }
                // Reached when the SID is not a key, including while an asynchronous load or
                // Refresh is still running.
                throw new Exception("SID specified was not found in cache." + "If the domain object sid hstory cache was recently added, try refreshing the cache.");

            }
            catch (Exception e)
            {
                // Both the null-SID and not-found cases are wrapped here, with sSID left empty in
                // the null case.
                throw new Exception("Failed to retrieve an Unknown account from cache using SID for sid history with the following parameters:" + "\n" +
                                    "sSID: " + sObjectSID + "\n", e);
            }
        }

        private void addSIDHistoryToCache(SecurityIdentifier oSIDHistory, SecurityIdentifier oObjectSID)
        {
            lock (m_dicSIDHistory)
            {
                // If two objects list the same historical SID, the first one added wins and later
                // ones are ignored.
                if (!m_dicSIDHistory.ContainsKey(oSIDHistory))
                    m_dicSIDHistory.Add(oSIDHistory, oObjectSID);
            }
        }

        /// <summary>
        /// State for one domain's work item: the domain to search and the event to set when done,
        /// which is null for synchronous loads.
        /// </summary>
        private class paramsCacheThread
        {
            private dsDomain m_oDomain;
            private ManualResetEvent m_evntWaitObject;

            public paramsCacheThread(dsDomain oDomain, ManualResetEvent evntWaitObject)
            {
                m_oDomain = oDomain;
                m_evntWaitObject = evntWaitObject;
            }

            public dsDomain oDomain
            {
                get
                {
                    return m_oDomain;
                }
            }

            public ManualResetEvent evntWaitObject
            {
                get
                {
                    return m_evntWaitObject;
                }
            }
        }

    }

}
