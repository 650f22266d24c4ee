/*
 * Tree query reply whose lowercase property names match the JSON keys, so no attributes are
 * needed; data holds the returned NodeInfo records.
 */
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts
{
    public class GetTreeJsonResponse
    {
        public GetTreeJsonResponse()
        {
        }
    
        
        public bool success {set;get;}
        public string error {set;get;}
        public int errorCode {set;get;}
        public int total {set;get;}
        public int returned {set;get;}
        /// <summary>
        /// Declared as an int, so the incoming value must fit in 32 bits or deserialization fails.
        /// </summary>
        public int currentTime {set;get;}
        public string requestId {set;get;}
        public NodeInfo[] data {set;get;}
    }
}
