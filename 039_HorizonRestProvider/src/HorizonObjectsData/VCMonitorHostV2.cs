/*
 * Groups six small payload classes that Newtonsoft.Json fills from JSON and writes back out: host
 * capacity and usage with nested host details, a login request and its token response,
 * per-component health counts, and a site with its pod list. Each property wraps one private field
 * under a JsonProperty key, so the C# names can change without touching the wire format. None of
 * the classes validates, converts or links values. Nested objects and lists stay null when their
 * keys are absent.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// Capacity and usage figures come from separate keys and are never compared here, so usage
    /// above capacity is stored without complaint.
    /// </summary>
    public class VCMonitorHostV2
    {
        private int cpuCoreCount;
        private int cpuMhz;
        private int memorySizeMb;
        private int overallCpuUsageMhz;
        /// <summary>
        /// These int fields read 0 when their keys are absent, so a 0 may mean the value was not
        /// reported rather than measured as zero.
        /// </summary>
        private int overallMemoryUsageMb;
        private string status;
        /// <summary>
        /// This holds the nested details object and stays null when the JSON has no details key, so
        /// reading Details.Name needs a null check first.
        /// </summary>
        private VCMonitorHostDetails details;

        [JsonProperty("cpu_core_count")]
        public int CpuCoreCount
        {
            get
            {
                return this.cpuCoreCount;
            }
            set
            {
                this.cpuCoreCount = value;
            }
        }

        [JsonProperty("cpu_mhz")]
        public int CpuMhz
        {
            get
            {
                return this.cpuMhz;
            }
            set
            {
                this.cpuMhz = value;
            }
        }

        [JsonProperty("memory_size_mb")]
        public int MemorySizeMb
        {
            get
            {
                return this.memorySizeMb;
            }
            set
            {
                this.memorySizeMb = value;
            }
        }

        [JsonProperty("overall_cpu_usage_mhz")]
        public int OverallCpuUsageMhz
        {
            get
            {
                return this.overallCpuUsageMhz;
            }
            set
            {
                this.overallCpuUsageMhz = value;
            }
        }

        [JsonProperty("overall_memory_usage_mb")]
        public int OverallMemoryUsageMb
        {
            get
            {
                return this.overallMemoryUsageMb;
            }
            set
            {
                this.overallMemoryUsageMb = value;
            }
        }

        [JsonProperty("status")]
        public string Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;
            }
        }

        [JsonProperty("details")]
        public VCMonitorHostDetails Details
        {
            get
            {
                return this.details;
            }
            set
            {
                this.details = value;
            }
        }
    }

    /// <summary>
    /// Maps the nested details object. Url and Path are kept as plain strings and are never parsed
    /// or combined here.
    /// </summary>
    public class VCMonitorHostDetails
    {
        private string name;
        private string path;
        private string url;

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [JsonProperty("path")]
        public string Path
        {
            get
            {
                return this.path;
            }
            set
            {
                this.path = value;
            }
        }

        [JsonProperty("url")]
        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }
    }

    /// <summary>
    /// Maps the login response. The access_token key lands in a property named Token, so only the
    /// attribute, not the property name, ties it to the wire.
    /// </summary>
    public class AuthResponse
    {
        private string token;
        private string refreshToken;

        [JsonProperty("access_token")]
        public string Token
        {
            get
            {
                return this.token;
            }
            set
            {
                this.token = value;
            }
        }

        /// <summary>
        /// RefreshToken stays null if the response carries no refresh_token key.
        /// </summary>
        [JsonProperty("refresh_token")]
        public string RefreshToken
        {
            get
            {
                return this.refreshToken;
            }
            set
            {
                this.refreshToken = value;
            }
        }
    }

    /// <summary>
    /// Serialized as the login body under the domain, username and password keys. The password is
    /// held as an ordinary string for the life of the object and is written into the JSON like the
    /// other two.
    /// </summary>
    public class AuthRequest
    {
        private string domain;
        private string username;
        private string password;

        [JsonProperty("domain")]
        public string Domain
        {
            get
            {
                return this.domain;
            }
            set
            {
                this.domain = value;
            }
        }

        [JsonProperty("username")]
        public string Username
        {
            get
            {
                return this.username;
            }
            set
            {
                this.username = value;
            }
        }

        [JsonProperty("password")]
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
            }
        }
    }

    /// <summary>
    /// Each instance holds the counts for one component. Nothing checks that the error, healthy,
    /// unknown and warning counts add up to TotalCount, so 3, 5, 1 and 1 with a total of 12 is kept
    /// as given.
    /// </summary>
    public class HealthMetrics
    {
        private string component;
        private int errorCount;
        private int healthyCount;
        private int totalCount;
        private int unknownCount;
        private int warningCount;

        [JsonProperty("component")]
        public string Component
        {
            get
            {
                return this.component;
            }
            set
            {
                this.component = value;
            }
        }

        [JsonProperty("error_count")]
        public int ErrorCount
        {
            get
            {
                return this.errorCount;
            }
            set
            {
                this.errorCount = value;
            }
        }

        [JsonProperty("healthy_count")]
        public int HealthyCount
        {
            get
            {
                return this.healthyCount;
            }
            set
            {
                this.healthyCount = value;
            }
        }

        [JsonProperty("total_count")]
        public int TotalCount
        {
            get
            {
                return this.totalCount;
            }
            set
            {
                this.totalCount = value;
            }
        }

        [JsonProperty("unknown_count")]
        public int UnknownCount
        {
            get
            {
                return this.unknownCount;
            }
            set
            {
                this.unknownCount = value;
            }
        }

        [JsonProperty("warning_count")]
        public int WarningCount
        {
            get
            {
                return this.warningCount;
            }
            set
            {
                this.warningCount = value;
            }
        }
    }

    /// <summary>
    /// Pods stays null when the pods key is absent. A JSON empty array gives an empty list rather
    /// than null.
    /// </summary>
    public class Site
    {
        private string description;
        private string id;
        private string name;
        private System.Collections.Generic.List<string> pods;

        [JsonProperty("description")]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [JsonProperty("name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so a caller that adds to it changes this
        /// Site.
        /// </summary>
        [JsonProperty("pods")]
        public System.Collections.Generic.List<string> Pods
        {
            get
            {
                return this.pods;
            }
            set
            {
                this.pods = value;
            }
        }
    }
}
