/*
 * Tracks which master service providers are available, ordered by priority, and which provider and
 * client are in use now. The constructor either goes straight to offline mode with a
 * MasterOfflineService client, when the user dismissed cloud services or the organization config
 * demands local config, or loads the provider list from the cloud director.
 * RefreshAvailableServices queries that list again and, only if it changed, swaps in a client for
 * the priority-0 provider (or an offline client) through ApplyServiceProvider.
 * ApplyServiceProvider recomputes IsBestMasterService and raises MasterServiceServiceChanged.
 * FindBetterServices and GetServices read the list while holding a lock on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using System.ServiceModel;
using System.ServiceModel.Description;
using CalnoRix.ZalriVio.MasterService;
using CalnoRix.Configuration.Models;
using static CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector;
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using UserManagement.DataContracts.Processor;
using log4net;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.MasterService
{
    public class MasterServiceDescriptor
    {
        private static readonly ILog _msLogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public bool IsUserDismmisedCloudServices { get; set; }
        public bool OfflineMode { get; set; }
        /// <summary>
        /// Set only in ApplyServiceProvider: true when FindBetterServices finds no entry whose
        /// priority key is below the current provider's.
        /// </summary>
        public bool IsBestMasterService { get; private set; }
        public int MaxTimeOfflineInMinutes { get; set; }

        // Holds an updated list of the available services, keyed by priority
        public SortedList<int, MasterServiceProvider> AvailableMasterServices { get; private set; }

        // Holds a reference to the service client
        public Calnorix.ZalriVio.Master.Client.IMasterServiceClient MasterSvc { get; set; }

        // Holds a reference to the provider / service info
        public MasterServiceProvider ServiceProvider { get; set; }

        public event EventHandler<MasterServiceUnavailableEventArgs> MasterServiceServiceChanged;

        /// <summary>
        /// Passed to CreateService when RefreshAvailableServices builds a client for the new top
        /// provider.
        /// </summary>
        Calnorix.ZalriVio.Master.Client.Identifier _identifier;

        public MasterServiceDescriptor(ZalriVioSession session
            , Calnorix.ZalriVio.Master.Client.Identifier identifier) 
        {
            _identifier = identifier;

            OrganizationInfo org = session.OrganizationContext.Organization;
            OrgConfigInfo orgCfg = session.OrganizationContext.OrgInfo;
            UserAccount account = session.AccountContext.Account;

            // Either flag is enough to force offline mode.
            bool isUserDismmisedCloudServices =
                session.SessionContext.IsUserDismissedCloudServices || orgCfg.MustUseLocalConfig;

            AvailableMasterServices = new SortedList<int, MasterServiceProvider>();

            // The offline path returns before any query, so AvailableMasterServices stays empty
            // and ServiceProvider stays null.
            if (isUserDismmisedCloudServices)
            {
                OfflineMode = true;
                MasterSvc = new MasterOfflineService();

                return;
            }

            // Get all the valid managed servers
            List<MasterServiceProvider> tempServices =
                CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.GetMasterServices(session);

            LogAvailableServices(tempServices, session);

            // The online path fills the list but assigns neither ServiceProvider nor MasterSvc.
            ApplyAvaliableMasterServices(tempServices);
        }

        public void RefreshAvailableServices(ZalriVioSession session)
        {
            // For private clouds the list is emptied first, so the check below reports no change
            // only if the query also returns null or an empty list.
            if (session.IsPrivateCloud)
            {
                AvailableMasterServices.Clear();
            }

            List<MasterServiceProvider> tempServices =
                QueryServiceAlternatives(session);


            // Check services changed
            if (AreAvaliableMasterServicesUnchanged(tempServices))
            {
                return;
            }
            ApplyAvaliableMasterServices(tempServices);

            // Notify of disconect, the event argument 
            // is used to notify about changes
            MasterServiceProvider provider = null;

            Calnorix.ZalriVio.Master.Client.IMasterServiceClient newClient;
            // Only priority key 0 counts as the new provider; with providers at priorities 1 and 2
            // but none at 0, the code falls back to MasterOfflineService with a null provider.
            bool newServiceExists = AvailableMasterServices
                .TryGetValue(0, out provider);

            if (newServiceExists == true)
            {
                newClient = provider.CreateService(_identifier);
            }
            else
            {
                newClient = new MasterOfflineService();
            }

            // Update to th new client
            ApplyServiceProvider(provider, newClient,
                new MasterServiceUnavailableEventArgs(
                    new ServiceUnavailableException(), this));
        }

        /// <summary>
        /// Later entries overwrite earlier ones with the same Priority, so of two providers at
        /// priority 1 only the last is kept; a null list leaves the collection empty.
        /// </summary>
        private void ApplyAvaliableMasterServices(List<MasterServiceProvider> tempServices)
        {
            AvailableMasterServices.Clear();

            if (tempServices != null)
            {
                foreach (var masterService in tempServices)
                {
                    // Sort by priority
                    AvailableMasterServices[masterService.Priority] = masterService;
                }
            }
        }

        /// <summary>
        /// Overridable; the default asks the cloud director, as the constructor does.
        /// </summary>
        protected virtual List<MasterServiceProvider> QueryServiceAlternatives(ZalriVioSession session)
        {
            return CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.CloudDirector.Director.GetMasterServices(session);
        }

        /// <summary>
        /// Compares only priority keys and IncidentServerName, ignoring case; other provider fields
        /// such as Address are not compared, so a list differing only in those counts as unchanged.
        /// </summary>
        private bool AreAvaliableMasterServicesUnchanged(List<MasterServiceProvider> tempServices)
        {
            if (tempServices != null)
            {
                if (AvailableMasterServices.Count == tempServices.Count)
                {
                    foreach (var masterService in tempServices)
                    {
                        // Check if values changed
                        MasterServiceProvider existing = null;
                        var exists = AvailableMasterServices.TryGetValue(masterService.Priority, out existing);

                        if (exists == false ||
                            string.Compare(masterService.IncidentServerName, existing.IncidentServerName, ignoreCase: true) != 0)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                else
                {
                    // Collection sizes are different
                    return false;
                }
            }

            // A null query result counts as unchanged only when the stored list is already empty.
            return AvailableMasterServices.Count == 0;
        }

        /// <summary>
        /// The best-provider flag is computed before the event fires, so handlers read the updated
        /// value.
        /// </summary>
        public void ApplyServiceProvider(
              MasterServiceProvider serviceProvider
            , Calnorix.ZalriVio.Master.Client.IMasterServiceClient serviceClient
            , MasterServiceUnavailableEventArgs e)
        {
            // Assign the new service and client provider
            this.ServiceProvider = serviceProvider;
            this.MasterSvc = serviceClient;

            // Before notifying, check if we are using the 
            // best possible provider now.
            IsBestMasterService = FindBetterServices().Count == 0;

            // notify the service has changed
            OnServiceChanged(e);
        }

        /// <summary>
        /// Returns providers with a priority key below the current provider's, in ascending key
        /// order. Example: current priority 2 and keys 0, 1, 2, 3 give the providers at 0 and 1.
        /// With no current provider the threshold is Int32.MaxValue, so every entry except one
        /// keyed at that value is returned. With isCOP true every entry is returned.
        /// </summary>
        public List<MasterServiceProvider> FindBetterServices(
            bool isCOP = false)
        {
            var betterProvider = new List<MasterServiceProvider>();

            // The max integer value will be used if the current provider was
            // not defined yet (a null reference was specified)

            int priority = Int32.MaxValue;

            MasterServiceProvider tempProvider = this.ServiceProvider;

            if (tempProvider != null)
            {
                priority = tempProvider.Priority;
            }

            // Locks on the collection instance itself, the same object GetServices locks on.
            lock (AvailableMasterServices)
            {
                foreach (var provider in AvailableMasterServices)
                {
                    // We do it this way to keep the logic simple and safe,
                    // as the priority of the services can change we only
                    // look for the services that have higher priority
                    // than our current provider

                    // Also if this is COP, we need to return and try all the available services

                    if (!isCOP && provider.Key >= priority)
                    {
                        continue;
                    }

                    betterProvider.Add(provider.Value);
                }
            }

            return betterProvider;
        }

        /// <summary>
        /// Returns a copy in ascending priority order, so callers can enumerate it without holding
        /// the lock.
        /// </summary>
        public List<MasterServiceProvider> GetServices()
        {
            var services = new List<MasterServiceProvider>();
            lock (AvailableMasterServices)
            {
                foreach (var provider in AvailableMasterServices)
                {
                    services.Add(provider.Value);
                }
            }
            return services;
        }

        /// <summary>
        /// Compares with == against the provider stored at the lowest key (Keys[0]), which need not
        /// be 0; with keys 3 and 5 the provider at 3 counts as best.
        /// </summary>
        public bool IsBestProvider(MasterServiceProvider svcProvider)
        {
            if (svcProvider == null || AvailableMasterServices.Count == 0)
            {
                return false; // Service Is null or there is no service avilable
            }
            try
            {
                int bestServiceplace = AvailableMasterServices.Keys[0];
                return svcProvider == AvailableMasterServices[bestServiceplace];
            }
            catch (Exception)
            {
                return false; // There is no place 0 in AvailableMasterServices
            }

        }

        /// <summary>
        /// Writes the provider list to the debug log, and only for private-cloud sessions.
        /// </summary>
        private static void LogAvailableServices(List<MasterServiceProvider> tempServices, ZalriVioSession session)
        {
            if (session.IsPrivateCloud)
            {
                _msLogger.Debug($"{nameof(MasterServiceDescriptor)}  CTOR");

                _msLogger.Debug($"{nameof(MasterServiceDescriptor)}  available services:");
                _msLogger.Debug("---------------------------------------------------");
                foreach (var masterService in tempServices)
                {
                    _msLogger.Debug($"\tAddress = {masterService.Address}      Priority = {masterService.Priority}");
                }
                _msLogger.Debug("---------------------------------------------------");
            }
        }

        #region Event Handling

        /// <summary>
        /// Raises the event synchronously on the calling thread; with no subscribers nothing
        /// happens.
        /// </summary>
        private void OnServiceChanged(MasterServiceUnavailableEventArgs e)
        {
            if (MasterServiceServiceChanged != null)
            {
                MasterServiceServiceChanged(this, e);
            }
        }

        #endregion
    }
}
