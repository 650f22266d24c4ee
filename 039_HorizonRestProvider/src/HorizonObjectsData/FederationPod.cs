/*
 * Carries one pod of a federation as read from JSON, with every key mapped through JsonProperty
 * attributes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class FederationPod
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("site_id")]
        public string SiteId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("local_pod")]
        public bool LocalPod { get; set; }

        [JsonProperty("cloud_managed")]
        public bool CloudManaged { get; set; }

        /// <summary>
        /// Endpoints are kept as plain strings here, unlike PodMonitorInfoV2, which deserializes
        /// each endpoint into a PodEndPointDataV2 object.
        /// </summary>
        [JsonProperty("endpoints")]
        public List<string> Endpoints { get; set; }

        /// <summary>
        /// Entitlement lists stay null, not empty, when their key is absent from the JSON.
        /// </summary>
        [JsonProperty("active_global_desktop_entitlements")]
        public List<string> ActiveGlobalDesktopEntitlements { get; set; }

        [JsonProperty("active_global_application_entitlements")]
        public List<string> ActiveGlobalApplicationEntitlements { get; set; }
    }
}
