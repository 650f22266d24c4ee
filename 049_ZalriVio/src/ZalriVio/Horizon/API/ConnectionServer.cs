/*
 * Holds one connection server's reported state as a record and refreshes it from a newer record of
 * the same kind. Each reading sits in a private field behind a plain property that does no checks
 * on set. The constructor creates the faults state object so that UpdateRecord can later merge
 * into that object in place. UpdateRecord copies the incoming values over the current ones, field
 * by field, and leaves the record untouched when the argument is not a ConnectionServer. A second,
 * internal class in another namespace carries a smaller set of non-nullable health readings for
 * one connection.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using log4net;
using Newtonsoft.Json.Converters;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Identifies itself to its Record base as RecordType.ConnectionServer, so code holding only a
    /// base reference can tell which concrete kind it has before casting.
    /// </summary>
    public class ConnectionServer : Record
    {
        /// <summary>
        /// Created once in the constructor and later merged into by UpdateRecord rather than
        /// replaced. The setter accepts null, and after that the next UpdateRecord call throws a
        /// NullReferenceException.
        /// </summary>
        private FaultsState myDataCollectionHorizonFaultsState;
        public FaultsState DataCollectionHorizonFaultsState
        {
            get { return myDataCollectionHorizonFaultsState; }
            set { myDataCollectionHorizonFaultsState = value; }
        }

        private string myversion;
        public string Version
        {
            get { return myversion; }
            set { myversion = value; }
        }

        /// <summary>
        /// Nullable, so "no value reported" stays distinct from false; UpdateRecord copies a null
        /// from the source through as well.
        /// </summary>
        private bool? myvalid;
        public bool? Valid
        {
            get { return myvalid; }
            set { myvalid = value; }
        }

        /// <summary>
        /// Null when no date is set; UpdateRecord copies null through, so a refresh without a date
        /// clears an earlier one.
        /// </summary>
        private DateTime? mycertificateExpirationDate;
        public DateTime? CertificateExpirationDate
        {
            get { return mycertificateExpirationDate; }
            set { mycertificateExpirationDate = value; }
        }

        /// <summary>
        /// Non-nullable counts read 0 on a new instance, so a zero here can mean either a reported
        /// zero or a value that was never set.
        /// </summary>
        private int mytotalConnections;
        public int TotalConnections
        {
            get { return mytotalConnections; }
            set { mytotalConnections = value; }
        }

        private int mytotalHealthyConnections;
        public int TotalHealthyConnections
        {
            get { return mytotalHealthyConnections; }
            set { mytotalHealthyConnections = value; }
        }

        private int mymaxConnectionCount;
        public int MaxConnectionCount
        {
            get { return mymaxConnectionCount; }
            set { mymaxConnectionCount = value; }
        }

        private string myserverAddress;
        public string serverAddress
        {
            get { return myserverAddress; }
            set { myserverAddress = value; }
        }

        private string myFQDN;
        public string FQDN
        {
            get { return myFQDN; }
            set { myFQDN = value; }
        }

        private bool myEnabled;
        public bool Enabled
        {
            get { return myEnabled; }
            set { myEnabled = value; }
        }

        private bool mylicensed;
        public bool licensed
        {
            get { return mylicensed; }
            set { mylicensed = value; }
        }

        private DateTime? mylicenseExpirationDate;
        public DateTime? LicenseExpirationDate
        {
            get { return mylicenseExpirationDate; }
            set { mylicenseExpirationDate = value; }
        }

        private bool myDesktopLaunchingEnabled;
        public bool DesktopLaunchingEnabled
        {
            get { return myDesktopLaunchingEnabled; }
            set { myDesktopLaunchingEnabled = value; }
        }

        private bool myApplicationLaunchingEnabled;
        public bool ApplicationLaunchingEnabled
        {
            get { return myApplicationLaunchingEnabled; }
            set { myApplicationLaunchingEnabled = value; }
        }

        private bool myInstantCloneEnabled;
        public bool InstantCloneEnabled
        {
            get { return myInstantCloneEnabled; }
            set { myInstantCloneEnabled = value; }
        }

        private bool myHelpDeskEnabled;
        public bool HelpDeskEnabled
        {
            get { return myHelpDeskEnabled; }
            set { myHelpDeskEnabled = value; }
        }

        private string mylicenseUsageModel;
        public string LicenseUsageModel
        {
            get { return mylicenseUsageModel; }
            set { mylicenseUsageModel = value; }
        }

        private string mylicenseMode;
        public string LicenseMode
        {
            get { return mylicenseMode; }
            set { mylicenseMode = value; }
        }

        private string mylicenseHealth;
        public string licenseHealth
        {
            get { return mylicenseHealth; }
            set { mylicenseHealth = value; }
        }

        /// <summary>
        /// Nullable for the same reason as Valid: null is kept apart from false.
        /// </summary>
        private bool? mycertificateValid;
        public bool? certificateValid
        {
            get { return mycertificateValid; }
            set { mycertificateValid = value; }
        }

        private string myexternalURL;
        public string ExternalURL
        {
            get { return myexternalURL; }
            set { myexternalURL = value; }
        }

        private string mysiteName;
        public string SiteName
        {
            get { return mysiteName; }
            set { mysiteName = value; }
        }

        private string myPodName;
        public string PodName
        {
            get { return myPodName; }
            set { myPodName = value; }
        }

        private string myconnectionServerHealthStatus;
        public string ConnectionServerHealthStatus
        {
            get { return myconnectionServerHealthStatus; }
            set { myconnectionServerHealthStatus = value; }
        }

        private string myhaClusterGuidName;
        public string ClusterGuid
        {
            get { return myhaClusterGuidName; }
            set { myhaClusterGuidName = value; }
        }

        private string myhaClusterName;
        internal string ClusterName
        {
            get { return myhaClusterName; }
            set { myhaClusterName = value; }
        }

        /// <summary>
        /// Creating the faults state here is what lets UpdateRecord call Update on it without a
        /// null check.
        /// </summary>
        public ConnectionServer()
        {
            DataCollectionHorizonFaultsState = new FaultsState();
        }

        public override RecordType RecordType => RecordType.ConnectionServer;

        /// <summary>
        /// Overwrites this record's values with another ConnectionServer's, so callers already
        /// holding this object see the new values without swapping the reference.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            // The as-cast yields null both for a null argument and for a record of another type,
            // and the check below turns both into a silent no-op; for example, passing a record
            // whose RecordType differs changes nothing here.
            ConnectionServer instance = record as ConnectionServer;

            if (instance == null)
            {
                return;
            }

            // Name and Id come from the base record and are copied first. Every assignment
            // overwrites rather than merges, so null or default values in the source replace
            // current ones.
            Name = instance.Name;
            Id = instance.Id;
            
            PodName = instance.PodName;
            SiteName = instance.SiteName;
            Version = instance.Version;
            Valid = instance.Valid;
            CertificateExpirationDate = instance.CertificateExpirationDate;
            TotalConnections = instance.TotalConnections;
            TotalHealthyConnections = instance.TotalHealthyConnections;
            MaxConnectionCount = instance.MaxConnectionCount;
            serverAddress = instance.serverAddress;
            FQDN = instance.FQDN;
            Enabled = instance.Enabled;
            licensed = instance.licensed;
            LicenseExpirationDate = instance.LicenseExpirationDate;
            DesktopLaunchingEnabled = instance.DesktopLaunchingEnabled;
            ApplicationLaunchingEnabled = instance.ApplicationLaunchingEnabled;
            InstantCloneEnabled = instance.InstantCloneEnabled;
            HelpDeskEnabled = instance.HelpDeskEnabled;
            LicenseUsageModel = instance.LicenseUsageModel;
            LicenseMode = instance.LicenseMode;
            licenseHealth = instance.licenseHealth;
            certificateValid = instance.certificateValid;
            ExternalURL = instance.ExternalURL;
            ConnectionServerHealthStatus = instance.ConnectionServerHealthStatus;
            ClusterGuid = instance.ClusterGuid;

            // Keeps this record's own faults state object instead of taking the source's
            // reference; how the contents are combined is decided by FaultsState.Update.
            DataCollectionHorizonFaultsState.Update(instance.DataCollectionHorizonFaultsState);
        }
    }
}

namespace HorizonDataServices
{
    /// <summary>
    /// Fields are non-nullable, so a new instance reads false, DateTime.MinValue, 0 and null until
    /// set. An unset certificate date therefore cannot be told apart from DateTime.MinValue.
    /// </summary>
    internal class ConnectionHealthInfo
    {
        private bool myCertificateValid;
        public bool CertificateValid
        {
            get { return myCertificateValid; }
            set { myCertificateValid = value; }
        }

        private DateTime myCertificateValidTo;
        public DateTime CertificateValidTo
        {
            get { return myCertificateValidTo; }
            set { myCertificateValidTo = value; }
        }

        private bool myvalid;
        public bool Valid
        {
            get { return myvalid; }
            set { myvalid = value; }
        }

        private int myconnectionCount;
        public int ConnectionCount
        {
            get { return myconnectionCount; }
            set { myconnectionCount = value; }
        }

        private string mystatus;
        public string Status
        {
            get { return mystatus; }
            set { mystatus = value; }
        }

        public ConnectionHealthInfo()
        {
        }
    }

}
