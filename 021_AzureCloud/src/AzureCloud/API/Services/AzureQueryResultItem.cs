using System.Collections.Generic;
using System.Net;
using AzureCloud.API.Models;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// Represents a prepared page of data
    /// </summary>
    public class AzureQueryResultItem
    {
        public AzureQueryResultItem()
        {
            // Headers starts as an empty dictionary, so callers and the JSON output see {} rather
            // than null until a page's response headers are copied in.
            Headers = new Dictionary<string, IEnumerable<string>>();
        }
        /// <summary>
        /// Represents the page's serialized data
        /// </summary>
        public string DataJSON { get; set; }
        /// <summary>
        /// Represents the page's processing status
        /// </summary>
        public ItemStatus Status { get; set; }
        /// <summary>
        /// The status code of the call to the service for this page of data
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// The amount of time spent, in milliseconds, to query the service for this page of data
        /// </summary>
        public long TotalMilliseconds { get; set; }
        /// <summary>
        /// The total number of HTTP requests performed against the service for this page of data
        /// This level of detail is provided because there is partial backoff retry with Azure Resource Graph
        /// </summary>
        public long TotalRequestsPerformed { get; set; }
        public string ResponseReasonPhrase { get; set; }
        /// <summary>
        /// Kept as the raw header text rather than a number, so a missing or non-numeric quota
        /// value needs no parsing here.
        /// </summary>
        public string RemainingReads { get; set; }
        public string ContentLength { get; set; }
        public Dictionary<string, IEnumerable<string>> Headers { get; set; }
        public override string ToString()
        {
            // Serializes every public property, including DataJSON as an escaped string rather
            // than nested JSON; a property that refers back to this object would make
            // serialization fail.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
