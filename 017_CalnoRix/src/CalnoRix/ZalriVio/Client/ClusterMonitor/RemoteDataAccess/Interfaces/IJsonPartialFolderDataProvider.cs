/*
 * Returns partial folder data as raw JSON for a query request.
 */
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonPartialFolderDataProvider
    {
        JToken GetPartialFolderData(QueryJsonRequest queryRequest);
    }
}
