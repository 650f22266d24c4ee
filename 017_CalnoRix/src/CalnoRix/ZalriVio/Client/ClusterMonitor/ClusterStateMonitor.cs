/*
 * Watches the records of the "Nodes" resource in the "Cluster" database catalog and raises events
 * when nodes are added, removed or updated. The constructor attaches the handlers, but records
 * flow only after Init activates the observable. Init runs once under a lock; later calls just
 * log. Each handler catches and logs any exception a subscriber throws, so the exception does not
 * travel back into the observable.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataModels.ClusterState;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.ClusterMonitor.Shared.DataStructure;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class ClusterStateMonitor : IClusterStateMonitor
    {
        private bool _isInitialized = false;
        private readonly DBRecordObservable _clusterStateObservable;
        private readonly ILog _log = LogManager.GetLogger("ClusterStateMonitor");
        private readonly object _instanceLock = new object();

        public ClusterStateMonitor(MonitorCluster monitorCluster)
        {
            _clusterStateObservable = monitorCluster.DBCatalog["Cluster"]
                .CreateRecordObservable(new ResourceDescriptor("Nodes", RecordsDBQueryType.Records));
            _clusterStateObservable.Stats.Owner = nameof(ClusterStateMonitor);

            // Handlers are attached before Init activates the observable, so no change arrives
            // before they are in place.
            _clusterStateObservable
                .OnAdd(OnNodeAdded)
                .OnRemove(OnNodeRemoved)
                .OnUpdate(OnNodeUpdated);
        }

        public event Action<IRecordEventArgs> NodeUpdated;

        public event Action<IRecordEventArgs> NodeAdded;

        public event Action<IRecordEventArgs> NodeRemoved;

        public void Init()
        {
            lock (_instanceLock)
            {
                // A repeated call returns here without activating the observable a second time.
                if (_isInitialized)
                {
                    _log.Debug("ClusterStateMonitor already initialized");
                    return;
                }

                _clusterStateObservable.Activate();
                _isInitialized = true;
            }

            // Logged outside the lock, and reached only by the call that actually activated the
            // observable.
            _log.Debug("ClusterStateMonitor initialized");
        }

        private void OnNodeUpdated(UpdateRecordEventArgs e)
        {
            try
            {
                // If one subscriber throws, the multicast invoke stops there, so later subscribers
                // miss this update; the exception is logged and not rethrown.
                NodeUpdated?.Invoke(e);
            }
            catch (Exception ex)
            {
                _log.Error("Error in NodeUpdated event", ex);
            }
        }

        private void OnNodeRemoved(IRecordEventArgs e)
        {
            try
            {
                _log.Debug($"Node Removed: {e.Record.ID}");
                NodeRemoved?.Invoke(e);
            }
            catch (Exception ex)
            {
                _log.Error("Error in NodeRemoved event", ex);
            }
        }

        private void OnNodeAdded(IRecordEventArgs e)
        {
            try
            {
                _log.Debug($"Node Added: {e.Record.ID}");
                NodeAdded?.Invoke(e);
            }
            catch (Exception ex)
            {
                _log.Error("Error in NodeAdded event", ex);
            }
        }
    }
}
