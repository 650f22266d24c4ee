/*
 * Directory record produced by ToAWSWorkspaceDirectory, with nested settings objects left null
 * when the source directory lacks them.
 */
using System.Collections.Generic;

namespace AwsCollector.Workspaces.Models
{
    public class AWSWorkspaceDirectory
    {
        public AWSWorkspaceDirectoryActiveDirectoryConfig ActiveDirectoryConfig { get; set; }
        public string Alias { get; set; }
        public AWSWorkspaceDirectoryCertificateBasedAuthProperties CertificateBasedAuthProperties { get; set; }
        public string CustomerUserName { get; set; }
        public string DirectoryId { get; set; }
        public string DirectoryName { get; set; }
        public string DirectoryType { get; set; }
        /// <summary>
        /// DnsIpAddresses, IpGroupIds and SubnetIds reference the SDK's own lists, because the
        /// mapper assigns them without copying.
        /// </summary>
        public ICollection<string> DnsIpAddresses { get; set; }
        public string ErrorMessage { get; set; }
        public string IamRoleId { get; set; }
        public ICollection<string> IpGroupIds { get; set; }
        public string RegistrationCode { get; set; }
        public AWSWorkspaceDirectorySamlProperties SamlProperties { get; set; }
        /// <summary>
        /// Filled from the SDK property spelled SelfservicePermissions.
        /// </summary>
        public AWSWorkspaceDirectorySelfServicePermissions SelfServicePermissions { get; set; }
        public string State { get; set; }
        public AWSWorkspaceDirectoryStreamingProperties StreamingProperties { get; set; }
        public ICollection<string> SubnetIds { get; set; }
        public string Tenancy { get; set; }
        public string UserIdentityType { get; set; }
        public AWSWorkspaceDirectoryWorkspaceAccessProperties WorkspaceAccessProperties { get; set; }
        public AWSWorkspaceDirectoryWorkspaceCreationProperties WorkspaceCreationProperties { get; set; }
        public string WorkspaceDirectoryDescription { get; set; }
        public string WorkspaceDirectoryName { get; set; }
        public string WorkspaceSecurityGroupId { get; set; }
        /// <summary>
        /// The mapper reads this through WorkspaceType.Value, so it needs the source directory to
        /// carry a workspace type.
        /// </summary>
        public string WorkspaceType { get; set; }
    }
}
