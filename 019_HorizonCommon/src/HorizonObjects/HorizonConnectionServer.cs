/*
 * Holds the last collected state of one connection server as a mutable record. The state covers
 * identity (the inherited name and id), pod and site placement, version, certificate and license
 * details, feature switches, connection counts and health text. Every stored value sits behind a
 * plain get/set pair with no validation, so whatever a collector assigns is kept as is.
 * UpdateRecord refreshes an existing instance in place from a newer record of the same type. It
 * copies every value except the fault-tracking state, which stays with the instance it was created
 * on.
 */
using System;

namespace HorizonCommon.HorizonObjects
{
    public class HorizonConnectionServer : HorizonRecord
    {
        /// <summary>
        /// Fault-tracking state for data collection. The constructor sets it to a fresh object, and
        /// UpdateRecord never touches it, so it survives refreshes of all the other values.
        /// </summary>
        private DataCollectionHorizonFaultsState dataCollectionHorizonFaultsState;
        private string version;
        /// <summary>
        /// Nullable, so null is held apart from false. UpdateRecord copies a null across, which
        /// clears a previously stored value.
        /// </summary>
        private bool? valid;
        private DateTime? certificateExpirationDate;
        /// <summary>
        /// The three connection counts are independent ints. Nothing here checks that healthy
        /// connections stay at or below the total, or that the total stays at or below
        /// MaxConnectionCount.
        /// </summary>
        private int totalConnections;
        private int totalHealthyConnections;
        private int maxConnectionCount;
        /// <summary>
        /// Uses a Value suffix because the property itself takes the lower-case name serverAddress,
        /// and a field and a property in one class cannot share a name. The same holds for
        /// licensedValue, licenseHealthValue and certificateValidValue.
        /// </summary>
        private string serverAddressValue;
        private string fQDN;
        private bool enabled;
        private bool licensedValue;
        private DateTime? licenseExpirationDate;
        private bool desktopLaunchingEnabled;
        private bool applicationLaunchingEnabled;
        private bool instantCloneEnabled;
        private bool helpDeskEnabled;
        private string licenseUsageModel;
        private string licenseMode;
        private string licenseHealthValue;
        /// <summary>
        /// Kept apart from valid. The two are stored and copied independently, and nothing here
        /// keeps them in agreement.
        /// </summary>
        private bool? certificateValidValue;
        private string externalURL;
        private string siteName;
        private string podName;
        private string connectionServerHealthStatus;
        private string clusterGuid;

        /// <summary>
        /// Runs the base constructor first, then gives the record its own fault-state object, so
        /// DataCollectionHorizonFaultsState is non-null on a new instance. The setter still accepts
        /// null afterwards.
        /// </summary>
        public HorizonConnectionServer() : base()
        {
            
            this.DataCollectionHorizonFaultsState = new DataCollectionHorizonFaultsState();
        }

        public DataCollectionHorizonFaultsState DataCollectionHorizonFaultsState
        {
            get
            {
                return dataCollectionHorizonFaultsState;
            }
            set
            {
                this.dataCollectionHorizonFaultsState = value;
            }
        }
        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                this.version = value;
            }
        }
        public bool? Valid
        {
            get
            {
                return valid;
            }
            set
            {
                this.valid = value;
            }
        }
        public DateTime? CertificateExpirationDate
        {
            get
            {
                return certificateExpirationDate;
            }
            set
            {
                this.certificateExpirationDate = value;
            }
        }
        public int TotalConnections
        {
            get
            {
                return totalConnections;
            }
            set
            {
                this.totalConnections = value;
            }
        }
        public int TotalHealthyConnections
        {
            get
            {
                return totalHealthyConnections;
            }
            set
            {
                this.totalHealthyConnections = value;
            }
        }
        public int MaxConnectionCount
        {
            get
            {
                return maxConnectionCount;
            }
            set
            {
                this.maxConnectionCount = value;
            }
        }
        /// <summary>
        /// C# names are case sensitive, so callers must use serverAddress exactly as written here,
        /// not a capitalised form.
        /// </summary>
        public string serverAddress
        {
            get
            {
                return serverAddressValue;
            }
            set
            {
                this.serverAddressValue = value;
            }
        }
        public string FQDN
        {
            get
            {
                return fQDN;
            }
            set
            {
                this.fQDN = value;
            }
        }
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                this.enabled = value;
            }
        }
        public bool licensed
        {
            get
            {
                return licensedValue;
            }
            set
            {
                this.licensedValue = value;
            }
        }
        public DateTime? LicenseExpirationDate
        {
            get
            {
                return licenseExpirationDate;
            }
            set
            {
                this.licenseExpirationDate = value;
            }
        }
        public bool DesktopLaunchingEnabled
        {
            get
            {
                return desktopLaunchingEnabled;
            }
            set
            {
                this.desktopLaunchingEnabled = value;
            }
        }
        public bool ApplicationLaunchingEnabled
        {
            get
            {
                return applicationLaunchingEnabled;
            }
            set
            {
                this.applicationLaunchingEnabled = value;
            }
        }
        public bool InstantCloneEnabled
        {
            get
            {
                return instantCloneEnabled;
            }
            set
            {
                this.instantCloneEnabled = value;
            }
        }
        public bool HelpDeskEnabled
        {
            get
            {
                return helpDeskEnabled;
            }
            set
            {
                this.helpDeskEnabled = value;
            }
        }
        public string LicenseUsageModel
        {
            get
            {
                return licenseUsageModel;
            }
            set
            {
                this.licenseUsageModel = value;
            }
        }
        public string LicenseMode
        {
            get
            {
                return licenseMode;
            }
            set
            {
                this.licenseMode = value;
            }
        }
        public string licenseHealth
        {
            get
            {
                return licenseHealthValue;
            }
            set
            {
                this.licenseHealthValue = value;
            }
        }
        public bool? certificateValid
        {
            get
            {
                return certificateValidValue;
            }
            set
            {
                this.certificateValidValue = value;
            }
        }
        public string ExternalURL
        {
            get
            {
                return externalURL;
            }
            set
            {
                this.externalURL = value;
            }
        }
        public string SiteName
        {
            get
            {
                return siteName;
            }
            set
            {
                this.siteName = value;
            }
        }
        public string PodName
        {
            get
            {
                return podName;
            }
            set
            {
                this.podName = value;
            }
        }
        public string ConnectionServerHealthStatus
        {
            get
            {
                return connectionServerHealthStatus;
            }
            set
            {
                this.connectionServerHealthStatus = value;
            }
        }
        public string ClusterGuid
        {
            get
            {
                return clusterGuid;
            }
            set
            {
                this.clusterGuid = value;
            }
        }

        /// <summary>
        /// Always ConnectionServer for this class, so code holding a plain HorizonRecord can tell
        /// the kind from this value alone.
        /// </summary>
        public override HorizonType HorizonType => HorizonType.ConnectionServer;

        /// <summary>
        /// Overwrites this instance's values with those of record in place, so every reference
        /// already held to this object sees the new data. For example, a stored server with
        /// TotalConnections 12, given a newer record with 15, ends with 15. Every other copied
        /// value is replaced the same way, even when the incoming value is null or empty.
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            // A null argument, or a record of another subclass, fails the pattern test. The method
            // then returns with nothing changed and no error raised.
            if (!(record is HorizonConnectionServer newCHS))
            {
                return;
            }

            // Name and Id are replaced too. No check is made that the two records share an id
            // before copying.
            this.Name = newCHS.Name;
            this.Id = newCHS.Id;
            this.PodName = newCHS.PodName;
            this.SiteName = newCHS.SiteName;
            
            // From here to the end, each value is copied straight across, nullable ones included.
            // The fault state is left out, so faults recorded on this instance survive the
            // refresh.
            this.Version = newCHS.Version;
            this.Valid = newCHS.Valid;
            this.CertificateExpirationDate = newCHS.CertificateExpirationDate;
            this.TotalConnections = newCHS.TotalConnections;
            this.TotalHealthyConnections = newCHS.TotalHealthyConnections;
            this.MaxConnectionCount = newCHS.MaxConnectionCount;
            this.serverAddress = newCHS.serverAddress;
            this.FQDN = newCHS.FQDN;
            this.Enabled = newCHS.Enabled;
            this.licensed = newCHS.licensed;
            this.LicenseExpirationDate = newCHS.LicenseExpirationDate;
            this.DesktopLaunchingEnabled = newCHS.DesktopLaunchingEnabled;
            this.ApplicationLaunchingEnabled = newCHS.ApplicationLaunchingEnabled;
            this.InstantCloneEnabled = newCHS.InstantCloneEnabled;
            this.HelpDeskEnabled = newCHS.HelpDeskEnabled;
            this.LicenseUsageModel = newCHS.LicenseUsageModel;
            this.LicenseMode = newCHS.LicenseMode;
            this.licenseHealth = newCHS.licenseHealth;
            this.certificateValid = newCHS.certificateValid;
            this.ExternalURL = newCHS.ExternalURL;
            this.ConnectionServerHealthStatus = newCHS.ConnectionServerHealthStatus;
            this.ClusterGuid = newCHS.ClusterGuid;
        }
    }
}
