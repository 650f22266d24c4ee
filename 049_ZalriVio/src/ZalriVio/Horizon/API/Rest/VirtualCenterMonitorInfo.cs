/*
 * Declares plain data classes that Newtonsoft.Json fills from a REST response about a virtual
 * center's monitoring state, plus a separate VM template record. VirtualCenterMonitorInfo is the
 * root. It nests lists of connection servers, datastores and hosts, and each of those carries its
 * own detail object, so a single deserialization builds the whole tree. Every property is bound by
 * its JsonProperty key, not its C# name, so a property can be renamed freely but changing a key
 * string breaks binding. The classes hold no logic, and any key missing from the JSON leaves its
 * property at the type default.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using HorizonRestProvider.HorizonObjectsData;


namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Of the classes here, this one and VmTemplate derive from RestObject and stand as top-level
    /// records. The VCMonitor classes appear only as nested values under this one.
    /// </summary>
    public class VirtualCenterMonitorInfo : RestObject
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        
        /// <summary>
        /// A missing key leaves this list null rather than empty, which holds for every list
        /// property here.
        /// </summary>
        [JsonProperty("connection_servers")]
        public List<VCMonitorConnectionServerV2> ConnectionServers { get; set; }
        
        [JsonProperty("datastores")]
        public List<VCMonitorDatastore> Datastores { get; set; }
        
        /// <summary>
        /// An absent key deserializes as 0, which cannot be told apart from a real count of zero.
        /// </summary>
        [JsonProperty("desktop_pools_and_farms_count")]
        public int DesktopPoolsAndFarmsCount { get; set; }

        [JsonProperty("details")]
        public VCMonitorDetails Details { get; set; }

        [JsonProperty("hosts_v2")]
        public List<VCMonitorHostV2> HostsV2 { get; set; }
    }

    public class VCMonitorConnectionServerV2
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("last_updated_timestamp")]
        public long LastUpdatedTimestamp { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Status is kept as the raw server string with no enum mapping, so any value the server
        /// sends passes through unchanged.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        [JsonProperty("thumbprint_accepted")]
        public bool ThumbprintAccepted { get; set; }

        [JsonProperty("certificate")]
        public CertificateMonitorInfo Certificate { get; set; }
    }

    public class VCMonitorDatastore
    {
        [JsonProperty("free_space_mb")]
        public int FreeSpaceMb { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("details")]
        public VCMonitorDatastoreDetails Details { get; set; }
    }

    public class VCMonitorDatastoreDetails
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class VCMonitorDetails
    {
        [JsonProperty("api_version")]
        public string ApiVersion { get; set; }

        [JsonProperty("build")]
        public string Build { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }

    public class VCMonitorHostV2
    {
        [JsonProperty("cpu_core_count")]
        public int CpuCoreCount { get; set; }

        [JsonProperty("cpu_mhz")]
        public int CpuMhz { get; set; }

        [JsonProperty("memory_size_mb")]
        public int MemorySizeMb { get; set; }

        [JsonProperty("overall_cpu_usage_mhz")]
        public int OverallCpuUsageMhz { get; set; }

        [JsonProperty("overall_memory_usage_mb")]
        public int OverallMemoryUsageMb { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("details")]
        public VCMonitorHostDetails Details { get; set; }
    }
    
    public class VCMonitorHostDetails
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }


    public class VmTemplate : RestObject
    {
        [JsonProperty("datacenter_id")]
        public string DatacenterId { get; set; }
        
        /// <summary>
        /// The C# name drops the unit, but the key shows the value is in bytes, hence long. Memory
        /// below is in megabytes and stored as int.
        /// </summary>
        [JsonProperty("disk_size_in_bytes")]
        public long DiskSize { get; set; }

        /// <summary>
        /// Unlike its siblings, this property keeps the snake_case key as its C# name, though the
        /// attribute still binds it explicitly.
        /// </summary>
        [JsonProperty("incompatible_reasons")]
        public List<string> incompatible_reasons { get; set; }

        [JsonProperty("memory_mb")]
        public int Memory { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("operating_system")]
        public string OperatingSystem { get; set; }
        
        [JsonProperty("operating_system_display_name")]
        public string OperatingSystemDisplayName { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        [JsonProperty("vcenter_id")]
        public string VCenterId { get; set; }
        
        /// <summary>
        /// Bound from vgpu_type; the C# name drops the v.
        /// </summary>
        [JsonProperty("vgpu_type")]
        public string GpuType { get; set; }
        
    }

}
