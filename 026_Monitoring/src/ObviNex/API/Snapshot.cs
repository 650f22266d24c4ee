/*
 * Holds one set of collected monitoring data and the switches for the queries that fill it.
 * Snapshot groups a DataSet per entity kind, from sites and zones down to sessions, connections
 * and load indexes, while PowerShellOptions carries one on/off flag and one duration per query.
 * Every query flag starts true and every duration starts at zero until a caller sets them.
 */
using ObviNex.API.Model;
using ObviNex.API.Models;
using Cloud.Obrotro.Monitor.Model;

namespace ObviNex.API
{
    /// <summary>
    /// Each property is a settable reference that stays null until assigned, so readers should
    /// expect sets that were never filled.
    /// </summary>
    public class Snapshot
    {
        public DataSet<Site>                  Sites             { get; set; }
        public DataSet<ResourceLocation>      Zones             { get; set; }
        public DataSet<CloudConnector>        ConnectionServers { get; set; }
        public DataSet<DeliveryGroup>         DeliveryGroups    { get; set; }
        public DataSet<Machine>               Machines          { get; set; }
        public DataSet<Session>               Sessions          { get; set; }
        public DataSet<User>                  Users             { get; set; }
        public DataSet<Application>           Applications      { get; set; }
        public DataSet<ApplicationInstanceDescriptor> AppInstances      { get; set; }
        /// <summary>
        /// The type is written with its full namespace, so this set uses the DesktopGroup from
        /// Cloud.Obrotro.Monitor.Model specifically.
        /// </summary>
        public DataSet<Cloud.Obrotro.Monitor.Model.DesktopGroup> DesktopGroups { get; set; }
        public DataSet<Connection>            Connections       { get; set; }
        public DataSet<CatalogDescriptor>     Catalogs          { get; set; }
        public DataSet<LoadIndex>             LoadIndex         { get; set; }
        public DataSet<Hypervisor>            Hypervisors       { get; set; }
    }

    public class PowerShellOptions
    {
        public bool QueryMachines { get; set; } = true;
        public bool QuerySessions { get; set; } = true;
        public bool QuerySites { get; set; } = true;
        public bool QueryApplications { get; set; } = true;
        public bool QueryAppInstances { get; set; } = true;
        public bool QueryConfigZone { get; set; } = true;
        public bool QueryDesktopGroup { get; set; } = true;
        public bool QueryConfigEdge { get; set; } = true;

        /// <summary>
        /// No unit or range is enforced for these durations here, and a new instance reports 0 for
        /// each.
        /// </summary>
        public double QueryMachinesDuration { get; set; }
        public double QuerySessionsDuration { get; set; }
        public double QuerySitesDuration { get; set; }
        public double QueryApplicationsDuration { get; set; }
        public double QueryAppInstancesDuration { get; set; }
        public double QueryConfigZoneDuration { get; set; }
        public double QueryDesktopGroupDuration { get; set; }
        public double QueryConfigEdgeDuration { get; set; }
    }
}
