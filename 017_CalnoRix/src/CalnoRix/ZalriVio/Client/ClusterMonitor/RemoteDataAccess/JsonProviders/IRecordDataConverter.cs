/*
 * Converts a batch of records into one JObject array, shaped by the JSON options, query parameters
 * and counter flags.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public interface IRecordDataConverter
    {
        JObject[] ConvertRecordsData(IEnumerable<ZalriVioRecordData> records, QueryJsonOptions options,
            QueryParams q, CounterOptionsFlag flags);
    }
}
