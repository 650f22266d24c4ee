/*
 * Gathers one workspace's fields and its related records (bundle, connection status, tags,
 * directory description and workspace directory) into a single mutable object. Nested data uses
 * this project's own model types, except State, which is the SDK enum.
 */
using System.Collections.Generic;
using Amazon.WorkSpaces;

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
        public IEnumerable<AWSWorkspaceModificationState> ModificationStates { get; set; }
        public IEnumerable<AWSWorkspaceRelatedWorkspaceProperties> RelatedWorkspaces { get; set; }
        /// <summary>
        /// Nullable so an unreported value stays null rather than reading as false;
        /// UserVolumeEncryptionEnabled works the same way.
        /// </summary>
        public bool? RootVolumeEncryptionEnabled { get; set; }
        public IEnumerable<AWSWorkspaceStandbyWorkspacesProperties> StandbyWorkspacesProperties { get; set; }
        /// <summary>
        /// The only SDK type here, and the reason Amazon.WorkSpaces is imported.
        /// </summary>
        public WorkspaceState State { get; set; }
        public string SubnetId { get; set; }
        public string UserName { get; set; }
        public bool? UserVolumeEncryptionEnabled { get; set; }
        public string VolumeEncryptionKey { get; set; }
        public string WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }
        public AWSWorkspaceProperties WorkspaceProperties { get; set; }
        public AWSWorkspaceBundle Bundle { get; set; }
        public AWSWorkspaceConnectionStatus ConnectionStatus { get; set; }
        /// <summary>
        /// ICollection rather than IEnumerable, so tags can be added after the object is built.
        /// </summary>
        public ICollection<AWSTag> Tags { get; set; }
        public AWSDirectoryDescription DirectoryDescription { get; set; }
        public AWSWorkspaceDirectory WorkspaceDirectory { get; set; }
    }
}
