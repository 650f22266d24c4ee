/*
 * Builds a virtual table of outbound agents reported as disconnected. Each Discover call asks a
 * provider, obtained through the service directory, for the current rows. DefineFields maps every
 * cuComputerTreeItem row to six columns. Site names are resolved through a site map service that
 * is looked up only once.
 */
using System;
using System.Collections;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    /// <summary>
    /// Defines a virtual table that exposes the disconnected outbound agents
    /// the client is aware of, with the time each was last seen.
    /// </summary>
    public class DisconnectedOutboundAgentsVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Held lazily so the site map service is fetched on the first SiteName lookup rather than
        /// when the table is constructed.
        /// </summary>
        private Lazy<ISiteMap> _siteMap;

        public DisconnectedOutboundAgentsVirtualTable()
        {
            _siteMap = new Lazy<ISiteMap>(() => ServiceDirector.TryGetService<ISiteMap>());
        }

        public override string Name => "DisconnectedAgents";

        public override IEnumerable Discover()
        {
            var disconnectedAgentsProvider = ServiceDirector.TryGetService<ISystem>().GetProvider<IOutboundDisconnectedAgentsProvider>();
            return disconnectedAgentsProvider.GetDisconnectedAgents();
        }

        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            this.Define<cuComputerTreeItem, string>(builder, "key", r => r.ObjectGuid);
            this.Define<cuComputerTreeItem, string>(builder, "FQDN", r => r.sFQDN);
            this.Define<cuComputerTreeItem, string>(builder, "SiteId", r => r.SiteId);
            this.Define<cuComputerTreeItem, string>(builder, "SiteName", r => GetSiteName(r));
            // A missing date becomes DateTime.MinValue, so the column always holds a DateTime
            // rather than null.
            this.Define<cuComputerTreeItem, DateTime>(builder, "LastSeen", r => r.LastOutboundConnectionDate ?? DateTime.MinValue);
            this.Define<cuComputerTreeItem, DateTime>(builder, "LastEUCSync", r => r.MissedInEucSinceDateTimeUtc ?? DateTime.MinValue);
        }

        private string GetSiteName(cuComputerTreeItem r)
        {
            // SiteName comes out null if the site map service is unavailable or no site matches
            // the row's SiteId.
            return _siteMap.Value?.GetSiteBySiteId(r.SiteId)?.SiteName;
        }
    }
}
