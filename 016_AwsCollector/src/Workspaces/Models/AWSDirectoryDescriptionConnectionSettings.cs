/*
 * Holds network connection settings for a directory as settable properties; collections and
 * strings start null and carry no validation or defaults.
 */
using Amazon;
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSDirectoryDescriptionConnectionSettings
    {
        public ICollection<string> AvailabilityZones { get; set; }
        public ICollection<string> ConnectIps { get; set; }
        public string CustomerUserName { get; set; }
        public string SecurityGroupId { get; set; }
        public ICollection<string> SubnetIds { get; set; }
        public string VpcId { get; set; }
    }
}
