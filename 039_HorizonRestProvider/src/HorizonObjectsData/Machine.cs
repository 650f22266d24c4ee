/*
 * Describes one machine as returned by the REST API, deserialized through Newtonsoft.Json with
 * each snake_case key bound to a property by JsonProperty. It derives from RestObject and
 * overrides its Id, so code working on RestObject values reads a machine's id through the base
 * member. Details for managed machines sit in the nested ManagedMachineData object, which stays
 * null when the JSON has no managed_machine_data key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    public class Machine : RestObject
    {
        /// <summary>
        /// The override carries its own JsonProperty attribute, which binds the id key to it.
        /// </summary>
        [JsonProperty("id")]
        public override string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("dns_name")]
        public string DnsName { get; set; }

        [JsonProperty("user_names")]
        public List<string> UserNames { get; set; }

        [JsonProperty("desktop_pool_id")]
        public string DesktopPoolId { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("operating_system")]
        public string OperatingSystem { get; set; }

        [JsonProperty("operating_system_architecture")]
        public string OperatingSystemArchitecture { get; set; }

        [JsonProperty("agent_version")]
        public string AgentVersion { get; set; }

        [JsonProperty("agent_build_number")]
        public string AgentBuildNumber { get; set; }

        [JsonProperty("remote_experience_agent_build_number")]
        public string RemoteExperienceAgentBuildNumber { get; set; }

        [JsonProperty("message_security_mode")]
        public string MessageSecurityMode { get; set; }

        /// <summary>
        /// This bool and HeldMachine are non-nullable and default to false when their key is
        /// absent, so false cannot be told apart from missing.
        /// </summary>
        [JsonProperty("message_security_enhanced_mode_supported")]
        public bool MessageSecurityEnhancedModeSupported { get; set; }

        [JsonProperty("pairing_state")]
        public string PairingState { get; set; }

        [JsonProperty("configured_by_connection_server")]
        public List<string> ConfiguredByConnectionServer { get; set; }

        [JsonProperty("managed_machine_data")]
        public ManagedMachineData ManagedMachineData { get; set; }

        [JsonProperty("access_group_id")]
        public string AccessGroupId { get; set; }

        [JsonProperty("held_machine")]
        public bool HeldMachine { get; set; }

        [JsonProperty("agent_ipv4_address")]
        public string AgentIpv4Address { get; set; }

        [JsonProperty("agent_id")]
        public string AgentId { get; set; }

        [JsonProperty("session_id")]
        public string SessionId { get; set; }
    }
}
