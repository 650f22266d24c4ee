/*
 * Contract for locating cloud services: it reports the running mode, returns server hosts and
 * URLs, and builds per-session service providers and client factories. Most provider and factory
 * getters take an Impl.ZalriVioSession, so a caller must hold a session to use them, while the
 * plain server and URL getters take no arguments. It also inherits web-service control, link
 * providing and the offline and on-premises flags.
 */
using ZalriVio.ConfigurationModels.Models.LoadBalancingGroups;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.ServiceDiscovery.Common;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.Core.Services;
using CalnoRix.ZalriVio.SessionProviders;
using System.Collections.Generic;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Incidents.WSClient;
using CalnoRix.ZalriVio.Client.MasterService;
using CalnoRix.ZalriVio.Store.Services;
using Calnorix.ZalriVio.Master.Client;
using ZalriVio.Configuration.Client;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using ZalriVio.StreamingSchema.Clients;
using ZalriVio.BrokerDiscovery.Client;
using ZalriVio.UM.ShadowAccounts.Client;
using ZalriVio.OutboundSecurity.Client;
using ZalriVio.SnapshotEngineCloud.Client;
using CalnoRix.ZalriVio.IncidentsViewer.Communication;
using ZalriVio.IncidentsReporter.Client;
using ZalriVio.IndependentSites.Client;
using ZalriVio.AgentState.Client;
using paClient.Core.Identities;
namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IZalriVioCloudServicesDirector : IWebServicesController, ILinkProvider, IZalriVioModeDetectorDetector
    {
        IZalriVioSessionProvider GetSessionProvider();
        bool IsMonitor();
        bool IsConsole();
        bool IsUsingCloudServices();
        string GetLogonServer();
        string GetDownloadServer();
        /// <summary>
        /// The hosts the console's documentation and purchase links are built on.
        /// </summary>
        string GetDocumentationServer();
        string GetPurchaseServer();
        void ResetLogonServer();
        string GetLoggerUrl();
        string GetServiceDirectorServer();
        /// <summary>
        /// GetServiceUrl and GetServiceUrls both take a redirector address, an app version and an
        /// IWebServicesController; the first returns one string and the second a
        /// RedirectServicesResponse. Since this interface extends IWebServicesController, an
        /// implementer can pass itself as the controller.
        /// </summary>
        string GetServiceUrl(string redirectorAddress, string appVersion, IWebServicesController controller);
        RedirectServicesResponse GetServiceUrls(string redirectorAddress, string appVersion, IWebServicesController controller);
        /// <summary>
        /// The list getters may return several providers per service kind for one session, while
        /// GetStoreService returns a single IStoreServiceProvider.
        /// </summary>
        List<ServiceProviderDescriptor> GetConfigurationServices(Impl.ZalriVioSession session);
        List<IncidentServiceProvider> GetIncidentsServices(Impl.ZalriVioSession session);
        List<MasterServiceProvider> GetMasterServices(Impl.ZalriVioSession session);
        List<HRUploaderServiceProvider> GetHRUploaderServices(Impl.ZalriVioSession session);
        List<ICuCatalogClientFactory> GetCatalogServices(Impl.ZalriVioSession session);
        IStoreServiceProvider GetStoreService(Impl.ZalriVioSession session);
        IServiceClientFactory<IConfigurationServiceClient> GetConfigurationServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<ICommonConfigurationServiceClient> GetCommonConfigurationServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IUmShadowAccountsClient> GetCoreUmShadowAccountsServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IMonitorOutboundSecurityServiceClient> GetOutboundSecurityServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IBrokerDiscoveryServiceClient> GetBrokerDiscoveryServiceClientFactory(Impl.ZalriVioSession session);
        /// <summary>
        /// Only the streaming schema and incidents reporter factories take an address in addition
        /// to the session.
        /// </summary>
        IServiceClientFactory<IStreamingSchemaClient> GetStreamingSchemaClientFactory(Impl.ZalriVioSession session, string address);
        IServiceClientFactory<IAccountIdentitiesManager> GetCoreIdentitiesServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IAgentStateServiceClient> GetAgentStateServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IIndependentSitesClient> GetIndependentSitesServiceClientFactory(Impl.ZalriVioSession session);
        IServiceClientFactory<IIncidentsReporterClient> GetIncidentReporterClientFactory(Impl.ZalriVioSession session, string address);
        /// <summary>
        /// Unlike the neighbouring getters, GetIncidentsViewerService takes no session.
        /// </summary>
        IncidentsDataWSClient GetIncidentsViewerService();
        Identifier CreateClientIdentifier(Impl.ZalriVioSession session);
        string GetOrganizationDBConnection(Impl.ZalriVioSession session);
        string GetOrganizationClusterName(Impl.ZalriVioSession session);
        /// <summary>
        /// getUrlPattern is a caller-supplied function from CloudMetadata to string.
        /// </summary>
        List<ServiceProvider> GetAvailableServices(Impl.ZalriVioSession session, System.Func<CloudMetadata, string> getUrlPattern);

        string GetAuditingUrl();
        /// <summary>
        /// Takes an Identifier, such as one returned by CreateClientIdentifier, and a site id, and
        /// returns nothing.
        /// </summary>
        void UpdateSiteOnIdentifier(Identifier identifier, string siteId);
    }
    /// <summary>
    /// Flags for offline and on premises modes; ZalriVioOfflineOrOnPremises combines both.
    /// </summary>
    public interface IZalriVioModeDetectorDetector
    {
        bool IsOffline { get; }
        bool IsOnPremises { get; }
        bool ZalriVioOfflineOrOnPremises { get; }
    }
}
