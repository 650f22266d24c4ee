/*
 * Abstract base for a service response: it holds the error flag, the raw JSON payload, timing,
 * HTTP status details and response headers, and each subclass turns that payload into data items
 * through GetItems.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace AzureCloud.API.Models
{
    public abstract class AzureResponse
    {
        public bool IsError { get; set; }
        public string DataJSON { get; set; }
        public long TotalMilliseconds { get; set; }
        public DateTime TimeStamp { get; set; }
        public string RemainingReads { get; set; }
        public System.Net.HttpStatusCode StatusCode { get; set; }
        public string ReasonPhrase { get; set; }
        public string ContentLength { get; set; }
        public bool DataChanged { get; set; }
        public string Key { get; set; }
        public string SourceTypeName { get; set; }

        public Dictionary<string, IEnumerable<string>> Headers { get; set; }
        /// <summary>
        /// Headers starts as an empty dictionary, so code that reads it right after construction
        /// need not check for null.
        /// </summary>
        protected AzureResponse()
        {
            Headers = new Dictionary<string, IEnumerable<string>>();
        }

        public abstract IReadOnlyCollection<AzureBaseDataItem> GetItems();
    }
}
