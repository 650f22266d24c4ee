/*
 * Converts AWS SDK response objects into the collector's own model classes: EC2 subnets,
 * WorkSpaces directories, workspaces, bundles, connection aliases, connection statuses and tags,
 * and Directory Service descriptions. Each mapper is an extension method on an SDK type and copies
 * field for field, with each nested SDK object copied into a matching model type. No state is
 * shared and no call order is needed. Collection mappers turn a null input into an empty list,
 * while single-object mappers turn a null input into null. The Tag alias selects the EC2 tag type,
 * since both the EC2 and WorkSpaces namespaces define one.
 */
#region Imports
using System.Collections.Generic;
using System.Linq;
using Amazon.DirectoryService.Model;
using Amazon.EC2.Model;
using Amazon.WorkSpaces.Model;
using AwsCollector.Workspaces.Models;
using Tag = Amazon.EC2.Model.Tag;

#endregion
namespace AwsCollector
{
    /// <summary>
    /// Static so its members can be extension methods; it holds no fields.
    /// </summary>
    static class ObjectMapper
    {
        /// <summary>
        /// Projects each EC2 subnet into an AWSSubnet and materializes the result with ToList, so a
        /// null collection gives an empty list, never null. Every nullable bool or int is flattened
        /// with GetValueOrDefault. A subnet with AvailableIpAddressCount and DefaultForAz unset
        /// therefore comes out as 0 and false, and the output cannot tell unset apart from false or
        /// zero. Nested IPv6 associations and tags also become empty lists when absent, but
        /// PrivateDnsNameOptionsOnLaunch stays null when absent. An association's State and
        /// StatusMessage are null when its block state is missing.
        /// </summary>
        public static ICollection<AWSSubnet> ToAWSSubnet(this ICollection<Subnet> subnets)
            => subnets?.Select(subnet => new AWSSubnet
            {
                SubnetId = subnet.SubnetId,
                VpcId = subnet.VpcId,
                AssignIpv6AddressOnCreation = subnet.AssignIpv6AddressOnCreation.GetValueOrDefault(),
                AvailabilityZone = subnet.AvailabilityZone,
                AvailabilityZoneId = subnet.AvailabilityZoneId,
                AvailableIpAddressCount = subnet.AvailableIpAddressCount.GetValueOrDefault(),
                CidrBlock = subnet.CidrBlock,
                CustomerOwnedIpv4Pool = subnet.CustomerOwnedIpv4Pool,
                DefaultForAz = subnet.DefaultForAz.GetValueOrDefault(),
                EnableDns64 = subnet.EnableDns64.GetValueOrDefault(),
                EnableLniAtDeviceIndex = subnet.EnableLniAtDeviceIndex.GetValueOrDefault(),
                Ipv6CidrBlockAssociationSet = subnet.Ipv6CidrBlockAssociationSet?.Select(iv => new AWSSubnetIpv6CidrBlockAssociation
                {
                    AssociationId = iv.AssociationId,
                    Ipv6CidrBlock = iv.Ipv6CidrBlock,
                    State = iv.Ipv6CidrBlockState?.State,
                    StatusMessage = iv.Ipv6CidrBlockState?.StatusMessage
                }).ToList() ?? new List<AWSSubnetIpv6CidrBlockAssociation>(),
                Ipv6Native = subnet.Ipv6Native.GetValueOrDefault(),
                MapCustomerOwnedIpOnLaunch = subnet.MapCustomerOwnedIpOnLaunch.GetValueOrDefault(),
                MapPublicIpOnLaunch = subnet.MapPublicIpOnLaunch.GetValueOrDefault(),
                OutpostArn = subnet.OutpostArn,
                OwnerId = subnet.OwnerId,
                PrivateDnsNameOptionsOnLaunch = subnet.PrivateDnsNameOptionsOnLaunch == null ? null: new AWSSubnetPrivateDnsNameOptionsOnLaunch
                {
                    EnableResourceNameDnsAAAARecord = subnet.PrivateDnsNameOptionsOnLaunch.EnableResourceNameDnsAAAARecord.GetValueOrDefault(),
                    EnableResourceNameDnsARecord = subnet.PrivateDnsNameOptionsOnLaunch.EnableResourceNameDnsARecord.GetValueOrDefault(),
                    HostnameType = subnet.PrivateDnsNameOptionsOnLaunch.HostnameType
                },
                State = subnet.State,
                SubnetArn = subnet.SubnetArn,
                TagSet = subnet.Tags?.Select(t => new AWSTag { Key = t.Key, Value = t.Value })?.ToList() ?? new List<AWSTag>()
            })?.ToList() ?? new List<AWSSubnet>();

        /// <summary>
        /// Maps WorkSpaces connection aliases; a null input yields an empty list. An alias with no
        /// associations gets an empty Associations list rather than null. Each association is
        /// copied field for field, and the alias State, an SDK constant, lands in a string
        /// property.
        /// </summary>
        public static ICollection<AWSWorkspaceDirectoryConnectionAlias> ToAWSWorkspaceDirectoryConnectionAlias(this ICollection<ConnectionAlias> connections)
            => connections?.Select(connection => new AWSWorkspaceDirectoryConnectionAlias
            {
                AliasId = connection.AliasId,
                Associations = connection.Associations?.Select(a=> new AWSWorkspaceDirectoryConnectionAliasAssociation
                {
                    AssociatedAccountId = a.AssociatedAccountId,
                    AssociationStatus = a.AssociationStatus,
                    ConnectionIdentifier = a.ConnectionIdentifier,
                    ResourceId = a.ResourceId
                })?.ToList() ?? new List<AWSWorkspaceDirectoryConnectionAliasAssociation>(),
                ConnectionString = connection.ConnectionString,
                OwnerAccountId = connection.OwnerAccountId,
                State = connection.State
            })?.ToList() ?? new List<AWSWorkspaceDirectoryConnectionAlias>();
        
        /// <summary>
        /// Maps one WorkSpaces directory. Each nested settings object is guarded and becomes null,
        /// not an empty object, when its source is missing. DnsIpAddresses, IpGroupIds and
        /// SubnetIds are assigned by reference, so the result shares those lists with the SDK
        /// object. WorkspaceType is read through .Value with no null check, so the source must
        /// carry a workspace type. Inside StreamingProperties, null StorageConnectors or
        /// UserSettings stay null, and each connector's ConnectorType is stored as ConnectionType.
        /// </summary>
        public static AWSWorkspaceDirectory ToAWSWorkspaceDirectory(this WorkspaceDirectory input)
        {
            // A null directory maps to null, so passing a missing lookup result does not throw.
            if (input == null)
                return null;

            // Each ternary builds a nested object only when its source is non-null, which keeps
            // the nested property reads from dereferencing null.
            return new AWSWorkspaceDirectory
            {
                ActiveDirectoryConfig = input.ActiveDirectoryConfig == null ? null : new AWSWorkspaceDirectoryActiveDirectoryConfig
                {
                    DomainName = input.ActiveDirectoryConfig.DomainName,
                    ServiceAccountSecretArn = input.ActiveDirectoryConfig.ServiceAccountSecretArn
                },
                Alias = input.Alias,
                CertificateBasedAuthProperties = input.CertificateBasedAuthProperties == null ? null : new AWSWorkspaceDirectoryCertificateBasedAuthProperties
                {
                    CertificateAuthorityArn = input.CertificateBasedAuthProperties.CertificateAuthorityArn,
                    Status = input.CertificateBasedAuthProperties.Status
                },
                CustomerUserName = input.CustomerUserName,
                DirectoryId = input.DirectoryId,
                DirectoryName = input.DirectoryName,
                DirectoryType = input.DirectoryType,
                DnsIpAddresses = input.DnsIpAddresses,
                ErrorMessage = input.ErrorMessage,
                IamRoleId = input.IamRoleId,
                IpGroupIds = input.IpGroupIds,
                RegistrationCode = input.RegistrationCode,
                SamlProperties = input.SamlProperties == null ? null : new AWSWorkspaceDirectorySamlProperties
                {
                    RelayStateParameterName = input.SamlProperties.RelayStateParameterName,
                    Status = input.SamlProperties.Status,
                    UserAccessUrl = input.SamlProperties.UserAccessUrl
                },
                SelfServicePermissions = input.SelfservicePermissions == null ? null : new AWSWorkspaceDirectorySelfServicePermissions
                {
                    ChangeComputeType = input.SelfservicePermissions.ChangeComputeType,
                    IncreaseVolumeSize = input.SelfservicePermissions.IncreaseVolumeSize,
                    RebuildWorkspace = input.SelfservicePermissions.RebuildWorkspace,
                    RestartWorkspace = input.SelfservicePermissions.RestartWorkspace,
                    SwitchRunningMode = input.SelfservicePermissions.SwitchRunningMode
                },
                State = input.State,
                StreamingProperties = input.StreamingProperties == null ? null :new AWSWorkspaceDirectoryStreamingProperties
                {
                    StorageConnectors = input.StreamingProperties.StorageConnectors?
                        .Select(connector=> new AWSWorkspaceDirectoryStreamingPropertiesStorageConnector
                        {
                            ConnectionType = connector.ConnectorType,
                            Status = connector.Status
                        })?.ToList()
                    ,
                    StreamingExperiencePreferredProtocol = input.StreamingProperties.StreamingExperiencePreferredProtocol,
                    UserSettings = input.StreamingProperties.UserSettings?.Select(setting => new AWSWorkspaceDirectoryStreamingPropertiesUserSettings
                    {
                        Action = setting.Action,
                        Permission = setting.Permission,
                        MaximumLength = setting.MaximumLength
                    })?.ToList()
                },
                SubnetIds = input.SubnetIds,
                Tenancy = input.Tenancy,
                UserIdentityType = input.UserIdentityType,
                WorkspaceAccessProperties = input.WorkspaceAccessProperties== null ? null : new AWSWorkspaceDirectoryWorkspaceAccessProperties
                {
                    DeviceTypeWindows = input.WorkspaceAccessProperties.DeviceTypeWindows,
                    DeviceTypeOsx = input.WorkspaceAccessProperties.DeviceTypeOsx,
                    DeviceTypeWeb = input.WorkspaceAccessProperties.DeviceTypeWeb,
                    DeviceTypeIos = input.WorkspaceAccessProperties.DeviceTypeIos,
                    DeviceTypeAndroid = input.WorkspaceAccessProperties.DeviceTypeAndroid,
                    DeviceTypeChromeOs = input.WorkspaceAccessProperties.DeviceTypeChromeOs,
                    DeviceTypeZeroClient = input.WorkspaceAccessProperties.DeviceTypeZeroClient,
                    DeviceTypeLinux = input.WorkspaceAccessProperties.DeviceTypeLinux
                },
                WorkspaceCreationProperties = input.WorkspaceCreationProperties == null ? null : new AWSWorkspaceDirectoryWorkspaceCreationProperties
                {
                    CustomSecurityGroupId = input.WorkspaceCreationProperties.CustomSecurityGroupId,
                    DefaultOu = input.WorkspaceCreationProperties.DefaultOu,
                    EnableInternetAccess = input.WorkspaceCreationProperties.EnableInternetAccess,
                    EnableMaintenanceMode = input.WorkspaceCreationProperties.EnableMaintenanceMode,
                    UserEnabledAsLocalAdministrator = input.WorkspaceCreationProperties.UserEnabledAsLocalAdministrator,
                    EnableWorkDocs = input.WorkspaceCreationProperties.EnableWorkDocs,
                    InstanceIamRoleArn = input.WorkspaceCreationProperties.InstanceIamRoleArn
                },
                WorkspaceDirectoryDescription = input.WorkspaceDirectoryDescription,
                WorkspaceDirectoryName = input.WorkspaceDirectoryName,
                WorkspaceSecurityGroupId = input.WorkspaceSecurityGroupId,
                WorkspaceType = input.WorkspaceType.Value
            };
        }
        /// <summary>
        /// Maps one workspace. ModificationStates, RelatedWorkspaces and
        /// StandbyWorkspacesProperties receive the Select sequence itself, without ToList, so they
        /// are deferred. Each enumeration reads the SDK list at that moment and creates fresh model
        /// objects, and a null source list leaves the property null. DataReplicationSettings and
        /// WorkspaceProperties are null when their sources are null.
        /// </summary>
        public static AWSWorkspace ToAWSWorkspace(this Workspace input)
        {
            // Null input gives null, as in the other single-object mappers.
            if (input == null)
                return null;

            // Protocols inside WorkspaceProperties is assigned by reference, so a change to either
            // list shows in the other.
            return new AWSWorkspace
            {
                BundleId = input.BundleId,
                ComputerName = input.ComputerName,
                DataReplicationSettings = input.DataReplicationSettings == null ? null : new AWSWorkspaceDataReplicationSettings
                {
                    DataReplication = input.DataReplicationSettings.DataReplication,
                    RecoverySnapshotTime = input.DataReplicationSettings.RecoverySnapshotTime
                },
                DirectoryId = input.DirectoryId,
                ErrorCode = input.ErrorCode,
                ErrorMessage = input.ErrorMessage,
                IpAddress = input.IpAddress,
                ModificationStates = input.ModificationStates?.Select(state => new AWSWorkspaceModificationState
                {
                    Resource = state.Resource,
                    State = state.State
                }),
                RelatedWorkspaces = input.RelatedWorkspaces?.Select(workspace => new AWSWorkspaceRelatedWorkspaceProperties
                {
                    WorkspaceId = workspace.WorkspaceId,
                    Region = workspace.Region,
                    State = workspace.State,
                    Type = workspace.Type
                }),
                RootVolumeEncryptionEnabled = input.RootVolumeEncryptionEnabled,
                StandbyWorkspacesProperties = input.StandbyWorkspacesProperties?.Select(props => new AWSWorkspaceStandbyWorkspacesProperties
                {
                    DataReplication = props.DataReplication,
                    RecoverySnapshotTime = props.RecoverySnapshotTime,
                    StandbyWorkspaceId = props.StandbyWorkspaceId
                }),
                State = input.State,
                SubnetId = input.SubnetId,
                UserName = input.UserName,
                UserVolumeEncryptionEnabled = input.UserVolumeEncryptionEnabled,
                VolumeEncryptionKey = input.VolumeEncryptionKey,
                WorkspaceId = input.WorkspaceId,
                WorkspaceName = input.WorkspaceName,
                WorkspaceProperties = input.WorkspaceProperties == null ? null : new AWSWorkspaceProperties
                {
                    ComputeTypeName = input.WorkspaceProperties.ComputeTypeName,
                    OperatingSystemName = input.WorkspaceProperties.OperatingSystemName,
                    Protocols = input.WorkspaceProperties.Protocols,
                    RunningMode = input.WorkspaceProperties.RunningMode,
                    RunningModeAutoStopTimeoutInMinutes = input.WorkspaceProperties.RunningModeAutoStopTimeoutInMinutes,
                    RootVolumeSizeGib = input.WorkspaceProperties.RootVolumeSizeGib,
                    UserVolumeSizeGib = input.WorkspaceProperties.UserVolumeSizeGib
                }
            };
        }
        /// <summary>
        /// Maps one bundle. The ?. chain on ComputeType reduces it to the name's string value, or
        /// null when either ComputeType or its Name is missing. Each storage object is reduced to
        /// its Capacity string, or null. BundleType and State are read through .Value directly, so
        /// both must be present on the source bundle.
        /// </summary>
        public static AWSWorkspaceBundle ToAWSWorkspaceBundle(this WorkspaceBundle input)
        {
            // Null bundle maps to null.
            if (input == null)
                return null;

            return new AWSWorkspaceBundle
            {
                BundleId = input.BundleId,
                BundleType = input.BundleType.Value,
                ComputeType = input.ComputeType?.Name?.Value,
                CreationTime = input.CreationTime,
                Description = input.Description,
                ImageId = input.ImageId,
                LastUpdatedTime = input.LastUpdatedTime,
                Name = input.Name,
                Owner = input.Owner,
                RootStorageCapacity = input.RootStorage?.Capacity,
                State = input.State.Value,
                UserStorageCapacity = input.UserStorage?.Capacity
            };
        }

        /// <summary>
        /// Copies a workspace connection status flat: ConnectionState, an SDK constant, lands in a
        /// string property, and both timestamps pass through unchanged.
        /// </summary>
        public static AWSWorkspaceConnectionStatus ToAWSWorkspaceConnectionStatus(this WorkspaceConnectionStatus status)
        {
            // Null status maps to null.
            if (status == null)
                return null;

            return new AWSWorkspaceConnectionStatus
            {
                ConnectionState = status.ConnectionState,
                ConnectionStateCheckTimestamp = status.ConnectionStateCheckTimestamp,
                LastKnownUserConnectionTimestamp = status.LastKnownUserConnectionTimestamp,
                WorkspaceId = status.WorkspaceId
            };
        }

        /// <summary>
        /// Maps WorkSpaces tags, named with the full namespace because the file's Tag alias points
        /// at the EC2 type. A null collection yields an empty list, and two tags give a two-item
        /// list of AWSTag with the same keys and values.
        /// </summary>
        public static ICollection<AWSTag> ToAWSTags(this ICollection<Amazon.WorkSpaces.Model.Tag> tags)
            => tags?.Select(t => new AWSTag { Key = t.Key, Value = t.Value })?.ToList() ?? new List<AWSTag>();

        /// <summary>
        /// Maps a Directory Service description, renaming ConnectSettings to ConnectionSettings and
        /// DesiredNumberOfDomainControllers to DesiredNumberOfControllers. RADIUS and VPC settings
        /// are mapped twice with the same model types, once for the directory and once inside
        /// OwnerDirectoryDescription, so a change to either shape must be made in both places.
        /// String collections are passed by reference, and SharedSecret is copied as-is into the
        /// model.
        /// </summary>
        public static AWSDirectoryDescription ToAWSDirectoryDescription(this DirectoryDescription d)
        {
            // Null description maps to null.
            if (d == null)
                return null;

            // Each nested settings object, including those inside OwnerDirectoryDescription, has
            // its own null guard. An owner description without RADIUS settings therefore still
            // maps, with RadiusSettings left null.
            return new AWSDirectoryDescription
            {
                AccessUrl = d.AccessUrl,
                Alias = d.Alias,
                ConnectionSettings = d.ConnectSettings == null ? null : new AWSDirectoryDescriptionConnectionSettings
                {
                    AvailabilityZones = d.ConnectSettings.AvailabilityZones,
                    ConnectIps = d.ConnectSettings.ConnectIps,
                    CustomerUserName = d.ConnectSettings.CustomerUserName,
                    SecurityGroupId = d.ConnectSettings.SecurityGroupId,
                    SubnetIds = d.ConnectSettings.SubnetIds,
                    VpcId = d.ConnectSettings.VpcId
                },
                Description = d.Description,
                DesiredNumberOfControllers = d.DesiredNumberOfDomainControllers,
                DirectoryId = d.DirectoryId,
                DnsIpAddrs = d.DnsIpAddrs,
                Edition = d.Edition,
                LaunchTime = d.LaunchTime,
                Name = d.Name,
                OsVersion = d.OsVersion,
                OwnerDirectoryDescription = d.OwnerDirectoryDescription == null ? null : new AWSDirectoryDescriptionOwnerDirectoryDescription
                {
                    AccountId = d.OwnerDirectoryDescription.AccountId,
                    DirectoryId = d.OwnerDirectoryDescription.DirectoryId,
                    DnsIpAddrs = d.OwnerDirectoryDescription.DnsIpAddrs,
                    RadiusSettings = d.OwnerDirectoryDescription.RadiusSettings == null ? null : new AWSDirectoryDescriptionRadiusSettings
                    {
                        AuthenticationProtocol = d.OwnerDirectoryDescription.RadiusSettings.AuthenticationProtocol,
                        DisplayLabel = d.OwnerDirectoryDescription.RadiusSettings.DisplayLabel,
                        RadiusPort = d.OwnerDirectoryDescription.RadiusSettings.RadiusPort,
                        RadiusRetries = d.OwnerDirectoryDescription.RadiusSettings.RadiusRetries,
                        RadiusServers = d.OwnerDirectoryDescription.RadiusSettings.RadiusServers,
                        RadiusTimeout = d.OwnerDirectoryDescription.RadiusSettings.RadiusTimeout,
                        SharedSecret = d.OwnerDirectoryDescription.RadiusSettings.SharedSecret,
                        UseSameUsername = d.OwnerDirectoryDescription.RadiusSettings.UseSameUsername
                    },
                    RadiusStatus = d.OwnerDirectoryDescription.RadiusStatus,
                    VpcSettings = d.OwnerDirectoryDescription.VpcSettings == null ? null : new AWSDirectoryDescriptionVpcSettings
                    {
                        AvailabilityZones = d.OwnerDirectoryDescription.VpcSettings.AvailabilityZones,
                        SecurityGroupId = d.OwnerDirectoryDescription.VpcSettings.SecurityGroupId,
                        SubnetIds = d.OwnerDirectoryDescription.VpcSettings.SubnetIds,
                        VpcId = d.OwnerDirectoryDescription.VpcSettings.VpcId
                    }
                },
                RadiusSettings = d.RadiusSettings == null ? null : new AWSDirectoryDescriptionRadiusSettings
                {
                    AuthenticationProtocol = d.RadiusSettings.AuthenticationProtocol,
                    DisplayLabel = d.RadiusSettings.DisplayLabel,
                    RadiusPort = d.RadiusSettings.RadiusPort,
                    RadiusRetries = d.RadiusSettings.RadiusRetries,
                    RadiusServers = d.RadiusSettings.RadiusServers,
                    RadiusTimeout = d.RadiusSettings.RadiusTimeout,
                    SharedSecret = d.RadiusSettings.SharedSecret,
                    UseSameUsername = d.RadiusSettings.UseSameUsername
                },
                RadiusStatus = d.RadiusStatus,
                RegionsInfo = d.RegionsInfo == null ? null : new AWSDirectoryDescriptionRegionsInfo
                {
                    AdditionalRegions = d.RegionsInfo.AdditionalRegions,
                    PrimaryRegion = d.RegionsInfo.PrimaryRegion
                },
                ShareMethod = d.ShareMethod,
                ShareNotes = d.ShareNotes,
                ShareStatus = d.ShareStatus,
                ShortName = d.ShortName,
                Size = d.Size,
                SsoEnabled = d.SsoEnabled,
                Stage = d.Stage,
                StageLastUpdatedDateTime = d.StageLastUpdatedDateTime,
                StageReason = d.StageReason,
                Type = d.Type,
                VpcSettings = d.VpcSettings == null ? null : new AWSDirectoryDescriptionVpcSettings
                {
                    AvailabilityZones = d.VpcSettings.AvailabilityZones,
                    SecurityGroupId = d.VpcSettings.SecurityGroupId,
                    SubnetIds = d.VpcSettings.SubnetIds,
                    VpcId = d.VpcSettings.VpcId
                }
            };
        }
    }
}
