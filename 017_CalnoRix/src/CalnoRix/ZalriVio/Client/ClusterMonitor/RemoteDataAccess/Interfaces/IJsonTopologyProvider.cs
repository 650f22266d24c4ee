/*
 * Builds topology data as raw JSON from a topology request object.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
    public interface IJsonTopologyProvider
    {
        JToken TopologyJson(TopologyJsonRequest request);
    }
}
