/*
 * Describes the owning side of a directory: its account, directory ID, DNS addresses, and RADIUS
 * and VPC settings, reusing the same nested types as the directory description.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSDirectoryDescriptionOwnerDirectoryDescription
    {
        public AWSDirectoryDescriptionOwnerDirectoryDescription() { }

        // Properties
        public string AccountId { get; set; }
        public string DirectoryId { get; set; }
        public ICollection<string> DnsIpAddrs { get; set; }
        public AWSDirectoryDescriptionRadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public AWSDirectoryDescriptionVpcSettings VpcSettings { get; set; }
    }
}
