/*
 * Sets up the shared service director for a supported server version. Init checks the version
 * against the subclass's MinimumVersion, initialises the URL provider, and then has the subclass
 * register its data, action and collector services. The getters read services back from the
 * director. They throw through GetService or GetServices if Init has not succeeded or nothing is
 * registered under the requested type.
 */
using System;
using log4net;
using ZalriVio.Horizon.API.Interfaces;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public abstract class ServicesProviderBase : IServicesProvider
    {
        private readonly IClientProvider _clientProvider;
        protected readonly IUrlProvider _urlProvider;
        protected readonly IServiceDirector _serviceDirector;
        private readonly IStateManager _stateManager;

        public abstract Version MinimumVersion { get; }

        protected abstract void RegisterDataServices(IClientProvider clientProvider);
        protected abstract void RegisterDataCollectorServices();
        protected abstract void RegisterActionServices(IClientProvider clientProvider);

        protected ServicesProviderBase(IClientProvider clientProvider, IUrlProvider urlProvider, IServiceDirector serviceDirector, IStateManager stateManager)
        {
            // All four dependencies are required; a null argument fails at construction.
            _clientProvider = clientProvider ?? throw new ArgumentNullException(nameof(clientProvider));
            _urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
            _serviceDirector = serviceDirector ?? throw new ArgumentNullException(nameof(serviceDirector));
            _stateManager = stateManager ?? throw new ArgumentNullException(nameof(stateManager));
        }

        private static readonly ILog _logger = LogManager.GetLogger("ZalriVio.Horizon.API.CollectorServices.DataServiceProviderBase");

        public bool IsSupported(Version version)
        {
            // Version compares component by component, so a minimum of 7.10 accepts 7.10 and 7.11
            // but rejects 7.9.
            return (version >= MinimumVersion);
        }

        public bool Init(Version version)
        {
            if (!IsSupported(version))
            {
                // An unsupported version returns false without initialising URLs or registering
                // any service.
                _logger.Warn($"DataServiceProvider: Version {version} is not supported!");
                return false;
            }
            _urlProvider.Init(version);
            RegisterAllServices();

            return true;
        }

        protected virtual void RegisterAllServices()
        {
            // The state manager goes in first so services registered afterwards can resolve it.
            _serviceDirector.RegisterService(_stateManager);
            RegisterDataServices(_clientProvider);
            RegisterActionServices(_clientProvider);
            // Collectors come last: RDSComputerCollectorService, for example, resolves its data
            // services in its constructor, and GetService throws if they are not yet registered.
            RegisterDataCollectorServices();
        }

        public IDataCollectorService[] GetDataCollectorServices()
        {
            return _serviceDirector.GetServices<IDataCollectorService>();
        }

        public IRecordService<T> GetRecordService<T>()
        {
            // Only finds a record service registered under exactly IRecordService<T>, such as one
            // added through AddCollectorService with the same T.
            return _serviceDirector.GetService<IRecordService<T>>();
        }

        public T GetActionService<T>()
        {
            return _serviceDirector.GetService<T>();
        }

        protected void RegisterService<T>(T instance)
        {
            _serviceDirector.RegisterService<T>(instance);
        }
        protected void AddCollectorService<T>(IDataCollectorService instance)
        {
            // Each call appends, so GetDataCollectorServices returns collectors in the order they
            // were added.
            _serviceDirector.AddService<IDataCollectorService>(instance);
            // If the instance does not implement IRecordService<T>, it is still collected but
            // cannot be reached through GetRecordService<T>.
            if (instance is IRecordService<T> recordService)
            {
                _serviceDirector.RegisterService(recordService);
            }
        }
    }
}
