/*
 * Pairs a node data accessor with a floating-point weight value.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;

namespace FolderTreeSync
{
    class NodeState
    {
        public NodeDataAccessor NodeAccess;
        public float Weight;
    }
}
