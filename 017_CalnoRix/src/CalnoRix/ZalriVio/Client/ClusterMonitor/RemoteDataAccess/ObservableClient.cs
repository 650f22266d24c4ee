/*
 * Client-side handle for one remote observable: it polls a data node for record events, gathers an
 * initial snapshot, and then forwards add, update and remove events to caller-supplied callbacks.
 * Callbacks are set through the chaining On* methods. Activate then registers the handle with the
 * owning MonitorCluster, and each PullUpdates call fetches events past the stored event index from
 * the node named by RemoteNode. The _activated flag, guarded by _lock, gates delivery, and faults,
 * Disconnect and Dispose clear it. Dispose also unregisters the handle from the cluster and from
 * its node.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using RecordEventType = PRINENOR.Package.RecordEventType;
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class ObservableClient : IDisposable
    {
        string _observableId;
        CreateObservableRequest _req;
        /// <summary>
        /// Collects Snapshot records until the None event that ends the snapshot, is handed to the
        /// snapshot callback, and is then set to null.
        /// </summary>
        List<ZalriVioRecordData> _initialList;
        /// <summary>
        /// Holds change events that arrive before and after the snapshot; nothing is dispatched
        /// from it until the snapshot has been handed over.
        /// </summary>
        OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData> _initialBuffer;
        volatile bool _disposed;
        volatile bool _activated;

        Action<IEnumerable<ZalriVioRecordData>> _onInitial;
        Action<OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData>> _onDispatch;
        Action<ZalriVioRecordData> _onAdd;
        Action<ZalriVioRecordData> _onRemove;
        Action<ZalriVioRecordData> _onUpdate;
        Action _onDisconnected;
        Action _onPullUpdate;
        Action<Exception> _onError;

        private MonitorCluster _owner;
        /// <summary>
        /// Position in the remote event stream, sent with each pull and replaced by the index the
        /// node returns, so the next pull continues from there.
        /// </summary>
        private int _eventIndex;
        /// <summary>
        /// Stays true until the first None event, which marks the end of the snapshot.
        /// </summary>
        private bool _awaitingInitial = true;
        private object _lock = new object();

        /// <summary>
        /// Stores the request and identifiers only; no remote call is made, and the client stays
        /// inactive until Activate.
        /// </summary>
        public ObservableClient(CreateObservableRequest req, string observableId, string remoteNode, MonitorCluster cluster)
        {
            _req = req;
            _observableId = observableId;
            _initialList = new List<ZalriVioRecordData>();
            _initialBuffer = new OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData>();
            RemoteNode = remoteNode;
            _owner = cluster;
        }

        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess");
        public ResourceDescriptor Resource
        {
            get
            {
                return _req.Resource;
            }
        }

        public string ObservableId
        {
            get
            {
                return _observableId;
            }
        }

        public string RemoteNode { get; private set; }

        /// <summary>
        /// Joins the resource's name, index property and key with underscores, so Orders, Id and 42
        /// give Orders_Id_42.
        /// </summary>
        public string ObserbvableName
        {
            get
            {
                return $"{Resource.ResourceName}_{Resource.IndexProperty}_{Resource.Key}";
            }
        }


        /// <summary>
        /// Throws once disposed, and otherwise marks the client active and registers it with the
        /// owning cluster. Dispose takes the same lock, so a dispose cannot fall between the check
        /// and the registration.
        /// </summary>
        public void Activate()
        {
            lock (_lock)
            {
                if (_disposed)
                    throw new ObjectDisposedException("Observable was disposed.");
                _activated = true;
                _owner.AddObservable(this);
            }
        }

        /// <summary>
        /// Does nothing when the client is not active. Otherwise it runs the disconnected callback
        /// and records a Disconnect status; if either throws, the exception goes to the fault
        /// callback instead of the caller. Both paths leave the client inactive.
        /// </summary>
        public void Disconnect()
        {
            lock (_lock)
            {
                if (false == _activated)
                {
                    return;
                }
                try
                {
                    _onDisconnected?.Invoke();
                    _owner.Diagnostics.SetResourceStatus(_observableId, "Disconnect");
                }
                catch (Exception ex)
                {
                    _activated = false;
                    _onError?.Invoke(ex);
                }
                _activated = false;
            }
        }

        /// <summary>
        /// Returns early without contacting the node while the cluster is in state changes, while
        /// the client is inactive, or when the remote node is not known.
        /// </summary>
        public void PullUpdates()
        {
            if (_owner.InStateChanges)
                return;

            if (false == _activated)
            {
                return;
            }
            var updateReq = new GetObservableUpdatesRequest()
            {
                ObservableId = _observableId,
                EventIndex = _eventIndex
            };

            GetObservableUpdatesResponse resp = null;

            var node = _owner.GetNode(this.RemoteNode);
            if (node == null)
            {
                _logger.Debug($"Skipping PullUpdates because node {this.RemoteNode} was not found");
                return;
            }
            try
            {
                // A non-zero error code is turned into RemoteObservationException so it takes the
                // fault path below.
                resp = node.GetDataNode().Proxy.PullUpdates(updateReq);
                if (resp.ErrorCode != 0)
                    throw new RemoteObservationException(resp.ErrorCode);

                _eventIndex = resp.EventIndex;

                _onPullUpdate?.Invoke();
                node.SetResourceStatus(_observableId, "PullUpdates");
            }
            catch (RemoteObservationException ex)
            {
                // A remote error deactivates the client. The fault callback runs only if the
                // client was still active and not disposed, so a client that is already stopped
                // raises no fault.
                if (_activated && !_disposed && _onError != null)
                {
                    _onError(ex);
                }

                _activated = false;
                _owner.Diagnostics.SetResourceStatus(_observableId, $"Faulted {ex.ErrorCode}");
                return;
            }
            catch (Exception ex)
            {
                // Other exceptions only record a status; the client stays active, so a later pull
                // can try again.
                _owner.Diagnostics.SetResourceStatus(_observableId, "Failed - " + ex.GetType().Name);
                return;
            }

            // Change events go into the ordered buffer and snapshot records into the list; other
            // types, None included, pass through the switch with no effect.
            foreach (var ev in resp.Events.Events)
            {
                switch (ev.EventType)
                {
                    case RecordEventType.Add:
                        _initialBuffer.EnqueueAdd(ev.Data);
                        break;
                    case RecordEventType.Update:
                        _initialBuffer.EnqueueUpdate(ev.Data);
                        break;
                    case RecordEventType.Remove:
                        _initialBuffer.EnqueueRemove(ev.Data);
                        break;
                    case RecordEventType.Snapshot:
                        _initialList.Add(ev.Data);
                        break;
                }

                // Acts once only; later end-of-snapshot (None) events are ignored because the flag is
                // already cleared.
                if (ev.EventType == RecordEventType.None && _awaitingInitial)
                {
                    _awaitingInitial = false;
                    lock (_lock)
                    {
                        // If the client was deactivated or the cluster entered state changes, this
                        // returns before the snapshot callback runs. The flag is already cleared,
                        // so the snapshot is not offered again.
                        if (!_activated)
                            return;

                        // any state change on the cluster frees us
                        if (_owner.InStateChanges)
                            return;

                        _onInitial?.Invoke(_initialList);
                    }
                    // The snapshot list is released after delivery; any later Snapshot event
                    // would fail on the null list.
                    _initialList = null;
                }
            }

            // Buffered changes are dispatched only once the snapshot stage has ended, so they
            // never go out ahead of the snapshot, and the whole buffer is drained at once.
            if (false == _awaitingInitial)
            {
                if (_initialBuffer.Count > 0)
                {
                    var buffer = _initialBuffer.DequeueAll();

                    lock (_lock)
                    {
                        if (!_activated)
                            return;

                        // any state change on the cluster frees us
                        if (_owner.InStateChanges)
                            return;

                        try
                        {
                            // When a dispatch callback is set, it receives the whole buffer and
                            // the per-event callbacks are not used. Otherwise the buffer replays
                            // its events through the add, remove and update callbacks.
                            if (_onDispatch != null)
                                _onDispatch(buffer);
                            else
                                buffer.Run(_onAdd, _onRemove, _onUpdate);
                        }
                        catch (Exception ex)
                        {
                            // A throwing callback deactivates the client, so later pulls return
                            // early until it is activated again.
                            _activated = false;
                            _owner.Diagnostics.SetResourceStatus(_observableId, "Faulted " + ex.Message);
                            _logger.Error("Failed to dispatch buffer for observable " + _observableId, ex);

                            if (_onError != null)
                                _onError(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each On* method replaces any earlier callback of its kind and returns this client, so
        /// registrations can be chained before Activate.
        /// </summary>
        public ObservableClient OnSnapshot(Action<IEnumerable<ZalriVioRecordData>> readCallback)
        {
            _onInitial = readCallback;
            return this;
        }
        public ObservableClient OnDispatch(Action<OrderedEventBuffer<ZalriVioRecordData, ZalriVioRecordData, ZalriVioRecordData>> dispatchCallback)
        {
            _onDispatch = dispatchCallback;
            return this;
        }
        public ObservableClient OnAdd(Action<ZalriVioRecordData> addCallback)
        {
            _onAdd = addCallback;
            return this;
        }
        public ObservableClient OnRemove(Action<ZalriVioRecordData> removeCallback)
        {
            _onRemove = removeCallback;
            return this;
        }
        public ObservableClient OnUpdate(Action<ZalriVioRecordData> updateCallback)
        {
            _onUpdate = updateCallback;
            return this;
        }
        public ObservableClient OnDisconnected(Action disconnected)
        {
            _onDisconnected = disconnected;
            return this;
        }

        public ObservableClient OnFaulted(Action<Exception> faulted)
        {
            _onError = faulted;
            return this;
        }

        public ObservableClient OnPullUpdate(Action pullUpdateCallback)
        {
            _onPullUpdate = pullUpdateCallback;
            return this;
        }

        /// <summary>
        /// Only the first call acts. Disconnect runs while the lock is still held; the lock is
        /// re-entrant for the same thread, so Disconnect still runs the disconnected callback if
        /// the client is active. Unregistering from the cluster and the node happens after the lock
        /// is released.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
                Disconnect();
            }

            _owner.RemoveObservable(this);
            var node = _owner.GetNode(this.RemoteNode);
            if (node == null)
                return;
            node.RemoveResource(this);
        }
    }

    /// <summary>
    /// Carries the non-zero error code from a pull response; PullUpdates writes it into the faulted
    /// status.
    /// </summary>
    public class RemoteObservationException : Exception
    {

        public RemoteObservationException(int errorCode)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
