/*
 * Pairs a directory's primary region with a collection of additional regions, and both stay null
 * until set.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public  class AWSDirectoryDescriptionRegionsInfo
    {
        public AWSDirectoryDescriptionRegionsInfo() { }

        // Properties
        public ICollection<string> AdditionalRegions { get; set; }
        public string PrimaryRegion { get; set; }
    }
}
