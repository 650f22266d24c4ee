using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Hypervisors.GPU
{
    /// <summary>
    /// A host the agent collects GPU data from: its address, whether it is enabled, and the
    /// key of the SSH credentials to reach it with.
    /// </summary>
    [DataContract]
    public class GpuHostModel
    {
        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string IP { get; set; }

        [DataMember]
        public bool Enable { get; set; }

        [DataMember]
        public string SshCredentials { get; set; }

        [DataMember]
        public int SshPort { get; set; }

        [DataMember]
        public string CredentialsFriendlyName { get; set; }
    }
}
