using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Common
{
    /// <summary>
    /// What an agent tells about itself when a channel opens: its id and version, the machine and
    /// organization it belongs to, the port it listens on and the .NET runtime it runs on.
    /// </summary>
    [DataContract]
    [Serializable]
    public class cuAgentInfo
    {
        [DataMember]
        public Guid AgentID { get; set; }

        [DataMember]
        public Guid ClientID { get; set; }

        [DataMember]
        public Version Version { get; set; }

        [DataMember]
        public bool InstallMode { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public string SystemTime { get; set; }

        [DataMember]
        public Guid OrganizationId { get; set; }

        [DataMember]
        public string OrganizationName { get; set; }

        [DataMember]
        public int ListeningPort { get; set; }

        /// <summary>
        /// The .NET framework versions installed on the agent's machine (eFrameworkVersionFlags).
        /// </summary>
        [DataMember]
        public short FrameWork { get; set; }

        [DataMember]
        public string ServicePack { get; set; }

        /// <summary>
        /// The major version of the runtime the agent runs on (2 or 4).
        /// </summary>
        [DataMember]
        public int RuntimeVersion { get; set; }

        [DataMember]
        public int ReleaseNumber { get; set; }

        [DataMember]
        public string ClientCertificateMode { get; set; }

        [DataMember]
        public bool EncryptedChannel { get; set; }

        [DataMember]
        public int VersionCode { get; set; }

        [DataMember]
        public int CoreVersionCode { get; set; }
    }
}
