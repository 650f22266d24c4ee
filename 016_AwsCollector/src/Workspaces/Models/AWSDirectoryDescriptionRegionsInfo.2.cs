/*
 * Primary and additional regions of a directory, copied straight from the SDK.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{

    public class AWSDirectoryDescriptionRegionsInfo
    {
        public IList<string> AdditionalRegions { get; set; }
        public string PrimaryRegion { get; set; }
    }
}
