/*
 * Fetches a shared key chain item by asking registered monitors one at a time until one returns
 * credentials whose timestamp matches the caller's. GetSharedCredentials chooses the monitor set,
 * orders it and times each call. That set is either the whole cluster or, in independent site
 * mode, only the current site. GetKeyChainFromMonitor makes the single remote request and filters
 * its answer. Sync statistics are recorded only for requests flagged as monitor-shared.
 */
using System;
using System.Linq;
using log4net;
using System.Diagnostics;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats.SharedCredentialsSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace CalnoRix.ZalriVio.Client
{
    public class SharedCredentialsStore : ISharedCredentialsStore
    {
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private readonly IIndependentSitesHelper _independentSitesHelper;
        private readonly ISharedCredentialsSyncStatsHelper _sharedCredentialsSyncStatsHelper;
        private static ILog _log = LogManager.GetLogger("SharedCredentialsSynchronizer");

        public SharedCredentialsStore(IMonitorClientsComponent monitorClientsComponent, IIndependentSitesHelper independentSitesHelper, ISharedCredentialsSyncStatsHelper sharedCredentialsSyncStatsHelper)
        {
            _monitorClientsComponent = monitorClientsComponent;
            _independentSitesHelper = independentSitesHelper;
            _sharedCredentialsSyncStatsHelper = sharedCredentialsSyncStatsHelper;
        }

        /// <summary>
        /// Get KeyChainItem from any "synced" monitor
        /// </summary>
        public virtual KeyChainItem GetSharedCredentials(string keyChainId, string monitorId, long timeStamp, bool isMonitorShared)
        {
            _log.Debug($"Getting creds from cluster IsIndependentSiteMode: {_independentSitesHelper.IsIndependentSiteMode}; CurrentSiteId: {_independentSitesHelper.CurrentSiteId}");

            // Outside independent site mode every cluster monitor is a candidate; inside it, only
            // monitors of the current site are.
            var monitors = !_independentSitesHelper.IsIndependentSiteMode ?
                        _monitorClientsComponent.Model.GetClusterMonitorClientManagers() :
                        _monitorClientsComponent.Model.GetSiteMonitorClientManagers(_independentSitesHelper.CurrentSiteId);

            // With no monitor list there is nothing to ask, so null is returned before any
            // statistics are recorded.
            if (monitors == null)
                return null;
            _log.Debug($"Found {monitors.Count()} registered monitors");

            KeyChainItem result = null;

            // OrderBy is a stable sort, so the monitor whose ClientId equals monitorId is tried
            // first and the rest keep their order; for example, [A, B, C] with monitorId B is
            // tried as B, A, C.
            foreach (WcfDorveTiaClientManager monitor in monitors.OrderBy(c => c.ClientId == monitorId ? 0 : 1))
            {
                _log.Debug($"Trying to get creds from {monitor.ServerFQDN} monitor");
                Stopwatch timer = Stopwatch.StartNew();
                result = GetKeyChainFromMonitor(monitor, keyChainId, timeStamp, isMonitorShared);
                timer.Stop();
                // Each attempt is counted and timed, whether it returned credentials or not.
                if (isMonitorShared)
                {
                    _sharedCredentialsSyncStatsHelper.IncrementRequestedMonitorsNumber();
                    _sharedCredentialsSyncStatsHelper.AddSyncTime(timer.Elapsed.Ticks);
                }
                // The first non-null item wins, and the remaining monitors are not contacted.
                if (result != null)
                    return result;
            }

            _log.Debug($"There are no monitors having ${keyChainId}");
            // Reached only after every attempt returned null, so the result here is null.
            return result;
        }

        /// <summary>
        /// Returns null when the response is missing, when it has no creds or a different
        /// timestamp, or when the call throws. Exceptions are logged and swallowed, so one failing
        /// monitor does not stop GetSharedCredentials from trying the next.
        /// </summary>
        protected virtual KeyChainItem GetKeyChainFromMonitor(IBelmeZoService service, string keyChainId, long timeStamp, bool isMonitorShared = false)
        {
            try
            {
                GetSharedCredentialsResponse result = service.GetSharedCredentials(new GetSharedCredentialsRequest() { KeyChainId = keyChainId, IsMonitorShared = isMonitorShared });
                _log.Debug($"Got cred from from monitor {result?.Creds?.TimeStamp}");
                if (result == null)
                    return null;
                // The timestamp must equal the requested one exactly; a copy with any other
                // timestamp, older or newer, is treated as not found.
                if (result.Creds != null && result.Creds.TimeStamp == timeStamp)
                {
                    
                    return MonitorKeyChainItem.ConvertToKeyChainItem(result.Creds);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                return null;
            }

            return null;
        }

    }
}
