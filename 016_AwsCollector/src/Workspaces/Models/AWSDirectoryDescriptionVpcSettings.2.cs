/*
 * VPC placement of a directory, reused for both the description and its owner description.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{

    public class AWSDirectoryDescriptionVpcSettings
    {
        public ICollection<string> AvailabilityZones { get; set; }
        public string SecurityGroupId { get; set; }
        public ICollection<string> SubnetIds { get; set; }
        public string VpcId { get; set; }
    }
}
