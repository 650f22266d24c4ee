namespace HorizonRestProvider
{
    using System.Collections.Generic;
    using ZalriVio.Horizon.API;
    using HorizonRestProvider.HorizonObjectsData;

    /// <summary>
    /// A class that defines the data structure of the RWS data.
    /// </summary>
    public class RestHorizonViewData
    {
        /// <summary>
        /// Every collection starts empty rather than null, so readers can enumerate or look up any
        /// of them before anything has been collected.
        /// </summary>
        public RestHorizonViewData()
        {
            this.ConnectionServers = new Dictionary<string, ConnectionServer>();
            this.Pools = new Dictionary<string, Pool>();
            this.Applications = new Dictionary<string, Application>();
            this.Farms = new Dictionary<string, Farm>();
            this.Computers = new Dictionary<string, Computer>();
            // RDS hosts are kept apart from Computers even though both hold Computer values, so
            // one key can appear in each without clashing.
            this.RDSComputers = new Dictionary<string, Computer>();
            this.Sessions = new Dictionary<string, Session>();
            this.Pods = new Dictionary<string, Pod>();
            // Unlike RestViewData, RDS computers here share the Computer type with ordinary
            // machines, and UAG entries hold UagServerData.
            this.Uag = new Dictionary<string, UagServerData>();
        }

        /// <summary>
        /// Gets or sets the connection servers.
        /// </summary>
        public Dictionary<string, ConnectionServer> ConnectionServers { get; set; }

        /// <summary>
        /// Gets or sets the pools.
        /// </summary>
        public Dictionary<string, Pool> Pools { get; set; }

        /// <summary>
        /// Gets or sets the applications.
        /// </summary>
        public Dictionary<string, Application> Applications { get; set; }

        /// <summary>
        /// Gets or sets the farms.
        /// </summary>
        public Dictionary<string, Farm> Farms { get; set; }

        /// <summary>
        /// Gets or sets the computers.
        /// </summary>
        public Dictionary<string, Computer> Computers { get; set; }

        /// <summary>
        /// Gets or sets the RDS computers.
        /// </summary>
        public Dictionary<string, Computer> RDSComputers { get; set; }

        /// <summary>
        /// Gets or sets the sessions.
        /// </summary>
        public Dictionary<string, Session> Sessions { get; set; }

        /// <summary>
        /// Gets or sets the pods.
        /// </summary>
        public Dictionary<string, Pod> Pods { get; set; }

        /// <summary>
        /// Gets or sets the UAG servers.
        /// </summary>
        public Dictionary<string, UagServerData> Uag { get; set; }
    }
}
