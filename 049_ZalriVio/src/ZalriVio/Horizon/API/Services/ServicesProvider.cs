/*
 * Supplies the data, collector and action services for Horizon servers at version 8.13.0 or later,
 * overriding the registration hooks of the shared base provider. Data and action services are
 * registered under the interfaces that callers ask for, and each is built from the client provider
 * and the base's URL provider. Collector services are keyed by record type and built from the
 * service director. The two UAG collectors are added only when the connection setting includes UAG
 * settings.
 */
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Models;
using log4net;
using System;

namespace ZalriVio.Horizon.API.Services
{
    public class ServicesProvider : CollectorServices.ServicesProviderBase
    {
        private static readonly ILog log = LogManager.GetLogger("ZalriVio.Horizon.API.ServicesProvider");

        /// <summary>
        /// Never null after construction; it supplies the UAG check and is passed to both UAG
        /// collectors.
        /// </summary>
        private readonly ConnectionSetting _connectionSetting;

        private readonly Version _minimumVersion = new Version(8, 13, 0);

        /// <summary>
        /// The client, URL, director and state dependencies go to the base provider; only
        /// connectionSetting is checked for null here.
        /// </summary>
        public ServicesProvider(IClientProvider clientProvider, IUrlProvider urlProvider,
            IServiceDirector serviceDirector, StateManager stateManager, ConnectionSetting connectionSetting) :
            base(clientProvider, urlProvider, serviceDirector, stateManager)
        {
            log.Debug("DataServiceProvider for version 8.12 initialized");
            _connectionSetting = connectionSetting ?? throw new ArgumentNullException(nameof(connectionSetting));
        }

        /// <summary>
        /// Returns the same 8.13.0 instance on every read instead of building a new Version each
        /// time.
        /// </summary>
        public override Version MinimumVersion => _minimumVersion;

        /// <summary>
        /// Each RegisterService call pairs one interface with one new service instance. The
        /// implementations come from both the Rest and HorizonDataServices namespaces, so callers
        /// resolve a service by the interface, not by where the class lives.
        /// </summary>
        protected override void RegisterDataServices(IClientProvider clientProvider)
        {
            RegisterService<IPodFederationDataService>(new Rest.PodFederationDataService(clientProvider,
                _urlProvider));
            RegisterService<IEndPointService>(new HorizonDataServices.EndPointService(clientProvider,
                _urlProvider));
            RegisterService<ISiteInfoDataService>(new Rest.SiteDataService(clientProvider,
                _urlProvider));
            RegisterService<IPoolDataService>(new Rest.PoolDataService(clientProvider,
                _urlProvider));
            // Several registrations use generic query interfaces such as IPairQuery and
            // IMultiKeyQuery, so a caller asking for one of these gets the specific service
            // registered here. No interface appears twice in this method.
            RegisterService<HorizonDataServices.IPairQuery>(new HorizonDataServices.BaseVmService(clientProvider,
                _urlProvider));
            RegisterService<HorizonDataServices.IMultiKeyQuery>(new HorizonDataServices.BaseSnapshotService(
                clientProvider, _urlProvider));
            RegisterService<IComputerService>(new Rest.ComputerService(clientProvider,
                _urlProvider));
            RegisterService<HorizonDataServices.IGatewayDataService>(
                new HorizonDataServices.VirtualCenterMonitorDataService(clientProvider, _urlProvider));
            RegisterService<IRdsServerDataService>(new HorizonDataServices.RdsServerDataService(clientProvider,
                _urlProvider));
            RegisterService<IFarmDataService>(new Rest.FarmDataService(clientProvider,
                _urlProvider));
            // The connection server data service and the separate connection server monitor
            // service are registered under different interfaces, IConnectionServerDataService and
            // IKeyedRecordService.
            RegisterService<IConnectionServerDataService>(new Rest.ConnectionServerDataService(clientProvider,
                _urlProvider));
            RegisterService<HorizonDataServices.IKeyedRecordService>(
                new HorizonDataServices.ConnectionServerMonitorDataService(clientProvider, _urlProvider));
            RegisterService<HorizonDataServices.IStatusProvider>(new HorizonDataServices.LicenseService(
                clientProvider, _urlProvider));
            RegisterService<IApplicationPoolDataService>(new Rest.ApplicationPoolDataService(clientProvider,
                _urlProvider));
            RegisterService<ISessionDataService>(new Rest.SessionDataService(clientProvider,
                _urlProvider));
            RegisterService<HorizonDataServices.IAccessGroupDataService>(new HorizonDataServices.AccessGroupService(
                clientProvider, _urlProvider));
            RegisterService<Rest.IUsersOrGroupsDataService>(new Rest.UsersOrGroupsDataService(clientProvider,
                _urlProvider));
            RegisterService<HorizonDataServices.IKeyedQuery>(new HorizonDataServices.GlobalSessionService(
                clientProvider, _urlProvider));
            RegisterService<HorizonDataServices.IListProvider>(
                new HorizonDataServices.RemoteApplicationDataService(clientProvider, _urlProvider));
            RegisterService<HorizonDataServices.ILookupPair>(new HorizonDataServices.VmTemplateService(
                clientProvider, _urlProvider));
            RegisterService<HorizonDataServices.IItemProvider>(
                new HorizonDataServices.LicenseUsageMetricsDataService(clientProvider, _urlProvider));
            RegisterService<IRdsMonitorDataService>(new HorizonDataServices.RdsMonitorDataService(clientProvider,
                _urlProvider));
            RegisterService<IFarmMonitorDataService>(new HorizonDataServices.FarmMonitorDataService(clientProvider,
                _urlProvider));
            // UagDataService is the only data service built without the URL provider; it takes
            // just the client provider.
            RegisterService<HorizonDataServices.IGatewayQueries>(new HorizonDataServices.UagDataService(
                clientProvider));
            RegisterService<HorizonDataServices.IStatsDataService>(
                new HorizonDataServices.MonitorGatewayDataService(clientProvider, _urlProvider));
        }

        /// <summary>
        /// Collectors are added per record type, and each receives the service director rather than
        /// the client provider.
        /// </summary>
        protected override void RegisterDataCollectorServices()
        {
            this.AddCollectorService<Computer>(new CollectorServices.ComputerCollectorService(_serviceDirector));

            this.AddCollectorService<RDSComputer>(new CollectorServices.RDSComputerCollectorService(_serviceDirector));

            this.AddCollectorService<ConnectionServer>(new CollectorServices.ConnectionServerCollectorService(_serviceDirector));

            this.AddCollectorService<Pool>(new CollectorServices.PoolCollectorService(_serviceDirector));

            this.AddCollectorService<Farm>(new CollectorServices.FarmCollectorService(_serviceDirector));

            this.AddCollectorService<Session>(new CollectorServices.SessionCollectorService(_serviceDirector));

            this.AddCollectorService<Pod>(new CollectorServices.PodCollectorService(_serviceDirector));

            this.AddCollectorService<Application>(new CollectorServices.ApplicationCollectorService(_serviceDirector));

            // Without UAG settings, no collector is added for UagRecord or UagNicRecord. When they
            // are added, both collectors also receive the full connection setting.
            if (_connectionSetting.UagSettings != null)
            {
                this.AddCollectorService<Uag.UagRecord>(new HorizonDataServices.UagCollectorService(_serviceDirector, _connectionSetting));
                this.AddCollectorService<Uag.UagNicRecord>(new HorizonDataServices.UagNicCollector(_serviceDirector, _connectionSetting));
            }
        }

        /// <summary>
        /// Registers one action service each for pools, machines, sessions, connection servers, RDS
        /// servers, farms and application pools, all built from the client provider and the URL
        /// provider.
        /// </summary>
        protected override void RegisterActionServices(IClientProvider clientProvider)
        {
            RegisterService<IPoolActionService>(new ActionServices.PoolActionService(clientProvider,
                _urlProvider));

            RegisterService<IMachineActionService>(new ActionServices.MachineActionService(clientProvider,
                _urlProvider));

            RegisterService<ISessionActionService>(new ActionServices.SessionActionService(clientProvider,
                _urlProvider));

            RegisterService<IConnectionServerActionService>(new ActionServices.ConnectionServerActionService(
                clientProvider, _urlProvider));

            RegisterService<IRdsServerActionService>(new ActionServices.RdsServerActionService(
                clientProvider, _urlProvider));

            RegisterService<IFarmActionService>(new ActionServices.FarmActionService(
                clientProvider, _urlProvider));

            RegisterService<IApplicationPoolActionService>(new ActionServices.ApplicationPoolActionService(
                clientProvider, _urlProvider));
        }
    }
}
