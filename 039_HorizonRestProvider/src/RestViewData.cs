namespace HorizonRestProvider
{
    using System.Collections.Generic;
    using ZalriVio.Horizon.API;

    /// <summary>
    /// A class that defines the data structure of the RWS data.
    /// </summary>
    public class RestViewData
    {
        /// <summary>
        /// All collections start empty so callers can add to them directly; Uag is not created here
        /// and stays null until it is assigned.
        /// </summary>
        public RestViewData()
        {
            this.ConnectionServers = new Dictionary<string, ConnectionServer>();
            this.Pools = new Dictionary<string, Pool>();
            this.Applications = new Dictionary<string, Application>();
            this.Farms = new Dictionary<string, Farm>();
            this.Computers = new Dictionary<string, Computer>();
            // RDS computers use their own RDSComputer value type, unlike Computers, so the two
            // dictionaries are not interchangeable.
            this.RDSComputers = new Dictionary<string, RDSComputer>();
            this.Sessions = new Dictionary<string, Session>();
            // Uag is left unset here, so code reading it must allow for null.
            this.Pods = new Dictionary<string, Pod>();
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
        public Dictionary<string, RDSComputer> RDSComputers { get; set; }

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

        /// <summary>
        /// Gets or sets a value indicating whether the RDS data retrieval timed out.
        /// </summary>
        public bool IsRDSTimeout { get; set; }
    }
}
