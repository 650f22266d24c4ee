/*
 * Fetches, for the console, the shared credentials held by the current master monitor.
 * GetSharedCredentialsForConsole checks that monitor clients are loaded, resolves the master's id
 * through the console engine, picks that monitor's service from the monitor clients model, logs
 * the requested credentials and then asks the service for them. Only items whose timestamp matches
 * the console's copy are returned, and each failure path yields a list rather than throwing.
 */
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.Stats;
using CalnoRix.Stats.Contracts;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.SharedCredentialsSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace CalnoRix.ZalriVio.Client
{
    public class ConsoleCredentialsStore : SharedCredentialsStore, IConsoleSharedCredentialsStore
    {
        private paConsoleEngine m_paConsoleEngine;
        private IMonitorClientsComponent m_monitorClientsComponent;

        private ILog log = LogManager.GetLogger("ConsoleCredentialsStore");

        public ConsoleCredentialsStore(IMonitorClientsComponent monitorClientsComponent,
                IIndependentSitesHelper independentSitesHelper,
                ISharedCredentialsSyncStatsHelper sharedCredentialsSyncStatsHelper)
            : base(monitorClientsComponent, independentSitesHelper, sharedCredentialsSyncStatsHelper)
            {
                // Both dependencies come from the service directory, not from the constructor
                // arguments; the engine comes through an as-cast, so it is null if the registered
                // IServiceProvider is not a paConsoleEngine.
                m_paConsoleEngine = CalnoRix.Services.ServiceDirector.GetService<IServiceProvider>() as paConsoleEngine;
                m_monitorClientsComponent = CalnoRix.Services.ServiceDirector.GetService<IMonitorClientsComponent>();
            }

        public List<KeyChainItem> GetSharedCredentialsForConsole(Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDicInConsoleSite , bool isMonitorShared)
        {
            List<KeyChainItem> sharedCredentialsFromMonitor = new List<KeyChainItem>();

            try
            {
                // With no monitor clients loaded, no request is made and the empty list created
                // above is returned.
                if (m_monitorClientsComponent.Model != null && m_monitorClientsComponent.Model.Count > 0)
                {
                    // The master's MonitorId is turned into a string because GetMonitorService
                    // matches it against the model's string keys.
                    var currentMasterId = m_paConsoleEngine.MasterSvc.CurrentMasterDescriptor.MonitorId.ToString();
                    IBelmeZoService monitorSvc = GetMonitorService(currentMasterId);

                    if (monitorSvc != null)
                    {
                        ShowCredentialsList(currentMasterId, sharedCredentialsDicInConsoleSite);
                        sharedCredentialsFromMonitor = GetSharedCredentialsFromMonitor(monitorSvc, sharedCredentialsDicInConsoleSite, isMonitorShared);
                        // Both paths end by returning this list, so the caller gets an empty list,
                        // not null, when the monitor supplies nothing usable.
                        if (sharedCredentialsFromMonitor != null && sharedCredentialsFromMonitor.Count > 0)
                            return sharedCredentialsFromMonitor;
                    }

                }
            }
            catch (Exception ex)
            {
                // GetSharedCredentialsFromMonitor catches its own errors, so the list has not been
                // reassigned when an exception lands here and the caller receives an empty list.
                log.ErrorFormat($"Failed to get credentials for the console - {ex}");
                return sharedCredentialsFromMonitor;
            }

            return sharedCredentialsFromMonitor;
        }

        private void ShowCredentialsList(string monitorId, Dictionary<string, SharedCredentialsItemModel> sharedCredentialsDicInConsole)
        {
            var monitorItem = m_monitorClientsComponent.GetMonitorClient(monitorId);
            log.DebugFormat($"Console-Monitor: Get Credentials from monitor:{monitorItem.ServrFQDN}");
            log.DebugFormat($"Console-Monitor: Credentials List:");
            foreach (var item in sharedCredentialsDicInConsole.Values)
            {
                log.DebugFormat($"Console-Monitor:Credential: {item.FriendlyName}; {item.GetKey()}");
            }
        }

        private IBelmeZoService GetMonitorService(string monitorId)
        {
            // FirstOrDefault over key-value pairs yields a default pair when no key matches, and
            // its null Value is what the caller treats as no monitor.
            return m_monitorClientsComponent.Model.GetMonitors().FirstOrDefault(_ => _.Key == monitorId).Value;
        }

        private List<KeyChainItem> GetSharedCredentialsFromMonitor(IBelmeZoService monitorSvc, Dictionary<string, SharedCredentialsItemModel> credentials, bool isMonitorShared)
        {
            List<KeyChainItem> sharedCredentialsFromMonitor = new List<KeyChainItem>();

            try
            {
                // One request carries every dictionary key, so a single round trip covers the
                // whole batch.
                var monitorKeyChainItems = monitorSvc.GetCredentialsForConsole(new GetCredentialsForConsoleRequest()
                {
                    CredentialKeys = credentials.Keys.ToList(),
                    IsMonitorShared = isMonitorShared
                });

                // A null response or a null Creds list returns the empty list.
                if (monitorKeyChainItems == null || monitorKeyChainItems.Creds== null)
                    return sharedCredentialsFromMonitor;


                // Return only credentials with the same key and timestamp from console
                foreach (var monitorItem in monitorKeyChainItems.Creds.Where(_ => _ != null))
                {
                    // The returned KeyChainId indexes the request dictionary, so an id that was
                    // not requested throws and the catch returns the items gathered so far.
                    // Example: console stamp 5 with monitor stamp 5 keeps the item, while monitor
                    // stamp 6 drops it.
                    if (monitorItem.TimeStamp == credentials[monitorItem.KeyChainId].TimeStamp) // valid item to return
                        sharedCredentialsFromMonitor.Add(MonitorKeyChainItem.ConvertToKeyChainItem(monitorItem));
                }

            }
            catch (Exception ex)
            {
                log.ErrorFormat($"Error in GetKeyChainItemsListFromMonitor method - {ex}");
                return sharedCredentialsFromMonitor;
            }

            return sharedCredentialsFromMonitor;
        }
    }
}
