/*
 * Builds, for a signed-in session, the endpoint lists and client factories that the console uses
 * to reach its cloud services, and leaves logon-server and redirect lookup to subclasses. The list
 * builders read the organization's ConfigurationServers (priority key, host value). Each picks a
 * URL pattern from the org's ServicesUrl map or from cloud metadata, then formats one provider per
 * server. The factory getters instead hand delegates to each factory, and those delegates read the
 * URL and the session's Jwt when invoked. Service types follow the org's SvcType, except that the
 * dual-uploader setting overrides the incident, master and uploader types. Two registry values are
 * read lazily once per process and, when not blank, take the place of the org's configuration
 * URLs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using log4net;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director.ServiceClientFactories;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Core;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.CUCatalogService.Core;
using CalnoRix.ZalriVio.Client.CUCatalogService.Wcf;
using CalnoRix.ZalriVio.IncidentsViewer.Communication;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.Security.Sessions;
using CalnoRix.Services;
using CalnoRix.Core.Services;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ServiceDiscovery.Common;
using Microsoft.Win32;
using paClient.Core.Identities;
using MasterServiceType = CalnoRix.ZalriVio.Client.MasterService.MasterServiceType;
using UserManagement.DataContracts.Organization;
using CalnoRix.ZalriVio.Store.Services;
using CalnoRix.ZalriVio.Store;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.AgentState.Client;
using ZalriVio.IndependentSites.Client;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.SBA.Store.Client;
using Calnorix.ZalriVio.Master.Client;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    /// <summary>
    /// Cloud director is responsible for exposing the services it's resolve to the console.
    /// </summary>
    public abstract class CloudDirector : WebServicesController, IZalriVioCloudServicesDirector
    {
        #region Privates

        // ReSharper disable InconsistentNaming
        private const string USERAGENT_EMAIL_ADDRESS_KEY_NAME = "CoreConfigWSUrl";
        /// <summary>
        /// Registry value name read for the common configuration override, in the same way that
        /// USERAGENT_EMAIL_ADDRESS_KEY_NAME is read for the configuration service override.
        /// </summary>
        private const string USERAGENT_EMAIL_ADDRESS_QA_KEY_NAME = "CoreCommonConfigWSUrl";
        /// <summary>
        /// Lazy, so the registry is read only on the first access to Value and that result is
        /// reused for the life of the process. A missing value gives null and a failed read gives
        /// an empty string, and both make the factory getters fall back to the org's service URL.
        /// </summary>
        private static readonly Lazy<string> USERAGENT_EMAIL_ADDRESS = new Lazy<string>(GetUserAgentEmailAddress2);
        private static readonly Lazy<string> USERAGENT_EMAIL_ADDRESS_QA = new Lazy<string>(GetUserAgentEmailAddress3);
        /// <summary>
        /// Protected and static, so every instance and subclass writes to this one logger.
        /// </summary>
        protected static ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.ServicesDirector");
        /// <summary>
        /// When true, GetConfigurationServices swaps the first server's entry for a single local
        /// HTTP endpoint and stops there. As declared it is false, so that branch is not taken.
        /// </summary>
        internal static readonly bool UseLocalEndpoints = false;
        /// <summary>
        /// Subkey under HKEY_LOCAL_MACHINE that GetMasterBrokerURLFromRegistry opens.
        /// </summary>
        private const string ACTIVITY_FILE_KEY_NAME = @"SOFTWARE\CalnoRix\ZalriVio\Console\ActivityFile";
        /// <summary>
        /// Sentinel that GetServiceUrlPattern returns when the org has no URL for a service.
        /// Several factory getters compare against it and return null instead of a factory.
        /// </summary>
        private const string NOT_SUPPORTED_URI = "about:blank";
        /// <summary>
        /// Its {0} is filled by GetLoggerUrl with the current session's login server.
        /// </summary>
        private static readonly string ZALRIVIO_DEBUG_SERVICE_URL_PATTERN = "https://{0}/ZalriVioEventsReporter.WS.Proxy/ZalriVioEventsServiceWS.asmx";
        // ReSharper restore InconsistentNaming

        private static readonly string STORE_HQ_HOST = "fe.zalrivio.example";

        /// <summary>
        /// Backing field for MachineAndProcessId. It is assigned only when building the id throws.
        /// </summary>
        private string machineAndProcessId;

        #endregion Privates

        /// <summary>
        /// Created once per director instance and copied into ClientId by CreateClientIdentifier,
        /// so every identifier from one director carries the same id.
        /// </summary>
        protected Guid clientIdentifierGuid = Guid.NewGuid();

        private IZalriVioModeDetectorDetector zalriVioModeDetectorDetector;
        private IIndependentSitesHelper independentSitesHelper;
        protected paConsoleEngine engine;
        private readonly IServiceTypeResolver serviceTypeResolver;

        /// <summary>
        /// Construct a cloud director
        /// </summary>
        /// <param name="engine">Console engine that uses the director</param>
        protected CloudDirector(paConsoleEngine engine, IServiceTypeResolver serviceTypeResolver = null)
		{
			// The engine's IsMonitor flag later decides whether CreateClientIdentifier adds a site
			// id.
			this.engine = engine;
            // A null resolver argument falls back to MasterServiceTypeResolver, which
            // GetMasterServices uses to choose its URL pattern and service type enum.
            this.serviceTypeResolver = serviceTypeResolver ?? new MasterServiceTypeResolver();
            this.zalriVioModeDetectorDetector = new ZalriVioModeDetectorDetector();
            // The helper is resolved once here, so UpdateSiteOnIdentifier and
            // CreateClientIdentifier see whatever was registered when this director was built.
            this.independentSitesHelper = ServiceDirector.GetService<IIndependentSitesHelper>();
        }

        /// <summary>
        /// Resolved from the service locator on every access, so it returns whichever director is
        /// registered, which need not be this instance.
        /// </summary>
        public static IZalriVioCloudServicesDirector Director { get { return ServiceDirector.GetService<IZalriVioCloudServicesDirector>(); } }

        public abstract bool IsUsingCloudServices();
		public abstract CalnoRix.ZalriVio.SessionProviders.IZalriVioSessionProvider GetSessionProvider();

        /// <summary>
        /// Get logon server for that controller
        /// </summary>
        /// <returns>Logon server for that controller</returns>
        public abstract string GetLogonServer();

        /// <summary>
        /// The download, documentation and purchase servers all default to the same fixed store
        /// host. Subclasses can override each one separately.
        /// </summary>
        public virtual string GetDownloadServer()
        {
            return STORE_HQ_HOST;
        }

        public virtual string GetDocumentationServer()
        {
            return STORE_HQ_HOST;
        }

        public virtual string GetPurchaseServer()
        {
            return STORE_HQ_HOST;
        }

        public abstract void ResetLogonServer();

        /// <summary>
        /// Get Service Director Server
        /// </summary>
        /// <returns>Service Director Server</returns>
        public abstract string GetServiceDirectorServer();

        public abstract string GetServiceUrl(string redirectorAddress, string appVersion, IWebServicesController controller);

        public abstract RedirectServicesResponse GetServiceUrls(string redirectorAddress, string appVersion, IWebServicesController controller);

        /// <summary>
        /// Returns an empty list when OrgInfo or ConfigurationServers is null. Otherwise it returns
        /// one provider per server, in enumeration order, with the key kept as Priority and not
        /// used for sorting.
        /// </summary>
        public virtual List<ServiceProviderDescriptor> GetConfigurationServices(ZalriVioSession session)
        {
            log.Debug("GetConfigurationServices");
            List<ServiceProviderDescriptor> providers = new List<ServiceProviderDescriptor>();

            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return providers;

            var servers = orgInfo.ConfigurationServers;
            if (servers != null)
            {
                // The org's own pattern takes precedence; a null or empty one falls back to the
                // cloud metadata configuration URL.
                string urlPattern = orgInfo.ConfigurationServerUrl;

                if (string.IsNullOrEmpty(urlPattern))
                {
                    urlPattern = CloudMetadataProvider.Provider.GetCloudMetadata().ConfigurationUrl;
                }

                // Computed once and shared by every provider in the list.
                ConfigurationServiceType serviceType = GetServiceType(orgInfo.SvcType);

                foreach (var server in servers)
                {
                    string address = server.Value;
                    // The server's host fills the {0} slot: pattern X/{0}/Y with host node1 gives
                    // X/node1/Y. A pattern without {0} gives every server the same address.
                    address = string.Format(urlPattern, address);

                    int priority = server.Key;

                    var service = new ServiceProviderDescriptor();
                    service.Address = address;
                    service.ServiceType = serviceType;
                    service.Priority = priority;

                    // Overrides both the transport type and the address set just above, so the
                    // per-server address is discarded.
                    if (UseLocalEndpoints)
                    {
                        service.ServiceType = ConfigurationServiceType.Http;
                        service.Address = "http://localhost/Configuration.8.0.WS/ConfigurationService.svc";
                    }

                    providers.Add(service);

                    if (UseLocalEndpoints)
                        break;//even if we have more servers. We should use only one per API verification mode.
                }
            }

            return providers;
        }

        /// <summary>
        /// A missing OrgInfo and a missing key both return the sentinel URI, so callers detect
        /// absence by comparing against NOT_SUPPORTED_URI rather than null.
        /// </summary>
        private static string GetServiceUrlPattern(ZalriVioSession session, string serviceName)
        {
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo != null && orgInfo.ServicesUrl.ContainsKey(serviceName))
                return orgInfo.ServicesUrl[serviceName];

            return NOT_SUPPORTED_URI;
        }

        /// <summary>
        /// Gets the Configuration Client Factory
        /// </summary>
        /// <param name="session">Session</param>
        /// <returns>a factory capable of creating Configurations client</returns>
        public virtual IServiceClientFactory<IConfigurationServiceClient> GetConfigurationServiceClientFactory(ZalriVioSession session)
        {

            // The URL delegate prefers the registry override and uses the org's
            // ConfigurationK8sService URL only when the override is null, empty or whitespace. All
            // three delegates read the session when the factory calls them, so later changes to
            // the session's Jwt or org data are seen.
            return new ConfigurationServiceClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => string.IsNullOrWhiteSpace(USERAGENT_EMAIL_ADDRESS.Value) ? GetServiceUrlPattern(session, "ConfigurationK8sService") : USERAGENT_EMAIL_ADDRESS.Value,
                () => session.Jwt,
                () => session.AccountContext.Account.UserName);

        }

        public virtual IServiceClientFactory<ICommonConfigurationServiceClient> GetCommonConfigurationServiceClientFactory(ZalriVioSession session)
        {

            // Same scheme as the configuration factory, but with the second registry override and
            // the CommonConfigurationK8sService entry.
            return new CommonConfigurationServiceClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => string.IsNullOrWhiteSpace(USERAGENT_EMAIL_ADDRESS_QA.Value) ? GetServiceUrlPattern(session, "CommonConfigurationK8sService") : USERAGENT_EMAIL_ADDRESS_QA.Value,
                () => session.Jwt,
                () => session.AccountContext.Account.UserName);
        }

        public virtual IServiceClientFactory<global::ZalriVio.UM.ShadowAccounts.Client.IUmShadowAccountsClient> GetCoreUmShadowAccountsServiceClientFactory(ZalriVioSession session)
        {

            // No presence check here: without a UmShadowAccountsK8sService entry, the delegate
            // yields the sentinel URI rather than null.
            return new UmShadowAccountsClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => GetServiceUrlPattern(session, "UmShadowAccountsK8sService"),
                () => session.Jwt);

        }

        public virtual IServiceClientFactory<IAccountIdentitiesManager> GetCoreIdentitiesServiceClientFactory(ZalriVioSession session)
        {
            // Unlike the other getters, the whole session goes to the factory, which reads
            // whatever it needs from it.
            return new IdentitiesClientFactory(session);

        }

        public virtual IServiceClientFactory<IMonitorOutboundSecurityServiceClient> GetOutboundSecurityServiceClientFactory(ZalriVioSession session)
        {
            // The lookup is checked once up front, so callers get null rather than a factory bound
            // to the sentinel; the delegate then repeats the lookup on each call.
            var url = GetServiceUrlPattern(session, "OutboundSecurityK8sService");
            return url == NOT_SUPPORTED_URI ? null : new MonitorOutboundSecurityClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => GetServiceUrlPattern(session, "OutboundSecurityK8sService"),
                () => session.Jwt);

        }

        public virtual IServiceClientFactory<IBrokerDiscoveryServiceClient> GetBrokerDiscoveryServiceClientFactory(ZalriVioSession session)
        {
            // Returns null when the org lists no BrokerDiscoveryK8sService URL, so callers must
            // handle a missing factory.
            var url = GetServiceUrlPattern(session, "BrokerDiscoveryK8sService");
            return url == NOT_SUPPORTED_URI ? null : new BrokerDiscoveryServiceClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => GetServiceUrlPattern(session, "BrokerDiscoveryK8sService"),
                () => session.Jwt);

        }

        /// <summary>
        /// The address is fixed by the caller instead of being looked up in the org's service map.
        /// </summary>
        public IServiceClientFactory<IStreamingSchemaClient> GetStreamingSchemaClientFactory(ZalriVioSession session, string address)
        {
            return new StreamingServiceClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId, 
                () => address,
                () => session.Jwt);
        }

        public IServiceClientFactory<IAgentStateServiceClient> GetAgentStateServiceClientFactory(ZalriVioSession session)
        {
            // Returns null when the org has no AgentStateK8sService entry; otherwise the URL is
            // re-read on each delegate call.
            var url = GetServiceUrlPattern(session, "AgentStateK8sService");
            return url == NOT_SUPPORTED_URI ? null : new AgentStateClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                                () => GetServiceUrlPattern(session, "AgentStateK8sService"),
                                () => session.Jwt);
        }

        public IServiceClientFactory<IIndependentSitesClient> GetIndependentSitesServiceClientFactory(ZalriVioSession session)
        {
            // Returns null when the org has no IndependentSitesK8sService entry.
            var url = GetServiceUrlPattern(session, "IndependentSitesK8sService");
            return url == NOT_SUPPORTED_URI ? null : new IndependentSitesClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => GetServiceUrlPattern(session, "IndependentSitesK8sService"),
                () => session.Jwt);
        }

        public virtual IServiceClientFactory<ISbaStoreClient> GetSbaStoreClientFactory(ZalriVioSession session)
        {
            // Not guarded: a missing SbaStoreK8sService entry gives a factory whose URL delegate
            // returns the sentinel. GetStoreService calls this only when that key exists.
            return new SbaStoreClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => GetServiceUrlPattern(session, "SbaStoreK8sService"),
                () => session.Jwt);
        }

        /// <summary>
        /// As with the streaming schema factory, the address comes from the caller and is captured
        /// as given.
        /// </summary>
        public IServiceClientFactory<IIncidentsReporterClient> GetIncidentReporterClientFactory(ZalriVioSession session, string address)
        {
            return new IncidentReporterClientFactory(Controller, session.OrganizationContext.Organization.OrganizationId,
                () => address,
                () => session.Jwt);
        }

        /// <summary>
        /// Gets the Incidents Services
        /// </summary>
        /// <returns>Incident Services</returns>
        public virtual List<IncidentServiceProvider> GetIncidentsServices(ZalriVioSession session)
        {
            // Returns an empty list when OrgInfo or ConfigurationServers is null; otherwise one
            // incident provider per configuration server.
            List<IncidentServiceProvider> providers = new List<IncidentServiceProvider>();
            
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return providers;

            var servers = orgInfo.ConfigurationServers;

            if (servers != null)
            {
                // The metadata IncidentsReporterUrl is the default, and an IncidentsService entry
                // in the org's map replaces it.
                string incidentsServiceUrlPattern = CloudMetadataProvider.Provider.GetCloudMetadata().IncidentsReporterUrl;
                
                if (orgInfo.ServicesUrl.ContainsKey("IncidentsService"))
                {
                    incidentsServiceUrlPattern = orgInfo.ServicesUrl["IncidentsService"];
                }

                // Decided once for all providers, and forced to Offline whenever the dual-uploader
                // setting is on.
                IncidentServiceType serviceType = GetIncidentServiceType(orgInfo.SvcType);

                foreach (var server in servers)
                {
                    string address = server.Value;
                    address = string.Format(incidentsServiceUrlPattern, address);

                    int priority = server.Key;

                    var service = new IncidentServiceProvider
                    {
                        Address = address,
                        ServiceType = serviceType,
                        Priority = priority
                    };

                    providers.Add(service);
                }
            }

            return providers;
        }

        /// <summary>
        /// Gets the Master Services
        /// </summary>
        /// <returns>Master Services</returns>
        public virtual List<MasterServiceProvider> GetMasterServices(ZalriVioSession session)
        {
            // Same per-server expansion as the other builders, but the pattern and ServiceTypeEnum
            // come from the injected resolver.
            List<MasterServiceProvider> providers = new List<MasterServiceProvider>();

            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return providers;

            var servers = orgInfo.ConfigurationServers;

            if (servers != null)
            {
                string urlPattern;
                ServiceTypeEnum serviceTypeEnum;
                // The resolver returns the pattern and reports the matching ServiceTypeEnum
                // through the out parameter; both are shared by every provider built below.
                urlPattern = serviceTypeResolver.Resolve(session.OrganizationContext.OrgInfo.ServicesUrl, out serviceTypeEnum);

                MasterServiceType serviceType = GetMasterServiceType(orgInfo.SvcType);

                foreach (var server in servers)
                {
                    string address = server.Value;
                    address = string.Format(urlPattern, address);

                    int priority = server.Key;

                    var service = new MasterServiceProvider
                    {
                        Address = address,
                        ServiceTypeEnum = serviceTypeEnum,
                        ServiceType = serviceType,
                        Priority = priority
                    };


                    log.Debug($"MasterServiceProvider Address={service.Address} svc.ServiceType={service.ServiceType} svc.Priority={service.Priority} has been created");
                    providers.Add(service);
                }
            }

            return providers;
        }

        /// <summary>
        /// Returns null when the subkey or the value is missing, and also when an exception is
        /// thrown, which is logged as a warning.
        /// </summary>
        private static string GetMasterBrokerURLFromRegistry()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ACTIVITY_FILE_KEY_NAME))
                {
                    if (key != null)
                    {
                        var regValueName = "MasterBrokerURL";
                        object url = key.GetValue(regValueName);
                        log.Debug($"got url={url} from registry={ACTIVITY_FILE_KEY_NAME}:{regValueName}");
                        // Convert.ToString also turns non-string registry values, such as DWORD
                        // numbers, into text.
                        return url == null ? null : Convert.ToString(url);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Warn($"Failed at {nameof(GetMasterBrokerURLFromRegistry)}.", ex);
            }
            return null;
        }

        /// <summary>
        /// Uses one of two mutually exclusive strategies: a single core factory when the org names
        /// a catalog URL, or one WCF factory per configuration server.
        /// </summary>
        public virtual List<ICuCatalogClientFactory> GetCatalogServices(ZalriVioSession session)
        {
            var providers = new List<ICuCatalogClientFactory>();

            var orgInfo = session.OrganizationContext.OrgInfo;
            if (orgInfo == null)
            {
                return providers;
            }

            // When this key is present, ConfigurationServers is ignored entirely and the list
            // holds exactly one factory, which reads the URL and Jwt lazily.
            if (session.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("CuCatalogK8sService"))
            {
                var factory = new CoreCuCatalogClientFactory(
                    () => session.OrganizationContext.OrgInfo.ServicesUrl["CuCatalogK8sService"],
                    () => session.Jwt);

                providers.Add(factory);

                return providers;
            }

            var servers = orgInfo.ConfigurationServers;
            if (servers != null)
            {
                // Only this branch uses the metadata catalog pattern, with each server host
                // filling its {0}.
                var urlPattern = CloudMetadataProvider.Provider.GetCloudMetadata().CatalogUrl;

                foreach (KeyValuePair<int, string> server in servers)
                {
                    string address = server.Value;
                    address = string.Format(urlPattern, address);

                    var priority = server.Key;

                    // Priority is clamped to at least 1: keys 0 and -2 both become 1, while 3
                    // stays 3.
                    var factory = new WcfCuCatalogClientFactory()
                    {
                        Address = address,
                        Priority = Math.Max(priority, 1)
                    };

                    providers.Add(factory);
                }
            }

            return providers;
        }

        public virtual IStoreServiceProvider GetStoreService(ZalriVioSession session)
        {
            IStoreServiceProvider service = null;

            // Chosen per call from the org's service map. The fallback asks the registered
            // director, which need not be this one, for its logon server.
            if (session.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("SbaStoreK8sService"))
            {
                service = new CoreSbaStoreClientWrapper(GetSbaStoreClientFactory(session));
            }
            else
            {
                service = new StoreServiceProvider(ServiceDirector.GetService<IZalriVioCloudServicesDirector>().GetLogonServer());
            }

            return service;
        }

        /// <summary>
        /// Return the URL for centralized auditing services
        /// </summary>
        /// <returns>string containing the server URL</returns>
        public virtual string GetAuditingUrl()
        {
            // Only a PublicCloudSessionProvider supplies a login-engine audit URL. Any other
            // provider, no provider, or an empty value from it all lead to the cloud metadata URL.
            var centralizedAuditURL = string.Empty;

            var provider = ServiceDirector.GetService<IZalriVioSessionProvider>();
            if (provider != null)
            {
                var publicCloudContext = provider as PublicCloudSessionProvider;
                if (publicCloudContext != null)
                {
                    centralizedAuditURL = publicCloudContext.LoginEngine.CentralizedAuditURL;
                }
            }

            if (string.IsNullOrEmpty(centralizedAuditURL))
            {
                centralizedAuditURL = CloudMetadataProvider.Provider.GetCloudMetadata().CentralizedAuditURL;
            }

            return centralizedAuditURL;
        }

        public virtual List<HRUploaderServiceProvider> GetHRUploaderServices(ZalriVioSession session)
        {
            // Returns an empty list when OrgInfo or ConfigurationServers is null; otherwise one
            // uploader provider per server.
            List<HRUploaderServiceProvider> providers = new List<HRUploaderServiceProvider>();

            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return providers;

            var servers = orgInfo.ConfigurationServers;

            if (servers != null)
            {
                // The metadata UploaderUrl is the default pattern, and an UploaderService entry in
                // the org's map replaces it.
                string urlPattern = CloudMetadataProvider.Provider.GetCloudMetadata().UploaderUrl;
                HRUploaderServiceType serviceType = GetHRUploaderServiceType(orgInfo.SvcType);

                if (session.OrganizationContext.OrgInfo.ServicesUrl.ContainsKey("UploaderService"))
                {
                    urlPattern = session.OrganizationContext.OrgInfo.ServicesUrl["UploaderService"];
                }

                string secondaryConfig = null;

                foreach (var server in servers)
                {
                    // secondaryConfig stays null in this method, so each address is built from
                    // that server's own host value.
                    string address = secondaryConfig ?? server.Value;
                    address = string.Format(urlPattern, address);

                    int priority = server.Key;

                    var service = new HRUploaderServiceProvider();
                    service.Address = address;
                    service.ServiceType = serviceType;
                    service.Priority = priority;
                    

                    providers.Add(service);
                }
            }

            return providers;
        }

        /// <summary>
        /// Maps hosting type to configuration transport: OnPrem stays OnPrem, Hybrid uses HTTP, and
        /// Public or any other value uses HTTPS.
        /// </summary>
        protected ConfigurationServiceType GetServiceType(SvcType svcType)
    {
        switch (svcType)
        {
            case SvcType.OnPrem:
                return ConfigurationServiceType.OnPrem;
            case SvcType.Hybrid:
                return ConfigurationServiceType.Http;
            case SvcType.Public:
                return ConfigurationServiceType.Https;
            default:
                return ConfigurationServiceType.Https;
        }
    }

        /// <summary>
        /// The dual-uploader setting, when on, wins over SvcType in this mapping and the two after
        /// it. Incidents then become Offline, while master and uploader become Dual.
        /// </summary>
        protected IncidentServiceType GetIncidentServiceType(SvcType svcType)
        {
            if (CacheActivitySettings.IsDualUploader(true))
            {
                return IncidentServiceType.Offline;
            }

            // Without that setting, only OnPrem uses WS and every other type is Offline.
            switch (svcType)
            {
                case SvcType.OnPrem:
                    return IncidentServiceType.WS;
                default:
                    return IncidentServiceType.Offline;
            }
        }

        /// <summary>
        /// Same precedence as the incident mapping, except the dual setting yields Dual here.
        /// </summary>
        protected MasterServiceType GetMasterServiceType(SvcType svcType)
        {
            if (CacheActivitySettings.IsDualUploader(true))
            {
                return MasterServiceType.Dual;
            }

            switch (svcType)
            {
                case SvcType.OnPrem:
                    return MasterServiceType.WS;
                default:
                    return MasterServiceType.Offline;
            }
        }

        /// <summary>
        /// Mirrors GetMasterServiceType for the historical-reporting uploader.
        /// </summary>
        protected HRUploaderServiceType GetHRUploaderServiceType(SvcType svcType)
        {
            if (CacheActivitySettings.IsDualUploader(true))
            {
                return HRUploaderServiceType.Dual;
            }

            switch (svcType)
            {
                case SvcType.OnPrem:
                    return HRUploaderServiceType.WS;
                default:
                    return HRUploaderServiceType.Offline;
            }
        }

        public virtual string GetLoggerUrl()
        {
            // Uses the current client session's login server, not the value of GetLogonServer.
            return string.Format(ZALRIVIO_DEBUG_SERVICE_URL_PATTERN, ClientSessionFactory.Current.AffectiveLoginServer);
        }

        /// <summary>
        /// Tries the settings file in the persistent folder first. Any exception is logged and the
        /// base class's parameterless initialization is used instead.
        /// </summary>
        protected override void InitProxySettings()
        {
            try
            {
                base.InitProxySettings(CalnoRix.ZalriVio.Utils.PersistentFolder + @"\ProxySettings.xml");
            }
            catch (Exception ex)
            {
                CloudDirector.log.Error(@"Failed to init proxy settings", ex);

                base.InitProxySettings();
            }
        }

        /// <summary>
        /// Builds a new client on each call. Its URL is the metadata viewer pattern with this
        /// director's logon server in {0}, and its credentials come from the controller.
        /// </summary>
        public IncidentsDataWSClient GetIncidentsViewerService()
        {
            IncidentsDataWSClient incidentsDataWs= new IncidentsDataWSClient();

            string logonServer = GetLogonServer();
            var metadata = CloudMetadataProvider.Provider.GetCloudMetadata();
            incidentsDataWs.Url = string.Format(metadata.IncidentsViewerUrl, logonServer);
            incidentsDataWs.Credentials = ServiceCredentials;
            return incidentsDataWs;
        }
     
        /// <summary>
        /// Organization and notifier fields are filled only where the session's context objects are
        /// present; otherwise they keep their default values.
        /// </summary>
        public virtual Calnorix.ZalriVio.Master.Client.Identifier CreateClientIdentifier(ZalriVioSession session)
        {
            Calnorix.ZalriVio.Master.Client.Identifier identifier = new Calnorix.ZalriVio.Master.Client.Identifier();
            identifier.ClientId = this.clientIdentifierGuid;
            identifier.IsMonitor = this.engine.IsMonitor;  
            OrganizationContext organizationContext = session.OrganizationContext;
            if (organizationContext != null)
            {
	            if (organizationContext.Organization != null)
	            {
		            identifier.OrganizationId = organizationContext.Organization.OrganizationId;
		            identifier.OrganizationName = organizationContext.Organization.OrganizationName;
	            }
            }
            if (session.AccountContext != null)
            {
                if (session.AccountContext.Account != null)
                {
                    // MachineAndProcessId is itself a format string. Machine PC1, process 42 and
                    // user user1 give PC1@user1@42; after a failure the text is just ERR, with no
                    // user name in it.
                    identifier.NotifierDescription = string.Format(MachineAndProcessId, session.AccountContext.Account.UserName);

                }
            }

            identifier.IsVMwareCustomer = ConsoleEdition.IsConsoleInCuForVMwareHorizonMode;
            // Console side only. The helper must implement IConsoleIndependentSitesHelper, because
            // the result of the as-cast is dereferenced directly.
            if (!engine.IsMonitor)
                this.UpdateSiteOnIdentifier(identifier, (independentSitesHelper as IConsoleIndependentSitesHelper).ConsoleSiteId);

            return identifier;
        }

        /// <summary>
        /// Does nothing for a null identifier or outside independent-site mode. A non-empty siteId
        /// must be GUID text, since Guid.Parse throws FormatException otherwise; an empty one is
        /// only logged.
        /// </summary>
        public virtual void UpdateSiteOnIdentifier(Calnorix.ZalriVio.Master.Client.Identifier identifier, string siteId)
        {
            if (identifier == null || !independentSitesHelper.IsIndependentSiteMode)
                return;
                
            if (!string.IsNullOrEmpty(siteId))
            {
                Guid siteIdGuid = Guid.Parse(siteId);
                identifier.SiteId = siteIdGuid;
            }
            else
                log.Debug("UpdateSiteOnIdentifier - SiteId is null/empty");
        }

        /// <summary>
        /// The caller's selector picks which metadata pattern to use, for example a delegate
        /// returning metadata.UploaderUrl. Each configuration server then becomes a plain provider
        /// without a service type.
        /// </summary>
        public virtual List<ServiceProvider> GetAvailableServices(ZalriVioSession session, Func<CloudMetadata, string> GetUrlPattern)
        {
            List<ServiceProvider> providers = new List<ServiceProvider>();

            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return providers;

            var servers = orgInfo.ConfigurationServers;

            if (servers != null)
            {
                
                var metadata = CloudMetadataProvider.Provider.GetCloudMetadata();
                string urlPattern = GetUrlPattern.Invoke(metadata);

                foreach (var server in servers)
                {
                    string address = server.Value;
                    address = string.Format(urlPattern, address);

                    int priority = server.Key;

                    var service = new ServiceProvider();
                    service.Address = address;
                    service.Priority = priority;
                    providers.Add(service);
                }
            }

            return providers;
        }

        /// <summary>
        /// Produces a format string with {0} between the machine name and the process id, which
        /// CreateClientIdentifier later fills with the user name.
        /// </summary>
        private string MachineAndProcessId
        {
            get
            {
                if (!string.IsNullOrEmpty(machineAndProcessId))
                {
                    return machineAndProcessId;
                }

                try
                {
                    StringBuilder machineWithProcess = new StringBuilder();
                    // The literal {0}@ leaves a placeholder, so the result is a template rather
                    // than a finished id. Example: machine PC1, process 42 gives PC1@{0}@42.
                    string format = machineWithProcess.Append(Environment.MachineName).Append('@').Append("{0}@").Append(Process.GetCurrentProcess().Id).ToString();
                    return format;
                }
                catch (Exception)
                {
                    // Once this fixed value is stored, the early return above hands it back on
                    // later calls without retrying.
                    machineAndProcessId = "ERR";
                    return machineAndProcessId;
                }
            }
        }

        /// <summary>
        /// Gets Organization DB Connection from Org configurations.
        /// </summary>
        /// <returns>returns Organization DB Connection or null if non exist</returns>
        public string GetOrganizationDBConnection(ZalriVioSession session)
        {
            // Returns null when the org has no configuration info; otherwise the SQLDBName value
            // as stored.
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return null;

            return orgInfo.SQLDBName;
        }

        /// <summary>
        /// Gets Organization Cluster Name from Org configurations.
        /// </summary>
        /// <returns>returns Organization Cluster Name or null if non exist</returns>
        public string GetOrganizationClusterName(ZalriVioSession session)
        {
            // Returns null when the org has no configuration info.
            OrgConfigInfo orgInfo = session.OrganizationContext.OrgInfo;

            if (orgInfo == null)
                return null;

            return orgInfo.ClusterName;
        }

        /// <summary>
        /// Decided by concrete type: only the two monitor director classes and types derived from
        /// them count.
        /// </summary>
        public bool IsMonitor()
        {
            return this is BelmeZo.MonitorPublicCloudDirector || this is BelmeZo.MonitorPrivateCloudDirector;
        }

        public bool IsConsole()
        {
            // True for any director that implements the console interface, whatever its base
            // class.
            return this is IConsoleCloudDirector;
        }

        /// <summary>
        /// This flag and the two below only forward to the mode detector built in the constructor.
        /// </summary>
        public bool IsOffline
        {
            get { return zalriVioModeDetectorDetector.IsOffline; }
        }

        public bool IsOnPremises
        {
            get { return zalriVioModeDetectorDetector.IsOnPremises; }
        }

        public bool ZalriVioOfflineOrOnPremises
        {
            get { return zalriVioModeDetectorDetector.ZalriVioOfflineOrOnPremises; }
        }

        /// <summary>
        /// Initializer for the first Lazy field; it runs at most once.
        /// </summary>
        private static string GetUserAgentEmailAddress2()
        {
            return ReadUserEmailAddress(USERAGENT_EMAIL_ADDRESS_KEY_NAME);
        }

        private static string GetUserAgentEmailAddress3()
        {
            return ReadUserEmailAddress(USERAGENT_EMAIL_ADDRESS_QA_KEY_NAME);

        }

        /// <summary>
        /// Returns null when the key or value is absent, the value's text otherwise, and an empty
        /// string on any exception. The Lazy fields cache whichever result comes first.
        /// </summary>
        private static string ReadUserEmailAddress(string name)
        {

            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Console"))
                {
                    return key?.GetValue(name)?.ToString();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }



    }

}
