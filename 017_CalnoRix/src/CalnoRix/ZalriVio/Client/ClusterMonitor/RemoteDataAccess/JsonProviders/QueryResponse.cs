/*
 * Holds the result of one cluster query: its JSON response, the records it returned and the data
 * tokens that came with it.
 */
using CalnoRix.ZalriVio.Schema;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class QueryResponse
    {
        public QueryJsonResponse Response { get; set; }
        public IReadOnlyCollection<ZalriVioRecordData> Dataset { get; set; }
        public IEnumerable<QueryDataToken> DataTokens { get; set; }
    }
}
