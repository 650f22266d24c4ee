using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Defines a Runner that is able to accept query result updates continuously
    /// </summary>
    public interface IContinualQueryRunner : IRunner, IContinualQueryInfo
    {
        /// <summary>
        /// Returns false when the owner switch did not happen; the requestId ties the attempt to
        /// the monitor request.
        /// </summary>
        Task<bool> TrySwitchOwner(string requestId, string newDriverId);
    }
}
