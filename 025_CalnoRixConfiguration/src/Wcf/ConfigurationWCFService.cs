using System;
using System.ServiceModel;
using System.Net.NetworkInformation;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Pools;
using CalnoRix.Configuration.Services;
using log4net;
using CalnoRix.Configuration.Exceptions;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace CalnoRix.Configuration.Wcf
{
    /// <summary>
    /// Represents a WCF publisher for the configuration service.
    /// This class by default exposes the configuration service over net.tcp protocol with no security.
    /// Those settings can be adjusted per the instance.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple,
        InstanceContextMode = InstanceContextMode.Single, 
        UseSynchronizationContext = true, 
        MaxItemsInObjectGraph = int.MaxValue)]
    public class ConfigurationWCFService : IConfigurationService
    {
        private IConfigurationService _service;
        private ServiceHost _host;
        private string _urlServerName;
        private string _fqdn;
        private int _port;
        private Binding _binding;
        private TimeSpan _openTimeout;

        /// <summary>
        /// Configuration WCF service
        /// </summary>
        public ConfigurationWCFService()
        {
            _fqdn = string.Format("{0}.{1}", Environment.MachineName,
                IPGlobalProperties.GetIPGlobalProperties().DomainName);
            _port = 40080;
            _urlServerName = _fqdn;
            _binding = DefaultNetTcpBinding;
            _openTimeout = TimeSpan.FromMinutes(1);
        }

        /// <summary>
        /// constructor takes in an implementation of configuration service
        /// </summary>
        /// <param name="informationService"></param>
        public ConfigurationWCFService(IConfigurationService informationService)
            : this()
        {
            if (informationService == null)
                throw new ArgumentNullException();

            _service = informationService;
        }

        /// <summary>
        /// Returns an instance of the default service provider.
        /// </summary>
        /// <returns></returns>
        private IConfigurationService getDefaultProvider()
        {
            LDSServiceSettings data = LDSServiceSettings.ReadFromReg();
            return new ConfigurationLDSServiceProvider()
                          {
                              ServerName = data.ServerName,
                              Port = data.Port,
                              LDSInstanceName = "cuconfig"
                          };
        }


        /// <summary>
        /// Upgrades and apply differential changes to the cfg data. This method is equivalent to ApplyChanges in SQL implementation.
        /// In LDS implementation, ApplyChanges is now an Async method and a special method "QueryAsyncProgress" will send down a stream of percentage complete back to the agent.
        /// </summary>
        /// <param name="request"></param>
        /// <returns>ConfigurationPublishResult, the version number of the latest published settings</returns>
        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            return _service.Upgrade(request);
        }

        /// <summary>
        /// Gets the latest version available from the current set of changes.
        /// </summary>
        /// <param name="version">Configuration version number and type to be used as a base</param>
        /// <returns>Latest version of the most recent set of updats.</returns>
        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            return _service.GetLatestVersion(version);
        }

        /// <summary>
        /// Gets the status of the pending updates.
        /// </summary>
        /// <param name="version">Configuration version number and type to be used as a base</param>
        /// <returns>Status of the pending updates.</returns>
        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            return _service.GetPendingUpdatesStatus(version);
        }

        /// <summary>
        /// Load a batch of messages matching to the delta version specified. 
        /// This method will load up the cached config into the request version
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            return _service.GetPendingUpdates(version);
        }

        /// <summary>
        /// Apply Customer's changes the server and creates a new version
        /// </summary>
        /// <param name="changes"></param>
        /// <returns>Version data of the latest update</returns>
        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            return _service.ApplyChanges(changes);
        }

        /// <summary>
        /// Queries the progress from the Async method "apply changes".
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest request)
        {
            return _service.QueryAsyncProgress(request);
        }

        /// <summary>
        /// upgrades the local settings to a specific version of the configuration.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public  ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            return _service.UpgrateConfigurationVersion(request);
        }

        /// <summary>
        /// Gets or sets the url server.
        /// </summary>
        public string UrlServerName
        {
            get
            {
                return _urlServerName;
            }
            set
            {
                _urlServerName = value;
            }
        }

        /// <summary>
        /// Gets the FQDN.
        /// </summary>
        public string FQDN
        {
            get { return _fqdn; }
            private set { _fqdn = value; }
        }

        /// <summary>
        /// Gets the port to bind on.
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public Binding Binding
        {
            get
            {
                return _binding;
            }
            set
            {
                _binding = value;
            }
        }

        public TimeSpan OpenTimeout 
        {
            get
            {
                return _openTimeout;
            }
            set
            {
                _openTimeout = value;
            }
        }

        /// <summary>
        /// Starts the wcf service to expose the configuration service to the client.
        /// </summary>
        public void Run(Binding binding, int port, string serverName)
        {
            this.Port = port;
            this.UrlServerName = serverName;
            this.Binding = binding;
            Run();
        }

        public void Run(Binding binding, int port)
        {
            this.Port = port;
            this.Binding = binding;
            Run();
        }

        public void Run(Binding binding)
        {
            this.Binding = binding;
            Run();
        }

        public void Run()
        {
            if (this._service == null)
            {
                this._service = getDefaultProvider();
            }
            Uri baseAddress = new Uri(string.Format("{0}://{1}:{2}/CalnoRix/CCS", Binding.Scheme, UrlServerName, Port));

            try
            {
                _host = new ServiceHost(this, baseAddress);
                ServiceEndpoint endpoint = _host.AddServiceEndpoint(typeof(IConfigurationService), Binding,
                    baseAddress);

                _host.Open(this.OpenTimeout);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Stops the service if it is running.
        /// </summary>
        public void Close()
        {
            if (_host != null)
            {
                try
                {
                    _host.Close();
                    _host = null;
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Accessors for default bindings
        /// </summary>
        public static NetTcpBinding DefaultNetTcpBinding
        {
            get
            {
                NetTcpBinding binding = new NetTcpBinding(SecurityMode.None)
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue,
                    ListenBacklog = 150,
                    ReaderQuotas =
                            {
                                MaxArrayLength = int.MaxValue,
                                MaxStringContentLength = int.MaxValue,
                                MaxDepth = int.MaxValue
                            },
                    OpenTimeout = new TimeSpan(0, 0, 60)
                };


                return binding;

            }
        }

        public static Binding DefaultHTTPBinding
        {
            get
            {
                // http://msdn.microsoft.com/en-us/library/system.servicemodel.basichttpbinding.maxbufferpoolsize(v=vs.95).aspx
                BasicHttpBinding binding = new BasicHttpBinding()
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue,
                    ReaderQuotas =
                                {
                                    MaxArrayLength = int.MaxValue,
                                    MaxStringContentLength = int.MaxValue,
                                    MaxDepth = int.MaxValue
                                },
                    OpenTimeout = new TimeSpan(0, 0, 60)
                };

                return binding;

            }
        }
    }
}
