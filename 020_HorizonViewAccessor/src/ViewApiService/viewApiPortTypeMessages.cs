// Message contracts of the View API operations that the generated client sends as one request
// object and reads back as one response object.
using System.ServiceModel;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [MessageContract(WrapperName = "ADContainer_ListByDomain", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADContainer_ListByDomainRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ADDomainId domain;
    }

    [MessageContract(WrapperName = "ADContainer_ListByDomainResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADContainer_ListByDomainResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADContainerInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADContainer_ListByViewComposerDomainAdministrator", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADContainer_ListByViewComposerDomainAdministratorRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ViewComposerDomainAdministratorId domainAdministrator;
    }

    [MessageContract(WrapperName = "ADContainer_ListByViewComposerDomainAdministratorResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADContainer_ListByViewComposerDomainAdministratorResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADContainerInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADDomainHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADDomainHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ADDomainHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADDomainHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADDomainHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADDomain_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADDomain_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ADDomain_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADDomain_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADDomainInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetEntitlementGroups", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetEntitlementGroupsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId id;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetEntitlementGroupsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetEntitlementGroupsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADUserOrGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADUserOrGroupSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_GetViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_GetViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADUserOrGroupView[] returnval;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_RefreshUsersOrGroups", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_RefreshUsersOrGroupsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "ADUserOrGroup_RefreshUsersOrGroupsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ADUserOrGroup_RefreshUsersOrGroupsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ADUserOrGroupSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "AccessGroup_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AccessGroup_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "AccessGroup_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AccessGroup_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public AccessGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "AdminUserOrGroup_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdminUserOrGroup_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "AdminUserOrGroup_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdminUserOrGroup_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public AdminUserOrGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "AdminUserOrGroup_ListViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdminUserOrGroup_ListViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "AdminUserOrGroup_ListViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdminUserOrGroup_ListViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public AdminUserOrGroupView[] returnval;
    }

    [MessageContract(WrapperName = "AdvancedSettings_Get", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_GetRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public EntityId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("keys")]
        public string[] keys;
    }

    [MessageContract(WrapperName = "AdvancedSettings_GetResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_GetResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public MapEntry[] returnval;
    }

    [MessageContract(WrapperName = "AdvancedSettings_Perform", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_PerformRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public EntityId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public string operationName;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        [XmlElement("parameters")]
        public MapEntry[] parameters;
    }

    [MessageContract(WrapperName = "AdvancedSettings_PerformResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_PerformResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public object returnval;
    }

    [MessageContract(WrapperName = "AdvancedSettings_Set", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_SetRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public EntityId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("values")]
        public MapEntry[] values;
    }

    [MessageContract(WrapperName = "AdvancedSettings_SetResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class AdvancedSettings_SetResponse
    {
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetByApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetByApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public int height;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public int width;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        [XmlElement("ids")]
        public ApplicationId[] ids;
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetByApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetByApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationIconInfo[] returnval;
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public ApplicationIconId[] ids;
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationIconInfo[] returnval;
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetSummaryViewByApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetSummaryViewByApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public int height;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public int width;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        [XmlElement("ids")]
        public ApplicationId[] ids;
    }

    [MessageContract(WrapperName = "ApplicationIcon_GetSummaryViewByApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_GetSummaryViewByApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationIconSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "ApplicationIcon_RemoveAssociations", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_RemoveAssociationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ApplicationIconId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("applications")]
        public ApplicationId[] applications;
    }

    [MessageContract(WrapperName = "ApplicationIcon_RemoveAssociationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_RemoveAssociationsResponse
    {
    }

    [MessageContract(WrapperName = "ApplicationIcon_UpdateAssociations", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_UpdateAssociationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ApplicationIconId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("applications")]
        public ApplicationId[] applications;
    }

    [MessageContract(WrapperName = "ApplicationIcon_UpdateAssociationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ApplicationIcon_UpdateAssociationsResponse
    {
    }

    [MessageContract(WrapperName = "Application_DeleteApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_DeleteApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public ApplicationId[] ids;
    }

    [MessageContract(WrapperName = "Application_DeleteApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_DeleteApplicationsResponse
    {
    }

    [MessageContract(WrapperName = "Application_GetSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_GetSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public ApplicationId[] ids;
    }

    [MessageContract(WrapperName = "Application_GetSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_GetSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "Application_ListGAECompatibleApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_ListGAECompatibleApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalApplicationEntitlementId globalApplicationEntitlement;
    }

    [MessageContract(WrapperName = "Application_ListGAECompatibleApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_ListGAECompatibleApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "Application_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ApplicationId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Application_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Application_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "BaseImageSnapshot_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageSnapshot_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public BaseImageVmId baseImageVm;
    }

    [MessageContract(WrapperName = "BaseImageSnapshot_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageSnapshot_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public BaseImageSnapshotInfo[] returnval;
    }

    [MessageContract(WrapperName = "BaseImageVm_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageVm_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "BaseImageVm_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageVm_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public BaseImageVmInfo[] returnval;
    }

    [MessageContract(WrapperName = "BaseImageVm_ListByDatacenter", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageVm_ListByDatacenterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DatacenterId datacenter;
    }

    [MessageContract(WrapperName = "BaseImageVm_ListByDatacenterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class BaseImageVm_ListByDatacenterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public BaseImageVmInfo[] returnval;
    }

    [MessageContract(WrapperName = "CEIP_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CEIP_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "CEIP_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CEIP_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "CategoryFolder_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CategoryFolder_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "CategoryFolder_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CategoryFolder_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public string[] returnval;
    }

    [MessageContract(WrapperName = "CertificateSSOConnectorHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnectorHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "CertificateSSOConnectorHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnectorHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public CertificateSSOConnectorHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "CertificateSSOConnector_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnector_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "CertificateSSOConnector_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnector_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public CertificateSSOConnectorInfo[] returnval;
    }

    [MessageContract(WrapperName = "CertificateSSOConnector_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnector_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public CertificateSSOConnectorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "CertificateSSOConnector_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOConnector_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "CertificateSSOEnrollmentServer_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOEnrollmentServer_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "CertificateSSOEnrollmentServer_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CertificateSSOEnrollmentServer_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public CertificateSSOEnrollmentServerInfo[] returnval;
    }

    [MessageContract(WrapperName = "ConnectionServerHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServerHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ConnectionServerHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServerHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ConnectionServerHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "ConnectionServer_GetKnownDomains", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_GetKnownDomainsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ConnectionServer_GetKnownDomainsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_GetKnownDomainsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public string[] returnval;
    }

    [MessageContract(WrapperName = "ConnectionServer_GetTags", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_GetTagsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ConnectionServer_GetTagsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_GetTagsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public string[] returnval;
    }

    [MessageContract(WrapperName = "ConnectionServer_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ConnectionServer_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ConnectionServerInfo[] returnval;
    }

    [MessageContract(WrapperName = "ConnectionServer_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ConnectionServerId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "ConnectionServer_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ConnectionServer_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "CustomizationSpec_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CustomizationSpec_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "CustomizationSpec_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class CustomizationSpec_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public CustomizationSpecInfo[] returnval;
    }

    [MessageContract(WrapperName = "Datacenter_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datacenter_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "Datacenter_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datacenter_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatacenterInfo[] returnval;
    }

    [MessageContract(WrapperName = "DatastorePath_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class DatastorePath_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public DatastoreId datastore;
    }

    [MessageContract(WrapperName = "DatastorePath_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class DatastorePath_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatastorePathInfo[] returnval;
    }

    [MessageContract(WrapperName = "Datastore_GetDatastoreRequirements", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_GetDatastoreRequirementsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DatastoreRequirementSpec spec;
    }

    [MessageContract(WrapperName = "Datastore_GetDatastoreRequirementsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_GetDatastoreRequirementsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatastoreSpaceRequirement[] returnval;
    }

    [MessageContract(WrapperName = "Datastore_GetUsage", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_GetUsageRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DatastoreId id;
    }

    [MessageContract(WrapperName = "Datastore_GetUsageResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_GetUsageResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopOrFarmDatastoreUsageInfo[] returnval;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoreClustersByHostOrCluster", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoreClustersByHostOrClusterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public HostOrClusterId hostOrCluster;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoreClustersByHostOrClusterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoreClustersByHostOrClusterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatastoreClusterInfo[] returnval;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoresByDesktopOrFarm", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoresByDesktopOrFarmRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DatastoreSpec spec;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoresByDesktopOrFarmResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoresByDesktopOrFarmResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatastoreInfo[] returnval;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoresByHostOrCluster", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoresByHostOrClusterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public HostOrClusterId hostOrCluster;
    }

    [MessageContract(WrapperName = "Datastore_ListDatastoresByHostOrClusterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Datastore_ListDatastoresByHostOrClusterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DatastoreInfo[] returnval;
    }

    [MessageContract(WrapperName = "DesktopTask_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class DesktopTask_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
    }

    [MessageContract(WrapperName = "DesktopTask_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class DesktopTask_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopTaskInfo[] returnval;
    }

    [MessageContract(WrapperName = "Desktop_AddMachinesToManualDesktop", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_AddMachinesToManualDesktopRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("machines")]
        public MachineId[] machines;
    }

    [MessageContract(WrapperName = "Desktop_AddMachinesToManualDesktopResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_AddMachinesToManualDesktopResponse
    {
    }

    [MessageContract(WrapperName = "Desktop_AddMachinesToSpecifiedNamingDesktop", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_AddMachinesToSpecifiedNamingDesktopRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("specifiedNames")]
        public DesktopSpecifiedName[] specifiedNames;
    }

    [MessageContract(WrapperName = "Desktop_AddMachinesToSpecifiedNamingDesktopResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_AddMachinesToSpecifiedNamingDesktopResponse
    {
    }

    [MessageContract(WrapperName = "Desktop_DiscoverInstalledApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_DiscoverInstalledApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
    }

    [MessageContract(WrapperName = "Desktop_DiscoverInstalledApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_DiscoverInstalledApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationDiscoveryData[] returnval;
    }

    [MessageContract(WrapperName = "Desktop_GetSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_GetSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public DesktopId[] ids;
    }

    [MessageContract(WrapperName = "Desktop_GetSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_GetSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "Desktop_ListGECompatibleDesktops", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ListGECompatibleDesktopsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalEntitlementId globalEntitlement;
    }

    [MessageContract(WrapperName = "Desktop_ListGECompatibleDesktopsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ListGECompatibleDesktopsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "Desktop_RemoveMachinesFromManualDesktop", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_RemoveMachinesFromManualDesktopRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("machines")]
        public MachineId[] machines;
    }

    [MessageContract(WrapperName = "Desktop_RemoveMachinesFromManualDesktopResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_RemoveMachinesFromManualDesktopResponse
    {
    }

    [MessageContract(WrapperName = "Desktop_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Desktop_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Desktop_ValidateInstalledApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ValidateInstalledApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("applicationExePaths")]
        public string[] applicationExePaths;
    }

    [MessageContract(WrapperName = "Desktop_ValidateInstalledApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ValidateInstalledApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopMissingApplicationInstallationData[] returnval;
    }

    [MessageContract(WrapperName = "Desktop_ValidateVmNamesInfo", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ValidateVmNamesInfoRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DesktopManualVirtualMachineDefinition manualVirtualMachineDefinition;
    }

    [MessageContract(WrapperName = "Desktop_ValidateVmNamesInfoResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Desktop_ValidateVmNamesInfoResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopManualVirtualMachineData[] returnval;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetGlobalSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetGlobalSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetGlobalSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetGlobalSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public EntitledUserOrGroupGlobalSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public EntitledUserOrGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetLocalSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetLocalSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserOrGroupId[] ids;
    }

    [MessageContract(WrapperName = "EntitledUserOrGroup_GetLocalSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EntitledUserOrGroup_GetLocalSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public EntitledUserOrGroupLocalSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "EventDatabase_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EventDatabase_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "EventDatabase_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class EventDatabase_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Farm_AddRDSServers", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_AddRDSServersRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public FarmId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("rdsServers")]
        public RDSServerId[] rdsServers;
    }

    [MessageContract(WrapperName = "Farm_AddRDSServersResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_AddRDSServersResponse
    {
    }

    [MessageContract(WrapperName = "Farm_DiscoverInstalledApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_DiscoverInstalledApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public FarmId id;
    }

    [MessageContract(WrapperName = "Farm_DiscoverInstalledApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_DiscoverInstalledApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ApplicationDiscoveryData[] returnval;
    }

    [MessageContract(WrapperName = "Farm_RemoveRDSServers", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_RemoveRDSServersRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public FarmId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("rdsServers")]
        public RDSServerId[] rdsServers;
    }

    [MessageContract(WrapperName = "Farm_RemoveRDSServersResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_RemoveRDSServersResponse
    {
    }

    [MessageContract(WrapperName = "Farm_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public FarmId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Farm_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Farm_ValidateInstalledApplications", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_ValidateInstalledApplicationsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public FarmId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("applicationExePaths")]
        public string[] applicationExePaths;
    }

    [MessageContract(WrapperName = "Farm_ValidateInstalledApplicationsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Farm_ValidateInstalledApplicationsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public FarmMissingApplicationInstallationData[] returnval;
    }

    [MessageContract(WrapperName = "GatewayAccessUserOrGroup_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GatewayAccessUserOrGroup_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "GatewayAccessUserOrGroup_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GatewayAccessUserOrGroup_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GatewayAccessUserOrGroupInfo[] returnval;
    }

    [MessageContract(WrapperName = "GatewayHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GatewayHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "GatewayHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GatewayHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GatewayHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "Gateway_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Gateway_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Gateway_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Gateway_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GatewayInfo[] returnval;
    }

    [MessageContract(WrapperName = "GlobalApplicationEntitlement_AddApplicationsToGAE", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalApplicationEntitlement_AddApplicationsToGAERequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalApplicationEntitlementId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("applications")]
        public ApplicationId[] applications;
    }

    [MessageContract(WrapperName = "GlobalApplicationEntitlement_AddApplicationsToGAEResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalApplicationEntitlement_AddApplicationsToGAEResponse
    {
    }

    [MessageContract(WrapperName = "GlobalApplicationEntitlement_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalApplicationEntitlement_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalApplicationEntitlementId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "GlobalApplicationEntitlement_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalApplicationEntitlement_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "GlobalEntitlement_AddDesktopsToGE", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_AddDesktopsToGERequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalEntitlementId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("desktops")]
        public DesktopId[] desktops;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_AddDesktopsToGEResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_AddDesktopsToGEResponse
    {
    }

    [MessageContract(WrapperName = "GlobalEntitlement_GetSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_GetSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public GlobalEntitlementId[] ids;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_GetSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_GetSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GlobalEntitlementSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_ListCompatibleBackupGAEs", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_ListCompatibleBackupGAEsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalApplicationEntitlementId id;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_ListCompatibleBackupGAEsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_ListCompatibleBackupGAEsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GlobalApplicationEntitlementInfo[] returnval;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_ListCompatibleBackupGEs", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_ListCompatibleBackupGEsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalEntitlementId id;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_ListCompatibleBackupGEsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_ListCompatibleBackupGEsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GlobalEntitlementInfo[] returnval;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_RemoveDesktopsFromGE", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_RemoveDesktopsFromGERequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalEntitlementId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("desktops")]
        public DesktopId[] desktops;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_RemoveDesktopsFromGEResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_RemoveDesktopsFromGEResponse
    {
    }

    [MessageContract(WrapperName = "GlobalEntitlement_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalEntitlementId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "GlobalEntitlement_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalEntitlement_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "GlobalSessionQueryService_GetCount", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSessionQueryService_GetCountRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId user;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public PodId pod;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        public PodId brokeringPod;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 4)]
        public GlobalEntitlementId globalEntitlement;
    }

    [MessageContract(WrapperName = "GlobalSessionQueryService_GetCountResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSessionQueryService_GetCountResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GlobalSessionPodSessionCounter[] returnval;
    }

    [MessageContract(WrapperName = "GlobalSessionQueryService_GetCountWithSpec", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSessionQueryService_GetCountWithSpecRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public GlobalSessionQueryServiceCountSpec countSpec;
    }

    [MessageContract(WrapperName = "GlobalSessionQueryService_GetCountWithSpecResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSessionQueryService_GetCountWithSpecResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public GlobalSessionPodSessionCounter[] returnval;
    }

    [MessageContract(WrapperName = "GlobalSettings_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSettings_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "GlobalSettings_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class GlobalSettings_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "InstantCloneEngineDomainAdministrator_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class InstantCloneEngineDomainAdministrator_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "InstantCloneEngineDomainAdministrator_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class InstantCloneEngineDomainAdministrator_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public InstantCloneEngineDomainAdministratorInfo[] returnval;
    }

    [MessageContract(WrapperName = "InstantCloneEngineDomainAdministrator_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class InstantCloneEngineDomainAdministrator_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public InstantCloneEngineDomainAdministratorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "InstantCloneEngineDomainAdministrator_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class InstantCloneEngineDomainAdministrator_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "JwtToken_GetPublicKeys", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class JwtToken_GetPublicKeysRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "JwtToken_GetPublicKeysResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class JwtToken_GetPublicKeysResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public JwtPublicKeyInfo[] returnval;
    }

    [MessageContract(WrapperName = "LogCollector_Clean", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_CleanRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("logCollectorTaskIdList")]
        public LogCollectorTaskId[] logCollectorTaskIdList;
    }

    [MessageContract(WrapperName = "LogCollector_CleanResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_CleanResponse
    {
    }

    [MessageContract(WrapperName = "LogCollector_GetDownloadURL", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetDownloadURLRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("logCollectorTaskIdList")]
        public LogCollectorTaskId[] logCollectorTaskIdList;
    }

    [MessageContract(WrapperName = "LogCollector_GetDownloadURLResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetDownloadURLResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public LogCollectorDownloadURLInfo[] returnval;
    }

    [MessageContract(WrapperName = "LogCollector_GetTaskInfo", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetTaskInfoRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "LogCollector_GetTaskInfoResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetTaskInfoResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public LogCollectorTaskInfo[] returnval;
    }

    [MessageContract(WrapperName = "LogCollector_GetTaskInfoById", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetTaskInfoByIdRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("logCollectorTaskIdList")]
        public LogCollectorTaskId[] logCollectorTaskIdList;
    }

    [MessageContract(WrapperName = "LogCollector_GetTaskInfoByIdResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_GetTaskInfoByIdResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public LogCollectorTaskInfo[] returnval;
    }

    [MessageContract(WrapperName = "LogCollector_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId userOrGroupId;
    }

    [MessageContract(WrapperName = "LogCollector_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class LogCollector_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public LogCollectorTaskInfo[] returnval;
    }

    [MessageContract(WrapperName = "Machine_CancelTasks", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_CancelTasksRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_CancelTasksResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_CancelTasksResponse
    {
    }

    [MessageContract(WrapperName = "Machine_DeleteMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_DeleteMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public MachineDeleteSpec spec;
    }

    [MessageContract(WrapperName = "Machine_DeleteMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_DeleteMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_EnterMaintenanceModeMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_EnterMaintenanceModeMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_EnterMaintenanceModeMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_EnterMaintenanceModeMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_ExitMaintenanceModeMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_ExitMaintenanceModeMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_ExitMaintenanceModeMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_ExitMaintenanceModeMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public MachineInfo[] returnval;
    }

    [MessageContract(WrapperName = "Machine_GetSummaryViews", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_GetSummaryViewsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_GetSummaryViewsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_GetSummaryViewsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public MachineSummaryView[] returnval;
    }

    [MessageContract(WrapperName = "Machine_RebuildMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RebuildMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_RebuildMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RebuildMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_RecoverMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RecoverMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_RecoverMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RecoverMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_ResetMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_ResetMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_ResetMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_ResetMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_RestartMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RestartMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public MachineId[] ids;
    }

    [MessageContract(WrapperName = "Machine_RestartMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_RestartMachinesResponse
    {
    }

    [MessageContract(WrapperName = "Machine_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public MachineId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Machine_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Machine_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Monitoring_GetDesktopCounters", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Monitoring_GetDesktopCountersRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public DesktopId[] ids;
    }

    [MessageContract(WrapperName = "Monitoring_GetDesktopCountersResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Monitoring_GetDesktopCountersResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public DesktopCounter[] returnval;
    }

    [MessageContract(WrapperName = "Monitoring_GetHealthCounters", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Monitoring_GetHealthCountersRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Monitoring_GetHealthCountersResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Monitoring_GetHealthCountersResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public HealthCounter[] returnval;
    }

    [MessageContract(WrapperName = "NetworkInterfaceCard_ListBySnapshot", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkInterfaceCard_ListBySnapshotRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public BaseImageSnapshotId baseImageSnapshot;
    }

    [MessageContract(WrapperName = "NetworkInterfaceCard_ListBySnapshotResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkInterfaceCard_ListBySnapshotResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public NetworkInterfaceCardInfo[] returnval;
    }

    [MessageContract(WrapperName = "NetworkInterfaceCard_ListByTemplate", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkInterfaceCard_ListByTemplateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VmTemplateId template;
    }

    [MessageContract(WrapperName = "NetworkInterfaceCard_ListByTemplateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkInterfaceCard_ListByTemplateResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public NetworkInterfaceCardInfo[] returnval;
    }

    [MessageContract(WrapperName = "NetworkLabel_ListByHostOrCluster", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkLabel_ListByHostOrClusterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public HostOrClusterId cluster;
    }

    [MessageContract(WrapperName = "NetworkLabel_ListByHostOrClusterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkLabel_ListByHostOrClusterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public NetworkLabelInfo[] returnval;
    }

    [MessageContract(WrapperName = "NetworkLabel_ListByNetworkLabelSpec", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkLabel_ListByNetworkLabelSpecRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public NetworkLabelSpec spec;
    }

    [MessageContract(WrapperName = "NetworkLabel_ListByNetworkLabelSpecResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkLabel_ListByNetworkLabelSpecResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public NetworkLabelInfo[] returnval;
    }

    [MessageContract(WrapperName = "NetworkProxyConfiguration_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkProxyConfiguration_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "NetworkProxyConfiguration_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class NetworkProxyConfiguration_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Performance_GetHistoricalPerformanceData", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetHistoricalPerformanceDataRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SessionId id;
    }

    [MessageContract(WrapperName = "Performance_GetHistoricalPerformanceDataResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetHistoricalPerformanceDataResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public HistoricalPerformanceData[] returnval;
    }

    [MessageContract(WrapperName = "Performance_GetProcessPerformanceData", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetProcessPerformanceDataRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SessionId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public ProcessFilter processFilter;
    }

    [MessageContract(WrapperName = "Performance_GetProcessPerformanceDataResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetProcessPerformanceDataResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ProcessPerformanceData[] returnval;
    }

    [MessageContract(WrapperName = "Performance_GetRemoteApplicationPerformanceData", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetRemoteApplicationPerformanceDataRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SessionId id;
    }

    [MessageContract(WrapperName = "Performance_GetRemoteApplicationPerformanceDataResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetRemoteApplicationPerformanceDataResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public RemoteApplicationStatistics[] returnval;
    }

    [MessageContract(WrapperName = "Performance_GetRemoteApplicationStatistics", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetRemoteApplicationStatisticsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SessionId id;
    }

    [MessageContract(WrapperName = "Performance_GetRemoteApplicationStatisticsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Performance_GetRemoteApplicationStatisticsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public RemoteApplicationStatistics[] returnval;
    }

    [MessageContract(WrapperName = "Permission_CreatePermissions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_CreatePermissionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("bases")]
        public PermissionBase[] bases;
    }

    [MessageContract(WrapperName = "Permission_CreatePermissionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_CreatePermissionsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PermissionId[] returnval;
    }

    [MessageContract(WrapperName = "Permission_DeletePermissions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_DeletePermissionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public PermissionId[] ids;
    }

    [MessageContract(WrapperName = "Permission_DeletePermissionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_DeletePermissionsResponse
    {
    }

    [MessageContract(WrapperName = "Permission_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public PermissionId[] ids;
    }

    [MessageContract(WrapperName = "Permission_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PermissionInfo[] returnval;
    }

    [MessageContract(WrapperName = "Permission_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Permission_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Permission_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PermissionInfo[] returnval;
    }

    [MessageContract(WrapperName = "PersistentDisk_PreviewRecreateMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_PreviewRecreateMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("specs")]
        public PersistentDiskRecreateMachineSpec[] specs;
    }

    [MessageContract(WrapperName = "PersistentDisk_PreviewRecreateMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_PreviewRecreateMachinesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PersistentDiskIncompatibleReasons[] returnval;
    }

    [MessageContract(WrapperName = "PersistentDisk_RecreateMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_RecreateMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("specs")]
        public PersistentDiskRecreateMachineSpec[] specs;
    }

    [MessageContract(WrapperName = "PersistentDisk_RecreateMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_RecreateMachinesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PersistentDiskRecreateMachineInfo[] returnval;
    }

    [MessageContract(WrapperName = "PersistentDisk_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public PersistentDiskId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "PersistentDisk_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PersistentDisk_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "PodFederation_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PodFederation_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "PodFederation_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PodFederation_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "PodHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PodHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "PodHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class PodHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PodHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "Policies_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public EntityId resource;
    }

    [MessageContract(WrapperName = "Policies_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PoliciesInfo[] returnval;
    }

    [MessageContract(WrapperName = "Policies_ListUnentitledPolicies", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_ListUnentitledPoliciesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Policies_ListUnentitledPoliciesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_ListUnentitledPoliciesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PoliciesInfo[] returnval;
    }

    [MessageContract(WrapperName = "Policies_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public EntityId resource;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public UserOrGroupId userOrGroup;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Policies_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Policies_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Privilege_ListSelectablePrivileges", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Privilege_ListSelectablePrivilegesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Privilege_ListSelectablePrivilegesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Privilege_ListSelectablePrivilegesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public PrivilegeInfo[] returnval;
    }

    [MessageContract(WrapperName = "QueryService_DeleteByIds", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class QueryService_DeleteByIdsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public QueryId[] ids;
    }

    [MessageContract(WrapperName = "QueryService_DeleteByIdsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class QueryService_DeleteByIdsResponse
    {
    }

    [MessageContract(WrapperName = "RADIUSAuthenticator_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RADIUSAuthenticator_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "RADIUSAuthenticator_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RADIUSAuthenticator_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public RADIUSAuthenticatorInfo[] returnval;
    }

    [MessageContract(WrapperName = "RADIUSAuthenticator_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RADIUSAuthenticator_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public RADIUSAuthenticatorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "RADIUSAuthenticator_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RADIUSAuthenticator_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "RDSServer_RecoverMachines", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RDSServer_RecoverMachinesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public RDSServerId[] ids;
    }

    [MessageContract(WrapperName = "RDSServer_RecoverMachinesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RDSServer_RecoverMachinesResponse
    {
    }

    [MessageContract(WrapperName = "RDSServer_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RDSServer_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public RDSServerId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "RDSServer_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class RDSServer_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Role_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Role_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Role_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Role_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public RoleInfo[] returnval;
    }

    [MessageContract(WrapperName = "Role_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Role_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public RoleId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Role_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Role_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "SAMLAuthenticatorHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticatorHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "SAMLAuthenticatorHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticatorHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SAMLAuthenticatorHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "SAMLAuthenticator_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticator_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "SAMLAuthenticator_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticator_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SAMLAuthenticatorInfo[] returnval;
    }

    [MessageContract(WrapperName = "SAMLAuthenticator_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticator_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SAMLAuthenticatorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "SAMLAuthenticator_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SAMLAuthenticator_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "SecondaryCredentials_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecondaryCredentials_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId ownerId;
    }

    [MessageContract(WrapperName = "SecondaryCredentials_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecondaryCredentials_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SecondaryCredentialsInfo[] returnval;
    }

    [MessageContract(WrapperName = "SecondaryCredentials_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecondaryCredentials_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SecondaryCredentialsId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "SecondaryCredentials_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecondaryCredentials_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "SecurityServerHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServerHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "SecurityServerHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServerHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SecurityServerHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "SecurityServer_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServer_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "SecurityServer_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServer_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SecurityServerInfo[] returnval;
    }

    [MessageContract(WrapperName = "SecurityServer_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServer_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SecurityServerId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "SecurityServer_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class SecurityServer_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "Session_DisconnectSessions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_DisconnectSessionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
    }

    [MessageContract(WrapperName = "Session_DisconnectSessionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_DisconnectSessionsResponse
    {
    }

    [MessageContract(WrapperName = "Session_LogoffSessions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_LogoffSessionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
    }

    [MessageContract(WrapperName = "Session_LogoffSessionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_LogoffSessionsResponse
    {
    }

    [MessageContract(WrapperName = "Session_LogoffSessionsForced", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_LogoffSessionsForcedRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
    }

    [MessageContract(WrapperName = "Session_LogoffSessionsForcedResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_LogoffSessionsForcedResponse
    {
    }

    [MessageContract(WrapperName = "Session_ResetSessions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_ResetSessionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
    }

    [MessageContract(WrapperName = "Session_ResetSessionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_ResetSessionsResponse
    {
    }

    [MessageContract(WrapperName = "Session_RestartSessions", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_RestartSessionsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
    }

    [MessageContract(WrapperName = "Session_RestartSessionsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_RestartSessionsResponse
    {
    }

    [MessageContract(WrapperName = "Session_SendMessages", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_SendMessagesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public SessionId[] ids;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public string msgType;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        public string message;
    }

    [MessageContract(WrapperName = "Session_SendMessagesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Session_SendMessagesResponse
    {
    }

    [MessageContract(WrapperName = "Site_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Site_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "Site_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Site_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public SiteInfo[] returnval;
    }

    [MessageContract(WrapperName = "Site_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Site_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public SiteId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Site_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Site_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "StorageAcceleratorHost_ListByServerDefinition", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class StorageAcceleratorHost_ListByServerDefinitionRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ServerDefinition serverDefinition;
    }

    [MessageContract(WrapperName = "StorageAcceleratorHost_ListByServerDefinitionResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class StorageAcceleratorHost_ListByServerDefinitionResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public StorageAcceleratorHostInfo[] returnval;
    }

    [MessageContract(WrapperName = "StorageAcceleratorHost_ListByVirtualCenter", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class StorageAcceleratorHost_ListByVirtualCenterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "StorageAcceleratorHost_ListByVirtualCenterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class StorageAcceleratorHost_ListByVirtualCenterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public StorageAcceleratorHostInfo[] returnval;
    }

    [MessageContract(WrapperName = "Syslog_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Syslog_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "Syslog_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class Syslog_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "URLRedirection_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class URLRedirection_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "URLRedirection_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class URLRedirection_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public URLRedirectionInfo[] returnval;
    }

    [MessageContract(WrapperName = "URLRedirection_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class URLRedirection_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public URLRedirectionId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "URLRedirection_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class URLRedirection_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "UnauthenticatedAccessUser_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UnauthenticatedAccessUser_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "UnauthenticatedAccessUser_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UnauthenticatedAccessUser_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UnauthenticatedAccessUserInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserEntitlement_CreateUserEntitlements", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_CreateUserEntitlementsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("bases")]
        public UserEntitlementBase[] bases;
    }

    [MessageContract(WrapperName = "UserEntitlement_CreateUserEntitlementsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_CreateUserEntitlementsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserEntitlementId[] returnval;
    }

    [MessageContract(WrapperName = "UserEntitlement_DeleteUserEntitlements", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_DeleteUserEntitlementsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserEntitlementId[] ids;
    }

    [MessageContract(WrapperName = "UserEntitlement_DeleteUserEntitlementsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_DeleteUserEntitlementsResponse
    {
    }

    [MessageContract(WrapperName = "UserEntitlement_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserEntitlementId[] ids;
    }

    [MessageContract(WrapperName = "UserEntitlement_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserEntitlement_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserEntitlementInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_CreateOrUpdate", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_CreateOrUpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserHomeSitesSpec spec;
    }

    [MessageContract(WrapperName = "UserHomeSite_CreateOrUpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_CreateOrUpdateResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteId[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_DeleteUserHomeSites", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_DeleteUserHomeSitesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserHomeSiteId[] ids;
    }

    [MessageContract(WrapperName = "UserHomeSite_DeleteUserHomeSitesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_DeleteUserHomeSitesResponse
    {
    }

    [MessageContract(WrapperName = "UserHomeSite_GetInfos", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_GetInfosRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        [XmlElement("ids")]
        public UserHomeSiteId[] ids;
    }

    [MessageContract(WrapperName = "UserHomeSite_GetInfosResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_GetInfosResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId userOrGroup;
    }

    [MessageContract(WrapperName = "UserHomeSite_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_Resolve", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId user;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public GlobalEntitlementId globalEntitlement;
    }

    [MessageContract(WrapperName = "UserHomeSite_ResolveResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_ResolveForGAE", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveForGAERequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId user;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public GlobalApplicationEntitlementId globalApplicationEntitlement;
    }

    [MessageContract(WrapperName = "UserHomeSite_ResolveForGAEResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveForGAEResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteInfo[] returnval;
    }

    [MessageContract(WrapperName = "UserHomeSite_ResolveHomeSites", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveHomeSitesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public UserOrGroupId id;
    }

    [MessageContract(WrapperName = "UserHomeSite_ResolveHomeSitesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class UserHomeSite_ResolveHomeSitesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UserHomeSiteResolutionInfo[] returnval;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ViewComposerDomainAdministratorInfo[] returnval;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_ListByServerDefinition", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_ListByServerDefinitionRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ServerDefinition serverDefinition;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_ListByServerDefinitionResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_ListByServerDefinitionResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ViewComposerDomainAdministratorInfo[] returnval;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ViewComposerDomainAdministratorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_UpdateByServerDefinition", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_UpdateByServerDefinitionRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ViewComposerDomainAdministratorId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public ServerDefinition serverDefinition;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 3)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_UpdateByServerDefinitionResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_UpdateByServerDefinitionResponse
    {
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_listFarmAndDesktopNames", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_listFarmAndDesktopNamesRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public ViewComposerDomainAdministratorId id;
    }

    [MessageContract(WrapperName = "ViewComposerDomainAdministrator_listFarmAndDesktopNamesResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerDomainAdministrator_listFarmAndDesktopNamesResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public string[] returnval;
    }

    [MessageContract(WrapperName = "ViewComposerHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "ViewComposerHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class ViewComposerHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public ViewComposerHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "VirtualCenterHealth_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenterHealth_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "VirtualCenterHealth_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenterHealth_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualCenterHealthInfo[] returnval;
    }

    [MessageContract(WrapperName = "VirtualCenterStatistics_listSummaryStatistics", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenterStatistics_listSummaryStatisticsRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "VirtualCenterStatistics_listSummaryStatisticsResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenterStatistics_listSummaryStatisticsResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualCenterSummaryStatistics[] returnval;
    }

    [MessageContract(WrapperName = "VirtualCenter_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
    }

    [MessageContract(WrapperName = "VirtualCenter_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualCenterInfo[] returnval;
    }

    [MessageContract(WrapperName = "VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId id;
    }

    [MessageContract(WrapperName = "VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public UnsupportedDesktopOrFarmDetails[] returnval;
    }

    [MessageContract(WrapperName = "VirtualCenter_Update", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_UpdateRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId id;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        [XmlElement("updates")]
        public MapEntry[] updates;
    }

    [MessageContract(WrapperName = "VirtualCenter_UpdateResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualCenter_UpdateResponse
    {
    }

    [MessageContract(WrapperName = "VirtualDisk_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualDisk_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 2)]
        public DatastoreId datastore;
    }

    [MessageContract(WrapperName = "VirtualDisk_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualDisk_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualDiskInfo[] returnval;
    }

    [MessageContract(WrapperName = "VirtualDisk_ListAllDisks", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualDisk_ListAllDisksRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualDiskListSpec virtualDiskListSpec;
    }

    [MessageContract(WrapperName = "VirtualDisk_ListAllDisksResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualDisk_ListAllDisksResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualDiskInfo[] returnval;
    }

    [MessageContract(WrapperName = "VirtualMachine_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualMachine_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "VirtualMachine_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VirtualMachine_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VirtualMachineInfo[] returnval;
    }

    [MessageContract(WrapperName = "VmTemplate_List", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VmTemplate_ListRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public VirtualCenterId virtualCenter;
    }

    [MessageContract(WrapperName = "VmTemplate_ListResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VmTemplate_ListResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VmTemplateInfo[] returnval;
    }

    [MessageContract(WrapperName = "VmTemplate_ListByDatacenter", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VmTemplate_ListByDatacenterRequest
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        public ManagedObjectReference _this;
        [MessageBodyMember(Namespace = "urn:vdi", Order = 1)]
        public DatacenterId datacenter;
    }

    [MessageContract(WrapperName = "VmTemplate_ListByDatacenterResponse", WrapperNamespace = "urn:vdi", IsWrapped = true)]
    public partial class VmTemplate_ListByDatacenterResponse
    {
        [MessageBodyMember(Namespace = "urn:vdi", Order = 0)]
        [XmlElement("returnval")]
        public VmTemplateInfo[] returnval;
    }
}
