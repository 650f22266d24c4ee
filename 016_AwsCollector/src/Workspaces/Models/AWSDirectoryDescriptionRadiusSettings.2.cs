/*
 * RADIUS settings used at two places in a directory description; numbers and flags stay nullable,
 * and SharedSecret is copied as-is from the SDK object.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{

    public class AWSDirectoryDescriptionRadiusSettings
    {
        public string AuthenticationProtocol { get; set; }
        public string DisplayLabel { get; set; }
        public int? RadiusPort { get; set; }
        public int? RadiusRetries { get; set; }
        public IList<string> RadiusServers { get; set; }
        public int? RadiusTimeout { get; set; }
        public string SharedSecret { get; set; }
        public bool? UseSameUsername { get; set; }
    }
}
