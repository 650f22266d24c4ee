/*
 * Maps a user or group summary from JSON. The class extends RestObject and overrides its Id,
 * binding that base member to the id key. Entitlements, session ids, pool ids, machine ids and
 * persistent disk ids are held as plain string lists that stay null when their keys are missing.
 * One type carries both users and groups, which are told apart by the Group flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class UserOrGroupLocalSummaryInfo : RestObject
    {
        [JsonProperty("application_entitlements")]
        public List<string> ApplicationEntitlements { get; set; }

        [JsonProperty("application_local_session_ids")]
        public List<string> ApplicationLocalSessionIds { get; set; }

        [JsonProperty("application_pool_ids")]
        public List<string> ApplicationPoolIds { get; set; }

        /// <summary>
        /// Each bool flag reads false when its key is missing, so an absent flag looks the same as
        /// false.
        /// </summary>
        [JsonProperty("cloud_entitlement")] public bool CloudEntitlement { get; set; }

        [JsonProperty("container")] public string Container { get; set; }

        [JsonProperty("description")] public string Description { get; set; }

        [JsonProperty("desktop_entitlements")] public List<string> DesktopEntitlements { get; set; }

        [JsonProperty("desktop_local_session_ids")]
        public List<string> DesktopLocalSessionIds { get; set; }

        [JsonProperty("desktop_pool_ids")] public List<string> DesktopPoolIds { get; set; }

        [JsonProperty("display_name")] public string DisplayName { get; set; }

        [JsonProperty("distinguished_name")] public string DistinguishedName { get; set; }

        [JsonProperty("domain")] public string Domain { get; set; }

        [JsonProperty("email")] public string Email { get; set; }

        [JsonProperty("first_name")] public string FirstName { get; set; }

        [JsonProperty("gateway_access_user")] public bool GatewayAccessUser { get; set; }

        /// <summary>
        /// True for a group. Nothing ties person fields such as first name, last name, email and
        /// phone to this flag.
        /// </summary>
        [JsonProperty("group")] public bool Group { get; set; }

        [JsonProperty("held_user")] public bool HeldUser { get; set; }


        /// <summary>
        /// Because this is an override, code that holds the object as a RestObject still reaches
        /// this id through the base member.
        /// </summary>
        [JsonProperty("id")] public override string Id { get; set; }

        [JsonProperty("kiosk_user")] public bool KioskUser { get; set; }

        [JsonProperty("last_name")] public string LastName { get; set; }

        [JsonProperty("login_name")] public string LoginName { get; set; }

        [JsonProperty("long_display_name")] public string LongDisplayName { get; set; }

        /// <summary>
        /// Null rather than empty when the key is absent, so check for null before counting or
        /// iterating.
        /// </summary>
        [JsonProperty("machine_ids")] public List<string> MachineIds { get; set; }

        [JsonProperty("name")] public string Name { get; set; }

        [JsonProperty("persistent_disk_ids")] public List<string> PersistentDiskIds { get; set; }

        [JsonProperty("phone")] public string Phone { get; set; }

        [JsonProperty("unauthenticated_access_user")]
        public bool UnauthenticatedAccessUser { get; set; }

        [JsonProperty("user_display_name")] public string UserDisplayName { get; set; }

        [JsonProperty("user_principal_name")] public string UserPrincipalName { get; set; }
    }
}
