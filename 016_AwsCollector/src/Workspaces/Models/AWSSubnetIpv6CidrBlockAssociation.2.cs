/*
 * One IPv6 CIDR association of a subnet; State and StatusMessage are null when the source has no
 * block state.
 */
namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnetIpv6CidrBlockAssociation
    {
        public string AssociationId { get; set; }
        public string Ipv6CidrBlock { get; set; }
        public string State { get; set; }
        public string StatusMessage { get; set; }
    }
}
