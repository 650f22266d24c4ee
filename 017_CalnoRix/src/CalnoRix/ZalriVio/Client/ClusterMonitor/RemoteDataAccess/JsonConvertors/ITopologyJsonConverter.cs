/*
 * Maps a topology JSON request to DrilldownParams and renders a set of entity records as one
 * JObject. The flag parameter defaults to CounterOptionsFlag.None, so callers may leave it out.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Datastructures;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors
{
    public interface ITopologyJsonConverter
    {
        JObject Map(IEnumerable<EntityRecordData> data, DrilldownParams ddParams,
            QueryJsonOptions options, CounterOptionsFlag flag = CounterOptionsFlag.None);

        DrilldownParams Map(TopologyJsonRequest req);
    }
}
