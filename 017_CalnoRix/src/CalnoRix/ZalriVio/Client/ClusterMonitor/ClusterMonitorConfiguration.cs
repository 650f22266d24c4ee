/*
 * Records how a cluster layout differs between two states, as lists of added and removed monitors
 * and sites plus per-monitor site, template and capacity changes. It also supplies monitor
 * metadata from a local file. DebugMonitorMetadataProvider builds one MonitorMetadata at
 * construction from Config.txt, using a built-in default for each missing key. Callers read it
 * through GetMetadata, replace it through SetServiceMonitorInfo, or change single fields through
 * the Save methods.
 */
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using CalnoRix.ZalriVio.Client.Admin.Licensing.Clusters;
using CalnoRix.ZalriVio.Client.Common;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.Client.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using ZalriVio.ConfigurationModels.Models.ClusterSites;
using ZalriVio.Client.Common.ClusterTraits;
using CalnoRix.ZalriVio.Client.ConsoleApp;
using Grpc.Core;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    namespace ClusterConfiguration
    {
        /// <summary>
        /// Every list starts empty and the setters are private, so outside code fills these lists
        /// through the getters rather than replacing them.
        /// </summary>
        public class ClusterLayoutChangedEventArgs
        {
            private List<MonitorClientModel> _newMonitors = new List<MonitorClientModel>();
            private List<MonitorClientModel> _removedMonitors = new List<MonitorClientModel>();
            private List<ClusterSiteModel> _newSites = new List<ClusterSiteModel>();
            private List<ClusterSiteModel> _removedSites = new List<ClusterSiteModel>();
            private List<MonitorConfigChange<string>> _siteChanges = new List<MonitorConfigChange<string>>();
            private List<MonitorConfigChange<string>> _templateChanges = new List<MonitorConfigChange<string>>();
            private List<MonitorConfigChange<float>> _capacityChanges = new List<MonitorConfigChange<float>>();


            public List<MonitorClientModel> NewMonitors
            {
                get { return _newMonitors; }
                private set { _newMonitors = value; }
            }

            public List<MonitorClientModel> RemovedMonitors
            {
                get { return _removedMonitors; }
                private set { _removedMonitors = value; }
            }

            public List<ClusterSiteModel> NewSites
            {
                get { return _newSites; }
                private set { _newSites = value; }
            }

            public List<ClusterSiteModel> RemovedSites
            {
                get { return _removedSites; }
                private set { _removedSites = value; }
            }

            public List<MonitorConfigChange<string>> SiteChanges
            {
                get { return _siteChanges; }
                private set { _siteChanges = value; }
            }

            public List<MonitorConfigChange<string>> TemplateChanges
            {
                get { return _templateChanges; }
                private set { _templateChanges = value; }
            }
            public List<MonitorConfigChange<float>> CapacityChanges
            {
                get { return _capacityChanges; }
                private set { _capacityChanges = value; }
            }
            

            /// <summary>
            /// Returns true as soon as any of the seven lists holds an entry, and false only when
            /// all are empty; one removed site and nothing else yields true.
            /// </summary>
            public bool HasChanges()
            {
                if (NewMonitors.Count <= 0 && 
                    RemovedMonitors.Count <= 0 && 
                    NewSites.Count <= 0 && 
                    RemovedSites.Count <= 0 && 
                    SiteChanges.Count <= 0 && 
                    TemplateChanges.Count <= 0 && 
                    CapacityChanges.Count <= 0)
                {
                    return false;
                }

                return true;
            }
        }

        public class DebugMonitorMetadataProvider : IMonitorMetadataProvider
        {
            /// <summary>
            /// Returned directly by GetMetadata and edited in place by the Save methods.
            /// </summary>
            private MonitorMetadata _instance;
            public DebugMonitorMetadataProvider()
            {
                InitDefault();
            }

            private void InitDefault()
            {
                var config = GetConfig();
                // Each setting comes from the file when its key is present and from the default
                // here otherwise; keys match exactly, so "ComputerName: x" gives the value " x"
                // with its leading space.
                var envName = config.GetValueOrDefault("ComputerName", Environment.MachineName);

                _instance = new MonitorMetadata
                {
                    ComputerName = envName,
                    CreatingMonitorUserId = Guid.Empty,
                    InstallMark = false,
                    IsOnline = true,
                    OfflinePassword = "123456",
                    OrgId =  new Guid(config.GetValueOrDefault("OrgID", "fa3caa12-c1f7-4dc3-ab78-f5a28a75261b")),
                    PrimaryDomainIdentity = config.GetValueOrDefault("Domain", "corp.example")
                };

                // A Port value that is not an integer, such as Port:abc, falls back to 40706 just
                // like a missing key.
                if (!int.TryParse(config.GetValueOrDefault("Port", "40706"), out int port))
                    port = 40706;

                _instance.Port = port;
            }

            private Dictionary<string, string> GetConfig()
            {
                // Config.txt is looked up beside the executing assembly, not in the working
                // directory.
                var configFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), @"Config.txt");
                // Each line is split on colons and only the first two parts are kept, so Key:a:b
                // yields the value a. A line with no colon or a repeated key throws. A missing
                // file yields an empty dictionary, so every default applies.
                return File.Exists(configFile) ? File.ReadAllLines(configFile).Select(x => x.Split(':')).ToDictionary(x => x[0], x=>x[1]) : new Dictionary<string, string>();
            }

            public MonitorMetadata GetMetadata()
            {
                return _instance;
            }

            public void SetServiceMonitorInfo(MonitorMetadata info)
            {
                _instance = info;
                // A null argument is stored first and then replaced by InitDefault, which rereads
                // Config.txt.
                if (info == null)
                    InitDefault();
            }

            public void SavePrimaryDomainIdentity(string domainName)
            {
                _instance.PrimaryDomainIdentity = domainName;
            }

            public void SaveIntallingAccountId(Guid accountId)
            {
                _instance.CreatingMonitorUserId = accountId;
            }

            /// <summary>
            /// Both spellings return the same value; this one forwards to GetLocalhostFqdn.
            /// </summary>
            public string GetLocalhostFQDN()
            {
                return GetLocalhostFqdn();
            }

            public string GetLocalhostFqdn()
            {
                var ipProps = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
                // Joins host name and domain name with a dot, so a machine with no domain name
                // gives a result ending in a dot.
                return $"{ipProps.HostName}.{ipProps.DomainName}";
            }
        }
    }
}
