/*
 * Runs a hop whose related records may live on other cluster nodes. The subclass splits related
 * items into local records and remote ids. For remote ids, the handler is serialized once and sent
 * with a child context to each owning node's GraphConnector service, and the results come back
 * deserialized. Local records are then traversed in-process, and their results are appended after
 * all remote ones.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Records.Graph
{
    public abstract class RemoteRelationHop : RelationHop
    {
        private IClusterController _controller;
        public IClusterController Controller { get { return _controller; } set { _controller = value; } }

        protected abstract void GetRelatedRecords(paRecord current, List<paRecord> local, List<EntityInstanceId> remote);

        public override async Task<List<T>> TraverseAsync<T>(TraversalContext traversalContext, ITraversalOperationHandler<T> handler)
        {
            var current = traversalContext.Current;
            var localRelationIds = new List<paRecord>();
            var remoteRelationIds = new List<EntityInstanceId>();
            GetRelatedRecords(current, localRelationIds, remoteRelationIds);

            var remoteResults = new List<T>();


            // When there are no remote ids, this skip avoids fetching a serializer and serializing
            // the handler.
            if (remoteRelationIds.Count > 0)
            {

                var serializer = this.Graph.GetOperationSerializer(traversalContext.OperationType);
                var serializedHandler = serializer.SerializeHandler(handler);
                foreach (var remoteId in remoteRelationIds)
                {
                    // Remote calls are made one at a time, and each returns before the next one
                    // starts.
                    var hop = traversalContext.Hop(remoteId);
                    hop.OperationData = serializedHandler;
                    var result =
                        Controller.Cluster.GetNode(remoteId.NodeId)
                            .GetOrCreateClient<IGraphConnectorService>("GraphConnector",true)
                            .Proxy.Traverse(hop);
                    // A failed result that carries no errors is not thrown and still goes on to
                    // the ItemCount check.
                    if (!result.Success)
                    {
                        if (result.Errors != null && result.Errors.Length > 0) {
                            throw new Exception(string.Join("----------------\r\n", result.Errors));
                        }
                    }
                    // Deserialization is skipped when the node returns no items.
                    if (result.ItemCount > 0) {
                        var remoteResult = serializer.DeserializeResult<T>(result);
                        remoteResults.AddRange(remoteResult);
                    }
                    
                }
            }

            var localResults = await TraverseLocally<T>(traversalContext, handler, localRelationIds);
            remoteResults.AddRange(localResults);

            return remoteResults;
        }

    }
}
