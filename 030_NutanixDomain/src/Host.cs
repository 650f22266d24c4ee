/*
 * Holds one host record read from a JSON response. Json.NET fills the properties tagged with
 * snake_case names through their setters, and each property is backed by its own private field
 * with no validation. Properties without a JsonProperty attribute, such as CPUUsage and
 * NTPServers, are matched by their own names during deserialization and otherwise keep their
 * defaults until assigned. Stats keeps every value as text, and getStats turns one entry into a
 * number only when it is asked for. Type is fixed, so every instance reports the Host entity kind.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using NutanixDomain;

namespace NutanixDomain
{
    public class Host : BaseEntity, IRecordidentifier
    {
        private string _name;
        private long? _no_of_cpu_cores;
        private long? _memory_capacity_in_bytes;
        private long? _no_of_vms;
        private string _cpu_model;
        private long _no_of_cpu_threads;
        private long? _no_of_cpu_sockets;
        private long _cpu_frequency_in_hz;
        private string _uuid;
        private object _bios_version;
        private object _bios_model;
        private string _block_serial;
        private string _block_model;
        private string _block_model_name;
        private long? _boot_time_in_usecs;
        private string _hypervisor_address;
        private string _hypervisor_full_name;
        private object _host_maintenance_mode_reason;
        private string _hypervisor_state;
        private string _state;
        private long _cpu_capacity_in_hz;
        private string _hypervisor_type;
        private string _cluster_uuid;
        private Dictionary<string, string> _stats;
        private Dictionary<string, string> _usage_stats;
        private bool? _host_in_maintenance_mode;
        private double _cpuUsage;
        private double _consumedMemory;
        private double _datastoreTotalLatency;
        private double _datastoreReadRate;
        private double _datastoreWriteRate;
        private double _activeMemory;
        private bool _hyperThreading;
        private string[] _ntpServers;

        private const string CPU_ENTITY = "hypervisor_cpu_usage_ppm";
        private const string CONSUMED_MEMORY_ENTITY = "hypervisor_memory_usage_ppm";
        private const string DATASTORE_ENTITY = "controller_avg_io_latency_usecs";
        private const string DATASTORE_READ_ENTITY = "controller_read_io_bandwidth_kBps";
        private const string DATASTORE_WRITE_ENTITY = "controller_write_io_bandwidth_kBps";
        private const string ACTIVE_MEMORY_ENTITY = "hypervisor_num_transmitted_bytes";
        private const string ACTIVE_READ_ENTITY = "hypervisor_num_received_bytes";
        private const string MMODE = "kEnteredMaintenanceMode";

        /// <summary>
        /// This is set only here and Type has no setter, so Json.NET cannot overwrite it from
        /// incoming JSON.
        /// </summary>
        private NutanixEnums.EntityType _type = NutanixEnums.EntityType.Host;
        /// <summary>
        /// Host Entity Type
        /// </summary>        
        public NutanixEnums.EntityType Type
        { get { return _type; } }

        /// <summary>
        /// Host Name
        /// </summary>
        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// No. of CPU cores
        /// </summary>
        [JsonProperty("num_cpu_cores")]
        public long? NumCpuCores
        {
            get { return _no_of_cpu_cores; }
            set { _no_of_cpu_cores = value; }
        }

        /// <summary>
        /// Memory in bytes
        /// </summary>
        [JsonProperty("memory_capacity_in_bytes")]
        public long? MemoryCapacityInBytes
        {
            get { return _memory_capacity_in_bytes; }
            set { _memory_capacity_in_bytes = value; }
        }

        [JsonProperty("num_vms")]
        public long? NumVms
        {
            get { return _no_of_vms; }
            set { _no_of_vms = value; }
        }

        [JsonProperty("cpu_model")]
        public string CpuModel
        {
            get { return _cpu_model; }
            set { _cpu_model = value; }
        }

        /// <summary>
        /// Unlike the core and socket counts, this is a plain long. A missing key leaves 0, while
        /// an explicit JSON null makes Json.NET throw during deserialization rather than store a
        /// value.
        /// </summary>
        [JsonProperty("num_cpu_threads")]
        public long NumCpuThreads
        {
            get { return _no_of_cpu_threads; }
            set { _no_of_cpu_threads = value; }
        }

        [JsonProperty("num_cpu_sockets")]
        public long? NumCpuSockets
        {
            get { return _no_of_cpu_sockets; }
            set { _no_of_cpu_sockets = value; }
        }

        /// <summary>
        /// This is non-nullable like NumCpuThreads, so 0 cannot tell an absent key from a reported
        /// zero.
        /// </summary>
        [JsonProperty("cpu_frequency_in_hz")]
        public long CpuFrequencyInHz
        {
            get { return _cpu_frequency_in_hz; }
            set { _cpu_frequency_in_hz = value; }
        }

        [JsonProperty("uuid")]
        public string Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }

        /// <summary>
        /// Typed object so that any JSON value is kept as received, whether text, a number or a
        /// nested object. Callers must check its runtime type before using it.
        /// </summary>
        [JsonProperty("bios_version")]
        public object BiosVersion
        {
            get { return _bios_version; }
            set { _bios_version = value; }
        }

        [JsonProperty("bios_model")]
        public object BiosModel
        {
            get { return _bios_model; }
            set { _bios_model = value; }
        }

        [JsonProperty("block_serial")]
        public string BlockSerial
        {
            get { return _block_serial; }
            set { _block_serial = value; }
        }

        [JsonProperty("block_model")]
        public string BlockModel
        {
            get { return _block_model; }
            set { _block_model = value; }
        }

        [JsonProperty("block_model_name")]
        public string BlockModelName
        {
            get { return _block_model_name; }
            set { _block_model_name = value; }
        }

        [JsonProperty("boot_time_in_usecs")]
        public long? BootTimeInUsecs
        {
            get { return _boot_time_in_usecs; }
            set { _boot_time_in_usecs = value; }
        }

        [JsonProperty("hypervisor_address")]
        public string HypervisorAddress
        {
            get { return _hypervisor_address; }
            set { _hypervisor_address = value; }
        }

        [JsonProperty("hypervisor_full_name")]
        public string HypervisorFullName
        {
            get { return _hypervisor_full_name; }
            set { _hypervisor_full_name = value; }
        }

        /// <summary>
        /// Typed object like the BIOS fields, so its shape is whatever the response sent, and it is
        /// null when the key is absent.
        /// </summary>
        [JsonProperty("host_maintenance_mode_reason")]
        public object HostMaintenanceModeReason
        {
            get { return _host_maintenance_mode_reason; }
            set { _host_maintenance_mode_reason = value; }
        }

        [JsonProperty("hypervisor_state")]
        public string HypervisorState
        {
            get { return _hypervisor_state; }
            set { _hypervisor_state = value; }
        }

        [JsonProperty("state")]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// This is a non-nullable long, so a JSON null here fails deserialization and a missing key
        /// leaves 0.
        /// </summary>
        [JsonProperty("cpu_capacity_in_hz")]
        public long CpuCapacityInHz
        {
            get { return _cpu_capacity_in_hz; }
            set { _cpu_capacity_in_hz = value; }
        }

        [JsonProperty("hypervisor_type")]
        public string HypervisorType
        {
            get { return _hypervisor_type; }
            set { _hypervisor_type = value; }
        }

        [JsonProperty("cluster_uuid")]
        public string ClusterUuid
        {
            get { return _cluster_uuid; }
            set { _cluster_uuid = value; }
        }

        /// <summary>
        /// Values stay as strings, and getStats parses them on demand. Text that is not numeric is
        /// accepted here and only fails when that key is read through getStats.
        /// </summary>
        [JsonProperty("stats")]
        public Dictionary<string, string> Stats
        {
            get { return _stats; }
            set { _stats = value; }
        }

        [JsonProperty("usage_stats")]
        public Dictionary<string, string> UsageStats
        {
            get { return _usage_stats; }
            set { _usage_stats = value; }
        }

        /// <summary>
        /// This flag has three states. It is null when the response omits the key or sends null, so
        /// callers must not treat null as false.
        /// </summary>
        [JsonProperty("host_in_maintenance_mode")]
        public bool? HostInMaintenanceMode
        {
            get
            {
                return _host_in_maintenance_mode;
            }

            set
            {
                _host_in_maintenance_mode = value;
            }
        }

        /// <summary>
        /// This has no JsonProperty attribute, so Json.NET binds it by its own name if present. It
        /// is 0 until assigned, which cannot be told apart from a measured zero. The same holds for
        /// the double properties below.
        /// </summary>
        public double CPUUsage
        {
            get { return _cpuUsage; }
            set { _cpuUsage = value; }
        }

        public double ConsumedMemory
        {
            get { return _consumedMemory; }
            set { _consumedMemory = value; }
        }

        public double DatastoreTotalLatency
        {
            get { return _datastoreTotalLatency; }
            set { _datastoreTotalLatency = value; }
        }

        public double DatastoreReadRate
        {
            get { return _datastoreReadRate; }
            set { _datastoreReadRate = value; }
        }

        public double DatastoreWriteRate
        {
            get { return _datastoreWriteRate; }
            set { _datastoreWriteRate = value; }
        }

        public double ActiveMemory
        {
            get { return _activeMemory; }
            set { _activeMemory = value; }
        }

        /// <summary>
        /// This is a plain bool, so an unset value reads as false.
        /// </summary>
        public bool HyperThreading
        {
            get { return _hyperThreading; }
            set { _hyperThreading = value; }
        }

        /// <summary>
        /// This is null until assigned, and null is a different state from an empty array.
        /// </summary>
        public string[] NTPServers
        {
            get { return _ntpServers; }
            set { _ntpServers = value; }
        }

        /// <summary>
        /// Json.NET uses this parameterless constructor to create the instance before it sets any
        /// properties.
        /// </summary>
        public Host() : base() { }

        /// <summary>
        /// Turns a maintenance-mode string into a nullable flag. Null or empty input gives null, an
        /// exact match with MMODE gives true, and anything else gives false. For example,
        /// "kEnteredMaintenanceMode" yields true, but "kenteredmaintenancemode" yields false,
        /// because Equals compares ordinally and is case-sensitive.
        /// </summary>
        private bool? IsHostMode(string maintenanceMode)
        {
            if (String.IsNullOrEmpty(maintenanceMode))
            {
                return null;
            }
            else
            {
                return maintenanceMode.Equals(MMODE) ? true : false;
            }
        }

        /// <summary>
        /// Overrides the base class's lookup by reading one raw entry from Stats and parsing it
        /// with the current culture's number format. For example, a stored "2500" returns 2500.0.
        /// It throws NullReferenceException if Stats was never set, KeyNotFoundException if keyName
        /// is absent, and FormatException if the text is not a number.
        /// </summary>
        public override double getStats(string keyName)
        {
            return double.Parse(Stats[keyName]);
        }
    }
}
