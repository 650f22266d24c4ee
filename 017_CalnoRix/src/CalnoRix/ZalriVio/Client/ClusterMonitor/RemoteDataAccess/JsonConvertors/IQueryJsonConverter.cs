/*
 * Maps query JSON requests and overview requests to QueryParams, converts counter options to
 * flags, and renders one record as a JObject using the fields, options and flags given.
 */
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors
{
    public interface IQueryJsonConverter
    {
        JObject Map(ZalriVioRecordData data, QueryParams fields, QueryJsonOptions options, CounterOptionsFlag flag);

        QueryParams Map(QueryJsonRequest query);
        CounterOptionsFlag FromCounterOptions(CounterQueryOptions counters);

        QueryParams Map(TopologyOverviewJsonRequest req);
    }
}
