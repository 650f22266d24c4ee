/*
 * Gives each remote cluster node a record-backed view of its properties and a pool of service
 * clients, one cached client per relative service address. A client is requested with
 * GetOrCreateClient. GetOrCreateClientGetter finds or builds a SafeClientGetter for that address,
 * and TryGetClient reuses the cached client while it is ready and recently active, or else
 * replaces it. Clients made here are registered in the cluster diagnostics table and marked
 * Disposed or Faulted when their events fire. Observables, observation buffers and DB binders
 * created through the node are tracked so that DisconnectAll or Dispose can tear them down.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FolderTreeSync;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Security;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    /// <summary>
    /// Reads node properties from NodeRecord and talks to the node through clients whose addresses
    /// are BaseAddress plus one of the relative addresses below.
    /// </summary>
    public class ClusterNode : Interfaces.IClusterNode, IDisposable
    {
        /// <summary>
        /// Each of these constants is appended to BaseAddress after a "/" to form a service
        /// endpoint, and is also the key under which that endpoint's client getter is cached.
        /// </summary>
        public const string relAddrMemberNodeService = "MemberNodeService";
        public const string relAddrDataNodeService = "DataNodeService";
        public const string relAddrTopologyService = "TopologyService";
        public const string relAddrCoordinatorService = "NodesManager";
        public const string relAddrRolesService = "RolesService";
        public const string relAddrRoleActivatorService = "RoleActivatorService";
        public const string relAddrLicenseRestrictionsOperationsService = "LicenseRestrictionsOperationsService";
        public const string relAddUploaderDriverService = "UploaderDriverService";
        public const string relAddrMonitorStatus = "MonitorStatusService";
        public const string relAddRepositoryTreeHandler = "RepositoryTreeHandler";
        public const string relGetKeysService = "GetKeysService";
        public const string relGraphConnector = "GraphConnector";
        public const string relClusterActions = "MgmtActions";
        public const string relAddrTestQuery = "ITestQueryService";
        public const string relAddrTestEndpoint = "TestEndpoint";
        public const string relAddrWelteTia = "WelteTia";
        public const string relActionService = "ActionService";
        public const string relActionArgumentService = "ActionArgumentService";
        public const string relAddrPerformanceStatus = "PerformanceStatus";
        public const string relAddrHealthCheckStatus = "HealthCheckStatus";
        public const string relAddrMonitorAuthenticationService = "MonitorAuthenticationService";
        public const string relUserMembershipService = "UserMembershipService";
        public const string relAddrConnectionReservationService = "ConnectionReservationService";
        public const string relActionNotificationService = "ActionNotificationService";
        public const string relMonitorManagerService = "MonitorManagerService";
        public const string relMonitorCredSynchronizerService = "MonitorCredentialsSynchronizerService";
        public const string relAddrOutboundConnectionService = "OutboundConnectionService";
        public const string relAllowedSitePermissionService = "SiteLevelPermissionEvaluatorService";
        public const string relAddrGlobalAggregationService = "GlobalAggregationService";
        public const string relAddrContinualNodeQueryService = "ContinualNodeQueryService";
        public const string relAddrTreeService = "TreeService";
        public const string relAddrFolderAggregationService = "FolderAggregationService";
        public const string relAddrOutboundExtensionService = "OutboundExtensionService";
        public const string relAddrRegistrationFailureEventsService = "RegistrationFailureEventsService";

        /// <summary>
        /// Set by InitTokenGenerator and passed to every client CreateClient builds.
        /// </summary>
        private ITokenGeneratorClientSide m_tokenGenerator;
        private paRecord m_nodeRecord;

        protected Interfaces.IServiceFactory serviceFactory;
        protected MonitorCluster cluster;

        protected static log4net.ILog log = log4net.LogManager.GetLogger("ClusterNode");

        /// <summary>
        /// Volatile so that a Dispose running on the finalizer thread or another thread sees the
        /// flag set by an earlier Dispose.
        /// </summary>
        private volatile bool isDisposed = false;

        /// <summary>
        /// One getter per relative address; DisconnectAll and Dispose dispose every entry and clear
        /// the map.
        /// </summary>
        private ConcurrentDictionary<string, SafeClientGetter> safeClientBuilders = new ConcurrentDictionary<string, SafeClientGetter>();
        /// <summary>
        /// Holds at most one cached client for one endpoint and decides, on each request, whether
        /// to reuse it or build a replacement, handing the replaced client to the destroy delegate.
        /// </summary>
        public class SafeClientGetter : IDisposable
        {
            /// <summary>
            /// Receives the getter's relative address; the delegate built in
            /// GetOrCreateClientGetter ignores it and uses the address it captured.
            /// </summary>
            public delegate Interfaces.IService CreateClientDel(string address);
            /// <summary>
            /// Receives the client to discard and a delay that DestroyClientAsynch passes to
            /// Task.Delay.
            /// </summary>
            public delegate void DestroyClientAsyncDel(Interfaces.IService client, int delayInMin);

            #region Members

            /// <summary>
            /// The cached client; it is replaced only inside the lock in TryGetClient.
            /// </summary>
            private ZalriVio.ClusterMonitor.Shared.Interfaces.IService _client;
            private readonly string _address;
            
            /// <summary>
            /// Stays null when the address contains no '/'.
            /// </summary>
            private readonly string _relativeAddress;
            private readonly CreateClientDel _createClient;
            private readonly DestroyClientAsyncDel _destroyClient;
            /// <summary>
            /// Serialises the re-check and replacement of _client in TryGetClient.
            /// </summary>
            private object _lock = new object();

            /// <summary>
            /// Result of TryCachedClient. Expired makes TryGetClient delay disposal of the old
            /// client, and the other two states make it dispose the old client at once.
            /// </summary>
            private enum ClientState
            {
                Connected,
                NotReady,
                Expired
            }

            /// <summary>
            /// Overwritten in the constructor. TryCachedClient compares it with elapsed
            /// TotalMinutes.
            /// </summary>
            private readonly int m_maxSafeNoneCommLifeSeconds = 5;
            #endregion Members


            #region Ctors

            public SafeClientGetter(string addr, 
                CreateClientDel createClient,
                DestroyClientAsyncDel destroyClient)
            {
                // The initialiser value of 5 is only kept if this assignment is removed.
                m_maxSafeNoneCommLifeSeconds = CalnoRix.ZalriVio.Utils.BindingRecieveTimeoutMin;
                _address = addr;
                // Takes the segment after the first '/' as the relative address, e.g. "a/b" gives
                // "b".
                var arr = _address.Split('/');
                if (arr.Length > 1)
                {
                    _relativeAddress = arr[1];
                }
                _createClient = createClient;
                _destroyClient = destroyClient;
            }
            #endregion Ctors

            /// <summary>
            /// Used only to compute the disposal delay for an expired client in TryGetClient.
            /// </summary>
            static int passwordExpirationHour = 2;
            /// <summary>
            /// Reports whether the candidate can be handed out. It fails as NotReady for a null or
            /// not-ready client, and fails as Expired when more than m_maxSafeNoneCommLifeSeconds
            /// minutes have passed since _client last sent a message. Any exception is swallowed
            /// and yields false with status NotReady.
            /// </summary>
            private bool TryCachedClient<T>(
                ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T> clientCandidate, out ClientState status)
            {
                status = ClientState.NotReady;
                try
                {
                    if (clientCandidate == null)
                        return false;
                    if (!clientCandidate.IsReady)
                    {
                        status = ClientState.NotReady;
                        return false;
                    }
                    // Reads the time from _client, not from the candidate; both callers pass
                    // _client cast to IClient<T>, so they are the same object.
                    if ((DateTime.UtcNow - _client.LastTimeMessageSent).TotalMinutes > m_maxSafeNoneCommLifeSeconds)
                    {
                        status = ClientState.Expired;
                        return false;
                    }
                    status = ClientState.Connected;
                    return true;
                }
                catch
                {
                    // Status stays NotReady here, so an exception leads to immediate disposal of
                    // the old client rather than a delayed one.
                    return false;
                }
            }

            /// <summary>
            /// With forceNew it returns a freshly created client that is neither cached nor tracked
            /// for destruction, so the caller owns it. Otherwise it tries the cached client without
            /// locking, then re-checks under the lock so that only one thread replaces it. A
            /// replacement that is null or local is returned without being cached.
            /// </summary>
            public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T> TryGetClient<T>(bool forceNew)
            {
                // Reached when GetOrCreateClient is called with isPersistentConnection false.
                if (forceNew)
                {
                    var newClient = _createClient(_relativeAddress);
                    return newClient as Client<T>;
                }
                else if (_client != null)
                {
                    // If T differs from the type the client was created for, the cast gives null
                    // and TryCachedClient reports NotReady.
                    var cClient = _client as ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T>;
                    if (TryCachedClient(cClient, out var status))
                    {
                        return cClient;
                    }
                }

                // Another thread may have replaced _client between the unlocked check and here, so
                // the check is repeated before creating anything.
                lock (_lock)
                {
                    // Zero means the old client is disposed immediately. For an expired client it
                    // becomes 2 * 60000 = 120000, which Task.Delay reads as milliseconds, so
                    // disposal happens about two minutes later.
                    int expTime = 0;
                    if (_client != null)
                    {
                        var cClient = _client as ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T>;
                        if (TryCachedClient(cClient, out var status))
                        {
                            return cClient;
                        }
                        //if expired
                        if (status == ClientState.Expired)
                            expTime = passwordExpirationHour * 60000;
                    }

                    // The create delegate returns null when the new client is not ready.
                    var testClient = _createClient(_relativeAddress);
                    var cTestClient = testClient as Client<T>;

                    // A null or local client leaves the cache and the old client untouched, so the
                    // next call tries again.
                    if (testClient == null || (cTestClient != null && cTestClient.IsLocal))
                    {
                        return testClient as Client<T>;
                    }

                        //store previous client object
                    var oldClient = _client;
                    // Swapped before the old client is destroyed, so concurrent callers never
                    // receive the client being torn down.
                    _client = testClient;

                    // DestroyClientAsynch ignores a null old client, which covers the first
                    // creation.
                    _destroyClient(oldClient, expTime);
                    return testClient as Client<T>;
                }
            }

            /// <summary>
            /// Destroys the current client with no delay but leaves the reference in place.
            /// </summary>
            public void Dispose()
            {
                if (_client != null)
                {
                    _destroyClient(_client, 0);
                }
            }
        }

       
        /// <summary>
        /// Without a factory, a default ServiceFactory builds the clients.
        /// </summary>
        internal ClusterNode(MonitorCluster cluster, paRecord nodeRecord, Interfaces.IServiceFactory serviceFactory = null)
        {
            this.NodeRecord = nodeRecord;
            this.cluster = cluster;
            this.serviceFactory = serviceFactory ?? new ServiceFactory();

            // Runs last, once NodeRecord is set, because TokenGeneratorClientSideByNode receives
            // this node.
            InitTokenGenerator();
        }

        /// <summary>
        /// Virtual and called from the constructor, so an override runs before a subclass
        /// constructor body has set its own fields.
        /// </summary>
        protected virtual void InitTokenGenerator()
        {
            TokenGenerator = new TokenGeneratorClientSideByNode(this);
        }

        #region IClusterNode

        public string ID { get { return this.NodeRecord.ID; } }

        public ITokenGeneratorClientSide TokenGenerator
        {
            get
            {
                return this.m_tokenGenerator;
            }
            protected set
            {
                this.m_tokenGenerator = value;
            }
        }

        #endregion IClusterNode

        #region Node Properties

        /// <summary>
        /// These properties read NodeRecord on each access, so they reflect later updates to the
        /// record; none are cached here.
        /// </summary>
        public string Name { get { return NodeRecord["Name"]; } protected set { NodeRecord["Name"] = value; } }
        public string BaseAddress { get { return NodeRecord["Address"]; } }
        public string Template { get { return NodeRecord["Template"]; } }
        public DateTime LastSeen { get { return NodeRecord.Properties["LastSeen"].GetProeprtyData<DateTime>(); } }
        public float ActualUsage { get { return NodeRecord.Properties["ActualUsage"].GetProeprtyData<float>(); } }
        public float Capacity { get { return NodeRecord.Properties["Capacity"].GetProeprtyData<float>(); } }
        public float CurrentUsage { get { return NodeRecord.Properties["CurrentUsage"].GetProeprtyData<float>(); } }

        /// <summary>
        /// Read from the record's "Status" property.
        /// </summary>
        public Interfaces.eNodeState State
        {
            get
            {
                return NodeRecord.GetPropertyData<Interfaces.eNodeState>("Status");
            }
        }

        public Interfaces.eRole Role
        {
            get 
            {
                return NodeRecord.GetPropertyData<Interfaces.eRole>("Role"); 
            }
        }

        public string SiteId { get { return NodeRecord.Properties["SiteId"].GetStringValue(); } }
        public bool OutboundAgentServerIsRunning { get { return NodeRecord.Properties["OutboundAgentServerIsRunning"].GetProeprtyData<bool>(); } }


        #endregion Node Properties

        #region Schema implementation
        /// <summary>
        /// Its ID property supplies this node's ID, which keys the node in cluster.Nodes and
        /// matches ObservableClient.RemoteNode.
        /// </summary>
        public paRecord NodeRecord
        {
            get { return m_nodeRecord; }
            internal set { m_nodeRecord = value; }
        }
        #endregion Schema implementation

        public MonitorCluster Cluster
        {
            get { return cluster; }
        }

        /// <summary>
        /// Takes the same lock as CreateDbBinder, so a binder cannot be removed while another is
        /// being added; an unknown binder is ignored.
        /// </summary>
        internal void UnregisterDbBinder(RemoteDBBinder remoteDBBinder)
        {
            lock (_binderLock)
            {
                if (dbBinders.Contains(remoteDBBinder))
                {
                    var removeResult = dbBinders.Remove(remoteDBBinder);
                }
            }
        }

        /// <summary>
        /// Finds the getter cached for the relative address or builds a new one. Its create
        /// delegate makes a client through CreateClient, rejects it with null when it is not ready,
        /// and subscribes the dispose and fault handlers. It uses DestroyClientAsynch to discard
        /// replaced clients.
        /// </summary>
        SafeClientGetter GetOrCreateClientGetter<T>(string relativeAddress)
        {
            if (safeClientBuilders.TryGetValue(relativeAddress, out var sg))
                return sg;

            sg = new SafeClientGetter(BaseAddress + "/" + relativeAddress, relAddr =>
            {
                var client1 = CreateClient<T>(relativeAddress);
                // Returning null here makes TryGetClient return null and keep its previous cached
                // client.
                if (!client1.IsReady)
                    return null;
                // Only clients that pass the ready check get these handlers, so only they have
                // their diagnostics status updated on dispose or fault.
                client1.RegisterToDisposeEvent(ClientDisposedHandler);
                client1.RegisterToFaultedEvent(ClientFaultedHandler);
                return client1;
            }, DestroyClientAsynch);
            // If another thread added a getter first, TryAdd leaves that one in the map and this
            // call still returns its own getter.
            safeClientBuilders.TryAdd(relativeAddress, sg);
            return sg;
        }

        /// <summary>
        /// isPersistentConnection false bypasses the cache and returns a new client each call. The
        /// result may be null when the endpoint is not ready.
        /// </summary>
        public virtual ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T> GetOrCreateClient<T>(string relativeAddress, bool isPersistentConnection = true)
        {
            return GetOrCreateClientGetter<T>(relativeAddress).TryGetClient<T>(!isPersistentConnection);
        }

        /// <summary>
        /// The delay is given to Task.Delay as milliseconds; the returned task is discarded, so
        /// disposal errors are not observed by the caller.
        /// </summary>
        private static void DestroyClientAsynch(ZalriVio.ClusterMonitor.Shared.Interfaces.IService oldClient, int delayInMin = 0)
        {
            if (oldClient != null)
                _ = Task.Delay(delayInMin).ContinueWith(t => oldClient.Dispose());
        }

        /// <summary>
        /// Ignores senders that are not IService. Otherwise it logs the event and marks the
        /// resource Disposed in diagnostics.
        /// </summary>
        private void ClientDisposedHandler(object sender, EventArgs e)
        {
            // Same release path as ClientFaultedHandler, differing only in the status name passed
            // on.
            if (!(sender is ZalriVio.ClusterMonitor.Shared.Interfaces.IService service)) return;
            LocalClusterNode.LogService(service,"EndpointDisposed");
            ReleaseService(service, StateNames.Disposed);
        }

        private void ClientFaultedHandler(object sender, object e)
        {
            if (!(sender is ZalriVio.ClusterMonitor.Shared.Interfaces.IService service)) return;
            LocalClusterNode.LogService(service, "EndpointFaulted");
            ReleaseService(service, StateNames.Faulted);
        }

        protected static string GetServiceRelativePath(ZalriVio.ClusterMonitor.Shared.Interfaces.IService service)
        {
            // The host group excludes whitespace, '^' and '/', so relAddress starts after the
            // first '/' that follows the host.
            var pattern = @"(?<baseAddrPlus>^([^\s]+\:\/\/)?([^\s^\/]+))\/(?<relAddress>[^\s]+)";

            var match = Regex.Match(service.Address, pattern);
            
            var relAddress = "";
            if(match?.Success == true && match.Groups["relAddress"].Success)
            {
                relAddress = match.Groups["relAddress"].Value;
            }
            else
                log.Debug(((match == null) ? "no match" : (match.Success ? "match relAddres failed" : "match failed")) + " + for " + service.Address);

            // Repeats the failure log, then falls back to parsing the address as a Uri.
            if (string.IsNullOrEmpty(relAddress))
            {
                log.Debug(((match == null) ? "no match" : (match.Success ? "match relAddres failed" : "match failed")) + " + for " + service.Address);
            }

            //https://stackoverflow.com/questions/1520386/regex-last-one-after-the-last-backslash
            if (string.IsNullOrEmpty(relAddress))
            {
                // The segments after the root "/" are joined, so the result starts without a
                // leading slash.
                Uri u = new Uri(service.Address);
                relAddress =
                    String.Join(
                    "/",
                    u.Segments,
                    1, /* skip leading "/" */
                    u.Segments.Count() - 1);
            }

            log.Debug("relative path " + relAddress);
            return relAddress;
        }


        /// <summary>
        /// Unsubscribing first ensures a client that faults and is then disposed does not keep
        /// calling back into this node.
        /// </summary>
        private void ReleaseService(ZalriVio.ClusterMonitor.Shared.Interfaces.IService service, string status)
        {
            service.Disposed -= ClientDisposedHandler;
            service.Faulted -= ClientFaultedHandler;
            SetResourceStatus(service.Id, status);
        }

        /// <summary>
        /// Builds a client for BaseAddress plus "/" plus the relative address with this node's
        /// token generator. It gives the client a new GUID as Id and records it in the diagnostics
        /// table, where SetResourceStatus later finds it by that Id.
        /// </summary>
        public virtual ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T> CreateClient<T>(string relativeAddress)
        {
            ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<T> client = serviceFactory.CreateClient<T>(this.BaseAddress + "/" + relativeAddress, this.TokenGenerator);
            // The Id is the key ReleaseService uses to update this client's diagnostics row.
            client.Id = Guid.NewGuid().ToString();
            cluster.Diagnostics.AddResourceToTable(this, client.Address, "Client", client.Id);
            return client;
        }

        /// <summary>
        /// Resources added here are disposed together by KillDisposable.
        /// </summary>
        public void AddResource(IDisposable obj)
        {
            lock (disposableContainer)
                disposableContainer.Add(obj);
        }

        /// <summary>
        /// Guarded by the disposableContainer lock, as are AddObservationBuffer and
        /// ClearObservationBuffers.
        /// </summary>
        private HashSet<BufferedObservable> observationBuffers = new HashSet<BufferedObservable>();
        public void AddObservationBuffer(BufferedObservable bo)
        {
            lock (disposableContainer)
            {
                var newAdd = observationBuffers.Add(bo);
                AddResource(bo);
            }
        }
        /// <summary>
        /// Copies and clears the set and detaches each buffer from the container under the lock,
        /// then disposes the buffers outside the lock. Buffer disposal therefore cannot run while
        /// the container lock is held.
        /// </summary>
        public void ClearObservationBuffers()
        {
            List<BufferedObservable> buffers;
            lock (disposableContainer)
            {
                buffers = observationBuffers.ToList();
                observationBuffers.Clear();
                buffers.ForEach(RemoveResource);
            }
            buffers.ForEach(buffer => buffer.Dispose());//oh well dispose each again
        }

        public void SetResourceStatus(string id, string status)
        {
            cluster.Diagnostics.SetResourceStatus(id, status);
        }

        /// <summary>
        /// Stores the status under its name, e.g. 'F' as "Fault".
        /// </summary>
        public void SetResourceStatus(string id, char status)
        {
            // The char's code is cast to the enum, so a character matching no member gives its
            // numeric value as the status text.
            SetResourceStatus(id, ((Diagnostics.eDiagStatus)status).ToString());
        }

        public void RemoveResource(IDisposable obj)
        {
            lock (disposableContainer)
                disposableContainer.Remove(obj);
        }

        /// <summary>
        /// Also used as the lock object for itself and for observationBuffers.
        /// </summary>
        private DisposableContainer disposableContainer = new DisposableContainer();

        /// <summary>
        /// Takes the same path as the finalizer.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Only removes this node from the cluster's node collection; clients and resources stay
        /// until DisconnectAll or Dispose.
        /// </summary>
        public void Disconnect()
        {
            cluster.Nodes.RemoveNode(this.ID);
        }

        /// <summary>
        /// Overrides should call the base, or tracked resources are not disposed.
        /// </summary>
        protected virtual void OnDisposing(bool managed)
        {
            KillDisposable();
        }

        private void KillDisposable()
        {
            lock (disposableContainer)
            {
                disposableContainer.Dispose();
            }
        }

        /// <summary>
        /// Tears down every cached client and tracked resource but neither disposes NodeRecord nor
        /// sets isDisposed. Later GetOrCreateClient calls therefore build fresh getters.
        /// </summary>
        public void DisconnectAll()
        {
            if (isDisposed) return;
            foreach (var builder in safeClientBuilders.Values)
                builder.Dispose();
            safeClientBuilders.Clear();

            KillDisposable();
        }
        /// <summary>
        /// Disposes the client getters, the node record and the tracked resources, in that order.
        /// It sets isDisposed only after all steps succeed, so an exception part way through leaves
        /// the node able to be disposed again.
        /// </summary>
        protected void Dispose(bool managed)
        {
            if (isDisposed) return;
            foreach (var builder in safeClientBuilders.Values)
                builder.Dispose();
            safeClientBuilders.Clear();
            // Done before OnDisposing, so overrides of OnDisposing cannot rely on the record still
            // being usable.
            this.NodeRecord?.Dispose();

            OnDisposing(managed);

            // Set last, so the earlier isDisposed check only blocks calls after a complete
            // dispose.
            isDisposed = true;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs the full dispose path when the object is collected without Dispose;
        /// SuppressFinalize in Dispose(bool) prevents a second run.
        /// </summary>
        ~ClusterNode()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Guards dbBinders in CreateDbBinder and UnregisterDbBinder.
        /// </summary>
        object _binderLock = new object();
        protected List<RemoteDBBinder> dbBinders = new List<RemoteDBBinder>();
        /// <summary>
        /// Asks this node's data node service to create an observable for the resource on behalf of
        /// the local node. It wraps the returned id in an ObservableClient and tracks that client
        /// for disposal and in diagnostics. A response with an error is logged and thrown as an
        /// Exception carrying the resource, both node ids and the remote message.
        /// </summary>
        public ObservableClient CreateObservable(ResourceDescriptor resource)
        {
            CreateObservableRequest dataRequest = new CreateObservableRequest()
            {
                RequestingNodeId = cluster.LocalNode.ID,
                Resource = resource
            };

            CreateObservableResponse response = this.GetDataNode().Proxy.CreateObservable(dataRequest);
            if (response.HasError)
            {
                var msg = "Failed to create remote observable for resource " + resource.Scheme + "::" + resource.ResourceName + "@" + ID + ". Local node: " + cluster.LocalNode?.ID + ". " + response.ErrorMessage;
                log.Error(msg);
                throw new Exception(msg);
            }
            // The client keeps the request and this node's ID, which GetObservables later matches
            // against RemoteNode.
            var client = new ObservableClient(dataRequest, response.ObservableId, this.NodeRecord.ID, this.cluster);
            AddResource(client);
            cluster.Diagnostics.AddResourceToTable(this, client.ObserbvableName, "Observable", client.ObservableId);
            return client;
        }

        /// <summary>
        /// Each call adds a new binder even for a resource already bound. The binder is removed
        /// again through UnregisterDbBinder.
        /// </summary>
        public RemoteDBBinder CreateDbBinder(ResourceDescriptor resource, IRecordsDB target, IRemoteBindingValidator validator = null)
        {
            lock (_binderLock)
            {
                return CreateDbBinderAction(resource, target, validator);
            }
        }

        /// <summary>
        /// Must be called while holding _binderLock, because List is not thread-safe.
        /// </summary>
        private RemoteDBBinder CreateDbBinderAction(ResourceDescriptor resource, IRecordsDB target, IRemoteBindingValidator validator = null)
        {
            var binder = new RemoteDBBinder(target, this, resource);
            if (validator != null)
                binder.SetEventsValidator(validator);
            dbBinders.Add(binder);
            return binder;
        }

        /// <summary>
        /// Uses the cached persistent client for the control message endpoint.
        /// </summary>
        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<ZalriVio.ClusterMonitor.Shared.Interfaces.IWelteTia> GetControlMessages()
        {
            return GetOrCreateClient<ZalriVio.ClusterMonitor.Shared.Interfaces.IWelteTia>(relAddrWelteTia);
        }


        /// <summary>
        /// Matches by node ID, so observables for other nodes in the cluster are excluded.
        /// </summary>
        private bool ObservableResides(ObservableClient client)
        {
            return client.RemoteNode == ID;
        }
        /// <summary>
        /// Get observable clients of values that are being observed remote by local node, 
        /// but residing on the remote node
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ObservableClient> GetObservables()
        {
            // Materialised with ToList, so later changes to the cluster's observables do not
            // change the returned sequence.
            return cluster.GetRemoteObservables().Where(ObservableResides).ToList();
        }

        /// <summary>
        /// Remote on node API
        /// </summary>
        /// <returns></returns>
        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<ITopologyService> GetTopologyService()
        {
            return GetOrCreateClient<ITopologyService>(relAddrTopologyService);
        }

        /// <summary>
        /// Get remote client that represents the node repository
        /// </summary>
        /// <returns>the remote client</returns>
        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<IDataNodeService> GetDataNode()
        {
            return GetOrCreateClient<IDataNodeService>(relAddrDataNodeService);
        }
        /// <summary>
        /// Wraps the getter rather than a single client, so each call through the wrapper can
        /// obtain a current or replaced client.
        /// </summary>
        public virtual IDataNodeService GetRetriableDataNode()
        {
            return new RetriableDataNodeClient(GetOrCreateClientGetter<IDataNodeService>(relAddrDataNodeService));
           
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<ZalriVio.ClusterMonitor.Shared.Interfaces.IMemberNodeService> GetMemberNode()
        {
            return GetOrCreateClient<ZalriVio.ClusterMonitor.Shared.Interfaces.IMemberNodeService>(relAddrMemberNodeService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<IAuthenticationService> GetMonitorAuthenticationService()
        {
            //try use persistant connection
            return GetOrCreateClient<IAuthenticationService>(relAddrMonitorAuthenticationService);
        }

        public Interfaces.IClient<Interfaces.IClusterNodesManager> GetNodesManager()
        {
            return GetOrCreateClient<Interfaces.IClusterNodesManager>(relAddrCoordinatorService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector.IGraphConnectorService> GetGraphConnector()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector.IGraphConnectorService>(relGraphConnector);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionsService> GetAcionsService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionsService>(relClusterActions);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionNotificationService> GetAcionNotificationService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IClusterActionNotificationService>(relActionNotificationService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IMonitorCredSynchronizerService> GetMonitorCredentialsSynchronizerService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IMonitorCredSynchronizerService>(relMonitorCredSynchronizerService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker.IConnectionReservationService> GetConnectionReservationService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Broker.IConnectionReservationService>(relAddrConnectionReservationService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.ISiteLevelPermissionEvaluatorService> GetSiteLevelPermissionEvaluatorService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.ISiteLevelPermissionEvaluatorService>(relAllowedSitePermissionService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IGlobalAggregationService> GetGlobalAggregationService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.IGlobalAggregationService>(relAddrGlobalAggregationService);
        }
        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<ITreeService> GetTreeService()
        {
            return GetOrCreateClient<ITreeService>(relAddrTreeService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IFoldersAggregationService> GeFoldersAggregationService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IFoldersAggregationService>(relAddrFolderAggregationService);
        }

        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.IOutboundExtensionService> GetOutboundExtensionService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.AgentsManagement.OutboundExtensions.IOutboundExtensionService>(relAddrOutboundExtensionService);
        }
        public ZalriVio.ClusterMonitor.Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState.IRegistrationFailureEventsService> GetRegistrationFailureEventsService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.CitrixRegistrationState.IRegistrationFailureEventsService>(relAddrRegistrationFailureEventsService);
        }



        #region DataNode API
        /// <summary>
        /// DataNode API: Query remote node for a specific resource over remote data node
        /// </summary>
        /// <param name="resourceDescriptor">remote resource related to query</param>
        /// <returns>Result records, or null when the data node is not ready</returns>
        public ZalriVioRecordData[] Query(ResourceDescriptor resourceDescriptor)
        {
            // May be null when the endpoint was not ready.
            var client = GetOrCreateClient<IDataNodeService>(relAddrDataNodeService);
            RemoteQueryResponse response = null;
            // A null or not-ready client skips the call and yields null.
            if (client?.IsReady == true)
            {
                response = client.Proxy.RemoteQuery(new RemoteQueryRequest()
                {
                    ResourceDescriptor = resourceDescriptor
                }, false);
            }
            // Null is returned both when no call was made and when the response is null.
            return response?.Result;
        }

        /// <summary>
        /// Changes the caller's QueryParams in place: it creates default options if they are
        /// missing, forces a single-node query and replaces the user context with a fixed user
        /// principal.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> Query(QueryParams q)
        {
            // Needed because the next line sets a flag on Options.
            if (q.Options == null) q.Options = new QueryOptions();

            q.Options.SingleNodeQuery = true;
            q.UserContext = new PrincipleContext() { Name = "BelmeZo", PrincipleType = PrincipleType.User };
            var dataClient = GetDataNode().Proxy;
            // Runs the proxy call on the thread pool and blocks until it finishes. GetResult
            // rethrows the call's own exception instead of an AggregateException.
            return Task.Run(() => dataClient.Query(q)).GetAwaiter().GetResult().Data;
        }

        /// <summary>
        /// Translates the JSON query body into QueryParams field by field and sends it through the
        /// QueryParams overload, so the single-node and user-context settings apply here too.
        /// Absent match, sort and page sections are left unset.
        /// </summary>
        public IEnumerable<ZalriVioRecordData> Query(QueryJsonRequestBody query)
        {
            QueryJsonConverter converter = new QueryJsonConverter(null,null,null);
            QueryParams queryParams = new QueryParams
            {
                Schema = query.scheme,
                Table = query.table,
            };
            if (query.match != null)
            {
                queryParams.Matchs = query.match.Select(m => new QueryMatchParams
                {
                    FieldName = m.field, 
                    MatchTerm =  m.term,
                    IsRegex = m.regex
                }).ToArray();
            }
            if (query.sort != null)
            {
                // Only a case-insensitive exact "desc" selects descending, so "DESC" is descending
                // while "descending" or null is ascending.
                queryParams.Sort = query.sort.Select(s => new QuerySortParams
                {
                    FieldName = s.field, 
                    SortDirection = String.Compare(s.dir, "desc", ignoreCase:true) == 0 ? QuerySortDirection.Desc : QuerySortDirection.Asc //Ascending is also default when no value is sent.
                }).ToArray();
            }
            if (query.page != null)
            {
                queryParams.Page = new QueryPageParams
                {
                    Offset = query.page.offset,
                    PageSize = query.page.size
                };
            }
            if (query.fields != null)
            {
                queryParams.Fields = query.fields.Select(f => new QueryFieldsParams(f.field, f.history, f.severityLevel, f.includeAvg, f.includeMax)).ToArray();
            }
            else
            {
                // With no field list, every field the schema defines for the table is requested
                // with default settings. A table missing from the schema makes this lookup fail.
                queryParams.Fields = ZalriVioSchemaFactory.Schema[queryParams.Table].GetFields().Select(f => new QueryFieldsParams {FieldName = f.Name }).ToArray();
            }

            // The filter is built from the raw where and options sections for the named table.
            queryParams.Filter = converter.Map(query.table, query.where,query.options);
            return Query(queryParams);
        }

        #region Monitor management communication

        /// <summary>
        /// Data node API: Get remote client that represents the monitor manager
        /// </summary>
        /// <returns>the remote client</returns>
        public Shared.Interfaces.IClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IMonitorManagementService> GetMonitorManagerService()
        {
            return GetOrCreateClient<CalnoRix.ZalriVio.Client.ClusterMonitor.Actions.IMonitorManagementService>(relMonitorManagerService);
        }

        /// <summary>
        /// Returns null when the endpoint client is not ready, otherwise its proxy.
        /// </summary>
        public IContinualQueryDataNodeService<TRecord> GetContinualQueryDataNodeServiceClient<TRecord>()
        {
            var client = GetOrCreateClient<IContinualQueryDataNodeService<TRecord>>(relAddrContinualNodeQueryService);
            return client?.Proxy;
        }

        #endregion Monitor management communication
        #endregion DataNode API
    }
}
