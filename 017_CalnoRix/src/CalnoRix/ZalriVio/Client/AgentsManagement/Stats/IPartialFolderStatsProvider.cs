/*
 * WCF contract for partial-folder stats; all three operations use protobuf-net through
 * ProtoBehavior. The two data operations wrap results in CreatePartialFolderResponse, one taking a
 * user and focus string and the other query parameters. A third operation returns the leaf stats
 * cache.
 */
using System.ServiceModel;
using ProtoBuf.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    [ServiceContract]
    public interface IPartialFolderStatsProvider
    {
        [OperationContract]
        [ProtoBehavior]
        CreatePartialFolderResponse GetPartialFolderCounters(PrincipleContext user, string focus);

        [OperationContract]
        [ProtoBehavior]
        CreatePartialFolderResponse GetPartialFolderRecordData(QueryParams query);

        [OperationContract]
        [ProtoBehavior]
        ILeafFoldersStatsCache GeLeafStatsCache();
    }
}
