using System.ServiceModel;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// The cluster service a monitor offers the others for the partial folder stats it holds.
    /// </summary>
    [ServiceContract]
    public interface IFoldersAggregationService : IPartialFolderStatsProvider
    {
    }
}
