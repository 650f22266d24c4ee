/*
 * Holds the license state that the REST API returns, as a plain object that Newtonsoft.Json fills
 * from JSON and writes back to it. Each public property wraps one private field and carries a
 * JsonProperty attribute naming its snake_case key, so the wire names live in those attributes and
 * not in the C# names. No property checks or converts its value, so the object holds whatever the
 * JSON carried.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// The class has only the implicit parameterless constructor, so Newtonsoft creates the object
    /// and then sets each property whose key it finds. A key that is missing from the JSON leaves
    /// its field at the default value.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// These flags read false both when the JSON says false and when it omits the key, so a
        /// caller cannot tell those two cases apart from this object.
        /// </summary>
        private bool applicationPoolLaunchEnabled, desktopPoolLaunchEnabled, helpDeskEnabled, instantCloneEnabled, licensed, sessionCollaborationEnabled;
        /// <summary>
        /// Both time values stay as the raw long numbers from the JSON, and nothing here turns them
        /// into dates or checks their range.
        /// </summary>
        private long expirationTime, subscriptionSliceExpiry;
        /// <summary>
        /// This reads 0 when grace_period_days is absent, the same as an explicit zero.
        /// </summary>
        private int gracePeriodDays;
        /// <summary>
        /// These strings stay null when their keys are absent, so callers must check them before
        /// use.
        /// </summary>
        private string licenseEdition, licenseHealth, licenseKey, licenseMode, usageModel;

        /// <summary>
        /// Renaming a property leaves its JSON key unchanged. Only editing the attribute text
        /// changes what is read and written.
        /// </summary>
        [JsonProperty("application_pool_launch_enabled")]
        public bool ApplicationPoolLaunchEnabled
        {
            get
            {
                return this.applicationPoolLaunchEnabled;
            }
            set
            {
                this.applicationPoolLaunchEnabled = value;
            }
        }

        [JsonProperty("desktop_pool_launch_enabled")]
        public bool DesktopPoolLaunchEnabled
        {
            get
            {
                return this.desktopPoolLaunchEnabled;
            }
            set
            {
                this.desktopPoolLaunchEnabled = value;
            }
        }

        [JsonProperty("expiration_time")]
        public long ExpirationTime
        {
            get
            {
                return this.expirationTime;
            }
            set
            {
                this.expirationTime = value;
            }
        }

        [JsonProperty("grace_period_days")]
        public int GracePeriodDays
        {
            get
            {
                return this.gracePeriodDays;
            }
            set
            {
                this.gracePeriodDays = value;
            }
        }

        [JsonProperty("help_desk_enabled")]
        public bool HelpDeskEnabled
        {
            get
            {
                return this.helpDeskEnabled;
            }
            set
            {
                this.helpDeskEnabled = value;
            }
        }

        [JsonProperty("instant_clone_enabled")]
        public bool InstantCloneEnabled
        {
            get
            {
                return this.instantCloneEnabled;
            }
            set
            {
                this.instantCloneEnabled = value;
            }
        }

        [JsonProperty("license_edition")]
        public string LicenseEdition
        {
            get
            {
                return this.licenseEdition;
            }
            set
            {
                this.licenseEdition = value;
            }
        }

        [JsonProperty("license_health")]
        public string LicenseHealth
        {
            get
            {
                return this.licenseHealth;
            }
            set
            {
                this.licenseHealth = value;
            }
        }

        /// <summary>
        /// The key text is kept exactly as sent and is written back out under license_key whenever
        /// this object is serialized.
        /// </summary>
        [JsonProperty("license_key")]
        public string LicenseKey
        {
            get
            {
                return this.licenseKey;
            }
            set
            {
                this.licenseKey = value;
            }
        }

        [JsonProperty("license_mode")]
        public string LicenseMode
        {
            get
            {
                return this.licenseMode;
            }
            set
            {
                this.licenseMode = value;
            }
        }

        /// <summary>
        /// A JSON null here, unlike an absent key, cannot be stored in a bool, so Newtonsoft
        /// deserialization throws.
        /// </summary>
        [JsonProperty("licensed")]
        public bool Licensed
        {
            get
            {
                return this.licensed;
            }
            set
            {
                this.licensed = value;
            }
        }

        [JsonProperty("session_collaboration_enabled")]
        public bool SessionCollaborationEnabled
        {
            get
            {
                return this.sessionCollaborationEnabled;
            }
            set
            {
                this.sessionCollaborationEnabled = value;
            }
        }

        [JsonProperty("subscription_slice_expiry")]
        public long SubscriptionSliceExpiry
        {
            get
            {
                return this.subscriptionSliceExpiry;
            }
            set
            {
                this.subscriptionSliceExpiry = value;
            }
        }

        [JsonProperty("usage_model")]
        public string UsageModel
        {
            get
            {
                return this.usageModel;
            }
            set
            {
                this.usageModel = value;
            }
        }
    }
}
