using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// A node's data endpoint ("DataNodeService"): queries of its partitions, remote observables
    /// of its records, and plain record queries.
    /// </summary>
    [ServiceContract]
    public interface IDataNodeService : INodeQueryProvider, IKeepAlive
    {
        [OperationContract]
        [ProtoBehavior]
        CreateObservableResponse CreateObservable(CreateObservableRequest req);

        [OperationContract]
        [ProtoBehavior]
        GetObservableUpdatesResponse PullUpdates(GetObservableUpdatesRequest req);

        [OperationContract]
        [ProtoBehavior]
        void RemoveObservable(RemoveObservableRequest req);

        [OperationContract]
        RemoteQueryResponse RemoteQuery(RemoteQueryRequest req, bool isFromInspector = false);
    }
}
