/*
 * Holds one named configuration instance: its data renderer, its active configuration service, and
 * a priority-ordered list of candidate service descriptors. ApplyServiceProvider is the one path
 * that swaps the active service. It disposes the old one, installs the new one, recomputes whether
 * a better candidate exists, and raises ConfigurationServiceChanged. FindBetterServices,
 * GetServicesDefinitions and GoToOfflineWithoutRecover lock on the AvailableConfigurationServices
 * list instance while they read or clear it, so they do not race each other. OfflineMode
 * short-circuits the search for better services.
 */
using System;
using System.Collections.Generic;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.Configuration.Storage.Handlers;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Auditing;

namespace CalnoRix.Configuration
{
    public partial class ConfigurationInstanceDescriptor
    {
        private string _name;
        protected IDataRenderProvider _dataRenderer;
        private IConfigurationService _configurationServiceClient;
        private IServiceClientFactory<global::ZalriVio.Configuration.Client.IConfigurationServiceClient> _configurationServiceClientFactory;
        private IServiceClientFactory<global::ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient> _commonConfigurationServiceClientFactory;
        private ServiceProviderDescriptor _serviceProviderDescriptor;
        private bool _offlineMode;
        private bool _isSecureConfiguration;
        private bool _isCacheOnlyDescriptor;
        private bool _isReadOnly;
        private string _userName;
        private string _ntAccount;
        private string _DBName;
        private bool _HasMetaData;
        private bool _isBestConsfigurationService;
        /// <summary>
        /// Keyed by priority, so SortedList keeps the lowest key first and allows only one
        /// descriptor per priority value.
        /// </summary>
        private SortedList<int, ServiceProviderDescriptor> _availableConfigurationServices;
        /// <summary>
        /// Defaults to true; the other flags and strings start at their type defaults.
        /// </summary>
        private bool _supportsCompression = true;
        /// <summary>
        /// Starts with an offline service and no descriptor, so HasSharedProvider is false until a
        /// provider is applied.
        /// </summary>
        /// <summary>
        /// No name, service or renderer; the caller sets them (see Default).
        /// </summary>
        public ConfigurationInstanceDescriptor()
        {
            AvailableConfigurationServices = new SortedList<int, ServiceProviderDescriptor>();
        }
        /// <summary>
        /// Starts offline, with a renderer built from the name and no auditing manager.
        /// </summary>
        public ConfigurationInstanceDescriptor(string name) :
            this(name, new OfflineConfigurationService(), new InstanceEncryptionDataRederer(name), null)
        {
        }
        public ConfigurationInstanceDescriptor(string name, IConfigurationService serviceProvider) :
            this(name, serviceProvider, new InstanceEncryptionDataRederer(name), null)
        {
        }

        /// <summary>
        /// ServiceProviderDescriptor is not set here and stays null, and
        /// IsBestConsfigurationService stays false, until ApplyServiceProvider runs.
        /// </summary>
        public ConfigurationInstanceDescriptor(string name, IConfigurationService serviceProvider, IDataRenderProvider dataRenderer, IPublicConfigurationAudit auditing)
        {
            Name = name;
            _dataRenderer = dataRenderer;
            ConfigurationServiceClient = serviceProvider;
            AuditingManager = auditing;
            AvailableConfigurationServices = new SortedList<int, ServiceProviderDescriptor>();
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
        public IDataRenderProvider DataRenderer
        {
            get
            {
                // Goes through the virtual GetDataRenderer, so a subclass override changes what
                // callers get here.
                return GetDataRenderer();
            }
        }
        public IConfigurationService ConfigurationServiceClient
        {
            get
            {
                return _configurationServiceClient;
            }
            set
            {
                _configurationServiceClient = value;
            }
        }

        public IServiceClientFactory<global::ZalriVio.Configuration.Client.IConfigurationServiceClient> ConfigurationServiceClientFactory
        {
            get
            {
                return _configurationServiceClientFactory;
            }
            set
            {
                _configurationServiceClientFactory = value;
            }
        }
        public IServiceClientFactory<global::ZalriVio.Configuration.Common.Client.ICommonConfigurationServiceClient> CommonConfigurationServiceClientFactory
        {
            get
            {
                return _commonConfigurationServiceClientFactory;
            }
            set
            {
                _commonConfigurationServiceClientFactory = value;
            }
        }

        public string ConfigurationServiceAsyncURL
        {
            get
            {
                // Needs ConfigurationServiceClientFactory to be set first; a null factory makes
                // this getter throw NullReferenceException.
                return ConfigurationServiceClientFactory.Address.ToString();
            }
        }
        public ServiceProviderDescriptor ServiceProviderDescriptor
        {
            get
            {
                return _serviceProviderDescriptor;
            }
            private set
            {
                _serviceProviderDescriptor = value;
            }
        }
        public bool OfflineMode
        {
            get
            {
                return _offlineMode;
            }
            set
            {
                _offlineMode = value;
            }
        }
        public bool IsSecureConfiguration
        {
            get
            {
                return _isSecureConfiguration;
            }
            set
            {
                _isSecureConfiguration = value;
            }
        }
        public bool IsCacheOnlyDescriptor
        {
            get
            {
                return _isCacheOnlyDescriptor;
            }
            set
            {
                _isCacheOnlyDescriptor = value;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                _isReadOnly = value;
            }
        }
        public bool HasSharedProvider
        {
            get
            {
                // True only when online and the client is a real service; a null client or an
                // OfflineConfigurationService both count as no shared provider.
                return !OfflineMode && ConfigurationServiceClient != null && !(ConfigurationServiceClient is OfflineConfigurationService);
            }
        }
        public virtual string DisplayName
        {
            get
            {
                return Name;
            }
        }
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
            }
        }
        public string NtAccount
        {
            get
            {
                return _ntAccount;
            }
            set
            {
                _ntAccount = value;
            }
        }

        public string DBName
        {
            get
            {
                return _DBName;
            }
            set
            {
                _DBName = value;
            }
        }

        public bool HasMetaData
        {
            get
            {
                return _HasMetaData;
            }
            set
            {
                _HasMetaData = value;
            }
        }
        private event EventHandler InnerServiceChanged;
        /// <summary>
        /// Handlers are stored without a lock: each accessor reads the delegate, builds the
        /// combined or reduced delegate, and swaps it in with CompareExchange. If another thread
        /// changed the field in between, the loop retries with the newer value, so no concurrent
        /// subscription is lost.
        /// </summary>
        public event EventHandler ConfigurationServiceChanged
        {
            add
            {
                EventHandler handler2;
                EventHandler revHandler = InnerServiceChanged;
                do
                {
                    handler2 = revHandler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    revHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref InnerServiceChanged, handler3, handler2);
                }
                while (revHandler != handler2);
            }
            remove
            {
                EventHandler handler2;
                EventHandler revHandler = InnerServiceChanged;
                do
                {
                    handler2 = revHandler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    revHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref InnerServiceChanged, handler3, handler2);
                }
                while (revHandler != handler2);
            }
        }

        /// <summary>
        /// Handlers run synchronously on the thread that applied the provider, with this descriptor
        /// as sender.
        /// </summary>
        private void FireServiceChanged()
        {
            if (this.InnerServiceChanged != null)
                this.InnerServiceChanged(this, System.EventArgs.Empty);
        }

        public bool IsBestConsfigurationService
        {
            get
            {
                return _isBestConsfigurationService;
            }
            private set
            {
                _isBestConsfigurationService = value;
            }
        }

        private int _MaxTimeOfflineInMinutes = 0;

        public int MaxTimeOfflineInMinutes
        {
            get
            {
                return _MaxTimeOfflineInMinutes;
            }
            set
            {
                _MaxTimeOfflineInMinutes = value;
            }
        }

        /// <summary>
        /// Clears the candidate list under its lock before switching, so FindBetterServices has
        /// nothing to offer. The null provider then installs an OfflineConfigurationService and
        /// raises the change event.
        /// </summary>
        public void GoToOfflineWithoutRecover()
        {
            lock (AvailableConfigurationServices)
            {
                AvailableConfigurationServices.Clear();
            }
            OfflineMode = true;
            ApplyServiceProvider(null);
        }

        /// <summary>
        /// A null descriptor stands for offline: an OfflineConfigurationService is created instead
        /// of calling CreateService.
        /// </summary>
        public void ApplyServiceProvider(ServiceProviderDescriptor serviceDescriptor)
        {
            IConfigurationService svc = null;
            if (serviceDescriptor != null)
            {
                svc = serviceDescriptor.CreateService();
            }
            else
            {
                svc = new OfflineConfigurationService();
            }
            ApplyServiceProvider(serviceDescriptor, svc);
        }

        /// <summary>
        /// The order matters. The descriptor is stored first because FindBetterServices reads its
        /// Priority. The old client is disposed before the new one replaces the field, since
        /// TryDisposeService disposes whatever ConfigurationServiceClient currently holds. The
        /// event fires last, so handlers see the new state. Example: online with candidate keys {1,
        /// 5} and a descriptor of Priority 5, key 1 is better, so IsBestConsfigurationService
        /// becomes false.
        /// </summary>
        public void ApplyServiceProvider(ServiceProviderDescriptor serviceDescriptor, IConfigurationService service)
        {
            ServiceProviderDescriptor = serviceDescriptor;
            TryDisposeService();
            ConfigurationServiceClient = service;
            IsBestConsfigurationService = FindBetterServices().Count == 0;
            FireServiceChanged();
        }

        /// <summary>
        /// The base version returns the renderer passed to the constructor, or the one Default
        /// assigned.
        /// </summary>
        protected virtual IDataRenderProvider GetDataRenderer()
        {
            return _dataRenderer;
        }

        /// <summary>
        /// Any exception from Dispose is swallowed, so a failing old service cannot stop the new
        /// one from being installed.
        /// </summary>
        private void TryDisposeService()
        {
            var svc = ConfigurationServiceClient;
            if (svc != null)
            {
                if (svc is IDisposable)
                {
                    try
                    {
                        ((IDisposable)svc).Dispose();
                    }
                    catch { }
                }
            }
        }

        public SortedList<int, ServiceProviderDescriptor> AvailableConfigurationServices
        {
            get
            {
                return _availableConfigurationServices;
            }
            private set
            {
                _availableConfigurationServices = value;
            }
        }

        /// <summary>
        /// Returns a snapshot copied under the lock, in ascending priority order. Callers can
        /// enumerate it while the live list changes.
        /// </summary>
        public List<ServiceProviderDescriptor> GetServicesDefinitions()
        {
            List<ServiceProviderDescriptor> result = new List<ServiceProviderDescriptor>();

            lock (AvailableConfigurationServices)
            {
                foreach (var item in AvailableConfigurationServices)
                {
                    result.Add(item.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Keys[0] is the smallest priority, so the top candidate is compared with == to the given
        /// descriptor. No lock is taken. If the list changes between the count check and the read
        /// and an exception follows, the result is false, the same as for null input or an empty
        /// list.
        /// </summary>
        public bool IsBestProvider(ServiceProviderDescriptor svcDescriptor)
        {
            if (svcDescriptor == null || AvailableConfigurationServices.Count == 0)
            {
                return false;
            }
            try
            {
                int bestKey = AvailableConfigurationServices.Keys[0];
                return svcDescriptor == AvailableConfigurationServices[bestKey];
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a new list of every candidate whose key is strictly lower than the current
        /// descriptor's Priority. With no current descriptor the bar is int.MaxValue, so nearly
        /// every candidate counts as better. When OfflineMode is true the result is always empty.
        /// Example: candidate keys {1, 3, 7} and current Priority 3 give only the key-1 descriptor.
        /// </summary>
        public List<ServiceProviderDescriptor> FindBetterServices()
        {
            List<ServiceProviderDescriptor> result = new List<ServiceProviderDescriptor>();
            if (OfflineMode == true) return result;
            int currentPriority = int.MaxValue;
            ServiceProviderDescriptor sc = ServiceProviderDescriptor;
            if (sc != null)
            {
                currentPriority = sc.Priority;
            }
            lock (AvailableConfigurationServices)
            {
                foreach (var item in AvailableConfigurationServices)
                {
                    if (item.Key < currentPriority)
                    {
                        result.Add(item.Value);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each read builds a new instance. It is named from Guid.Empty and uses a
        /// DefaultDataRenderer, and it has no service client, so HasSharedProvider is false.
        /// </summary>
        public static ConfigurationInstanceDescriptor Default { 
            get {
                ConfigurationInstanceDescriptor result = new ConfigurationInstanceDescriptor();
                string name = Guid.Empty.ToString();
                result.Name = name;
                result._dataRenderer = new DefaultDataRenderer();
                return result; 
            }
        }

        /// <summary>
        /// Does nothing in the base class; a subclass can override it to add credentials to an
        /// upgrade request.
        /// </summary>
        public virtual void FillUserCredentials(ConfigurationUpgradeRequest request)
        {
        }

        public bool SupportsCompression {
            get
            {
                return _supportsCompression;
            }
            set
            {
                _supportsCompression = value;
            }
        }

        /// <summary>
        /// Set by the four-argument constructor. The chained constructors pass null, and the
        /// parameterless one leaves it unset.
        /// </summary>
        public CalnoRix.ZalriVio.Client.Auditing.IPublicConfigurationAudit AuditingManager { get; set; }
    }

}
