using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration
{
    /// <summary>
    /// How a cluster factory lays out the cluster: the local member's id and name, the sites by
    /// name (site name to site id) and the number of nodes.
    /// </summary>
    public class ClusterConfiguration
    {
        public string LocalId { get; set; }

        public string LocalName { get; set; }

        public Dictionary<string, string> Sites { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// One node unless set: the local one.
        /// </summary>
        public int NumerOfNodes { get; set; } = 1;
    }
}
