/*
 * Owner directory of a shared directory description; its RADIUS and VPC parts reuse the top-level
 * types and are null when absent.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{

    public class AWSDirectoryDescriptionOwnerDirectoryDescription
    {
        public string AccountId { get; set; }
        public string DirectoryId { get; set; }
        public ICollection<string> DnsIpAddrs { get; set; }
        public AWSDirectoryDescriptionRadiusSettings RadiusSettings { get; set; }
        public string RadiusStatus { get; set; }
        public AWSDirectoryDescriptionVpcSettings VpcSettings { get; set; }
    }
}
