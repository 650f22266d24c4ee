/*
 * Packs partition, query and driver ids, or a QueryToken, into a token string, and reads one back.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator
{
    public interface IQueryTokenGenerator
    {
        string GenerateToken(string partitionID, string queryID, string driverID);

        QueryToken ReadToken(string base64Token);

        string GenerateToken(QueryToken partitionID);
    }
}
