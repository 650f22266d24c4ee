/*
 * Plain data classes that Newtonsoft.Json fills from service responses. Metadata, alert and health
 * types map keys through JsonProperty attributes, while the snapshot, disk and NIC types use
 * property names that already equal the snake_case keys. SnapshotsResponse hands its Snapshots
 * array to shared code as BaseEntity[] through getEntities.
 */
using Newtonsoft.Json;
using System;

namespace NutanixDomain
{
    /// <summary>
    /// Paging and query metadata; unlike the other attributed types here its keys are camelCase, so
    /// the attribute names must keep that casing.
    /// </summary>
    public class MetadataV1
    {
        [JsonProperty(PropertyName = "count")]
        public long Count { get; set; }
        [JsonProperty(PropertyName = "endIndex")]
        public long EndIndex { get; set; }
        [JsonProperty(PropertyName = "filterCriteria")]
        public string FilterCriteria { get; set; }
        [JsonProperty(PropertyName = "grandTotalEntities")]
        public long GrandTotalEntities { get; set; }
        [JsonProperty(PropertyName = "nextCursor")]
        public string NextCursor { get; set; }
        [JsonProperty(PropertyName = "page")]
        public long Page { get; set; }
        [JsonProperty(PropertyName = "previousCursor")]
        public string PreviousCursor { get; set; }
        [JsonProperty(PropertyName = "searchString")]
        public string SearchString { get; set; }
        [JsonProperty(PropertyName = "sortCriteria")]
        public string SortCriteria { get; set; }
        [JsonProperty(PropertyName = "startIndex")]
        public long StartIndex { get; set; }
        [JsonProperty(PropertyName = "totalEntities")]
        public long TotalEntities { get; set; }
    }

    public class AlertSummary
    {
        [JsonProperty(PropertyName = "alert_summaries")]
        public AlertSummaries AlertSummaries { get; set; }
        [JsonProperty(PropertyName = "count")]
        public long Count { get; set; }
    }
    /// <summary>
    /// Declares no members, so every field inside the matching JSON object is skipped during
    /// deserialization and only an empty instance remains.
    /// </summary>
    public class AlertSummaries
    {
    }
    public class HealthSummary
    {
        [JsonProperty(PropertyName = "entity_type_summaries")]
        public EntityTypeSummary[] EntityTypeSummaries { get; set; }
        [JsonProperty(PropertyName = "health_check_summaries")]
        public AlertSummaries HealthCheckSummaries { get; set; }
        [JsonProperty(PropertyName = "health_status")]
        public string HealthStatus { get; set; }
    }
    public class EntityTypeSummary
    {
        [JsonProperty(PropertyName = "checks_in_error")]
        public AlertSummaries ChecksInError { get; set; }
        [JsonProperty(PropertyName = "detailed_check_summary")]
        public AlertSummaries DetailedCheckSummary { get; set; }
        [JsonProperty(PropertyName = "entity_type")]
        public string EntityType { get; set; }
        [JsonProperty(PropertyName = "filter_criteria")]
        public string FilterCriteria { get; set; }
        [JsonProperty(PropertyName = "health_summary")]
        public AlertSummaries HealthSummary { get; set; }
    }
    public class ErrorInfo
    {
        [JsonProperty(PropertyName = "count")]
        public long Count { get; set; }
        [JsonProperty(PropertyName = "entity_list")]
        public string[] EntityList { get; set; }
        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }

    public class SnapshotsResponse : BaseNutanixResponse
    {
        [JsonProperty(PropertyName = "entities")]
        public Snapshots[] Entities { get; set; }

        /// <summary>
        /// Relies on array covariance: the same Snapshots array is returned under the base type,
        /// not a copy, so storing a non-Snapshots BaseEntity into the result throws
        /// ArrayTypeMismatchException.
        /// </summary>
        public override BaseEntity[] getEntities()
        {
            BaseEntity[] entities = Entities;
            return entities;
        }
    }

    public class Snapshots : BaseEntity, IRecordidentifier
    {
        /// <summary>
        /// Getter-only with an initializer, so every instance reports Snapshots and JSON input
        /// never changes it, though it is still written on serialization.
        /// </summary>
        public NutanixEnums.EntityType Type { get; } = NutanixEnums.EntityType.Snapshots;
        /// <summary>
        /// Has no attribute; Newtonsoft's case-insensitive name matching binds it to a lowercase
        /// uuid key.
        /// </summary>
        public string Uuid { get; set; }
        public bool deleted { get; set; }
        public int logical_timestamp { get; set; }
        public long created_time { get; set; }
        public string group_uuid { get; set; }
        public string vm_uuid { get; set; }
        public string snapshot_name { get; set; }
        public VmCreateSpec vm_create_spec { get; set; }
    }



    /// <summary>
    /// Locates a disk by bus name and index, while DiskAddress2 locates one by vmdisk uuid alone.
    /// </summary>
    public class DiskAddress
    {
        public string device_bus { get; set; }
        public int device_index { get; set; }
    }

    public class DiskAddress2
    {
        public string vmdisk_uuid { get; set; }
    }

    /// <summary>
    /// Names a disk by vmdisk uuid together with a storage container uuid.
    /// </summary>
    public class VmDiskClone
    {
        public DiskAddress2 disk_address { get; set; }
        public string storage_container_uuid { get; set; }
    }

    /// <summary>
    /// Both bools default to false when their keys are absent from the JSON, and vm_disk_clone
    /// stays null.
    /// </summary>
    public class VmDisk
    {
        public DiskAddress disk_address { get; set; }
        public bool is_cdrom { get; set; }
        public bool is_empty { get; set; }
        public VmDiskClone vm_disk_clone { get; set; }
    }

    public class VmNic
    {
        public string mac_address { get; set; }
        public string network_uuid { get; set; }
    }

}
