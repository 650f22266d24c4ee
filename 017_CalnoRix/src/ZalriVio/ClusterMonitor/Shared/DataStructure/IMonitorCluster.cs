/*
 * Read-only view of a cluster: the local node's id, all nodes, and lookup by id.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor;

namespace ZalriVio.ClusterMonitor.Shared.DataStructure
{
    public interface IMonitorCluster
    {
        string LocalNodeId { get;}
        ClusterNodesCollection Nodes { get; }
        ClusterNode GetNode(string nodeId);
    }
}
