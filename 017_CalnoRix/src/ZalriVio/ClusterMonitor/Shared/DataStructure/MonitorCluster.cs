using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.WebSocket;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Connections;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    /// <summary>
    /// The cluster as this node sees it: its databases, the nodes it knows (the local one among
    /// them), the coordinator, the tokens it holds for other nodes and the remote observables it
    /// opened. The coordinator is the master of the claim this member joined under; the state
    /// machine sets it when the member takes a position and clears it when the member leaves.
    /// </summary>
    public class MonitorCluster : IMonitorCluster, IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("ClusterMonitor");

        private readonly IRecordsDB _recordsDB;
        private readonly ConcurrentDictionary<string, string> _tokensByAddress = new ConcurrentDictionary<string, string>();
        private readonly List<ObservableClient> _observables = new List<ObservableClient>();
        private readonly object _coordinatorLock = new object();
        private string _coordinatorId;
        private bool _isDisposed;

        public MonitorCluster(IRecordsDB recordsDB, IServiceFactory serviceFactory)
        {
            _recordsDB = recordsDB;
            ServiceFactory = serviceFactory;
            DBCatalog = new Dictionary<string, IRecordsDB>();
            Nodes = new ClusterNodesCollection(this);
        }

        /// <summary>
        /// The cluster's databases by name ("Cluster", "Coordinator", "Diagnostics", ...).
        /// </summary>
        public Dictionary<string, IRecordsDB> DBCatalog { get; private set; }

        public IServiceFactory ServiceFactory { get; private set; }

        public ClusterDiagnostic Diagnostics { get; set; }

        /// <summary>
        /// Set by the controller when it takes this cluster.
        /// </summary>
        public IClusterController Controller { get; set; }

        public MonitorAuthStats TokensStats { get; set; }

        public ITokenGeneratorServerSide TokenGeneratorServerSide { get; set; }

        public IAuthKeyPairProvider AuthProvider { get; set; }

        public IWebSocketChannelManager WebSocketChannelManager
        {
            get { return ServiceDirector.TryGetService<IWebSocketChannelManager>(); }
        }

        public ClusterNodesCollection Nodes { get; private set; }

        public LocalClusterNode LocalNode { get; private set; }

        public string LocalNodeId
        {
            get { return LocalNode?.ID; }
        }

        /// <summary>
        /// The sites of the organization, as the sites component holds them; empty without it.
        /// </summary>
        public IReadOnlyCollection<ClusterSiteModel> Sites
        {
            get
            {
                return ServiceDirector.TryGetService<IClusterSitesComponent>()?.ClusterSites
                       ?? (IReadOnlyCollection<ClusterSiteModel>)new ClusterSiteModel[0];
            }
        }

        /// <summary>
        /// Every monitor configured for the organization, whether or not it has joined.
        /// </summary>
        public IEnumerable<MonitorClientModel> PotentialNodes
        {
            get
            {
                return ServiceDirector.TryGetService<IMonitorClientsComponent>()?.Model
                       ?? Enumerable.Empty<MonitorClientModel>();
            }
        }

        /// <summary>
        /// True while the member moves between cluster positions.
        /// </summary>
        public bool InStateChanges { get; internal set; }

        public ClusterNode Coordinator
        {
            get
            {
                string coordinatorId = _coordinatorId;
                return coordinatorId == null ? null : Nodes.GetNode(coordinatorId);
            }
        }

        public string CoordinatorId
        {
            get { return _coordinatorId; }
        }

        public event EventHandler ClusterJoined;

        public event EventHandler CoordinatorIsUnavailable;

        public IRecordsDB GetRecordsDB()
        {
            return _recordsDB;
        }

        public ClusterNode GetNode(string nodeId)
        {
            return Nodes.GetNode(nodeId);
        }

        /// <summary>
        /// Makes a node from its record data and adds it to the nodes (and so to the Nodes table).
        /// </summary>
        public ClusterNode BuildNode(bool isLocal, ZalriVioRecordData data)
        {
            paRecord record = _recordsDB.CreateRecord(_recordsDB.CreateCreationParams(data));
            ClusterNode node;
            if (isLocal)
            {
                LocalNode = new LocalClusterNode(this, record, ServiceFactory);
                node = LocalNode;
            }
            else
            {
                node = new ClusterNode(this, record, ServiceFactory);
            }

            return Nodes.AddOrUpdateNode(node);
        }

        /// <summary>
        /// Queries the resource on every node the filter lets through; nodes that do not answer
        /// are left out of the result, which is keyed by node id.
        /// </summary>
        public Dictionary<string, ZalriVioRecordData[]> QueryNodes(ResourceDescriptor resource, Func<ClusterNode, bool> filter)
        {
            var result = new Dictionary<string, ZalriVioRecordData[]>();
            foreach (var node in Nodes.GetNodes().Where(filter))
            {
                try
                {
                    var data = node.Query(resource);
                    if (data != null)
                    {
                        result[node.ID] = data;
                    }
                }
                catch (Exception ex)
                {
                    log.Warn($"Query of {resource.ResourceName} on node {node.ID} failed", ex);
                }
            }
            return result;
        }

        public void StoreToken(string nodeAddress, string token)
        {
            _tokensByAddress[nodeAddress] = token;
        }

        public string TryGetTokenForNodeAddress(string nodeAddress)
        {
            string token;
            return nodeAddress != null && _tokensByAddress.TryGetValue(nodeAddress, out token) ? token : null;
        }

        /// <summary>
        /// Forgets every address that holds this token; false when none held it.
        /// </summary>
        public bool RemoveToken(string token)
        {
            bool removed = false;
            foreach (var entry in _tokensByAddress.Where(c => c.Value == token).ToArray())
            {
                string ignored;
                removed |= _tokensByAddress.TryRemove(entry.Key, out ignored);
            }
            return removed;
        }

        public void AddObservable(ObservableClient observable)
        {
            lock (_observables)
            {
                if (!_observables.Contains(observable))
                {
                    _observables.Add(observable);
                }
            }
        }

        public void RemoveObservable(ObservableClient observable)
        {
            lock (_observables)
            {
                _observables.Remove(observable);
            }
        }

        public IEnumerable<ObservableClient> GetRemoteObservables()
        {
            lock (_observables)
            {
                return _observables.ToList();
            }
        }

        /// <summary>
        /// Sets the node this member now answers to (null when it answers to none). Raises
        /// ClusterJoined when a coordinator is set, CoordinatorIsUnavailable when it is cleared.
        /// </summary>
        internal void SetCoordinator(string coordinatorId)
        {
            EventHandler handler;
            lock (_coordinatorLock)
            {
                if (_isDisposed || string.Equals(coordinatorId, _coordinatorId, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _coordinatorId = coordinatorId;
                handler = coordinatorId == null ? CoordinatorIsUnavailable : ClusterJoined;
                log.Info($"Cluster coordinator is now '{coordinatorId ?? "none"}'");
            }
            handler?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            lock (_coordinatorLock)
            {
                if (_isDisposed)
                {
                    return;
                }
                _isDisposed = true;
            }
            foreach (var observable in GetRemoteObservables())
            {
                observable.Disconnect();
            }
            foreach (var node in Nodes.GetNodes())
            {
                node.Dispose();
            }
        }
    }
}
