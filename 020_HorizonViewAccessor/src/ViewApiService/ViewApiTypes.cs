// Types of the View API that the generated proxy names and no generated file of this folder holds:
// the ids of its entities and the data objects its operations take and return.
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [XmlType(Namespace = "urn:vdi")]
    public partial class ADDomainId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationIconId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class BaseImageSnapshotId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class BaseImageVmId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOEnrollmentServerId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ConnectionServerId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatacenterId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastoreId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastorePathId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopTaskId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class HostOrClusterId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementAssetId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementVersionId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LogCollectorTaskId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MessageClientId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class NetworkInterfaceCardId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PermissionId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodAssignmentId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodEndpointId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class QueryId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ResourcePoolId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RoleId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecondaryCredentialsId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class TaskId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class URLRedirectionId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserEntitlementId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserHomeSiteId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualCenterId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VmFolderId : EntityId
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADContainerInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADDomainHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADDomainInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADGroupInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADUserCredentialSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADUserOrGroupInfo : DynamicData
    {
        public UserOrGroupId id { get; set; }
        public ADUserOrGroupBase @base { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADUserOrGroupSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADUserOrGroupView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class AccessGroupBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class AccessGroupInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class AdminUserOrGroupInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class AdminUserOrGroupView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationDiscoveryData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationExecutionData : DynamicData
    {
        public string version { get; set; }
        public string publisher { get; set; }
        public DesktopId desktop { get; set; }
        public FarmId farm { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationIconBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationIconSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ApplicationSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class BaseImageSnapshotInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class BaseImageVmInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CEIPLoginTypeSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOConnectorHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOConnectorInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOConnectorSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOEnrollmentServerInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateSSOTemplateData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateThumbprint : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class Cluster_KeyInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ConnectionServerHealthInfo : DynamicData
    {
        public ConnectionServerId id { get; set; }
        public string status { get; set; }
        public CertificateHealthInfo certificateHealth { get; set; }
        public ConnectionServerHealthConnectionData connectionData { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CustomizationSpecInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatacenterInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastoreClusterInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastoreInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastorePathInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DatastoreSpaceRequirement : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopCounter : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopOrFarmDatastoreUsageInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DesktopTaskInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class DiagOperationRequest : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class EntitledUserOrGroupGlobalSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class EntitledUserOrGroupInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class EntitledUserOrGroupLocalSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class EnvironmentSettings : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class EventDatabaseHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class FarmHealthInfo : DynamicData
    {
        public FarmId id { get; set; }
        public string health { get; set; }
        public FarmHealthRDSServerHealthInfo[] rdsServerHealth { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class FarmVirtualCenterNetworkingSettings : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class FarmVirtualCenterProvisioningData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class FarmVirtualCenterStorageSettings : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GECounter : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GatewayAccessUserOrGroupData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GatewayAccessUserOrGroupInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GatewayHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GatewaySpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalApplicationEntitlementInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalEntitlementBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalEntitlementInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalEntitlementSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalPreLogonSettings : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalSessionPodSessionCounter : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalSessionQueryServiceCountSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class GlobalSessionQueryServiceQuerySpec : DynamicData
    {
        public PodId pod { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class HealthCounter : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class HistoricalPerformanceData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class HostOrClusterTreeNode : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementAssetInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementAssetSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementStreamBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementStreamInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementTagBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementTagInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementVersionBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ImageManagementVersionInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class InstantCloneEngineDomainAdministratorInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class InstantCloneEngineDomainAdministratorSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class JwtTokenData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class JwtTokenGenerationSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class JwtTokenInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LicenseInfo : DynamicData
    {
        public bool licensed { get; set; }
        public System.DateTime expirationTime { get; set; }
        public bool desktopLaunchingEnabled { get; set; }
        public bool applicationLaunchingEnabled { get; set; }
        public bool instantCloneEnabled { get; set; }
        public bool helpDeskEnabled { get; set; }
        public string usageModel { get; set; }
        public string licenseMode { get; set; }
        public string licenseHealth { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LocalSessionStatistics : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LocalizedMethodFault : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LogCollectorComponentIdentifier : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LogCollectorDownloadURLInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class LogCollectorTaskInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineAgentPairingData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineBase : DynamicData
    {
        public string name { get; set; }
        public string dnsName { get; set; }
        public UserOrGroupId user { get; set; }
        public DesktopId desktop { get; set; }
        public SessionId session { get; set; }
        public string basicState { get; set; }
        public string type { get; set; }
        public string operatingSystem { get; set; }
        public string agentVersion { get; set; }
        public string remoteExperienceAgentVersion { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineMessageSecurityData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineNamesView : DynamicData
    {
        public MachineId id { get; set; }
        public MachineBase @base { get; set; }
        public MachineManagedMachineNamesData managedMachineNamesData { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineRegisterResult : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineRegisterSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineSummaryView : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineVirtualDiskData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MessageClientInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class NetworkInterfaceCardInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class NetworkLabelInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class NetworkProxyConfigurationDetail : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PcoipImagingStatistics : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PermissionBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PermissionInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskAttachSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskDeleteSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskDetachSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskIncompatibleReasons : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskQueryServiceQuerySpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskRecreateMachineInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskRecreateMachineSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskReplaceSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PersistentDiskSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodAssignmentInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodEndpointInfo : DynamicData
    {
        public PodEndpointId id { get; set; }
        public string name { get; set; }
        public string serverAddress { get; set; }
        public bool enabled { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodFederationInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodHealthInfo : DynamicData
    {
        public PodHealthData data { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PoliciesInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PoliciesSettings : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PrivilegeInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ProcessFilter : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class QueryDefinition : DynamicData
    {
        public string queryEntityType { get; set; }
        public int maxPageSize { get; set; }
        public bool maxPageSizeSpecified { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    [XmlInclude(typeof(MachineNamesView)), XmlInclude(typeof(DesktopSummaryView)), XmlInclude(typeof(FarmSummaryView)),
     XmlInclude(typeof(FarmHealthInfo)), XmlInclude(typeof(ApplicationInfo))]
    public partial class QueryResults : DynamicData
    {
        public QueryId id { get; set; }
        [XmlElement("results")]
        public object[] results { get; set; }
        public int remainingCount { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RADIUSAuthenticatorSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerRegisterResult : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerRegisterSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerSummaryView : DynamicData
    {
        public RDSServerId id { get; set; }
        public RDSServerBase @base { get; set; }
        public RDSServerSummaryData summaryData { get; set; }
        public RDSServerAgentData agentData { get; set; }
        public RDSServerRuntimeData runtimeData { get; set; }
        public RDSServerSettings settings { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RegisteredPhysicalMachineInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RegisteredPhysicalMachineRegisterResult : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RegisteredPhysicalMachineRegisterSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RemoteApplicationStatistics : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RemoteProcessBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ResourcePoolInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ResourceSettingsInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ResumeTaskSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RoleBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RoleInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SAMLAuthenticatorHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SAMLAuthenticatorSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecondaryCredentialsDeleteSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecondaryCredentialsInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecondaryCredentialsSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecurityServerHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SecurityServerMessageSecurityData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ServerSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SiteBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SiteInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class StorageAcceleratorHostInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class SyslogInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class TaskInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class URLRedirectionInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class URLRedirectionSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UnauthenticatedAccessUserData : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UnauthenticatedAccessUserInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UnsupportedDesktopOrFarmDetails : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UsageStatisticsLicensingCountersInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserEntitlementBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserEntitlementInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserHomeSiteBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserHomeSiteInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserHomeSiteResolutionInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class UserHomeSitesSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ValidationResponse : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ValidationSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ViewComposerDomainAdministratorBase : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ViewComposerDomainAdministratorInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ViewComposerHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ViewComposerWithVCSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualCenterHealthInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualCenterInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualCenterSpec : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualCenterSummaryStatistics : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualDiskInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VirtualMachineInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VmFolderInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VmTemplateInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class VsanDatastoreCost : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ADUserOrGroupBase : DynamicData
    {
        public string displayName { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class CertificateHealthInfo : DynamicData
    {
        public bool valid { get; set; }
        public System.DateTime expirationTime { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class ConnectionServerHealthConnectionData : DynamicData
    {
        public int numConnections { get; set; }
        public int numConnectionsHigh { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class FarmHealthRDSServerHealthInfo : DynamicData
    {
        public RDSServerId serverId { get; set; }
        public string health { get; set; }
        public RDSServerMissingApplicationInfo[] missingApplications { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerMissingApplicationInfo : DynamicData
    {
        public ApplicationId id { get; set; }
        public string name { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class MachineManagedMachineNamesData : DynamicData
    {
        public string hostName { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodHealthData : DynamicData
    {
        public PodEndpointHealthInfo[] endpointHealth { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class PodEndpointHealthInfo : DynamicData
    {
        public string state { get; set; }
        public long roundTripTime { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerBase : DynamicData
    {
        public string name { get; set; }
        public FarmId farm { get; set; }
        public DesktopId desktop { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerSummaryData : DynamicData
    {
        public string farmName { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerAgentData : DynamicData
    {
        public string dnsName { get; set; }
        public string operatingSystem { get; set; }
        public string agentVersion { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerRuntimeData : DynamicData
    {
        public string status { get; set; }
        public string loadPreference { get; set; }
        public int loadIndex { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerSettings : DynamicData
    {
        public bool enabled { get; set; }
        public RDSServerMaxSessionsData agentMaxSessionsData { get; set; }
    }

    [XmlType(Namespace = "urn:vdi")]
    public partial class RDSServerMaxSessionsData : DynamicData
    {
        public int? maxSessionsSeenByAgent { get; set; }
    }
}
