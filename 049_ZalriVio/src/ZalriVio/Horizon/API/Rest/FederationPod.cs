using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Pod in a federation; the endpoint and entitlement lists hold only IDs, which must be
    /// resolved through other queries to get full objects.
    /// </summary>
    public class FederationPod : RestObject
    {
        /// <summary>
        /// The ID of the site to which the pod belongs.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("site_id")]
        public string SiteId { get; set; }

        /// <summary>
        /// The name for this pod.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The description for this pod.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Whether this object represents the local pod, which is the pod on which Horizon Connection Server, the Event Database, and the brokering and federation services exist.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("local_pod")]
        public bool LocalPod { get; set; }

        /// <summary>
        /// Plain bool, so a server that omits the field yields false rather than unknown.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("cloud_managed")]
        public bool CloudManaged { get; set; }

        /// <summary>
        /// The IDs of endpoints (Horizon Connection Server instances) that belong to this pod.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("endpoints")]
        public List<string> Endpoints { get; set; }

        /// <summary>
        /// The IDs of global entitlements associated with virtual machine based desktop pools in this pod.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("active_global_desktop_entitlements")]
        public List<string> ActiveGlobalDesktopEntitlements { get; set; }

        /// <summary>
        /// The IDs of global entitlements associated with RDS farms in this pod.This includes both the global entitlement itself and all RDS farms directly included in the global entitlement.Nested RDS farms are included. All global application entitlements have a scope that consists of a single pod, so this list either has one entry or is empty.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("active_global_application_entitlements")]
        public List<string> ActiveGlobalApplicationEntitlements { get; set; }
    }
}
