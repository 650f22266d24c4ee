/*
 * Workspace record produced by ToAWSWorkspace; nested objects are null when the source lacks them.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspace
    {
        public string BundleId { get; set; }
        public string ComputerName { get; set; }
        public AWSWorkspaceDataReplicationSettings DataReplicationSettings { get; set; }
        public string DirectoryId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string IpAddress { get; set; }
        /// <summary>
        /// Holds a deferred Select over the SDK list, not a materialized list: each enumeration
        /// reruns the projection and builds new objects, and a null source stays null.
        /// </summary>
        public IEnumerable<AWSWorkspaceModificationState> ModificationStates { get; set; }
        /// <summary>
        /// Deferred in the same way as ModificationStates.
        /// </summary>
        public IEnumerable<AWSWorkspaceRelatedWorkspaceProperties> RelatedWorkspaces { get; set; }
        public bool? RootVolumeEncryptionEnabled { get; set; }
        /// <summary>
        /// Also a deferred projection, rerun on each enumeration.
        /// </summary>
        public IEnumerable<AWSWorkspaceStandbyWorkspacesProperties> StandbyWorkspacesProperties { get; set; }
        public string State { get; set; }
        public string SubnetId { get; set; }
        public string UserName { get; set; }
        public bool? UserVolumeEncryptionEnabled { get; set; }
        public string VolumeEncryptionKey { get; set; }
        public string WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }
        public AWSWorkspaceProperties WorkspaceProperties { get; set; }
    }
}
