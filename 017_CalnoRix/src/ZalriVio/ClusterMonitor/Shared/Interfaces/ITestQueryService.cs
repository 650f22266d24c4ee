using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace ZalriVio.ClusterMonitor.Shared.Interfaces
{
    /// <summary>
    /// WCF contract of a node's test query endpoint: the node query operations, served apart from
    /// the data node service.
    /// </summary>
    [ServiceContract]
    public interface ITestQueryService : INodeQueryProvider
    {
    }
}
