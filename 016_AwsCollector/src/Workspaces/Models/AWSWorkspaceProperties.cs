/*
 * Plain data holder for a workspace's configurable properties, mostly typed with WorkSpaces SDK
 * types.
 */
using Amazon.WorkSpaces;
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceProperties
    {
        public Compute ComputeTypeName { get; set; }
        public OperatingSystemName OperatingSystemName { get; set; }
        public List<string> Protocols { get; set; }
        /// <summary>
        /// Nullable, so an unset size or timeout stays null rather than reading as zero.
        /// </summary>
        public int? RootVolumeSizeGib { get; set; }
        public RunningMode RunningMode { get; set; }
        public int? RunningModeAutoStopTimeoutInMinutes { get; set; }
        public int? UserVolumeSizeGib { get; set; }
    }
}
