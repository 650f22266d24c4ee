using System.Runtime.Serialization;
using CalnoRix.Collections;
using UserManagement.DataContracts.Organization;


namespace UserManagement.DataContracts.Organization
{
    /// <summary>
    /// An organization's configuration policy as sent to clients.
    /// </summary>
    [DataContract]
    public class OrgConfigInfo
    {
        /// <summary>
        /// Starts with an empty server map so that callers can add to it at once.
        /// </summary>
        public OrgConfigInfo() { ConfigurationServers = new SynchronizedDictionary<int, string>(); }

        [DataMember]
        public string ConfigurationOwner { get; set; }

        [DataMember]
        public UserAccount ConfigurationOwnerInfo { get; set; }

        [DataMember]
        public SvcType SvcType { get; set; }

        [DataMember]
        public string LDSName { get; set; }

        [DataMember]
        public string Region { get; set; }

        [DataMember]
        public string PreferredServerUrl { get; set; }

        [DataMember]
        public string FallbackServerUrl { get; set; }
        [DataMember]
        public SynchronizedDictionary<int,string> ConfigurationServers { get; set; }

        [DataMember]
        public SynchronizedDictionary<string, string> ServicesUrl { get; set; }

        [DataMember]
        public SynchronizedDictionary<string, string> ActionAPICertificates { get; set; }

        [DataMember]
        public int MaxTimeDisconnectedConfig { get; set; }

        [DataMember]
        public string MinAppVersion { get; set; }

        [DataMember]
        public bool MustUseLocalConfig { get; set; }

        [DataMember]
        public bool HasSharedConfig { get; set; }

        [DataMember]
        public bool IsSecuredOrg { get; set; }

        [DataMember]
        public UploadModes UploadMode { get; set; }

        [DataMember]
        public int SyncLoopInterval { get; set; }

        [DataMember]
        public ServicePolicy eServicePolicy { get; set; }

        [DataMember]
        public string ConfigurationServerUrl { get; set; }

        /// <summary>
        /// The name of the organization's database, as the server sends it; the login cache keeps
        /// it as the database's friendly name.
        /// </summary>
        [DataMember]
        public string SQLDBName { get; set; }

        /// <summary>
        /// The name of the cluster the organization's database is on, as the server sends it.
        /// </summary>
        [DataMember]
        public string ClusterName { get; set; }

        /// <summary>
        /// Not a data member: the client copies it from the configuration response.
        /// </summary>
        public bool IsSAML { get; set; }

        /// <summary>
        /// Not a data member: the client keeps here the thumbprint of the organization's
        /// certificate, to find that certificate again in the store.
        /// </summary>
        public string CertificateThumbprint { get; set; }

        /// <summary>
        /// Not a data member, so it is never sent and arrives at its default value.
        /// </summary>
        public ConfigurationMode eConfigurationMode { get; set; }
        /// <summary>
        /// this is the default config if nothing is available
        /// </summary>
        public static OrgConfigInfo Default
        {
            get
            {
                OrgConfigInfo oDefault = new OrgConfigInfo();
                oDefault.eConfigurationMode = ConfigurationMode.Offline;
                // 3000 is presumably milliseconds, which would make 3 seconds; 1440 minutes make
                // 24 hours.
                oDefault.SyncLoopInterval = 3000;
                oDefault.MaxTimeDisconnectedConfig = 1440; // one day;
                return oDefault;

            }
        }
        public const string V2_MinAppVersion = "2.0.0.0";
        }
}
