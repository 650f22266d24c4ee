/*
 * Declares the data classes that Newtonsoft.Json maps to and from an application pool record. Each
 * JsonProperty attribute binds a snake_case JSON key to a property. ApplicationPool holds the flat
 * fields and nests AntiAffinityData and SupportedFileTypesData under their own keys. The classes
 * hold no logic, only settable properties, so a missing key leaves a property at its default: null
 * for strings, lists and nested objects, false for bools and zero for ints.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
  /// <summary>
  /// Nested under anti_affinity_data. The count and the pattern list are separate keys, and nothing
  /// here keeps them consistent.
  /// </summary>
  public class AntiAffinityData
    {
        [JsonProperty("anti_affinity_count")]
        public int AntiAffinityCount { get; set; }

        [JsonProperty("anti_affinity_patterns")]
        public List<string> AntiAffinityPatterns { get; set; }

    }

    /// <summary>
    /// Nested under supported_file_types_data. It pairs the file_types and other_file_types lists
    /// with separate auto-update flags.
    /// </summary>
    public class SupportedFileTypesData
    {
        [JsonProperty("enable_auto_update_file_types")]
        public bool EnableAutoUpdateFileTypes { get; set; }

        [JsonProperty("enable_auto_update_other_file_types")]
        public bool EnableAutoUpdateOtherFileTypes { get; set; }

        [JsonProperty("file_types")]
        public List<ApplicationFileType> FileTypes { get; set; }

        [JsonProperty("other_file_types")]
        public List<ApplicationOtherFileType> OtherFileTypes { get; set; }

    }

/// <summary>
/// Extends RestObject and overrides its Id, so the base type's Id is filled from the JSON id key.
/// </summary>
public class ApplicationPool : RestObject
    {
        [JsonProperty("access_group_id")]
        public string AccessGroupId { get; set; }

        [JsonProperty("allow_users_to_choose_machines")]
        public bool AllowUsersToChooseMachines { get; set; }

        /// <summary>
        /// Null when the key is absent, so check it before reading its count or patterns.
        /// </summary>
        [JsonProperty("anti_affinity_data")]
        public AntiAffinityData AntiAffinityData { get; set; }

        [JsonProperty("app_launch_limit_enabled")]
        public bool AppLaunchLimitEnabled { get; set; }

        [JsonProperty("avm_shortcut_id")]
        public string AvmShortcutId { get; set; }

        [JsonProperty("category_folder_name")]
        public string CategoryFolderName { get; set; }

        [JsonProperty("cloud_brokered")]
        public bool CloudBrokered { get; set; }

        [JsonProperty("cs_restriction_tags")]
        public List<string>  CsRestrictionTags { get; set; }

        [JsonProperty("customized_icon_ids")]
        public List<string> CustomizedIconIds { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("desktop_pool_id")]
        public string DesktopPoolId { get; set; }

        [JsonProperty("desktop_pool_name")]
        public string DesktopPoolName { get; set; }

        [JsonProperty("display_name")]
        public string DisplayName { get; set; }

        [JsonProperty("enable_client_restrictions")]
        public bool EnableClientRestrictions { get; set; }

        [JsonProperty("enable_pre_launch")]
        public bool EnablePreLaunch { get; set; }

        /// <summary>
        /// A missing enabled key reads as false, the same as an explicit false.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("executable_path")]
        public string ExecutablePath { get; set; }

        [JsonProperty("farm_id")]
        public string FarmId { get; set; }

        [JsonProperty("farm_name")]
        public string FarmName { get; set; }

        [JsonProperty("global_application_entitlement_id")]
        public string GlobalApplicationEntitlementId { get; set; }

        [JsonProperty("icon_ids")]
        public List<string> IconIds { get; set; }

        [JsonProperty("id")]
        public override string Id { get; set; }

        /// <summary>
        /// Zero when the key is absent, because int has no null, so it cannot be told apart from an
        /// explicit zero.
        /// </summary>
        [JsonProperty("max_multi_sessions")]
        public int MaxMultiSessions { get; set; }

        [JsonProperty("multi_session_mode")]
        public string MultiSessionMode { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("parameters")]
        public string Parameters { get; set; }

        [JsonProperty("publisher")]
        public string Publisher { get; set; }

        [JsonProperty("shortcut_locations")]
        public List<string> ShortcutLocations { get; set; }

        [JsonProperty("start_folder")]
        public string StartFolder { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Null when the key is absent, like AntiAffinityData, so guard it before reading its
        /// lists.
        /// </summary>
        [JsonProperty("supported_file_types_data")]
        public SupportedFileTypesData SupportedFileTypesData { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
