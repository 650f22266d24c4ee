/*
 * Converts tree responses in both directions between the data-contract form and the JSON form, as
 * extension methods. Each node and its direct children are copied field by field into new objects.
 * A null node or children array stays null rather than becoming empty. Child entries carry
 * ChildrenCount but no ParentId, and only the JSON form has total and returned counts.
 */
using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree;

namespace FolderTreeSync
{
    internal static class TreeResponseMappers
    {
        /// <summary>
        /// total and returned both equal the node count. Three nodes give 3 and 3, and a null Nodes
        /// array gives 0 and 0 while data stays null.
        /// </summary>
        public static GetTreeJsonResponse ToTreeJsonResponse(this GetTreeNodesResponse res)
        {
            return new GetTreeJsonResponse
            {
                success = res.Success,
                error = res.Error,
                errorCode = res.ErrorCode,
                total = res.Nodes?.Length ?? 0,
                returned = res.Nodes?.Length ?? 0,
                currentTime = res.CurrentTime,
                data = res.Nodes?.Select(treeNodeDataContract => new NodeInfo
                {
                    Name = treeNodeDataContract.Name,
                    Path = treeNodeDataContract.Path,
                    Id = treeNodeDataContract.Id,
                    ParentId = treeNodeDataContract.ParentId,
                    Type = treeNodeDataContract.Type,
                    ContainerType = treeNodeDataContract.ContainerType,
                    ErrorCode = treeNodeDataContract.ErrorCode,
                    Children = treeNodeDataContract.Children?.Select(childTreeNodeDataContract => new ChildNodeInfo
                    {
                        ChildrenCount = childTreeNodeDataContract.ChildrenCount,
                        Name = childTreeNodeDataContract.Name,
                        Id = childTreeNodeDataContract.Id,
                        Type = childTreeNodeDataContract.Type,
                        ContainerType = childTreeNodeDataContract.ContainerType,
                        Path = childTreeNodeDataContract.Path,
                        ErrorCode = childTreeNodeDataContract.ErrorCode
                    }).ToArray()
                }).ToArray()
            };
        }

        /// <summary>
        /// The reverse mapping ignores total and returned. A round trip back through
        /// ToTreeJsonResponse recomputes them from the length of Nodes.
        /// </summary>
        public static GetTreeNodesResponse ToTreeNodesResponse(this GetTreeJsonResponse res)
        {
            // ToArray materializes the projections immediately, so later changes to the source
            // arrays do not change the lengths of the new arrays.
            return new GetTreeNodesResponse
            {
                Success = res.success,
                Error = res.error,
                ErrorCode = res.errorCode,
                CurrentTime = res.currentTime,
                Nodes = res.data?.Select(nodeInfo => new TreeNodeDataContract
                {
                    Name = nodeInfo.Name,
                    Path = nodeInfo.Path,
                    Id = nodeInfo.Id,
                    ParentId = nodeInfo.ParentId,
                    Type = nodeInfo.Type,
                    ContainerType = nodeInfo.ContainerType,
                    ErrorCode = nodeInfo.ErrorCode,
                    Children = nodeInfo.Children?.Select(childNodeInfo => new ChildTreeNodeDataContract
                    {
                        ChildrenCount = childNodeInfo.ChildrenCount,
                        Name = childNodeInfo.Name,
                        Id = childNodeInfo.Id,
                        Type = childNodeInfo.Type,
                        ContainerType = childNodeInfo.ContainerType,
                        Path = childNodeInfo.Path,
                        ErrorCode = childNodeInfo.ErrorCode
                    }).ToArray()
                }).ToArray()
            };
        }
    }
}
