using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// An RDS server as fetched for an update: only the enabled flag is changed, and every other
    /// field the server sent is kept and sent back as it came.
    /// </summary>
    public class RdsServerActionObject
    {
        public bool enabled { get; set; }

        [JsonExtensionData]
        private IDictionary<string, JToken> _otherFields = new Dictionary<string, JToken>();
    }
}
