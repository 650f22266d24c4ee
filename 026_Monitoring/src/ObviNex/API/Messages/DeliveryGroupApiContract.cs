/*
 * Defines property-only types that describe delivery groups and their nested metadata, scopes,
 * tenants and admin folder, plus wrapper types that hold arrays of items for list results. No type
 * here has any behaviour; values are only set and read through public auto-properties.
 * ListDeliveryGroupApiResponse carries DeliveryGroupApiContract records with a continuation token
 * and a total count, while ListDeliveryGroupResponse holds DeliveryGroup objects from the model
 * namespace imported above.
 */
using ObviNex.API.Model;
using System.Collections.Generic;

namespace ObviNex.API.Messages {
    /// <summary>
    /// Every value-type property is nullable, so an unset count or flag stays null instead of
    /// reading as zero or false; callers must check HasValue before using them.
    /// </summary>
    public class DeliveryGroupApiContract {
        public string Id { get; set; }
        public string UserManagement { get; set; }
        public string Delivering { get; set; }
        public string DeliveryType { get; set; }
        public string Description { get; set; }
        public int? DesktopsAvailable { get; set; }
        public int? DesktopsDisconnected { get; set; }
        public int? DesktopsFaulted { get; set; }
        public int? DesktopsUnregistered { get; set; }
        public bool? Enabled { get; set; }
        public bool? HasBeenPromoted { get; set; }
        public string HasBeenPromotedFrom { get; set; }
        public bool? InMaintenanceMode { get; set; }
        public bool? IsBroken { get; set; }
        public bool? IsRemotePC { get; set; }
        public string MachineLogOnType { get; set; }
        /// <summary>
        /// Collection properties have no initializer and start as null, not empty, so code
        /// iterating Metadata, Scopes, Tenants or Tags must guard against null.
        /// </summary>
        public List<MetadataItem> Metadata { get; set; }
        public string MinimumFunctionalLevel { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string PublishedName { get; set; }
        public string PolicySetGuid { get; set; }
        public string ProductCode { get; set; }
        public string LicenseModel { get; set; }
        public bool? RequireUserHomeZone { get; set; }
        public List<ScopeItem> Scopes { get; set; }
        public List<TenantItem> Tenants { get; set; }
        public List<string> Tags { get; set; }
        public int? SessionCount { get; set; }
        public string SessionSupport { get; set; }
        public string SharingKind { get; set; }
        public int? TotalApplications { get; set; }
        public int? TotalDesktops { get; set; }
        public string ApplicationGroupCompatibility { get; set; }
        public string ApplicationCompatibility { get; set; }
        public string DesktopCompatibility { get; set; }
        public string RequiredSleepCapability { get; set; }
        /// <summary>
        /// A single nested object rather than a list, and likewise null until it is assigned.
        /// </summary>
        public AdminFolderItem AdminFolder { get; set; }
        public bool? IsPowerManaged { get; set; }
        public bool? AutoscalingEnabled { get; set; }
        public bool? ReuseMachinesWithoutShutdownInOutage { get; set; }
        public int? TotalDesktopsOfSuspend { get; set; }
        public string DefaultDesktopIconId { get; set; }
    }

    public class MetadataItem {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ScopeItem {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? IsBuiltIn { get; set; }
        public bool? IsAllScope { get; set; }
        public bool? IsTenantScope { get; set; }
        public string TenantId { get; set; }
        public string TenantName { get; set; }
    }

    public class TenantItem {
        public string Id { get; set; }
        public int? Uid { get; set; }
        public string Name { get; set; }
    }

    public class AdminFolderItem {
        public string Id { get; set; }
        public int? Uid { get; set; }
        public string Name { get; set; }
    }

    public class ListDeliveryGroupApiResponse {
        public DeliveryGroupApiContract[] Items { get; set; }
        public string ContinuationToken { get; set; }
        /// <summary>
        /// TotalItems is a plain int, unlike the nullable counts above, so it reads 0 when never
        /// set rather than null.
        /// </summary>
        public int TotalItems { get; set; }
    }

    public class ListDeliveryGroupResponse {
        /// <summary>
        /// Holds model-layer DeliveryGroup objects instead of DeliveryGroupApiContract, and has no
        /// token or count fields.
        /// </summary>
        public DeliveryGroup[] Items { get; set; }
    }

    public class ListResourceLocationsResponse {
        /// <summary>
        /// The property names here and in ListSitesResponse are lowercase, unlike the other list
        /// types, and are used as they stand.
        /// </summary>
        public ResourceLocation[] items { get; set; }
    }

    public class ListSitesResponse {
        public Site[] sites { get; set; }
    }
}
