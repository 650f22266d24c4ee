/*
 * DNS naming options for launches in a subnet; both flags arrive as false when unset.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnetPrivateDnsNameOptionsOnLaunch
    {
        public bool? EnableResourceNameDnsAAAARecord { get; set; }
        public bool? EnableResourceNameDnsARecord { get; set; }
        public string HostnameType { get; set; }
    }
}
