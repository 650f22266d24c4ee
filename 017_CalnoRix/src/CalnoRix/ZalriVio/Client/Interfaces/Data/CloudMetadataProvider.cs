using System;
using System.Linq;
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    /// <summary>
    /// Reads where the cloud services are from this machine's settings: the values under
    /// HKLM\Software\CalnoRix\ZalriVio\PrivateCloud (the ones the monitor's installation copies
    /// to the machines it deploys to). LogonServers lists the sign-in servers, separated by ';'.
    /// The services are the private cloud's when the settings name logon servers, or once a
    /// sign-in found the organization to be a private cloud one.
    /// </summary>
    public class CloudMetadataProvider
    {
        private const string PrivateCloudKey = "Software\\CalnoRix\\ZalriVio\\PrivateCloud";

        public static CloudMetadataProvider Provider { get; } = new CloudMetadataProvider();

        private bool? _isUsingPrivateCloud;

        public static string GetCloudRegistryValue(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(PrivateCloudKey))
            {
                return key?.GetValue(name) as string;
            }
        }

        public void SetCloudOption(bool isUsingPrivateCloud)
        {
            _isUsingPrivateCloud = isUsingPrivateCloud;
        }

        public CloudMetadata GetCloudMetadata()
        {
            var servers = (GetCloudRegistryValue("LogonServers") ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
            return new CloudMetadata
            {
                LogonServers = servers,
                IsUsingPrivateCloud = _isUsingPrivateCloud ?? servers.Length > 0,
                ConfigurationUrl = GetCloudRegistryValue("ConfigurationUrl"),
                IncidentsReporterUrl = GetCloudRegistryValue("IncidentsReporterUrl"),
                IncidentsViewerUrl = GetCloudRegistryValue("IncidentsViewerUrl"),
                EventsReporterUrl = GetCloudRegistryValue("EventsReporterUrl"),
                UploaderUrl = GetCloudRegistryValue("UploaderUrl"),
                CatalogUrl = GetCloudRegistryValue("CatalogUrl"),
                CentralizedAuditURL = GetCloudRegistryValue("CentralizedAuditURL"),
                InstructionsUrl = GetCloudRegistryValue("InstructionsUrl"),
                AnalyticUrl = GetCloudRegistryValue("AnalyticUrl"),
                WebsocketManagement = GetCloudRegistryValue("WebsocketManagement"),
                MasterReporterUrl = GetCloudRegistryValue("MasterReporterUrl"),
            };
        }
    }
}
