/*
 * Shapes for reading an OData-style JSON payload with Newtonsoft.Json. The base type maps the
 * "@odata.context" key, and the derived type maps the "value" array into a list of per-session
 * records.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
namespace ObviNex.API.Model
{
    public class AnalyticsDescriptor
    {
        public AnalyticsDescriptor()
        {
        }

        [JsonProperty("@odata.context")]
        public string OdataContext { get; set; }
    }

    public class AnalyticsSessionsDescriptor : AnalyticsDescriptor
    {
        public AnalyticsSessionsDescriptor()
        {
        }

        /// <summary>
        /// No default list is created, so Value stays null when the payload has no "value" key.
        /// </summary>
        [JsonProperty("value")]
        public List<AnalyticsSessionDescriptor> Value { get; set; }
    }
    public class AnalyticsSessionDescriptor
    {
        public AnalyticsSessionDescriptor()
        {
        }

        /// <summary>
        /// Properties without JsonProperty bind by their own names.
        /// </summary>
        public string SessionKey { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string Gateway { get; set; }
        public string Connector { get; set; }
        public double GatewayConnectorLatency { get; set; }
    }
}
