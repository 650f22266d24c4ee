/*
 * Tree query request built on UserAuthJsonRequest; when body is null, it is left out of the JSON
 * entirely.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetTreeJsonRequest: UserAuthJsonRequest
    {
        public GetTreeJsonRequest()
        {
        }
    
        [JsonProperty(NullValueHandling=NullValueHandling.Ignore)]
        public GetTreeJsonRequestBody body {set;get;}
    }
}
