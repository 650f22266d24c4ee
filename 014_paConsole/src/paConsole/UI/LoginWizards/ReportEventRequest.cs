/*
 * Event-report request that sends a token and string key/value events.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    public class ReportEventRequest : BaseRequest
    {
        /// <summary>
        /// Events starts as an empty dictionary, so callers can add entries without creating one
        /// first.
        /// </summary>
        public ReportEventRequest()
        {
            Events = new Dictionary<string, string>();
        }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("events")]
        public Dictionary<string, string> Events { get; set; }
    }
}
