/*
 * WCF endpoint that answers tree node requests. It turns the requested ids into descriptors, asks
 * the JSON tree provider for those nodes locally for the requesting user, and maps the result into
 * a response.
 */
using System;
using System.Linq;
using System.ServiceModel;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// One service instance serves all calls, calls may run concurrently, and none is marshalled to
    /// a synchronization context, so the provider is used from several threads at once.
    /// </summary>
    [ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TreeService : global::ZalriVio.ClusterMonitor.ITreeService
    {
        private readonly IJsonTreeProvider _jsonTreeProvider;

        public TreeService(IJsonTreeProvider jsonTreeProvider)
        {
            _jsonTreeProvider = jsonTreeProvider ?? throw new ArgumentNullException(nameof(jsonTreeProvider));
        }

        public GetTreeNodesResponse GetTreeNodes(GetTreeNodesRequest request)
        {
            // Null TreeNodeIds gives a null descriptor array, which is passed to the provider as
            // is; an empty list gives an empty array.
            var descriptors = request.TreeNodeIds?.Select(treeNodeId => new TreeNodeDescriptor { treeNodeId = treeNodeId }).ToArray();
            return TreeResponseMappers.ToTreeNodesResponse(_jsonTreeProvider.GetTreeNodesLocally(descriptors, request.User));
        }
    }
}
