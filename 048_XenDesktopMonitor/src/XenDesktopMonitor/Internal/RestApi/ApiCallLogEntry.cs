/*
 * Plain data record of one REST API call: its time, HTTP status, duration, entity and query type,
 * optional result count and URI.
 */
using System;

namespace XenDesktopMonitor.Internal.RestApi
{
    internal class ApiCallLogEntry
    {
        public DateTime Time { get; set; }

        public int StatusCode { get; set; }

        public long Duration { get; set; }

        public string EntityType { get; set; }

        public string QueryType { get; set; }

        public int? Count { get; set; }

        public string Uri { get; set; }
    }
}
