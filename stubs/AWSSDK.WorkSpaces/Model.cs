// Stands in for the request, response and data types of Amazon.WorkSpaces.Model
// (AWSSDK.WorkSpaces) that the WorkSpaces collector reads and writes.
using System;
using System.Collections.Generic;
using Amazon.Runtime;

namespace Amazon.WorkSpaces.Model
{
    public class DescribeWorkspacesRequest : AmazonWebServiceRequest
    {
        public int? Limit { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeWorkspacesResponse : AmazonWebServiceResponse
    {
        public List<Workspace> Workspaces { get; set; } = new List<Workspace>();
        public string NextToken { get; set; }
    }

    public class DescribeWorkspaceBundlesRequest : AmazonWebServiceRequest
    {
        public List<string> BundleIds { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeWorkspaceBundlesResponse : AmazonWebServiceResponse
    {
        public List<WorkspaceBundle> Bundles { get; set; } = new List<WorkspaceBundle>();
        public string NextToken { get; set; }
    }

    public class DescribeWorkspacesConnectionStatusRequest : AmazonWebServiceRequest
    {
        public List<string> WorkspaceIds { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeWorkspacesConnectionStatusResponse : AmazonWebServiceResponse
    {
        public List<WorkspaceConnectionStatus> WorkspacesConnectionStatus { get; set; } = new List<WorkspaceConnectionStatus>();
        public string NextToken { get; set; }
    }

    public class DescribeWorkspaceDirectoriesRequest : AmazonWebServiceRequest
    {
        public List<string> DirectoryIds { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeWorkspaceDirectoriesResponse : AmazonWebServiceResponse
    {
        public List<WorkspaceDirectory> Directories { get; set; } = new List<WorkspaceDirectory>();
        public string NextToken { get; set; }
    }

    public class DescribeConnectionAliasesRequest : AmazonWebServiceRequest
    {
        public string ResourceId { get; set; }
        public string NextToken { get; set; }
    }

    public class DescribeConnectionAliasesResponse : AmazonWebServiceResponse
    {
        public List<ConnectionAlias> ConnectionAliases { get; set; } = new List<ConnectionAlias>();
        public string NextToken { get; set; }
    }

    public class DescribeTagsRequest : AmazonWebServiceRequest
    {
        public string ResourceId { get; set; }
    }

    public class DescribeTagsResponse : AmazonWebServiceResponse
    {
        public List<Tag> TagList { get; set; } = new List<Tag>();
    }

    public class Tag
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class Workspace
    {
        public string BundleId { get; set; }
        public string ComputerName { get; set; }
        public DataReplicationSettings DataReplicationSettings { get; set; }
        public string DirectoryId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string IpAddress { get; set; }
        public List<ModificationState> ModificationStates { get; set; }
        public List<RelatedWorkspaceProperties> RelatedWorkspaces { get; set; }
        public bool? RootVolumeEncryptionEnabled { get; set; }
        public List<StandbyWorkspacesProperties> StandbyWorkspacesProperties { get; set; }
        public WorkspaceState State { get; set; }
        public string SubnetId { get; set; }
        public string UserName { get; set; }
        public bool? UserVolumeEncryptionEnabled { get; set; }
        public string VolumeEncryptionKey { get; set; }
        public string WorkspaceId { get; set; }
        public string WorkspaceName { get; set; }
        public WorkspaceProperties WorkspaceProperties { get; set; }
    }

    public class DataReplicationSettings
    {
        public DataReplication DataReplication { get; set; }
        public DateTime RecoverySnapshotTime { get; set; }
    }

    public class ModificationState
    {
        public ModificationResourceEnum Resource { get; set; }
        public ModificationStateEnum State { get; set; }
    }

    public class RelatedWorkspaceProperties
    {
        public string WorkspaceId { get; set; }
        public string Region { get; set; }
        public WorkspaceState State { get; set; }
        public StandbyWorkspaceRelationshipType Type { get; set; }
    }

    public class StandbyWorkspacesProperties
    {
        public DataReplication DataReplication { get; set; }
        public DateTime RecoverySnapshotTime { get; set; }
        public string StandbyWorkspaceId { get; set; }
    }

    public class WorkspaceProperties
    {
        public Compute ComputeTypeName { get; set; }
        public OperatingSystemName OperatingSystemName { get; set; }
        public List<string> Protocols { get; set; }
        public RunningMode RunningMode { get; set; }
        public int? RunningModeAutoStopTimeoutInMinutes { get; set; }
        public int? RootVolumeSizeGib { get; set; }
        public int? UserVolumeSizeGib { get; set; }
    }

    public class WorkspaceBundle
    {
        public string BundleId { get; set; }
        public BundleType BundleType { get; set; }
        public ComputeType ComputeType { get; set; }
        public DateTime CreationTime { get; set; }
        public string Description { get; set; }
        public string ImageId { get; set; }
        public DateTime LastUpdatedTime { get; set; }
        public string Name { get; set; }
        public string Owner { get; set; }
        public RootStorage RootStorage { get; set; }
        public WorkspaceBundleState State { get; set; }
        public UserStorage UserStorage { get; set; }
    }

    public class ComputeType
    {
        public Compute Name { get; set; }
    }

    public class RootStorage
    {
        public string Capacity { get; set; }
    }

    public class UserStorage
    {
        public string Capacity { get; set; }
    }

    public class WorkspaceConnectionStatus
    {
        public string ConnectionState { get; set; }
        public DateTime ConnectionStateCheckTimestamp { get; set; }
        public DateTime LastKnownUserConnectionTimestamp { get; set; }
        public string WorkspaceId { get; set; }
    }

    public class ConnectionAlias
    {
        public string AliasId { get; set; }
        public List<ConnectionAliasAssociation> Associations { get; set; }
        public string ConnectionString { get; set; }
        public string OwnerAccountId { get; set; }
        public string State { get; set; }
    }

    public class ConnectionAliasAssociation
    {
        public string AssociatedAccountId { get; set; }
        public string AssociationStatus { get; set; }
        public string ConnectionIdentifier { get; set; }
        public string ResourceId { get; set; }
    }

    public class WorkspaceDirectory
    {
        public ActiveDirectoryConfig ActiveDirectoryConfig { get; set; }
        public string Alias { get; set; }
        public CertificateBasedAuthProperties CertificateBasedAuthProperties { get; set; }
        public string CustomerUserName { get; set; }
        public string DirectoryId { get; set; }
        public string DirectoryName { get; set; }
        public string DirectoryType { get; set; }
        public List<string> DnsIpAddresses { get; set; }
        public string ErrorMessage { get; set; }
        public string IamRoleId { get; set; }
        public List<string> IpGroupIds { get; set; }
        public string RegistrationCode { get; set; }
        public SamlProperties SamlProperties { get; set; }
        public SelfservicePermissions SelfservicePermissions { get; set; }
        public string State { get; set; }
        public StreamingProperties StreamingProperties { get; set; }
        public List<string> SubnetIds { get; set; } = new List<string>();
        public string Tenancy { get; set; }
        public string UserIdentityType { get; set; }
        public WorkspaceAccessProperties WorkspaceAccessProperties { get; set; }
        public DefaultWorkspaceCreationProperties WorkspaceCreationProperties { get; set; }
        public string WorkspaceDirectoryDescription { get; set; }
        public string WorkspaceDirectoryName { get; set; }
        public string WorkspaceSecurityGroupId { get; set; }
        public WorkspaceType WorkspaceType { get; set; }
    }

    public class ActiveDirectoryConfig
    {
        public string DomainName { get; set; }
        public string ServiceAccountSecretArn { get; set; }
    }

    public class CertificateBasedAuthProperties
    {
        public string CertificateAuthorityArn { get; set; }
        public string Status { get; set; }
    }

    public class SamlProperties
    {
        public string RelayStateParameterName { get; set; }
        public string Status { get; set; }
        public string UserAccessUrl { get; set; }
    }

    public class SelfservicePermissions
    {
        public string ChangeComputeType { get; set; }
        public string IncreaseVolumeSize { get; set; }
        public string RebuildWorkspace { get; set; }
        public string RestartWorkspace { get; set; }
        public string SwitchRunningMode { get; set; }
    }

    public class StreamingProperties
    {
        public List<StorageConnector> StorageConnectors { get; set; }
        public string StreamingExperiencePreferredProtocol { get; set; }
        public List<UserSetting> UserSettings { get; set; }
    }

    public class StorageConnector
    {
        public string ConnectorType { get; set; }
        public string Status { get; set; }
    }

    public class UserSetting
    {
        public string Action { get; set; }
        public string Permission { get; set; }
        public int? MaximumLength { get; set; }
    }

    public class WorkspaceAccessProperties
    {
        public string DeviceTypeAndroid { get; set; }
        public string DeviceTypeChromeOs { get; set; }
        public string DeviceTypeIos { get; set; }
        public string DeviceTypeLinux { get; set; }
        public string DeviceTypeOsx { get; set; }
        public string DeviceTypeWeb { get; set; }
        public string DeviceTypeWindows { get; set; }
        public string DeviceTypeZeroClient { get; set; }
    }

    public class DefaultWorkspaceCreationProperties
    {
        public string CustomSecurityGroupId { get; set; }
        public string DefaultOu { get; set; }
        public bool EnableInternetAccess { get; set; }
        public bool EnableMaintenanceMode { get; set; }
        public bool EnableWorkDocs { get; set; }
        public string InstanceIamRoleArn { get; set; }
        public bool UserEnabledAsLocalAdministrator { get; set; }
    }
}
