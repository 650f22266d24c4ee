/*
 * Keeps the set of upload service providers for a session and tracks which one is active. The
 * constructor chooses the mode. In offline mode it installs the offline service and leaves the
 * list empty. Otherwise it fills the list from the director but sets no active provider or
 * service, which stays unset until ApplyServiceProvider is called. Providers are held in a list
 * sorted by Priority, where a lower key means a better provider. RefreshAvailableServices,
 * FindBetterServices, GetServices and GetBestAlternative lock on that list while they rebuild or
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Uploader;
using UserManagement.DataContracts;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Incidents.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public class HRUploaderServiceDescriptor
    {
        public HRUploaderServiceDescriptor(ZalriVioSession session)
        {
            OrganizationInfo org = session.OrganizationContext.Organization;
            UserManagement.DataContracts.Organization.OrgConfigInfo userOrg = session.OrganizationContext.OrgInfo;
            UserAccount userAccount = session.AccountContext.Account;

            // Either condition forces offline mode: the user dismissed cloud services, or the
            // organization must use local configuration.
            bool offlineMode = session.SessionContext.IsUserDismissedCloudServices || userOrg.MustUseLocalConfig;

            AvailableHRUploaderServices = new SortedList<int, HRUploaderServiceProvider>();

            if (offlineMode)
            {
                OfflineMode = true;
                HRUploaderService = new HRUploaderOfflineService();
            }
            else
            {
                List<HRUploaderServiceProvider> availableServices = Director.GetHRUploaderServices(session);                
                // The object is not shared yet here, so this first fill runs without the lock that
                // later refreshes take.
                RefreshAvailableServicesFromList(availableServices);
            }
        }

        /// <summary>
        /// true if the current running situation is offline
        /// </summary>
        public bool IsUserDismmisedCloudServices { get; set; }

        /// <summary>
        /// Whether the current running situation is offline.
        /// </summary>
        public bool OfflineMode { get; set; }

        /// <summary>
        /// A flag whether the current incident uploader service is the best one available for the system
        /// </summary>
        public bool IsBestHRUploaderService { get; private set; }

        /// <summary>
        /// Maximum time allowed in offline state. relevant only to server based services
        /// </summary>
        public int MaxTimeOfflineInMinutes { get; set; }

        /// <summary>
        /// The current list of available services to use. 
        /// the service descriptor always try to use the service
        /// </summary>
        public SortedList<int, HRUploaderServiceProvider> AvailableHRUploaderServices { get; private set; }

        /// <summary>
        /// The active incident uploader service object for delegating calls down
        /// </summary>
        public IUploaderService HRUploaderService { get; set; }

        /// <summary>
        /// The provider definition of the current service
        /// </summary>
        public HRUploaderServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// Hold event listeners subscribed to receive change notifications about the current
        /// incident report service.
        /// </summary>
        public event EventHandler<HRUploaderServiceUnavailableEventArgs>
            HRUploaderServiceChanged;
        /// <summary>
        /// Invoke only in case there are subscribed listeners to receive the nofication
        /// </summary>
        /// <param name="e"></param>
        private void OnHRUploaderServiceChanged(HRUploaderServiceUnavailableEventArgs e)
        {
            if (HRUploaderServiceChanged != null)
                HRUploaderServiceChanged(this, e);
        }

        /// <summary>
        /// Returns true only when the queried providers differ from the stored ones and the list
        /// was rebuilt; an unchanged list returns false and the active provider is left as it is.
        /// </summary>
        public bool RefreshAvailableServices(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            List<HRUploaderServiceProvider> newAlternatives = QueryServiceAlternatives(session);

            if (!CompareSources(newAlternatives))
            {
                lock (AvailableHRUploaderServices)
                {
                    RefreshAvailableServicesFromList(newAlternatives);
                }
                return true;
            }
            return false;
        }

        private void RefreshAvailableServicesFromList(List<HRUploaderServiceProvider> services)
        {
            AvailableHRUploaderServices.Clear();

            if (services != null)
            {
                foreach (HRUploaderServiceProvider ua in services)
                {
                    // Indexing by priority means that when two providers share a priority, the
                    // later one in the input replaces the earlier one, so the inputs with
                    // priorities 1, 2 and 2 leave two entries.
                    AvailableHRUploaderServices[ua.Priority] = ua;
                }
            }
        }

        protected virtual List<HRUploaderServiceProvider> QueryServiceAlternatives(CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession session)
        {
            return Director.GetHRUploaderServices(session);
        }

        /// <summary>
        /// Returns true when the new list matches the stored one. Counts must be equal, and each
        /// new provider needs a stored entry at its priority whose server name matches, ignoring
        /// case. Old {1:"Host"} and new [{1,"host"}] count as equal. For non-WS providers the
        /// server name is always empty, so only priorities decide. A null list matches only an
        /// empty store.
        /// </summary>
        private bool CompareSources(List<HRUploaderServiceProvider> newAlternatives)
        {
            if (null != newAlternatives)
            {
                if (AvailableHRUploaderServices.Count != newAlternatives.Count)
                {
                    return false;
                }
                else
                {
                    foreach (HRUploaderServiceProvider nua in newAlternatives)
                    {
                        HRUploaderServiceProvider oua;
                        if (AvailableHRUploaderServices.TryGetValue(nua.Priority, out oua))
                        {
                            if (string.Compare(nua.IncidentServerName, oua.IncidentServerName, true) == 0)
                                continue;
                        }

                        return false;
                    }

                    return true;
                }
            }
            else
            {
                return AvailableHRUploaderServices.Count == 0;
            }
        }

        /// <summary>
        /// ServiceProvider is assigned before FindBetterServices runs, because that method measures
        /// against the current provider; listeners are told only after all the state is updated.
        /// </summary>
        public void ApplyServiceProvider(HRUploaderServiceProvider serviceProvider,
                                          IUploaderService service,
                                           HRUploaderServiceUnavailableEventArgs e)
        {
            ServiceProvider = serviceProvider;
            this.HRUploaderService = service;
            IsBestHRUploaderService = (FindBetterServices().Count == 0);
            OnHRUploaderServiceChanged(e);
        }

        /// <summary>
        /// Choose the best service from the list of available services but return false if the service is the same
        /// </summary>
        /// <returns></returns>
        public bool InvalidateBestService()
        {
            // Returns true when there is a best alternative and no provider is active, or when the
            // best one's server name differs from the active one. That comparison is
            // case-sensitive. It then clears ServiceProvider but leaves HRUploaderService as it
            // was.
            HRUploaderServiceProvider best = GetBestAlternative();

            if (null == best)
                return false;
            else
            {
                HRUploaderServiceProvider active = ServiceProvider;
                if (null == active || string.Compare(active.IncidentServerName, best.IncidentServerName) != 0)
                {
                    IsBestHRUploaderService = false;
                    this.ServiceProvider = null;
                    return true;
                }
            }

            return false;
        }

        public List<HRUploaderServiceProvider> FindBetterServices()
        {
            List<HRUploaderServiceProvider> betters =
                new List<HRUploaderServiceProvider>();

            // With no active provider, every stored priority below int.MaxValue counts as better.
            // With active priority 3 and keys 1, 2, 3 and 5, it returns the providers at 1 and 2.
            int priority = int.MaxValue;
            HRUploaderServiceProvider active = this.ServiceProvider;

            if (active != null)
                priority = active.Priority;

            lock (AvailableHRUploaderServices)
            {
                foreach (var item in AvailableHRUploaderServices)
                {
                    if (item.Key < priority)
                    {
                        betters.Add(item.Value);
                    }
                }
            }
            return betters;
        }

        public List<HRUploaderServiceProvider> GetServices()
        {
            List<HRUploaderServiceProvider> services =
                new List<HRUploaderServiceProvider>();

            lock (AvailableHRUploaderServices)
            {
                foreach (var item in AvailableHRUploaderServices)
                {
                    services.Add(item.Value);
                }
            }
            return services;
        }

        public HRUploaderServiceProvider GetBestAlternative()
        {
            lock (AvailableHRUploaderServices)
            {
                if (AvailableHRUploaderServices.Count == 0)
                    return null;

                // The keys of a SortedList are in ascending order, so index 0 is the lowest
                // priority value, which is the best provider.
                int bestKey = AvailableHRUploaderServices.Keys[0];
                return AvailableHRUploaderServices[bestKey];
            }
        }

    }
}
