/*
 * Internal tree reply that TreeNodeConverter maps to and from GetTreeJsonResponse; it has no total
 * or returned count.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
    [Serializable]
    public class GetTreeNodesResponse
    {
        public bool Success { get; set; }

        public string Error { get; set; }

        public int ErrorCode { get; set; }

        public long CurrentTime { get; set; }

        public TreeNodeDataContract[] Nodes { get; set; }
    }
}
