/*
 * Groups a directory's identity, state, network, authentication and feature settings into one
 * mutable object. Scalar values are plain strings, and nested settings are separate model objects,
 * so a consumer reaches, for example, the SAML status through SamlProperties.Status. No
 * constructor or initializer sets anything, so every property stays null until assigned. Callers
 * reading collections or nested objects must handle null.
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
        public ICollection<AWSWorkspaceDirectoryConnectionAlias> ConnectionAliases { get; set; }
        public string DirectoryId { get; set; }
        public string DirectoryName { get; set; }
        public string DirectoryType { get; set; }
        public ICollection<string> DnsIpAddresses { get; set; }
        /// <summary>
        /// ErrorMessage is independent of State; nothing here keeps the two consistent.
        /// </summary>
        public string ErrorMessage { get; set; }
        public string IamRoleId { get; set; }
        public ICollection<string> IpGroupIds { get; set; }
        public string RegistrationCode { get; set; }
        public AWSWorkspaceDirectorySamlProperties SamlProperties { get; set; }
        public AWSWorkspaceDirectorySelfServicePermissions SelfServicePermissions { get; set; }
        /// <summary>
        /// State, Tenancy, DirectoryType and similar values are free-form strings, so any text is
        /// accepted and comparisons are exact.
        /// </summary>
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
        public string WorkspaceType { get; set; }
    }
}
