/*
 * Maps session and power behaviour options from JSON onto string policies and int minute counts.
 * Several policies are paired with a minutes field, and nothing here links or validates the two.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class SessionSettings
    {
        [JsonProperty("power_policy")] public string PowerPolicy { get; set; }

        [JsonProperty("disconnected_session_timeout_policy")]
        public string DisconnectedSessionTimeoutPolicy { get; set; }

        /// <summary>
        /// A JSON null here makes Newtonsoft deserialization fail, because int cannot hold null. An
        /// absent key gives 0 instead.
        /// </summary>
        [JsonProperty("disconnected_session_timeout_minutes")]
        public int DisconnectedSessionTimeoutMinutes { get; set; }

        [JsonProperty("allow_users_to_reset_machines")]
        public bool AllowUsersToResetMachines { get; set; }

        [JsonProperty("allow_multiple_sessions_per_user")]
        public bool AllowMultipleSessionsPerUser { get; set; }

        /// <summary>
        /// Kept as free text. No enum or check limits which values are accepted.
        /// </summary>
        [JsonProperty("delete_or_refresh_machine_after_logoff")]
        public string DeleteOrRefreshMachineAfterLogoff { get; set; }

        [JsonProperty("empty_session_timeout_policy")]
        public string EmptySessionTimeoutPolicy { get; set; }

        [JsonProperty("empty_session_timeout_minutes")]
        public int EmptySessionTimeoutMinutes { get; set; }

        [JsonProperty("logoff_after_timeout")] public bool LogoffAfterTimeout { get; set; }

        [JsonProperty("pre_launch_session_timeout_policy")]
        public string PreLaunchSessionTimeoutPolicy { get; set; }

        [JsonProperty("pre_launch_session_timeout_minutes")]
        public int PreLaunchSessionTimeoutMinutes { get; set; }

        [JsonProperty("session_timeout_policy")]
        public string SessionTimeoutPolicy { get; set; }
    }
}
