/*
 * Contract producing partial-folder record data either for a user and focus string or for query
 * parameters. It also exposes an ILeafFoldersStatsCache.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.CustomFolderStats
{
    public interface IPartialFolderStatsCreator
    {
        ZalriVioRecordData GetPartialFolderCounters(PrincipleContext user, string focus);
        ZalriVioRecordData GetPartialFolderRecordData(QueryParams query);
        ILeafFoldersStatsCache LeafStatsCache { get; }
    }
}
