/*
 * Returns tree data for node descriptors and a user through two methods with the same signature;
 * GetTreeNodesLocally is the local form.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonTreeProvider
    {
        GetTreeJsonResponse GetTreeNodes(TreeNodeDescriptor[] treeNodes, PrincipleContext user);
        GetTreeJsonResponse GetTreeNodesLocally(TreeNodeDescriptor[] treeNodes, PrincipleContext user);
    }
}
