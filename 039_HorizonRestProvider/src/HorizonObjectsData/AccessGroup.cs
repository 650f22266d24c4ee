/*
 * Data model for an access group, filled by Newtonsoft.Json, which binds each property to the
 * snake_case JSON key named in its JsonProperty attribute.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class AccessGroup : RestObject
    {
        [JsonProperty("deletable")]
        public bool Deletable { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Overrides the base Id so that it binds to the "id" key.
        /// </summary>
        [JsonProperty("id")]
        public override string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Stays null when the JSON has no permission_ids key.
        /// </summary>
        [JsonProperty("permission_ids")]
        public List<string> PermissionIds { get; set; }
    }
}
