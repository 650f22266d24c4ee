/*
 * Declares a WCF contract for graph work: traversing from a context descriptor, querying relations
 * and creating actions. Traverse and QueryRelations are serialized with protobuf-net via
 * ProtoBehavior, while CreateAction keeps WCF's default serializer. Validate has no
 * OperationContract, so it is not exposed as a service operation.
 */
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using CalnoRix.ZalriVio.Client.Records.Graph;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.GraphConnector
{
    [ServiceContract]
    public interface IGraphConnectorService
    {
        [ProtoBehavior]
        [OperationContract]
        TraversalResult Traverse(TraversalContextDescriptor contextDesc);

        [OperationContract]
        [ProtoBehavior]
        RelationQueryResult QueryRelations(RelationQueryRequest request);

        [OperationContract]
        CreatedActionResponse CreateAction(CreateActionRequest request);

        JObject Validate();
    }
}
