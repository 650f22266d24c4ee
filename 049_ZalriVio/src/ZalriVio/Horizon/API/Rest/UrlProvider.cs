/*
 * Maps resource type names to REST endpoint descriptions for the Horizon API, each with a path, a
 * paging flag and a polling frequency, chosen by server version. Init must run before GetUrlInfo
 * because it fills the table, and only for versions 8.13.0 and later. On older versions the table
 * stays empty and every lookup throws. Callers look entries up by the simple name of a type, so
 * each key must equal a class name such as VmTemplate. Some paths carry {0} or {1} placeholders
 * that callers fill positionally with string.Format.
 */
using ZalriVio.Horizon.API.Interfaces;
using System;
using System.Collections.Generic;
using log4net;

namespace ZalriVio.Horizon.API.Rest
{
    public class UrlProvider : IUrlProvider
    {
        /// <summary>
        /// Keyed by Type.Name without namespace; protected so a subclass overriding Init can add or
        /// replace entries. Init assigns through the indexer, so repeating it overwrites keys
        /// instead of throwing on duplicates.
        /// </summary>
        protected Dictionary<string, UrlInfo> Urls = new Dictionary<string, UrlInfo>();

        public UrlProvider() { }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("ZalriVio.Horizon.API.UrlProvider");
        public virtual void Init(Version version)
        {

            logger.Debug($"UrlProvider Version= {version}");




            // Version compares component-wise, so 8.13.0 and 8.14.2 pass while 8.12.9 leaves the
            // table empty; a null version also fails this test.
            if (version >= new Version(8, 13, 0))
            {
                this.Urls["DesktopPool"] = new UrlInfo() { Url = "/rest/inventory/v7/desktop-pools", Paging = true };
                this.Urls["AccessGroup"] = new UrlInfo() { Url = "/rest/config/v1/local-access-groups", Frequency = Frequency.Medium };
                this.Urls["PodMonitorInfo"] = new UrlInfo() { Url = "/rest/monitor/v2/pods", Frequency = Frequency.Medium };
                this.Urls["FederationPod"] = new UrlInfo() { Url = "/rest/federation/v1/pods" };//12.04.2017 Paging left out on purpose!
                this.Urls["Site"] = new UrlInfo() { Url = "/rest/federation/v1/sites", Frequency = Frequency.Medium };
                this.Urls["Machine"] = new UrlInfo() { Url = "/rest/inventory/v6/machines", Paging = true };
                this.Urls["VirtualCenterMonitorInfo"] = new UrlInfo() { Url = "/rest/monitor/v3/virtual-centers", Frequency = Frequency.Medium };
                this.Urls["ApplicationPool"] = new UrlInfo() { Url = "/rest/inventory/v6/application-pools", Paging = true };


                // Two placeholders: {0} takes the base VM id and {1} the vCenter id, in that
                // order.
                this.Urls["BaseSnapshotInfo"] = new UrlInfo() { Url = "/rest/external/v2/base-snapshots?base_vm_id={0}&vcenter_id={1}", Frequency = Frequency.Medium };
                this.Urls["Endpoint"] = new UrlInfo() { Url = "/rest/federation/v1/pods/{0}/endpoints" };//12.04.2017 Paging left out on purpose!

                this.Urls["RDSServer"] = new UrlInfo() { Url = "/rest/inventory/v2/rds-servers" };
                this.Urls["RDSMonitorData"] = new UrlInfo() { Url = "/rest/monitor/rds-servers" };

                this.Urls["ConnectionServerInfo"] = new UrlInfo() { Url = "/rest/config/v2/connection-servers" }; //12.04.2017 Paging left out on purpose!
                this.Urls["ConnectionServerMonitorInfo"] = new UrlInfo() { Url = "/rest/monitor/v3/connection-servers", Frequency = Frequency.Medium };
                this.Urls["ConnectionServerMonitorLicenseUsageMetrics"] = new UrlInfo() { Url = "/rest/monitor/v1/licenses/usage-metrics", Frequency = Frequency.Low };


                this.Urls["LicenseInfo"] = new UrlInfo() { Url = "/rest/config/v1/licenses", Frequency = Frequency.Medium }; //12.04.2017 Paging left out on purpose!
                this.Urls["FarmInfo"] = new UrlInfo() { Url = "/rest/inventory/v7/farms", Paging = true };
                this.Urls["FarmMonitorData"] = new UrlInfo() { Url = "/rest/monitor/farms" }; //12.04.2017 Paging left out on purpose!
                this.Urls["SessionInfo"] = new UrlInfo() { Url = "/rest/inventory/v3/sessions", Paging = true };
                this.Urls["GlobalSessionData"] = new UrlInfo() { Url = "/rest/inventory/v1/global-sessions?pod_id={0}", Paging = true };
                this.Urls["RemoteApplication"] = new UrlInfo() { Url = "/rest/helpdesk/v1/performance/remote-application?session_id={0}" };//12.04.2017 Paging left out on purpose! Params :Session_id

                this.Urls["UserOrGroupLocalSummaryInfo"] = new UrlInfo() { Url = "/rest/config/v4/users-or-groups-local-summary", Paging = true, Frequency = Frequency.Medium };
                // Filled with the vCenter id; the VmTemplate entry below follows the same pattern
                // and VmTemplateService formats it with string.Format.
                this.Urls["BaseVMInfo"] = new UrlInfo() { Url = "/rest/external/v2/base-vms?vcenter_id={0}", Paging = true }; //vcenter_id
                this.Urls["VmTemplate"] = new UrlInfo() { Url = "/rest/external/v2/vm-templates?vcenter_id={0}", Paging = true };//vcenter_id

                // Action entries set neither Paging nor Frequency, so they keep whatever UrlInfo
                // defaults to.
                this.Urls["ApplicationPoolActions"] = new UrlInfo() { Url = "/rest/inventory/v1/application-pools/action" };
                this.Urls["PoolActions"] = new UrlInfo() { Url = "/rest/inventory/v1/desktop-pools/action" };
                // FarmsActions and RdsServerActions put a {0} id in the path instead of targeting
                // a shared /action endpoint.
                this.Urls["FarmsActions"] = new UrlInfo() { Url = "/rest/inventory/v7/farms/{0}" };
                this.Urls["MachineActions"] = new UrlInfo() { Url = "/rest/inventory/v1/machines/action" };
                this.Urls["RdsServerActions"] = new UrlInfo() { Url = "/rest/inventory/v2/rds-servers/{0}" };
                this.Urls["SessionActions"] = new UrlInfo() { Url = "/rest/inventory/v1/sessions/action" };
                this.Urls["ConnectionServerActions"] = new UrlInfo() { Url = "/rest/config/v1/connection-servers/action" };

                // The gateway monitor path is the only entry that varies inside the
                // 8.13.0-and-later branch, and it is fixed once at Init.
                this.Urls["MonitorGatewayInfo"] = new UrlInfo() { Url = GetMonitorGatewayItemsUri(version) };
            }
        }
        /// <summary>
        /// Checks run newest first and the first match wins: 8.15.0 gives v5, 8.14.3 gives v4, and
        /// 8.13.0 falls through to v3.
        /// </summary>
        private static string GetMonitorGatewayItemsUri(Version version)
        {
            if(version >= new Version(8,15,0)) { return "/rest/monitor/v5/gateways"; }
            if(version >= new Version(8,14,0)) { return "/rest/monitor/v4/gateways"; }
            return "/rest/monitor/v3/gateways";
        }
        /// <summary>
        /// Two types with the same Name in different namespaces share one entry. A missing entry
        /// throws a plain Exception naming the type and never returns null.
        /// </summary>
        public UrlInfo GetUrlInfo(Type url)
        {
            if(!this.Urls.TryGetValue(url.Name,out var urlInfo))
            {
                throw new Exception("Url " + url.Name + " not found");
            }
            return urlInfo;
        }
    }
}
