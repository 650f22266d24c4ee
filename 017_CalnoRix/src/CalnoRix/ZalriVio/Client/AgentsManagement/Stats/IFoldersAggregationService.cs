using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// WCF contract of the folder aggregation role's node: the partial folder stats that other
    /// nodes read through their client of it.
    /// </summary>
    [ServiceContract]
    public interface IFoldersAggregationService : IPartialFolderStatsProvider
    {
    }
}
