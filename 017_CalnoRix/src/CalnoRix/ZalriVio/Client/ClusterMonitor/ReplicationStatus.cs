using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// When a replicated resource was last pulled, and from which node.
    /// </summary>
    public class ReplicationStatus
    {
        public DateTime LastPulledTime { get; set; }

        public string LastRemoteNodeId { get; set; }
    }
}
