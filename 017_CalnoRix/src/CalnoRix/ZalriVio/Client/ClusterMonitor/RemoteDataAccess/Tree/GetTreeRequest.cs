/*
 * Tree request type that adds no members; all of its data comes from BaseJsonRequest.
 */
namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Tree
{
    internal class GetTreeRequest: BaseJsonRequest
    {
    }
}
