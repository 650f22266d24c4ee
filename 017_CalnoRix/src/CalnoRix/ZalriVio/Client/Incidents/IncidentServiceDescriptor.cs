using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.Configuration.Exceptions;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// This class queries which incident service to use, and any alternatives
    /// </summary>
    public class IncidentServiceDescriptor
    {
        private bool _IsUserDismissedCloudServices;
        private bool _offlineMode;
        private bool _isBestIncidentsService;
        private int _maxTimeOfflineInMinutes;
        private SortedList<int, WSClient.IncidentServiceProvider> _availableIncidentServices;
        private IIncidentDispatcher _incidentsService;
        private WSClient.IncidentServiceProvider _serviceProvider;

        /// <summary>
        /// Dismissed cloud services, or an organization that must use local config, start offline
        /// with the local service and an empty alternatives list. Otherwise the list comes from the
        /// director, but no service or provider is applied here.
        /// </summary>
        public IncidentServiceDescriptor(ZalriVioSession session)
        {
            OrganizationInfo org = session.OrganizationContext.Organization;
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;
            UserAccount account = session.AccountContext.Account;

            // Only if user did not choose to work offline in organization set in Center, we will use the service list that we got during Login
            bool isUserDismissedCloudServices = session.SessionContext.IsUserDismissedCloudServices || orgInfo.MustUseLocalConfig;
            _availableIncidentServices = new SortedList<int, IncidentServiceProvider>();

            if (isUserDismissedCloudServices)
            {
                _offlineMode = true;
                _incidentsService = new IncidentOfflineService();
            }
            else
            {
                var availablesIncidentServiceAlternatives = CloudDirector.Director.GetIncidentsServices(session);
                UpdateAvailableIncidentServiceAlternatives(availablesIncidentServiceAlternatives);
            }
        }

        /// <summary>
        /// Whether to work in offline mode, in this case the session is handled locally without
        /// any connection to the cloud
        /// </summary>
        public bool IsUserDismmisedCloudServices
        {
            get { return _IsUserDismissedCloudServices; }
            set { _IsUserDismissedCloudServices = value; }
        }

        /// <summary>
        /// Whether to work in offline mode, in this case the session is handled locally without
        /// any connection to the cloud
        /// </summary>
        public bool OfflineMode
        {
            get { return _offlineMode; }
            set { _offlineMode = value; }
        }

        /// <summary>
        /// Whether this incident service is the best service to use or is followed by 
        /// better service intended to be used by some re-evaluation process
        /// </summary>
        public bool IsBestIncidentsService
        {
            get { return _isBestIncidentsService; }
            private set { _isBestIncidentsService = value; }
        }

        public int MaxTimeOfflineInMinutes
        {
            get { return _maxTimeOfflineInMinutes; }
            set { _maxTimeOfflineInMinutes = value; }
        }

        /// <summary>
        /// List of incident service alternatives ordered by their priority
        /// </summary>
        public SortedList<int, IncidentServiceProvider> AvailableIncidentServices
        {
            get { return _availableIncidentServices; }
            private set { _availableIncidentServices = value; }
        }

        /// <summary>
        /// This is the service actively reported incidents.
        /// </summary>
        public IIncidentDispatcher IncidentsService
        {
            get { return _incidentsService; }
            set { _incidentsService = value; }
        }

        /// <summary>
        /// This is the service provider for IncidentsService
        /// </summary>
        public WSClient.IncidentServiceProvider ServiceProvider
        {
            get { return _serviceProvider; }
            set { _serviceProvider = value; }
        }

        /// <summary>
        /// Raised when IncidentsService has been changed. This may occur due to service unavailability
        /// that would switch it to local copy of service that is effectively unavailable to incidents 
        /// imitated on other sessions.
        /// </summary>
        public event EventHandler<IncidentsUnavailableEventArgs> IncidentsServiceChanged;
        private void OnIncidentsServiceChanged(IncidentsUnavailableEventArgs e)
        {
            if (IncidentsServiceChanged != null)
                IncidentsServiceChanged(this, e);
        }

        /// <summary>
        /// Retrieve and order available incident service alternatives
        /// </summary>
        public void RefreshAvailableServices(ZalriVioSession session)
        {
            // The virtual query lets a derived class supply the alternatives instead of the cloud
            // director.
            var services = QueryServiceAlternatives(session);

            // Avoid switching service provider if there is no real change in available services
            if (!AreAvailableIncidentServices(services))
            {
                UpdateAvailableIncidentServiceAlternatives(services);
                WSClient.IncidentServiceProvider appliedService = null;
                IIncidentDispatcher service;
                // Only priority 0 is taken as the default service. A list whose lowest priority is
                // 1 or more still falls back to the offline service, and appliedService stays
                // null.
                if (AvailableIncidentServices.TryGetValue(0, out appliedService))
                {
                    service = appliedService.CreateService();
                }
                else
                {
                    //There's no builtin service left: use the local web service
                    service = new IncidentOfflineService();
                }

                // The event is raised on every real change, always with a
                // ServiceUnavailableException, even when a cloud provider was applied.
                ApplyServiceProvider(appliedService, service, new IncidentsUnavailableEventArgs(new ServiceUnavailableException(), this));
            }
        }

        /// <summary>
        /// Set the list of incident service alternatives ordered by their priority
        /// </summary>
        private void UpdateAvailableIncidentServiceAlternatives(List<IncidentServiceProvider> newIncidentServices)
        {
            // The list is rebuilt from scratch, and a null input leaves it empty. Providers
            // sharing a priority overwrite each other, so the last one in the input wins.
            AvailableIncidentServices.Clear();

            if (newIncidentServices != null)
            {
                foreach (IncidentServiceProvider provider in newIncidentServices)
                {
                    AvailableIncidentServices[provider.Priority] = provider;
                }
            }
        }

        /// <summary>
        /// Query available incidents services
        /// </summary>
        protected virtual List<IncidentServiceProvider> QueryServiceAlternatives(ZalriVioSession session)
        {
            return CloudDirector.Director.GetIncidentsServices(session);
        }

        /// <summary>
        /// True when the new list matches the current one by count and, per priority, by server
        /// name compared case-insensitively. A null list matches only an empty one.
        /// </summary>
        private bool AreAvailableIncidentServices(List<IncidentServiceProvider> services)
        {
            if (services == null)
            {
                return AvailableIncidentServices.Count == 0;
            }

            // Duplicate priorities in the input can make the counts differ even when every entry
            // matches, which counts as a change.
            if (AvailableIncidentServices.Count != services.Count)
            {
                return false;
            }

            foreach (IncidentServiceProvider provider in services)
            {
                WSClient.IncidentServiceProvider currentProvider;
                if (!AvailableIncidentServices.TryGetValue(provider.Priority, out currentProvider) || String.Compare(provider.IncidentServerName, currentProvider.IncidentServerName, true) != 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null event argument swaps the service silently and leaves IsBestIncidentsService
        /// unchanged. Otherwise the best flag is recomputed against the new provider before
        /// listeners run.
        /// </summary>
        public void ApplyServiceProvider(IncidentServiceProvider serviceProvider, IIncidentDispatcher service, IncidentsUnavailableEventArgs e)
        {
            ServiceProvider = serviceProvider;
            IncidentsService = service;

            if (e != null)
            {
                IsBestIncidentsService = FindBetterServices().Count == 0;
                OnIncidentsServiceChanged(e);
            }
        }

        /// <summary>
        /// Find incidents services with higher priority
        /// </summary>
        public List<IncidentServiceProvider> FindBetterServices()
        {
            List<IncidentServiceProvider> list = new List<IncidentServiceProvider>();
            int currentPriority = int.MaxValue;

            if (ServiceProvider != null)
            {
                currentPriority = ServiceProvider.Priority;
            }

            lock (AvailableIncidentServices)
            {
                // SortedList enumerates keys in ascending order, so the first key not below the
                // current priority ends the search.
                foreach (KeyValuePair<int, IncidentServiceProvider> pair in AvailableIncidentServices)
                {
                    if (pair.Key < currentPriority)
                    {
                        list.Add(pair.Value);
                    }
                    else
                        break; // The rest of the list will have even lower prioerty.
                }
            }

            return list;
        }

        /// <summary>
        /// Get all available incidents services
        /// </summary>
        public List<IncidentServiceProvider> GetServices()
        {
            List<IncidentServiceProvider> list = new List<IncidentServiceProvider>();

            lock (AvailableIncidentServices)
            {
                foreach (KeyValuePair<int, IncidentServiceProvider> pair in AvailableIncidentServices)
                {
                    list.Add(pair.Value);
                }
            }

            return list;
        }

        // Check if current incidentService is the best one
        public bool IsBestProvider(IncidentServiceProvider svcProvider)
        {
            if (svcProvider == null || AvailableIncidentServices.Count == 0)
            {
                return false;
            }

            // If can't read from services list, assume this is not the best provider
            try
            {
                int priority = AvailableIncidentServices.Keys[0];
                return (svcProvider == AvailableIncidentServices[priority]);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
