using System.Collections.Generic;
using System.Linq;
using ObviNex.API.Model;
using Cloud.Obrotro.Monitor.Model;
using System;

namespace ObviNex.API
{
    /// <summary>
    /// Represents a snapshot of the last update from cloud
    /// </summary>
    public class ObviNexSnapshot
    {
        /// <summary>
        /// Sites within customer's environment
        /// </summary>
        public List<ObviNex.API.Model.Site> Sites { get; set; }


        /// <summary>
        /// Location service information at the time of the last update.
        /// </summary>
        public LocationSnapshot Location { get; set; } = new LocationSnapshot();

        /// <summary>
        /// Delivery service information at time of the last update
        /// </summary>
        public DeliverySnapshot Delivery { get; set; } = new DeliverySnapshot();

        /// <summary>
        /// Monitor service information at the time of the last update
        /// </summary>
        public MonitorSnapshot Monitor { get; set; } = new MonitorSnapshot();

        /// <summary>
        /// Time of snapshot
        /// </summary>
        public DateTime Time { get; set; }
    }

    /// <summary>
    /// Snapshot of cloud's location service data
    /// </summary>
    public class LocationSnapshot
    {
        /// <summary>
        /// Resource locations in customer's environment
        /// </summary>
        public Dictionary<string /*resource location id*/, ResourceLocation> ResourceLocations { get; set; } = new Dictionary<string, ResourceLocation>();

        /// <summary>
        /// Connectors in customer's environment
        /// </summary>
        public Dictionary<string /*connector id*/, CloudConnector> CloudConnectors { get; set; } = new Dictionary<string, CloudConnector>();

        /// <summary>
        /// Resource location http call's stats
        /// </summary>
        public HttpCallsStat  ResourceLocationsHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// Cloud connector http call's stats
        /// </summary>
        public HttpCallsStat  CloudConnectorsHttpCallsStat { get; set; } = new HttpCallsStat();
    }

    /// <summary>
    /// Snapshot of cloud's monitor data
    /// </summary>
    public class MonitorSnapshot
    {
        /// <summary>
        /// Cloud os machines
        /// </summary>
        public Dictionary<string /*machine id*/, Cloud.Obrotro.Monitor.Model.Machine> Machines { get; set; } = new Dictionary<string, Cloud.Obrotro.Monitor.Model.Machine>();

        /// <summary>
        /// Sessions
        /// </summary>
        public Dictionary<string /*session key*/, Cloud.Obrotro.Monitor.Model.Session> Sessions { get; set; } = new Dictionary<string, Cloud.Obrotro.Monitor.Model.Session>();

        /// <summary>
        /// Applications
        /// </summary>
        public Dictionary<string /*application key*/, Cloud.Obrotro.Monitor.Model.Application> Applications { get; set; } = new Dictionary<string, Cloud.Obrotro.Monitor.Model.Application>();

        /// <summary>
        /// Application instances
        /// </summary>
        public Dictionary<long /*instance key*/, Cloud.Obrotro.Monitor.Model.ApplicationInstance> AppInstances { get; set; } = new Dictionary<long, Cloud.Obrotro.Monitor.Model.ApplicationInstance>();


        /// <summary>
        /// Users
        /// </summary>
        public Dictionary<string /*user key*/, UserDescriptor> Users { get; set; } = new Dictionary<string, UserDescriptor>();

        /// <summary>
        /// Failure logs
        /// </summary>
        public Dictionary<long /*log key*/, Cloud.Obrotro.Monitor.Model.ConnectionFailureLog> ConnectionFailureLogs { get; set; } = new Dictionary<long, Cloud.Obrotro.Monitor.Model.ConnectionFailureLog>();

        /// <summary>
        /// DDC active connections
        /// </summary>
        public Dictionary<long /*Connection key*/, Cloud.Obrotro.Monitor.Model.Connection> Connections { get; set; } = new Dictionary<long, Cloud.Obrotro.Monitor.Model.Connection>();

        /// <summary>
        /// Machines http call's stats
        /// </summary>
        public HttpCallsStat MachinesHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// Sessions http call's stats
        /// </summary>
        public HttpCallsStat SessionsHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// Applications http call's stats
        /// </summary>
        public HttpCallsStat ApplicationsHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// App instances http call's stats
        /// </summary>
        public HttpCallsStat AppInstancesHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// Users http call's stats
        /// </summary>
        public HttpCallsStat UsersHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// ConnectionFailureLog http call's stats
        /// </summary>
        public HttpCallsStat ConnectionFailureLogHttpCallsStat { get; set; } = new HttpCallsStat();
        
        /// <summary>
        /// Connections http call's stats
        /// </summary>
        public HttpCallsStat ConnectionsHttpCallsStat { get; set; } = new HttpCallsStat();

    }

    /// <summary>
    /// Snapshot of cloud's delivery service
    /// </summary>
    public class DeliverySnapshot
    {
        /// <summary>
        /// Catalogs
        /// </summary>
        public Dictionary<string /*catalog id*/, CatalogDescriptor> Catalogs { get; set; } = new Dictionary<string, CatalogDescriptor>();

        /// <summary>
        /// Delivery groups
        /// </summary>
        public Dictionary<string /*delivery group id*/, ObviNex.API.Model.DeliveryGroup> DeliveryGroups { get; set; } = new Dictionary<string, ObviNex.API.Model.DeliveryGroup>();

        /// <summary>
        /// Catalog http call's stats
        /// </summary>
        public HttpCallsStat CatalogsHttpCallsStat { get; set; } = new HttpCallsStat();

        /// <summary>
        /// Delivery groups http call's stats
        /// </summary>
        public HttpCallsStat DeliveryGroupsHttpCallsStat { get; set; } = new HttpCallsStat();
    }
}
