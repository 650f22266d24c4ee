/*
 * Compute, operating system, running mode and volume sizes of a workspace.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceProperties
    {
        public string ComputeTypeName { get; set; }
        public string OperatingSystemName { get; set; }
        /// <summary>
        /// Holds the same list instance as the SDK object, since the mapper assigns it directly.
        /// </summary>
        public List<string> Protocols { get; set; }
        public string RunningMode { get; set; }
        public int? RunningModeAutoStopTimeoutInMinutes { get; set; }
        public int? RootVolumeSizeGib { get; set; }
        public int? UserVolumeSizeGib { get; set; }
    }
}
