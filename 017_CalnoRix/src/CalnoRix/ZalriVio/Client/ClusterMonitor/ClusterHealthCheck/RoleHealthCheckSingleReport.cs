using System.Runtime.Serialization;
using ZalriVio.ClusterMonitor.Shared.Interfaces;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealthCheck
{
    /// <summary>
    /// A check of one role's assignment, in one site when the role is assigned per site.
    /// </summary>
    [DataContract]
    public class RoleHealthCheckSingleReport : HealthCheckSingleReport
    {
        [DataMember]
        public eRole Role { get; set; }

        [DataMember]
        public string SiteID { get; set; }
    }
}
