/*
 * Builds the topology overview as raw JSON from an overview request object.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces
{
   public interface IJsonTopologyOverviewProvider
    {
        JToken OverviewTopology(TopologyOverviewJsonRequest request);
    }
}
