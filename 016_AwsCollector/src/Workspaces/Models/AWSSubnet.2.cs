/*
 * Subnet record built by ToAWSSubnet, which fills every field from one EC2 subnet.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSSubnet
    {
        public string SubnetId { get; set; }
        public string VpcId { get; set; }
        /// <summary>
        /// Although nullable, this and the other bool and int fields are set through
        /// GetValueOrDefault by ToAWSSubnet, so a missing value arrives as false or 0, never null.
        /// </summary>
        public bool? AssignIpv6AddressOnCreation { get; set; }
        public string AvailabilityZone { get; set; }
        public string AvailabilityZoneId { get; set; }
        public int? AvailableIpAddressCount { get; set; }
        public string CidrBlock { get; set; }
        public string CustomerOwnedIpv4Pool { get; set; }
        public bool? DefaultForAz { get; set; }
        public bool? EnableDns64 { get; set; }
        public int? EnableLniAtDeviceIndex { get; set; }
        /// <summary>
        /// Never null when built by ToAWSSubnet: an absent source set becomes an empty list.
        /// </summary>
        public ICollection<AWSSubnetIpv6CidrBlockAssociation> Ipv6CidrBlockAssociationSet { get; set; }
        public bool? Ipv6Native { get; set; }
        public bool? MapCustomerOwnedIpOnLaunch { get; set; }
        public bool? MapPublicIpOnLaunch { get; set; }
        public string OutpostArn { get; set; }
        public string OwnerId { get; set; }
        /// <summary>
        /// Null when the source subnet has no such options.
        /// </summary>
        public AWSSubnetPrivateDnsNameOptionsOnLaunch PrivateDnsNameOptionsOnLaunch { get; set; }
        public string State { get; set; }
        public string SubnetArn { get; set; }
        /// <summary>
        /// Never null when built by ToAWSSubnet; missing tags give an empty list.
        /// </summary>
        public ICollection<AWSTag> TagSet { get; set; }
    }
}
