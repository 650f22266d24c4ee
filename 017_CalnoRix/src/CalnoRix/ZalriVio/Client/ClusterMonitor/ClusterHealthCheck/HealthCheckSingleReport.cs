using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// The outcome of one check: what was checked, whether it failed, why, and whether the
    /// reporter can repair it.
    /// </summary>
    [DataContract]
    public class HealthCheckSingleReport
    {
        [DataMember]
        public eHealthCheckType Type { get; set; }

        [DataMember]
        public bool Faulty { get; set; }

        [DataMember]
        public bool HasRemediationAction { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }
    }
}
