/*
 * Serves the credentials held in the monitor-shared and shared key chains through one WCF service
 * instance that takes concurrent calls. It lists their status, writes incoming items into the
 * chains, and fetches selected items by key. Each written item goes to one of those two chains
 * according to its shared flag, and also to the primary chain. Each non-null update batch is then
 * reported to the stats controller as an out-of-sync event.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.CredentialsSync;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{

    /// <summary>
    /// A single instance handles concurrent calls with no synchronization context, and the only
    /// field is the injected stats controller.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MonitorCredSynchronizerService : IMonitorCredSynchronizerService
    {
        private readonly IStatsController _statsController;

        public MonitorCredSynchronizerService(IStatsController statsController)
        {
            _statsController = statsController;
        }

        public async Task<MonitorCredentialsStatusResponse> GetMonitorCredentialsStatus()
        {
            // The chains are read on a separate task; monitor-shared statuses come first, then
            // shared ones, and a key present in both chains is listed twice.
            return await Task.Factory.StartNew(
                () =>
                    {
                        var responses = new List<CredentialsStatus>();
                        KeyChainFactory.MonitorSharedChain.GetItems().ForEach(item => responses.Add(new CredentialsStatus
                                                                                                { LastUpdated = item.TimeStamp,  CredentialsId = item.Key, HasPassword = item.HasPassword }));
                        KeyChainFactory.SharedChain.GetItems().ForEach(item => responses.Add(new CredentialsStatus
                                                                                             { LastUpdated = item.TimeStamp,CredentialsId = item.Key, HasPassword = item.HasPassword }));
                        return new MonitorCredentialsStatusResponse { CredentialsStatus = responses.ToArray() };
                    });
        }

        public void UpdateMonitorCredentials(IEnumerable<MonitorKeyChainItem> toUpdate)
        {
            // A null batch returns before any chain write or stats report.
            if (toUpdate == null)
            {
                return;
            }
            var list = toUpdate.ToList();

            foreach (var item in list)
            {
                var localItem = item;
                var kcItem = MonitorKeyChainItem.ConvertToKeyChainItem(localItem);
                var hadValue = kcItem.HasPassword;
                // Items whose converted key-chain item has no password are not written, but they
                // are still counted in the report below.
                if (hadValue)
                {
                    if (localItem.IsShared)
                    {
                        KeyChainFactory.SharedChain.AddOrEditItem(kcItem);
                    }
                    else
                    {
                        KeyChainFactory.MonitorSharedChain.AddOrEditItem(kcItem);
                    }
                    // The primary chain receives every written item, whatever its shared flag.
                    KeyChainFactory.PrimaryChain.AddOrEditItem(kcItem);
                }
            }

            // The count is the whole batch size, so a batch of 3 with one password-less item still
            // reports 3.
            _statsController.ReportEvent("CredentialsOutOfSync"
                                       , "CredentialsSynchronizerManager"
                                       , "Out of Sync Credentials Status Report"
                                       , Tuple.Create<string, object>("out_of_sync_credentials_count", $"{list.Count}")
                                       , Tuple.Create<string, object>("out_of_sync_credentials_ids", string.Join(",", list) ?? ""));
        }

        public IEnumerable<MonitorKeyChainItem> GetCredentials(string[] credentialsId)
        {
            var monitorKeyChainItems = new HashSet<MonitorKeyChainItem>();

            var itemCollection = new List<KeyChainItem>();
            // Keys are matched exactly against the requested IDs, in both chains.
            itemCollection.AddRange(KeyChainFactory.MonitorSharedChain.GetItems().Where(c => credentialsId.Contains(c.Key)));
            itemCollection.AddRange(KeyChainFactory.SharedChain.GetItems().Where(c => credentialsId.Contains(c.Key)));

            itemCollection.ForEach(c => monitorKeyChainItems.Add(new MonitorKeyChainItem(c)));

            // A key found in both chains gives two items, so the result is narrowed to one per
            // KeyChainId.
            return monitorKeyChainItems.DistinctBy(item=>item.KeyChainId);
        }
    }
}
