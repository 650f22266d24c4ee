using System;

namespace WelteRel.API.Models
{
    /// <summary>
    /// One monitor data request as the call decorator logs it.
    /// </summary>
    public class ApiCallLogEntry
    {
        public DateTime Time { get; set; }

        public string Uri { get; set; }

        public long Duration { get; set; }

        public int StatusCode { get; set; }

        public string EntityType { get; set; }

        public string QueryType { get; set; }

        public int? Count { get; set; }
    }
}
