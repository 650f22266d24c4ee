/*
 * Sets whether reporting to the logger is permitted and returns the outcome as JSON.
 */
using Newtonsoft.Json.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonSetPermissionToSplunkProvider
    {
        JToken SetPermissionToSplunkLogger(bool shouldReport);
    }
}
