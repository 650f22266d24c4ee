namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    /// <summary>
    /// Where the cloud services are: the sign-in (logon) servers and the address of each service.
    /// A service address may hold {0} for the logon server in use.
    /// </summary>
    public class CloudMetadata
    {
        /// <summary>Whether the services are the organization's own (private cloud) ones.</summary>
        public bool IsUsingPrivateCloud { get; set; }

        public string[] LogonServers { get; set; }

        public string ConfigurationUrl { get; set; }
        public string IncidentsReporterUrl { get; set; }
        public string IncidentsViewerUrl { get; set; }
        public string EventsReporterUrl { get; set; }
        public string UploaderUrl { get; set; }
        public string CatalogUrl { get; set; }
        public string CentralizedAuditURL { get; set; }
        public string InstructionsUrl { get; set; }
        public string AnalyticUrl { get; set; }
        public string WebsocketManagement { get; set; }
        public string MasterReporterUrl { get; set; }
    }
}
