/*
 * Groups organization service settings: a policy for how services must be reached, where a service
 * runs (cloud or in-org WCF), string names for service URLs, and the modes the monitor can use to
 * upload event data. Every member is a plain enum or a string constant with no behavior of its
 * own.
 */
namespace UserManagement.DataContracts.Organization
{
    public enum ServicePolicy
    {
        None,
        EnforceCloudServices,
        MustUseLocalConfig
    }

    public enum SvcType
    {
        Cloud,
        WCFInOrg
    }

    /// <summary>
    /// Each constant holds a service URL name as a string. Most values match the constant's own
    /// name, but some do not, so callers must compare against the value and not the identifier
    /// text.
    /// </summary>
    public static class ServiceUrls
    {
        public const string ActionApiNotificationService = "ActionApiNotificationService";
        public const string StatsLogger = "StatsLogger";
        public const string CentralizedAuditing = "CentralizedAuditing";
        public const string SolveConnector = "SolveConnector";
        public const string MasterService = "MasterService";
        public const string MasterBroker = "MasterBroker";
        public const string CuCatalogK8sService = "CuCatalogK8sService";
        public const string UploaderService = "UploaderService";
        public const string ConfigurationService = "ConfigurationService";
        /// <summary>
        /// Here the value differs from the identifier: it adds a K8s suffix. EventReporterService
        /// and IdentitiesService below also hold values that differ from their names.
        /// </summary>
        public const string GoogleAnalyticsService = "GoogleAnalyticsK8sService";
        public const string SchemaService = "SchemaService";
        public const string MonitorReceiver = "MonitorReceiver";	
        public const string EventReporterService = "EventsReporterK8sService";
        public const string IdentitiesService = "IdentitiesMgmtService";
        public const string DEXUrl = "DEXUrl";
        public const string IncidentsService = "IncidentsService";
        public const string IncidentsReporterK8sService = "IncidentsReporterK8sService";
        public const string CoreLicenseProxyServiceUrl = "CoreLicenseProxyServiceUrl";
        public const string RemediationLogUploaderK8sService = "RemediationLogUploaderK8sService";
        public const string AgentRemediationLogUploaderK8sService = "AgentRemediationLogUploaderK8sService";
        public const string RemediationDumpUploaderK8sService = "RemediationDumpUploaderK8sService";
    }


    /// <summary>
    /// Upload modes that the monitor will use to send events data.
    /// </summary>
    public enum UploadModes
    {
        Packets,
        Streaming,
        Dual
    }
}
