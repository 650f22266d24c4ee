using System.Linq;
using ClusterGateway;
using ClusterGateway.Search;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    ///     Handle the partitions from nodes association
    /// </summary>
    public interface IContinualPartitionFactory<TQuery, TRecord> : IPartitionFactory<TQuery, TRecord>
    {
        /// <summary>
        ///     Event handler when new partition is available on node
        /// </summary>
        event ContinualPartitionFactory.PartitionsCollectedEventHandler PartitionsCollected;

        /// <summary>
        ///     Create a new Query for a node
        /// </summary>
        /// <param name="partitionId">nodeId</param>
        IContinualQueryDataNodeService<TRecord> GetContinualQueryPartitionClient(string partitionId);
    }
}
