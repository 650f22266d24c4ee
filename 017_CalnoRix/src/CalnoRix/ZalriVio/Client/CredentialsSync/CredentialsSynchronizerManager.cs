/*
 * Periodically brings every monitor node in the cluster up to date with the newest copy of each
 * shared credential. Init reads the pass interval from the registry and creates the reporter, so
 * it must run before Start. Start launches a background loop that runs one sync pass and then
 * waits between passes. Each pass resets the shared status map and the most-updated tracker, then
 * collects statuses from the local node and from the other monitors. It asks the helper which
 * keychain items each node is missing, fetches those items from the nodes that hold the newest
 * copies, and pushes them to the nodes that need them. Stop cancels the loop's token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.Instructions.Extensions;
using CalnoRix.ZalriVio.Common.Access;
using CalnoRix.ZalriVio.Client.Instructions;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Common;
using CalnoRix.General;
using CalnoRix.Services;
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Client.CredentialsSync
{
    /// <summary>
    /// Implements IRepetitiveJob through Init, Start and Stop; Dispose does nothing, so Stop is the
    /// only way to end the loop.
    /// </summary>
    public class CredentialsSynchronizerManager : IRepetitiveJob, IDisposable
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("CredentialsSynchronizerManager");
        private readonly ClusterMonitor.NodesManager.IClusterController _monitorCluster;
        private readonly IMonitorCredSynchronizerService _localNodeCredService;
        private readonly IMostUpdateCredentialsManager _mostUpdateCredentialsManager;
        private readonly IMonitorsCredentialsSynchronizerHelper _otherMonitorsCredentialsSynchronizer;
        private readonly IStatsController _statsController;
        /// <summary>
        /// Interval in minutes between passes, used when the registry value is missing or not
        /// positive.
        /// </summary>
        private const int _defaultTimeDelay = 5;
        /// <summary>
        /// Minutes to wait between passes; set only by Init.
        /// </summary>
        private int _timeDelay;
        /// <summary>
        /// Maps node ID to the status that node reported in the current pass; rebuilt at the start
        /// of each pass and read again by PushCredentials.
        /// </summary>
        private Dictionary<string, MonitorCredentialsStatusResponse> _monitorCredentialsStatus;
        /// <summary>
        /// Controls the running loop; Start replaces it only when it is absent or already
        /// cancelled.
        /// </summary>
        CancellationTokenSource _tokenSource;
        RemediateCredentialsReporter _remediateCredentialsReporter;
        private IMonitorClientsComponent _monitorClientsComponent;

        public CredentialsSynchronizerManager( ClusterMonitor.NodesManager.IClusterController monitorCluster,
            IMonitorCredSynchronizerService localNodeCredService, IMostUpdateCredentialsManager mostUpdateCredentialsManager, 
            IMonitorsCredentialsSynchronizerHelper otherMonitorsCredentialsSynchronizer, IStatsController statsController,
            IMonitorClientsComponent monitorClientsComponent)
        {
            _monitorCluster = monitorCluster;
            _localNodeCredService = localNodeCredService;
            _mostUpdateCredentialsManager = mostUpdateCredentialsManager;
            _otherMonitorsCredentialsSynchronizer = otherMonitorsCredentialsSynchronizer;
            _statsController = statsController;
            _monitorClientsComponent = monitorClientsComponent;
        }

        /// <summary>
        /// Guards the check-and-replace of _tokenSource so concurrent Start calls create at most
        /// one token source and one loop.
        /// </summary>
        readonly object _lockObj = new object();

        public void Init()
        {
            _log.Debug("CredentialsSynchronizerManager Init");
            _timeDelay = RegistryUtils.GetValueOrDefault("HKEY_LOCAL_MACHINE\\SOFTWARE\\CalnoRix\\ZalriVio\\", "SyncCredentialsTimer", _defaultTimeDelay);
            // A zero or negative registry value is replaced by the default; for example, a stored
            // 0 becomes 5 minutes instead of starting each pass immediately after the previous
            // one.
            if (_timeDelay <= 0)
            {
                _timeDelay = _defaultTimeDelay;
            }
            _remediateCredentialsReporter = new RemediateCredentialsReporter(_statsController);
        }

        public void Start()
        {
            lock (_lockObj)
            {
                // A live, uncancelled source means a loop is already running, so Start returns;
                // after Stop the source is cancelled, and a new one is created so the loop can
                // restart.
                if (_tokenSource == null || _tokenSource.IsCancellationRequested)
                {
                    _tokenSource = new CancellationTokenSource();
                }
                else
                {
                    return;
                }
        }
            #pragma warning disable 4014
            Task.Delay(TimeSpan.FromMinutes(_timeDelay), _tokenSource.Token);
            // StartLoop returns without waiting, and the loop keeps running on the thread pool
            // until the token is cancelled.
            StartLoop(_tokenSource.Token);
            #pragma warning restore 4014
        }

        /// <summary>
        /// Runs one pass immediately, then waits _timeDelay minutes before each further pass.
        /// StartNew with an async lambda returns an outer task that completes at the first await,
        /// and nothing here waits on it.
        /// </summary>
        public void StartLoop(CancellationToken token)
        {
            var task = Task.Factory.StartNew(async () =>
            {
                // Cancellation is checked only between passes, so a pass that is already running
                // finishes. A cancel during the wait makes Task.Delay throw, which ends the loop.
                while (!token.IsCancellationRequested)
                {
                    await SyncMonitorsCredentials();
                    await Task.Delay(TimeSpan.FromMinutes(_timeDelay), token);
                }
            }, token);
        }

        /// <summary>
        /// Start must have run first, because _tokenSource is created there.
        /// </summary>
        public void Stop()
        {
            _log.Debug("CredentialsSynchronizerManager Stop");
            _tokenSource.Cancel();
        }

        private async Task SyncMonitorsCredentials()
        {
            try
            {
                _log.Debug("CredentialsSynchronizerManager SyncMonitorsCredentials");
                // Both the map and the tracker are reset so that statuses from nodes that stop
                // answering do not carry into the next pass.
                _monitorCredentialsStatus = new Dictionary<string, MonitorCredentialsStatusResponse>();
                _mostUpdateCredentialsManager.Clear();
                // Local status is gathered before the other monitors. Both feed the same tracker,
                // which then knows which node holds the newest copy of each keychain item.
                await UpdateFromLocalNode();
                await UpdateCredentialsStatus();

                // Case-insensitive union across nodes, so an item needed by several nodes is
                // fetched once; for example, node A needing x and y and node B needing Y and z
                // gives the set {x, y, z}.
                var keyChainItemsIdToUpdate = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                // Keeps each node's own list so PushCredentials sends a node only the items it
                // lacks.
                var nodeIdToKeyChainItems = new Dictionary<string, List<string>>();

                foreach (var nodeId in _monitorCredentialsStatus.Keys)
                {
                    var keyChainItemsIds = _otherMonitorsCredentialsSynchronizer.GetNeededToUpdateCredentials(_mostUpdateCredentialsManager,
                                                                _monitorCredentialsStatus[nodeId].CredentialsStatus.ToList());
                    keyChainItemsIdToUpdate.AddMany(keyChainItemsIds);
                    nodeIdToKeyChainItems[nodeId] = keyChainItemsIds;
                }

                // When no node is behind, nothing is fetched or pushed in this pass.
                if (keyChainItemsIdToUpdate.Count > 0)
                {
                    var monitorKeyChainItems = GetSharedCredentialsFromMonitors(keyChainItemsIdToUpdate.ToList());
                    await PushCredentials(monitorKeyChainItems, nodeIdToKeyChainItems);
                }

                _log.Debug("CredentialsSynchronizerManager finished sync run");
            }
            catch (Exception e)
            {
                // Any failure in a pass is logged and swallowed, so the loop moves on to the next
                // pass.
                _log.Debug("CredentialsSynchronizerManager error on SyncMonitorsCredentials", e);
            }
        }

        /// <summary>
        /// Items whose newest copy is on the local node are read directly from the local service.
        /// Items held by other nodes are grouped so each remote node gets one batched request. Keys
        /// with no known most-updated node are skipped and are missing from the returned map.
        /// </summary>
        private Dictionary<string, MonitorKeyChainItem> GetSharedCredentialsFromMonitors(List<string> keyChainItemsId)
        {
            var monitorKeyChainItems = new Dictionary<string, MonitorKeyChainItem>();

            var nodesIdToKeyChainRequest = new Dictionary<string, List<string>>();

            foreach (var key in keyChainItemsId)
            {
                var mostUpdateMonitorToGetFrom = _mostUpdateCredentialsManager.GetMostUpdatedCredentials(key)?.NodeId;

                if (mostUpdateMonitorToGetFrom != null)
                {
                    if (mostUpdateMonitorToGetFrom == _monitorCluster.Cluster.LocalNode.ID)
                    {
                        var credentials = _localNodeCredService.GetCredentials(new[] { key }).FirstOrDefault();

                        // A null from the local service leaves the key out of the result, so
                        // nothing is pushed for it.
                        if (credentials != null)
                            monitorKeyChainItems.Add(key, credentials);
                    }
                    else
                    {
                        // Groups keys by source node; for example, keys a and b newest on N2 and
                        // key c newest on N3 give {N2: [a, b], N3: [c]}, which means two requests.
                        if (!nodesIdToKeyChainRequest.ContainsKey(mostUpdateMonitorToGetFrom))
                        {
                            nodesIdToKeyChainRequest[mostUpdateMonitorToGetFrom] = new List<string>(new[] { key });
                        }
                        else
                        {
                            nodesIdToKeyChainRequest[mostUpdateMonitorToGetFrom].Add(key);
                        }
                    }
                }
            }

            nodesIdToKeyChainRequest.ForEach(nodeIdToKeys =>
            {
                var credentialsRequestList = new List<GetSharedCredentialsRequest>();
                nodeIdToKeys.Value.ForEach(keyChainId =>
                {
                    credentialsRequestList.Add(new GetSharedCredentialsRequest { KeyChainId = keyChainId });
                });
                // Each node's request has its own try, so a failing node is logged and the
                // remaining nodes are still queried.
                try
                {
                    _log.Debug($"CredentialsSynchronizerManager sending GetMultipleMonitorCredentials request node_id:{nodeIdToKeys.Key}");
                    GetSharedCredentialsResponse[] res = null;
                    // A node that is missing from the monitors model gets no request.
                    if (_monitorClientsComponent.Model.GetMonitors().TryGetValue(nodeIdToKeys.Key, out IBelmeZoService monitor))
                        monitor.GetMultipleMonitorCredentials(credentialsRequestList.ToArray());
                    if (res != null)
                    {
                        _log.Debug($"CredentialsSynchronizerManager received credentials node_id:{nodeIdToKeys.Key}");
                        res.ForEach(keyAndCreds =>
                            monitorKeyChainItems.Add(keyAndCreds.Creds.KeyChainId, keyAndCreds.Creds));
                    }
                    else
                    {
                        _log.Debug($"CredentialsSynchronizerManager received credentials null node_id:{nodeIdToKeys.Key}");
                    }
                }
                catch (Exception e)
                {
                    _log.Debug($"CredentialsSynchronizerManager Could not receive credentials node_id:{nodeIdToKeys.Key}", e);
                }
            });

            return monitorKeyChainItems;
        }



        /// <summary>
        /// Only nodes with a status in this pass and a non-empty needed list are handled. The local
        /// node is updated inline, while remote nodes are pushed concurrently and awaited together.
        /// </summary>
        private async Task PushCredentials(Dictionary<string, MonitorKeyChainItem> monitorKeyChainItems, Dictionary<string, List<string>> nodeIdToKeyChainItems)
        {
            var pushTasks = new List<Task>();
            foreach (var nodeId in _monitorCredentialsStatus.Keys)
            {
                var keyChainIdToPush = new List<string>();

                if (nodeIdToKeyChainItems.TryGetValue(nodeId, out keyChainIdToPush))
                {
                    if (keyChainIdToPush.Count > 0)
                    {
                        if (nodeId == _monitorCluster.Cluster.LocalNode.ID)
                        {
                            // Only fetched items can be pushed; a needed ID that is missing from
                            // the fetched map is dropped without notice.
                            var localMonitorKeyChainItems = monitorKeyChainItems.Values
                                                            .Where(item => keyChainIdToPush.Contains(item.KeyChainId)).ToList();
                            // The push is reported before the update runs. If
                            // UpdateMonitorCredentials throws, the exception leaves this method
                            // and ends the pass through the catch in SyncMonitorsCredentials.
                            _remediateCredentialsReporter.ReportPushCredentials(new PushCredentialsReporterData()
                            {
                                Origin = "HealthCheck",
                                ReceivingMonitor = nodeId,
                                PushingMonitor = nodeId,
                                CredentialsList = localMonitorKeyChainItems.Select(x => new CredentialsReportData(x)).ToList()
                            });
                            _localNodeCredService.UpdateMonitorCredentials(localMonitorKeyChainItems);
                            _log.Debug($"CredentialsSynchronizerManager finished to update local node node_id:{nodeId}");
                        }
                        else
                        {
                            var pushTask = PushCredentialsToMonitor(keyChainIdToPush,
                                                        monitorKeyChainItems, nodeId);

                            pushTasks.Add(pushTask);
                        }
                    }
                }
            }

            // PushCredentialsToMonitor catches its own exceptions, so this wait completes after
            // every remote push has finished.
            await Task.WhenAll(pushTasks);

            _log.Debug("CredentialsSynchronizerManager finished to update the credentials status");
        }

        private async Task UpdateCredentialsStatus()
        {
            var otherMonitorsNodesIdToCredentialsStatus = await _otherMonitorsCredentialsSynchronizer.GetOtherMonitorsCredentialsStatus();
            foreach (var pair in otherMonitorsNodesIdToCredentialsStatus)
            {
                // The status is written into the per-pass map so the loop in
                // SyncMonitorsCredentials and PushCredentials visit this node.
                _monitorCredentialsStatus[pair.Key] = pair.Value;
                _mostUpdateCredentialsManager.UpdateMostUpdatedCredentialsStatus(pair.Key, pair.Value);
            }
        }

        private async Task UpdateFromLocalNode()
        {
            _log.VerboseFormat("CredentialsSynchronizerManager UpdateFromLocalNode");
            var nodeId = _monitorCluster.Cluster.LocalNode.ID;
            var credentialsStatus = await _localNodeCredService.GetMonitorCredentialsStatus();
            // Stored under the local node's ID so PushCredentials recognizes this node and updates
            // it locally instead of making a remote call.
            _monitorCredentialsStatus[nodeId] = credentialsStatus;
            _mostUpdateCredentialsManager.UpdateMostUpdatedCredentialsStatus(nodeId, _monitorCredentialsStatus[nodeId]);
        }

        /// <summary>
        /// Pushes the needed items to one remote node. Errors are caught and reported here, so one
        /// node's failure does not stop pushes to the others.
        /// </summary>
        private async Task PushCredentialsToMonitor(List<string> keyChainIdToPush,
                                            Dictionary<string, MonitorKeyChainItem> monitorKeyChainItems, string nodeId)
        {
            try
            {
                var monitorKeyChainItemsToSend = monitorKeyChainItems.Values
                                                .Where(item => keyChainIdToPush.Contains(item.KeyChainId))
                                                .ToList();
                _remediateCredentialsReporter.ReportPushCredentials(new PushCredentialsReporterData()
                {
                    Origin = "HealthCheck",
                    ReceivingMonitor = nodeId,
                    PushingMonitor = nodeId,
                    CredentialsList = monitorKeyChainItemsToSend.Select(x => new CredentialsReportData(x)).ToList()
                });

                var monitorService = ServiceDirector.GetService<IMonitorClientsComponent>();
                if (_monitorClientsComponent.Model.GetMonitors()
                    .TryGetValue(nodeId, out IBelmeZoService remoteMonitorWcfService))
                {
                    // The synchronous remote call runs on the thread pool, so calls to several
                    // nodes can overlap while PushCredentials waits on all of them.
                    var remediateResponse = await Task.Factory.StartNew(() => remoteMonitorWcfService.ResolveCredentials(
                       new ResolveCredentialsRequest() { MonitorKeyChainItems = new Collection<MonitorKeyChainItem>(monitorKeyChainItemsToSend), Origin = "HealthCheck" }));
                    _log.Debug(string.Format("CredentialsSynchronizerManager remediating monitor done nodeId:{0} hasErrors:{1} errors:{2}", nodeId, remediateResponse.HasErrors, string.Join(", ", remediateResponse.MonitorErrorsInfo.AllErrors)));
                }
                else
                {
                    _log.Debug("Monitor with nodeId:" + nodeId + " is not found in available monitors collections");
                }
            }
            catch (Exception e)
            {
                // Any exception, including a failed remote call, becomes an error report that
                // lists every ID this node still needed.
                _remediateCredentialsReporter.ReportError(new ErrorCredentialsReporterData()
                {
                    NodeId = nodeId,
                    ErrorMessage = e.Message,
                    Message = "Failed to update credentials",
                    OutdatedCredentialsIds = keyChainIdToPush
                });
            }
        }

        #region IDisposable
        public void Dispose()
        {
        }
        #endregion IDisposable
    }
}
