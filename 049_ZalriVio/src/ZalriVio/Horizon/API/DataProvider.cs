using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using ZalriVio.Horizon.API.CollectorServices;
using ZalriVio.Horizon.API.DaevreMex;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using ZalriVio.Horizon.API.Models.Actions;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Connects the pool, picks the services for the server's version once, and then runs one
    /// collection cycle per GetData call: every collector fills the same ViewData, the aggregators
    /// run by their step, and the state services stamp the diagnostics. Actions go to the action
    /// service of their kind; like the collector, every call reports failure in its Response.
    /// </summary>
    public class DataProvider : IDataProvider
    {
        private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.DataProvider");

        private readonly IServicesProvider _servicesProvider;
        private readonly IConnectionPool _connectionPool;
        private readonly ICacheManager _cacheManager;
        private readonly IObservableManager _observableManager;
        private readonly IVersionService _versionService;
        private readonly IStateManager _stateManager;
        private readonly SemaphoreSlim _initLock = new SemaphoreSlim(1, 1);
        private bool _connected;
        private bool _servicesReady;

        public DataProvider(IServicesProvider servicesProvider, IConnectionPool connectionPool, ICacheManager cacheManager,
            IObservableManager observableManager, IVersionService versionService, IStateManager stateManager)
        {
            _servicesProvider = servicesProvider ?? throw new ArgumentNullException(nameof(servicesProvider));
            _connectionPool = connectionPool ?? throw new ArgumentNullException(nameof(connectionPool));
            _cacheManager = cacheManager ?? throw new ArgumentNullException(nameof(cacheManager));
            _observableManager = observableManager ?? throw new ArgumentNullException(nameof(observableManager));
            _versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        }

        /// <summary>
        /// Connects when not connected yet and sets up the services of the server's version the
        /// first time; a refused login or an unsupported version comes back as a failed Response.
        /// </summary>
        public async Task<Response> Init()
        {
            await _initLock.WaitAsync();
            try
            {
                if (!_connected)
                {
                    var result = await _connectionPool.Connect(CancellationToken.None);
                    // A pool a settings update has already reconnected gives no new result.
                    if (!result.IsConnected() && _connectionPool.IsFaulty())
                    {
                        var failed = result.Results.FirstOrDefault(r => !r.IsConnected);
                        log.Warn($"Unable to connect: {failed?.ErrorCode} {failed?.Error}");
                        return new Response
                        {
                            ErrorCode = failed?.ErrorCode ?? (int)InitErrorCodes.Unexpected,
                            Error = failed?.Error ?? "No connection server to connect to"
                        };
                    }
                    _connectionPool.ServerUpdateFinished();
                    _stateManager.Connected();
                    _connected = true;
                }

                if (!_servicesReady)
                {
                    var version = await _versionService.GetVersion();
                    if (version == null || !_servicesProvider.IsSupported(version) || !_servicesProvider.Init(version))
                    {
                        log.Warn($"Version {version} is not supported");
                        return new Response { ErrorCode = (int)InitErrorCodes.VersionNotSupported, Error = $"Version {version} is not supported" };
                    }
                    _observableManager.Init();
                    _servicesReady = true;
                }

                return new Response();
            }
            catch (Exception ex)
            {
                log.Error("Init failed", ex);
                return new Response { ErrorCode = (int)InitErrorCodes.Unexpected, Error = ex.Message };
            }
            finally
            {
                _initLock.Release();
            }
        }

        public async Task<bool> Start()
        {
            var response = await Init();
            if (response.Failed)
            {
                return false;
            }
            _observableManager.Subscribe();
            return true;
        }

        public async Task<ViewData> GetData(DataCollectorConfiguration configuration)
        {
            // Cached answers age against this cycle's time.
            _cacheManager.UpdateTime(DateTime.UtcNow);
            _stateManager.StartCycle();

            var data = new ViewData();
            var collectors = (_servicesProvider.GetDataCollectorServices() ?? new IDataCollectorService[0])
                .Where(c => c.Init(configuration)).ToArray();
            await Task.WhenAll(collectors.Select(c => c.Collect(data)));

            foreach (var aggregator in collectors.OfType<IAggregatorService>().OrderBy(a => a.AggregationStep))
            {
                await aggregator.AggregateData(data);
            }
            foreach (var stateService in collectors.OfType<IStateService>())
            {
                stateService.UpdateState(data);
            }

            _stateManager.EndCycle();
            return data;
        }

        public Task Stop()
        {
            _observableManager.Unsubscribe();
            _connectionPool.Disconnect();
            _connected = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Connects as Init does and lists the pods and connection servers found there.
        /// </summary>
        public async Task<ConnectionInfo> TestConnection()
        {
            var response = await Init();
            if (response.Failed)
            {
                return new ConnectionInfo { IsConnected = false, ErrorCode = response.ErrorCode, ErrorMessage = response.Error };
            }

            var info = new ConnectionInfo { IsConnected = true, PodList = new List<PodData>(), ConnectionServerList = new List<ServerData>() };
            var servers = await _servicesProvider.GetActionService<IConnectionServerDataService>().GetAllRecords();
            if (servers != null)
            {
                info.ConnectionServerList.AddRange(servers.Select(s => new ServerData { Id = s.Id, FQDN = s.FQDN }));
            }
            var pods = await _servicesProvider.GetActionService<IPodFederationDataService>().GetAllRecords();
            if (pods != null)
            {
                var endpointService = _servicesProvider.GetActionService<IEndPointService>();
                foreach (var p in pods)
                {
                    var endpoints = await endpointService.GetEndpoints(p.Id);
                    info.PodList.Add(new PodData { Id = p.Id, Name = p.DisplayName ?? p.Name, ConnectionServers = endpoints?.Select(e => e.ServerAddress).ToList() });
                }
            }
            return info;
        }

        public async Task<T[]> GetRecords<T>() where T : Record
        {
            var records = await _servicesProvider.GetRecordService<T>().GetRecords();
            return records.Values.ToArray();
        }

        public Task UpdateConnectionSettings(ConnectionSetting connectionSetting)
        {
            return _connectionPool.UpdateConnectionSettings(connectionSetting, CancellationToken.None);
        }

        private async Task<Response> RunAction<TService>(Func<TService, Task<Response>> action)
        {
            try
            {
                var init = await Init();
                if (init.Failed)
                {
                    return init;
                }
                return await action(_servicesProvider.GetActionService<TService>());
            }
            catch (Exception ex)
            {
                log.Error($"{typeof(TService).Name} action failed", ex);
                return new Response { ErrorCode = (int)InitErrorCodes.Unexpected, Error = ex.Message };
            }
        }

        public Task<Response> EnablePool(string desktopId) => RunAction<IPoolActionService>(s => s.Enable(new PoolActions(desktopId)));

        public Task<Response> DisablePool(string desktopId) => RunAction<IPoolActionService>(s => s.Disable(new PoolActions(desktopId)));

        public Task<Response> EnablePoolProvisioning(string desktopId) => RunAction<IPoolActionService>(s => s.EnableProvisioning(new PoolActions(desktopId)));

        public Task<Response> DisablePoolProvisioning(string desktopId) => RunAction<IPoolActionService>(s => s.DisableProvisioning(new PoolActions(desktopId)));

        public Task<Response> EnterMaintenanceMode(string machineId) => RunAction<IMachineActionService>(s => s.EnterMaintenanceMode(new MachineActions(machineId)));

        public Task<Response> ExitMaintenanceMode(string machineId) => RunAction<IMachineActionService>(s => s.ExitMaintenanceMode(new MachineActions(machineId)));

        public Task<Response> RestartMachine(string machineId) => RunAction<IMachineActionService>(s => s.RestartMachine(new MachineActions(machineId)));

        public Task<Response> RecoverMachine(string machineId) => RunAction<IMachineActionService>(s => s.RecoverMachine(new MachineActions(machineId)));

        public Task<Response> DisconnectSession(string sessionId) => RunAction<ISessionActionService>(s => s.DisconnectSession(new SessionActions(sessionId)));

        public Task<Response> LogOffSession(string sessionId) => RunAction<ISessionActionService>(s => s.LogOffSession(new SessionActions(sessionId)));

        public Task<Response> LogOffSessionForcibly(string sessionId) => RunAction<ISessionActionService>(s => s.LogOffSessionForcibly(new SessionActions(sessionId)));

        public Task<Response> EnableConnectionServer(string connectionServerId) => RunAction<IConnectionServerActionService>(s => s.Enable(new ConnectionServerActions(connectionServerId)));

        public Task<Response> DisableConnectionServer(string connectionServerId) => RunAction<IConnectionServerActionService>(s => s.Disable(new ConnectionServerActions(connectionServerId)));

        public Task<Response> EnableRdsServer(string rdsServerId) => RunAction<IRdsServerActionService>(s => s.Enable(new RdsServerActions(rdsServerId)));

        public Task<Response> DisableRdsServer(string rdsServerId) => RunAction<IRdsServerActionService>(s => s.Disable(new RdsServerActions(rdsServerId)));

        public Task<Response> EnableFarm(string farmId) => RunAction<IFarmActionService>(s => s.Enable(new FarmsActions(farmId)));

        public Task<Response> DisableFarm(string farmId) => RunAction<IFarmActionService>(s => s.Disable(new FarmsActions(farmId)));

        public Task<Response> EnableFarmProvisioning(string farmId) => RunAction<IFarmActionService>(s => s.EnableProvisioning(new FarmsActions(farmId)));

        public Task<Response> DisableFarmProvisioning(string farmId) => RunAction<IFarmActionService>(s => s.DisableProvisioning(new FarmsActions(farmId)));

        public Task<Response> EnableHorizonApplicationPool(string applicationPoolId) => RunAction<IApplicationPoolActionService>(s => s.Enable(new ApplicationPoolActions(applicationPoolId)));

        public Task<Response> DisableHorizonApplicationPool(string applicationPoolId) => RunAction<IApplicationPoolActionService>(s => s.Disable(new ApplicationPoolActions(applicationPoolId)));

        public void Dispose()
        {
            _connectionPool.Dispose();
            _cacheManager.Dispose();
            _initLock.Dispose();
        }
    }
}
