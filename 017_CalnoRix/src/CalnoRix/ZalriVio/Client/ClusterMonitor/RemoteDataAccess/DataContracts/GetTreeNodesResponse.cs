/*
 * Defines the wire form of a tree-nodes reply and extension methods that convert it to and from
 * the internal GetTreeNodesResponse. J maps internal to wire and P maps wire back to internal.
 * Each converts nodes with N/U and child nodes with Q/K. Only two levels are carried: a node and
 * its direct children, each child holding a ChildrenCount rather than its own children.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    /// <summary>
    /// The lowercase property names are the DataMember names, so they are also the serialized field
    /// names.
    /// </summary>
    [DataContract]
    [Serializable]
    public class GetTreeJsonResponse
    {
        [DataMember]
        public bool success { get; set; }

        [DataMember]
        public string error { get; set; }

        [DataMember]
        public int errorCode { get; set; }

        [DataMember]
        public long currentTime { get; set; }

        [DataMember]
        public int total { get; set; }

        [DataMember]
        public int returned { get; set; }

        [DataMember]
        public NodeInfo[] data { get; set; }
    }

    /// <summary>
    /// Every mapping copies fields one by one and returns new objects; a null array stays null
    /// instead of becoming empty.
    /// </summary>
    internal static class TreeNodeConverter
    {
        /// <summary>
        /// total and returned are both set to the node count, so three nodes give total=3 and
        /// returned=3; with null Nodes both are 0 and data is null.
        /// </summary>
        public static GetTreeJsonResponse J(this GetTreeNodesResponse response)
        {
            GetTreeJsonResponse treeNodeJson = new GetTreeJsonResponse()
            {
                success = response.Success,
                error = response.Error,
                errorCode = response.ErrorCode,
                total = response.Nodes?.Length ?? 0,
                returned = response.Nodes?.Length ?? 0,
                currentTime = response.CurrentTime,
                data = response.Nodes?.Select(N).ToArray()
            };

            return treeNodeJson;
        }

        /// <summary>
        /// total and returned are dropped here because GetTreeNodesResponse has no fields for them,
        /// so J followed by P does not keep them.
        /// </summary>
        public static GetTreeNodesResponse P(this GetTreeJsonResponse response)
        {
            GetTreeNodesResponse treeNodeJson = new GetTreeNodesResponse()
            {
                Success = response.success,
                Error = response.error,
                ErrorCode = response.errorCode,
                CurrentTime = response.currentTime,
                Nodes = response.data?.Select(U).ToArray()
            };

            return treeNodeJson;
        }

        /// <summary>
        /// Copies node fields, and maps Children through Q only when it is non-null.
        /// </summary>
        private static NodeInfo N(this TreeNodeDataContract treeNode)
        {
            var ret = new NodeInfo()
            {
                Name = treeNode.Name,
                Path = treeNode.Path,
                Id = treeNode.Id,
                ParentId = treeNode.ParentId,
                Type = treeNode.Type,
                ContainerType = treeNode.ContainerType,
                ErrorCode = treeNode.ErrorCode,
                Children = treeNode.Children?.Select(Q).ToArray()
            };

            return ret;
        }

        /// <summary>
        /// Copies child fields including ChildrenCount; there is no deeper list to convert.
        /// </summary>
        private static ChildNodeInfo Q(this ChildTreeNodeDataContract childTreeNode)
        {
            var ret = new ChildNodeInfo()
            {
                ChildrenCount = childTreeNode.ChildrenCount,
                Name = childTreeNode.Name,
                Id = childTreeNode.Id,
                Type = childTreeNode.Type,
                ContainerType = childTreeNode.ContainerType,
                Path = childTreeNode.Path,
                ErrorCode = childTreeNode.ErrorCode
            };

            return ret;
        }

        /// <summary>
        /// The reverse of N; null Children stay null.
        /// </summary>
        private static TreeNodeDataContract U(this NodeInfo nodeInfo)
        {
            var treeNode = new TreeNodeDataContract()
            {
                Name = nodeInfo.Name,
                Path = nodeInfo.Path,
                Id = nodeInfo.Id,
                ParentId = nodeInfo.ParentId,
                Type = nodeInfo.Type,
                ContainerType = nodeInfo.ContainerType,
                ErrorCode = nodeInfo.ErrorCode,
                Children = nodeInfo.Children?.Select(K).ToArray()
            };

            return treeNode;
        }

        /// <summary>
        /// The reverse of Q, copying the same seven fields.
        /// </summary>
        private static ChildTreeNodeDataContract K(this ChildNodeInfo childNodeInfo)
        {
            var childTreeNodeDataContract = new ChildTreeNodeDataContract()
            {
                ChildrenCount = childNodeInfo.ChildrenCount,
                Name = childNodeInfo.Name,
                Id = childNodeInfo.Id,
                Type = childNodeInfo.Type,
                ContainerType = childNodeInfo.ContainerType,
                Path = childNodeInfo.Path,
                ErrorCode = childNodeInfo.ErrorCode
            };

            return childTreeNodeDataContract;
        }
    }
}
