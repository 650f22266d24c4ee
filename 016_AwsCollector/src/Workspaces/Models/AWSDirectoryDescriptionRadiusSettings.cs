/*
 * Carries a directory's RADIUS configuration as plain properties, with no checks on port, retry or
 * timeout ranges.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{

    public class AWSDirectoryDescriptionRadiusSettings
    {

        public AWSDirectoryDescriptionRadiusSettings() { }

        // Properties
        public string AuthenticationProtocol { get; set; }
        public string DisplayLabel { get; set; }
        public int RadiusPort { get; set; }
        public int RadiusRetries { get; set; }
        public ICollection<string> RadiusServers { get; set; }
        public int RadiusTimeout { get; set; }
        /// <summary>
        /// The secret is kept in a public settable string, so it goes along wherever this object is
        /// serialized or copied.
        /// </summary>
        public string SharedSecret { get; set; }
        public bool UseSameUsername { get; set; }
}
}
