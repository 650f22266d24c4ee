/*
 * Maps each record to a JSON object through the injected converter and drops any object whose only
 * non-null property is "key". An empty result is returned as null. When options.mapNodes is set,
 * the kept objects are grouped by "nodeId".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class RecordDataConverter : IRecordDataConverter
    {
        private readonly IQueryJsonConverter _jsonConverter;

        public RecordDataConverter(IQueryJsonConverter jsonConverter)
        {
            _jsonConverter = jsonConverter ?? throw new ArgumentNullException(nameof(jsonConverter));
        }

        public JObject[] ConvertRecordsData(IEnumerable<ZalriVioRecordData> records, QueryJsonOptions options,
            QueryParams q, CounterOptionsFlag flags)
        {
            var recordsData = records?.Select(r => ConvertToJon(r, q, options, flags)).Where(r => r != null)
                .ToArray();
            // Empty output becomes null, so a null input and records that all map to nothing give
            // the same result, and grouping is skipped for both.
            if (recordsData != null && !recordsData.Any())
                recordsData = null;

            if (options.mapNodes && recordsData != null)
                recordsData = JoinRecordsOfNode(recordsData);

            return recordsData;
        }

        private JObject ConvertToJon(ZalriVioRecordData r, QueryParams q, QueryJsonOptions options,
            CounterOptionsFlag flags)
        {
            var result = _jsonConverter.Map(r, q, options, flags);
            // Keeps the object only if some property other than "key" has a non-null value:
            // {key:"a", v:null} is dropped and {key:"a", v:3} is kept.
            if (!result.Properties().Any(p => p.Name != "key" && p.Value.Type != JTokenType.Null))
                return null;
            return result;
        }

        private static JObject[] JoinRecordsOfNode(IEnumerable<JObject> records)
        {
            // Each object must carry "nodeId". Each group becomes {nodeId, data:[...]}, and
            // records keep their input order within a group.
            return records
                .GroupBy(r => r["nodeId"].ToObject<string>())
                .Select(g => new JObject { ["nodeId"] = g.Key, ["data"] = JToken.FromObject(g.ToArray()) })
                .ToArray();
        }
    }
}
