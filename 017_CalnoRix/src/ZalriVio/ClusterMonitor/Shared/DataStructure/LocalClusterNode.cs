/*
 * Cluster node for the local process that hosts services and hands out in-process clients for
 * them. Two maps keyed by relative address hold the hosted IService endpoints and the Client
 * wrappers that callers get instead of remote connections. When a hosted service faults, it is
 * disposed and, if the node is Ready, recreated at the same address while its client entry is
 * kept. A 30-second timer logs the state of every hosted service to a dedicated logger, and
 * cluster queries are forwarded to a ClusterQueryProvider.
 */
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Stats;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CalnoRix.Services;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    public class LocalClusterNode : ClusterNode, ILocalClusterNode
    {
        /// <summary>
        /// Hosted service endpoints keyed by relative address. They are written by
        /// CreateServiceInternal and removed by RemoveService.
        /// </summary>
        private ConcurrentDictionary<string, IService> _services;
        /// <summary>
        /// In-process client wrappers keyed by the same relative addresses. CreateClient reads only
        /// from this map.
        /// </summary>
        private ConcurrentDictionary<string, IService> cdctInProc;
        private global::CalnoRix.ZalriVio.Client.ClusterMonitor.Security.ITokenGeneratorServerSide _tokenGeneratorServerSide;
        private ClusterQueryProvider _clusterQueryProvider;
        private QueryJsonConverter _queryJsonConverter;

        #region logging
        private static readonly log4net.ILog statusLog = LogManager.GetLogger("NodeServicesStatusLogger");
        private Timer statusTimer;

        private void StartStatusTimer()
        {
            if (statusTimer != null)
            {
                return;
            }

            // The timer is created disabled and then started with a 30000 ms due time and period,
            // so the first report comes after 30 s and then one every 30 s. The null guard above
            // keeps a second call from making another timer.
            statusTimer = new Timer(OnStatusTimer, null, Timeout.Infinite, Timeout.Infinite);
            statusTimer.Change(30000, 30000);
        }

        private void StopStatusTimer()
        {
            // Stopping before disposing prevents further callbacks. The field is not cleared, so a
            // later StartStatusTimer returns early and does not restart it.
            statusTimer?.Change(Timeout.Infinite, Timeout.Infinite);
            statusTimer?.Dispose();
        }

        private void OnStatusTimer(object state)
        {
            LogAllServices();
        }
        #endregion

        #region Ctor
        internal LocalClusterNode(MonitorCluster cluster, paRecord record, IServiceFactory factory = null) : base(cluster, record, factory)
        {
            cdctInProc = new ConcurrentDictionary<string, IService>();
            _services = new ConcurrentDictionary<string, IService>();
            // The timer starts after both maps exist, so an early callback finds _services
            // initialized.
            StartStatusTimer();
            _tokenGeneratorServerSide = cluster.TokenGeneratorServerSide;
            _clusterQueryProvider = new ClusterQueryProvider(cluster);
            _queryJsonConverter = new QueryJsonConverter(null, null, null);
        }
        #endregion

        #region services
        /// <summary>
        /// The implementation is hosted first. A Client around the same object is then registered
        /// under the same relative address with its own id and the hosted service's address. An
        /// existing client at that address is replaced.
        /// </summary>
        public IService CreateService<TInterface>(TInterface t, string relativeAddress)
        {
            var service = CreateServiceInternal(t, relativeAddress);

            cdctInProc[relativeAddress] = new Client<TInterface>(t, null, relativeAddress) { Id = System.Guid.NewGuid().ToString(), Address = service.Address };

            cluster.Diagnostics.AddResourceToTable(this,service.Address,"Client", cdctInProc[relativeAddress].Id);

            return service;
        }

        private IService CreateServiceInternal(object implementation, string relativeAddress)
        {
            // The full address is BaseAddress, "/", then the relative address. For example, base
            // "B" and relative "x" give "B/x".
            IService service = serviceFactory.CreateService<object>(BaseAddress + "/" + relativeAddress, implementation, _tokenGeneratorServerSide);
            // This overwrites any entry at the same address without disposing it.
            _services[relativeAddress] = service;
            service.Id = Guid.NewGuid().ToString();
            // Both handlers are removed again in Service_Disposed.
            service.Faulted += Service_Feulted;
            service.Disposed += Service_Disposed;

            cluster.Diagnostics.AddResourceToTable(this, service.Address, "Service", service.Id);

            return service;
        }

        /// <summary>
        /// Returns null when no client exists for the address.
        /// </summary>
        public IService FindClient(string relativeAddress)
        {
            IService client = null;
            cdctInProc?.TryGetValue(relativeAddress, out client);
            return client;
        }

        public static void LogService(IService service, string logReason)
        {
            // A service without a CommObject is logged with the state "noCommObj".
            string sdebugMsg = string.Format("address={0}, serviceStatus={1}, isReady={2}, serviceId={3}, logReason={4}", service.Address, service.CommObject?.State.ToString() ?? "noCommObj", service.IsReady, service.Id, logReason);
            statusLog.Debug(sdebugMsg);
        }

        private void LogAllServices()
        {
            if (_services == null)
            {
                return;
            }

            // ToArray takes a snapshot, so the timer thread enumerates a stable copy while
            // services are added or removed concurrently.
            foreach (var keyValuePair in _services.ToArray())
            {
                LogService(keyValuePair.Value, "timerReport");
            }
        }

        public IService FindService(string relAddress)
        {
            IService serv = null;
            _services?.TryGetValue(relAddress, out serv);
            return serv;
        }

        public IEnumerable<IService> ListServices()
        {
            return _services.Values.ToList();
        }

        /// <summary>
        /// res can be null if service doesn't already exist
        /// </summary>
        public IService GetListeningServiceIfExist(string relativeAddress)
        {
            _services.TryGetValue(relativeAddress, out var res);
            return res;
        }

        /// <summary>
        /// isPersistentConnection is ignored. The call always delegates to CreateClient, which
        /// throws when no in-process client is registered.
        /// </summary>
        public override IClient<TInterface> GetOrCreateClient<TInterface>(string relativeAddress,
            bool isPersistentConnection = true)
        {
            return CreateClient<TInterface>(relativeAddress);
        }

        public override IDataNodeService GetRetriableDataNode()
        {
            // The data node proxy comes from the local in-process client, not from a network
            // connection.
            return GetOrCreateClient<IDataNodeService>(ClusterNode.relAddrDataNodeService).Proxy;
        }

        /// <summary>
        /// Logs the disposal, unsubscribes both handlers and removes the address from both maps.
        /// </summary>
        private void Service_Disposed(object sender, EventArgs e)
        {
            var service = sender as IService;
            if (service != null)
                LogService(service, "serviceDisposed");

            service.Disposed -= Service_Disposed;
            service.Faulted -= Service_Feulted;
            string relAddress = GetServiceRelativePath(service);

            RemoveService(relAddress);
        }

        private void Service_Feulted(object sender, object customArg)
        {
            var service = sender as IService;
            string relAddress = GetServiceRelativePath(service);
            if (service != null)
                LogService(service, "ServiceFaultedB4Displosed, NodeState=" + State.ToString());
            // The client is captured before Dispose and written back afterwards, so the in-process
            // entry survives even if disposing removes it from cdctInProc.
            IService client = FindClient(relAddress);

            service.Dispose();
            var statsCtrl = ServiceDirector.TryGetService<IStatsController>();
            statsCtrl?.ReportError("ServiceFaulted", "net", $"svc=\"{relAddress}\"");

            // The faulted service's diagnostics row is marked Fault, and a recreated service gets
            // a new row under a new id.
            SetResourceStatus(service.Id, (char)Diagnostics.eDiagStatus.Fault);

            if (client != null)
                cdctInProc[relAddress] = client;

            // A service is recreated only while the node is Ready. customArg serves as the
            // implementation. A failure is logged and not retried, so the address stays without a
            // hosted service.
            if (State == eNodeState.Ready)
                try
                {
                    CreateServiceInternal(customArg, relAddress);
                }
                catch (Exception er)
                {
                    log.Error("error on create service internal " + er.Message + "inner " + er.InnerException?.Message + er.InnerException?.StackTrace);
                }

        }
        #endregion // services

        #region client mgmt

        public override IClient<TInterface> CreateClient<TInterface>(string relativeAddress)
        {
            IService service = null;
            // A missing client throws. A client registered for a different interface type yields
            // null from the as cast.
            if (!cdctInProc.TryGetValue(relativeAddress, out service))
                throw new InvalidOperationException("There is no service listening on the local node.");
            return service as IClient<TInterface>;
        }
        #endregion // client mgmt

        #region mgmt
        /// <summary>
        /// This disposes the service without removing its map entry. Removal is left to
        /// Service_Disposed.
        /// </summary>
        public bool CloseService(string key)
        {
            if (!_services.ContainsKey(key))
                return false;
            _services[key].Dispose();
            return true;
        }

        /// <summary>
        /// The result starts from the client removal. Closed status is set only when the service
        /// removal also leaves the result true.
        /// </summary>
        public bool RemoveService(string key)
        {
            Boolean res = false;
            if (cdctInProc.ContainsKey(key))
            {
                IService impl;
                res = cdctInProc.TryRemove(key, out impl);
            }

            if (_services.ContainsKey(key))
            {
                IService impl;
                res &= _services.TryRemove(key, out impl);
                if (res)
                    SetResourceStatus(impl.Id, (char)Diagnostics.eDiagStatus.Closed);
            }
            return res;
        }

        /// <summary>
        /// The timer is stopped first so no status report runs while services are disposed. Keys
        /// are snapshotted because disposal can change the map.
        /// </summary>
        protected override void OnDisposing(bool managed)
        {
            StopStatusTimer();
            foreach (var service in _services.Keys.ToArray())
                _services[service].Dispose();
            base.OnDisposing(managed);
        }

        /// <summary>
        /// The JSON request is mapped to QueryParams and then sent to the same provider the other
        /// overload uses.
        /// </summary>
        public QueryResponse QueryCluster(QueryJsonRequest request)
        {
            var queryParams = _queryJsonConverter.Map(request);
            return _clusterQueryProvider.QueryData(queryParams);
        }

        public QueryResponse QueryCluster(QueryParams queryParams)
        {
            return _clusterQueryProvider.QueryData(queryParams);
        }

        #endregion

    }
}
