// The View API's service contract, as the generated client viewApiPortTypeClient calls it: each
// operation sends its arguments in an element named after it in urn:vdi, and the answer comes
// back in {operation}Response as returnval.
using System.ServiceModel;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [ServiceContract(Namespace = "urn:vdi", ConfigurationName = "ViewApiService.viewApiPortType")]
    public interface viewApiPortType
    {
        [OperationContract(Action = "urn:vdi/ADContainer_ListByDomain", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADContainer_ListByDomainResponse ADContainer_ListByDomain(ADContainer_ListByDomainRequest request);

        [OperationContract(Action = "urn:vdi/ADContainer_ListByViewComposerDomainAdministrator", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADContainer_ListByViewComposerDomainAdministratorResponse ADContainer_ListByViewComposerDomainAdministrator(ADContainer_ListByViewComposerDomainAdministratorRequest request);

        [OperationContract(Action = "urn:vdi/ADDomainHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADDomainHealth_ListResponse ADDomainHealth_List(ADDomainHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/ADDomain_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADDomain_ListResponse ADDomain_List(ADDomain_ListRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ADUserOrGroupInfo ADUserOrGroup_Get(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetEntitlementGroups", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADUserOrGroup_GetEntitlementGroupsResponse ADUserOrGroup_GetEntitlementGroups(ADUserOrGroup_GetEntitlementGroupsRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADUserOrGroup_GetInfosResponse ADUserOrGroup_GetInfos(ADUserOrGroup_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ADUserOrGroupSummaryView ADUserOrGroup_GetSummaryView(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADUserOrGroup_GetSummaryViewsResponse ADUserOrGroup_GetSummaryViews(ADUserOrGroup_GetSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ADUserOrGroupView ADUserOrGroup_GetView(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_GetViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADUserOrGroup_GetViewsResponse ADUserOrGroup_GetViews(ADUserOrGroup_GetViewsRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_Refresh", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ADUserOrGroupSummaryView ADUserOrGroup_Refresh(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_RefreshUsersOrGroups", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ADUserOrGroup_RefreshUsersOrGroupsResponse ADUserOrGroup_RefreshUsersOrGroups(ADUserOrGroup_RefreshUsersOrGroupsRequest request);

        [OperationContract(Action = "urn:vdi/ADUserOrGroup_ValidateCredentials", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ADUserOrGroup_ValidateCredentials(ManagedObjectReference _this, ADUserCredentialSpec adUserCredentialSpec);

        [OperationContract(Action = "urn:vdi/AccessGroup_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AccessGroupId AccessGroup_Create(ManagedObjectReference _this, AccessGroupBase @base);

        [OperationContract(Action = "urn:vdi/AccessGroup_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AccessGroup_Delete(ManagedObjectReference _this, AccessGroupId entityId);

        [OperationContract(Action = "urn:vdi/AccessGroup_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AccessGroupInfo AccessGroup_Get(ManagedObjectReference _this, AccessGroupId id);

        [OperationContract(Action = "urn:vdi/AccessGroup_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AccessGroup_ListResponse AccessGroup_List(AccessGroup_ListRequest request);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AdminUserOrGroupInfo AdminUserOrGroup_Get(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_GetLoginView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AdminUserOrGroupLoginView AdminUserOrGroup_GetLoginView(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_GetLoginViewById", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AdminUserOrGroupLoginView AdminUserOrGroup_GetLoginViewById(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_GetView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        AdminUserOrGroupView AdminUserOrGroup_GetView(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AdminUserOrGroup_ListResponse AdminUserOrGroup_List(AdminUserOrGroup_ListRequest request);

        [OperationContract(Action = "urn:vdi/AdminUserOrGroup_ListViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AdminUserOrGroup_ListViewsResponse AdminUserOrGroup_ListViews(AdminUserOrGroup_ListViewsRequest request);

        [OperationContract(Action = "urn:vdi/AdvancedSettings_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AdvancedSettings_GetResponse AdvancedSettings_Get(AdvancedSettings_GetRequest request);

        [OperationContract(Action = "urn:vdi/AdvancedSettings_Perform", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AdvancedSettings_PerformResponse AdvancedSettings_Perform(AdvancedSettings_PerformRequest request);

        [OperationContract(Action = "urn:vdi/AdvancedSettings_Set", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        AdvancedSettings_SetResponse AdvancedSettings_Set(AdvancedSettings_SetRequest request);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_CreateAndAssociate", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ApplicationIconId ApplicationIcon_CreateAndAssociate(ManagedObjectReference _this, ApplicationIconSpec spec);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ApplicationIconInfo ApplicationIcon_Get(ManagedObjectReference _this, ApplicationIconId id);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_GetByApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ApplicationIcon_GetByApplicationsResponse ApplicationIcon_GetByApplications(ApplicationIcon_GetByApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ApplicationIcon_GetInfosResponse ApplicationIcon_GetInfos(ApplicationIcon_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_GetSummaryViewByApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ApplicationIcon_GetSummaryViewByApplicationsResponse ApplicationIcon_GetSummaryViewByApplications(ApplicationIcon_GetSummaryViewByApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_RemoveAssociations", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ApplicationIcon_RemoveAssociationsResponse ApplicationIcon_RemoveAssociations(ApplicationIcon_RemoveAssociationsRequest request);

        [OperationContract(Action = "urn:vdi/ApplicationIcon_UpdateAssociations", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ApplicationIcon_UpdateAssociationsResponse ApplicationIcon_UpdateAssociations(ApplicationIcon_UpdateAssociationsRequest request);

        [OperationContract(Action = "urn:vdi/Application_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ApplicationId Application_Create(ManagedObjectReference _this, ApplicationSpec spec);

        [OperationContract(Action = "urn:vdi/Application_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Application_Delete(ManagedObjectReference _this, ApplicationId id);

        [OperationContract(Action = "urn:vdi/Application_DeleteApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Application_DeleteApplicationsResponse Application_DeleteApplications(Application_DeleteApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/Application_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ApplicationInfo Application_Get(ManagedObjectReference _this, ApplicationId id);

        [OperationContract(Action = "urn:vdi/Application_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ApplicationSummaryView Application_GetSummaryView(ManagedObjectReference _this, ApplicationId id);

        [OperationContract(Action = "urn:vdi/Application_GetSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Application_GetSummaryViewsResponse Application_GetSummaryViews(Application_GetSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/Application_ListGAECompatibleApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Application_ListGAECompatibleApplicationsResponse Application_ListGAECompatibleApplications(Application_ListGAECompatibleApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/Application_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Application_UpdateResponse Application_Update(Application_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/AuthenticationManager_Login", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AuthenticationManager_Login(ManagedObjectReference _this, string username, SecureString password, string domain);

        [OperationContract(Action = "urn:vdi/AuthenticationManager_LoginByToken", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AuthenticationManager_LoginByToken(ManagedObjectReference _this, JwtTokenData data);

        [OperationContract(Action = "urn:vdi/AuthenticationManager_Logout", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AuthenticationManager_Logout(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/AuthenticationManager_SetLocale", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void AuthenticationManager_SetLocale(ManagedObjectReference _this, string locale);

        [OperationContract(Action = "urn:vdi/BaseImageSnapshot_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        BaseImageSnapshot_ListResponse BaseImageSnapshot_List(BaseImageSnapshot_ListRequest request);

        [OperationContract(Action = "urn:vdi/BaseImageVm_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        BaseImageVmInfo BaseImageVm_Get(ManagedObjectReference _this, BaseImageVmId id);

        [OperationContract(Action = "urn:vdi/BaseImageVm_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        BaseImageVm_ListResponse BaseImageVm_List(BaseImageVm_ListRequest request);

        [OperationContract(Action = "urn:vdi/BaseImageVm_ListByDatacenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        BaseImageVm_ListByDatacenterResponse BaseImageVm_ListByDatacenter(BaseImageVm_ListByDatacenterRequest request);

        [OperationContract(Action = "urn:vdi/CEIP_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CEIPInfo CEIP_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/CEIP_SetLoginType", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void CEIP_SetLoginType(ManagedObjectReference _this, CEIPLoginTypeSpec type);

        [OperationContract(Action = "urn:vdi/CEIP_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CEIP_UpdateResponse CEIP_Update(CEIP_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/CategoryFolder_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CategoryFolder_ListResponse CategoryFolder_List(CategoryFolder_ListRequest request);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnectorHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateSSOConnectorHealthInfo CertificateSSOConnectorHealth_Get(ManagedObjectReference _this, CertificateSSOConnectorId id);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnectorHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CertificateSSOConnectorHealth_ListResponse CertificateSSOConnectorHealth_List(CertificateSSOConnectorHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnector_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateSSOConnectorId CertificateSSOConnector_Create(ManagedObjectReference _this, CertificateSSOConnectorSpec spec);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnector_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void CertificateSSOConnector_Delete(ManagedObjectReference _this, CertificateSSOConnectorId id);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnector_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateSSOConnectorInfo CertificateSSOConnector_Get(ManagedObjectReference _this, CertificateSSOConnectorId id);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnector_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CertificateSSOConnector_ListResponse CertificateSSOConnector_List(CertificateSSOConnector_ListRequest request);

        [OperationContract(Action = "urn:vdi/CertificateSSOConnector_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CertificateSSOConnector_UpdateResponse CertificateSSOConnector_Update(CertificateSSOConnector_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/CertificateSSOEnrollmentServer_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateSSOEnrollmentServerInfo CertificateSSOEnrollmentServer_Get(ManagedObjectReference _this, CertificateSSOEnrollmentServerId id);

        [OperationContract(Action = "urn:vdi/CertificateSSOEnrollmentServer_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CertificateSSOEnrollmentServer_ListResponse CertificateSSOEnrollmentServer_List(CertificateSSOEnrollmentServer_ListRequest request);

        [OperationContract(Action = "urn:vdi/Certificate_Validate", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateData Certificate_Validate(ManagedObjectReference _this, object spec);

        [OperationContract(Action = "urn:vdi/Certificate_ValidateViewComposerLocalToVC", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        CertificateData Certificate_ValidateViewComposerLocalToVC(ManagedObjectReference _this, ViewComposerWithVCSpec spec);

        [OperationContract(Action = "urn:vdi/Cluster_GetPublicKey", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        Cluster_KeyInfo Cluster_GetPublicKey(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/ConnectionServerHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ConnectionServerHealthInfo ConnectionServerHealth_Get(ManagedObjectReference _this, ConnectionServerId id);

        [OperationContract(Action = "urn:vdi/ConnectionServerHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectionServerHealth_ListResponse ConnectionServerHealth_List(ConnectionServerHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/ConnectionServer_BackupNow", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ConnectionServer_BackupNow(ManagedObjectReference _this, ConnectionServerId id);

        [OperationContract(Action = "urn:vdi/ConnectionServer_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ConnectionServerInfo ConnectionServer_Get(ManagedObjectReference _this, ConnectionServerId id);

        [OperationContract(Action = "urn:vdi/ConnectionServer_GetKnownDomains", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectionServer_GetKnownDomainsResponse ConnectionServer_GetKnownDomains(ConnectionServer_GetKnownDomainsRequest request);

        [OperationContract(Action = "urn:vdi/ConnectionServer_GetTags", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectionServer_GetTagsResponse ConnectionServer_GetTags(ConnectionServer_GetTagsRequest request);

        [OperationContract(Action = "urn:vdi/ConnectionServer_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectionServer_ListResponse ConnectionServer_List(ConnectionServer_ListRequest request);

        [OperationContract(Action = "urn:vdi/ConnectionServer_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ConnectionServer_UpdateResponse ConnectionServer_Update(ConnectionServer_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/CustomizationSpec_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        CustomizationSpec_ListResponse CustomizationSpec_List(CustomizationSpec_ListRequest request);

        [OperationContract(Action = "urn:vdi/Datacenter_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datacenter_ListResponse Datacenter_List(Datacenter_ListRequest request);

        [OperationContract(Action = "urn:vdi/DatastorePath_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DatastorePath_ListResponse DatastorePath_List(DatastorePath_ListRequest request);

        [OperationContract(Action = "urn:vdi/Datastore_GetDatastoreRequirements", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datastore_GetDatastoreRequirementsResponse Datastore_GetDatastoreRequirements(Datastore_GetDatastoreRequirementsRequest request);

        [OperationContract(Action = "urn:vdi/Datastore_GetUsage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datastore_GetUsageResponse Datastore_GetUsage(Datastore_GetUsageRequest request);

        [OperationContract(Action = "urn:vdi/Datastore_ListDatastoreClustersByHostOrCluster", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datastore_ListDatastoreClustersByHostOrClusterResponse Datastore_ListDatastoreClustersByHostOrCluster(Datastore_ListDatastoreClustersByHostOrClusterRequest request);

        [OperationContract(Action = "urn:vdi/Datastore_ListDatastoresByDesktopOrFarm", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datastore_ListDatastoresByDesktopOrFarmResponse Datastore_ListDatastoresByDesktopOrFarm(Datastore_ListDatastoresByDesktopOrFarmRequest request);

        [OperationContract(Action = "urn:vdi/Datastore_ListDatastoresByHostOrCluster", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Datastore_ListDatastoresByHostOrClusterResponse Datastore_ListDatastoresByHostOrCluster(Datastore_ListDatastoresByHostOrClusterRequest request);

        [OperationContract(Action = "urn:vdi/DesktopHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopHealthInfo DesktopHealth_Get(ManagedObjectReference _this, DesktopId id);

        [OperationContract(Action = "urn:vdi/DesktopTask_Cancel", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void DesktopTask_Cancel(ManagedObjectReference _this, DesktopTaskId id);

        [OperationContract(Action = "urn:vdi/DesktopTask_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopTaskInfo DesktopTask_Get(ManagedObjectReference _this, DesktopTaskId id);

        [OperationContract(Action = "urn:vdi/DesktopTask_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        DesktopTask_ListResponse DesktopTask_List(DesktopTask_ListRequest request);

        [OperationContract(Action = "urn:vdi/DesktopTask_Pause", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void DesktopTask_Pause(ManagedObjectReference _this, DesktopTaskId id);

        [OperationContract(Action = "urn:vdi/DesktopTask_Resume", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void DesktopTask_Resume(ManagedObjectReference _this, DesktopTaskId id, ResumeTaskSpec resumeTaskSpec);

        [OperationContract(Action = "urn:vdi/Desktop_AddMachineToManualDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_AddMachineToManualDesktop(ManagedObjectReference _this, DesktopId id, MachineId machine);

        [OperationContract(Action = "urn:vdi/Desktop_AddMachineToSpecifiedNamingDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_AddMachineToSpecifiedNamingDesktop(ManagedObjectReference _this, DesktopId id, DesktopSpecifiedName specifiedName);

        [OperationContract(Action = "urn:vdi/Desktop_AddMachinesToManualDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_AddMachinesToManualDesktopResponse Desktop_AddMachinesToManualDesktop(Desktop_AddMachinesToManualDesktopRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_AddMachinesToSpecifiedNamingDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_AddMachinesToSpecifiedNamingDesktopResponse Desktop_AddMachinesToSpecifiedNamingDesktop(Desktop_AddMachinesToSpecifiedNamingDesktopRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_CancelScheduledPushImage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_CancelScheduledPushImage(ManagedObjectReference _this, DesktopId id);

        [OperationContract(Action = "urn:vdi/Desktop_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopId Desktop_Create(ManagedObjectReference _this, DesktopSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_Delete(ManagedObjectReference _this, DesktopId id, DesktopDeleteSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_DiscoverInstalledApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_DiscoverInstalledApplicationsResponse Desktop_DiscoverInstalledApplications(Desktop_DiscoverInstalledApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopInfo Desktop_Get(ManagedObjectReference _this, DesktopId id);

        [OperationContract(Action = "urn:vdi/Desktop_GetByNamingPattern", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopInfo Desktop_GetByNamingPattern(ManagedObjectReference _this, string namingPattern);

        [OperationContract(Action = "urn:vdi/Desktop_GetDetailView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopDetailView Desktop_GetDetailView(ManagedObjectReference _this, DesktopId id);

        [OperationContract(Action = "urn:vdi/Desktop_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DesktopSummaryView Desktop_GetSummaryView(ManagedObjectReference _this, DesktopId id);

        [OperationContract(Action = "urn:vdi/Desktop_GetSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_GetSummaryViewsResponse Desktop_GetSummaryViews(Desktop_GetSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_ImageManagementSchedulePushImage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_ImageManagementSchedulePushImage(ManagedObjectReference _this, DesktopId id, DesktopImageManagementPushImageSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_ListGECompatibleDesktops", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_ListGECompatibleDesktopsResponse Desktop_ListGECompatibleDesktops(Desktop_ListGECompatibleDesktopsRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_Rebalance", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_Rebalance(ManagedObjectReference _this, DesktopId id, DesktopRebalanceSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_Recompose", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_Recompose(ManagedObjectReference _this, DesktopId id, DesktopRecomposeSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_Refresh", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_Refresh(ManagedObjectReference _this, DesktopId id, DesktopRefreshSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_RemoveMachineFromManualDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_RemoveMachineFromManualDesktop(ManagedObjectReference _this, DesktopId id, MachineId machine);

        [OperationContract(Action = "urn:vdi/Desktop_RemoveMachinesFromManualDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_RemoveMachinesFromManualDesktopResponse Desktop_RemoveMachinesFromManualDesktop(Desktop_RemoveMachinesFromManualDesktopRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_SchedulePushImage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Desktop_SchedulePushImage(ManagedObjectReference _this, DesktopId id, DesktopPushImageSpec spec);

        [OperationContract(Action = "urn:vdi/Desktop_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_UpdateResponse Desktop_Update(Desktop_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_ValidateInstalledApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_ValidateInstalledApplicationsResponse Desktop_ValidateInstalledApplications(Desktop_ValidateInstalledApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/Desktop_ValidateVmNamesInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Desktop_ValidateVmNamesInfoResponse Desktop_ValidateVmNamesInfo(Desktop_ValidateVmNamesInfoRequest request);

        [OperationContract(Action = "urn:vdi/DiagOperation_Send", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DiagOperationResponse DiagOperation_Send(ManagedObjectReference _this, DiagOperationRequest request);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EntitledUserOrGroupInfo EntitledUserOrGroup_Get(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_GetGlobalSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EntitledUserOrGroupGlobalSummaryView EntitledUserOrGroup_GetGlobalSummaryView(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_GetGlobalSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        EntitledUserOrGroup_GetGlobalSummaryViewsResponse EntitledUserOrGroup_GetGlobalSummaryViews(EntitledUserOrGroup_GetGlobalSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        EntitledUserOrGroup_GetInfosResponse EntitledUserOrGroup_GetInfos(EntitledUserOrGroup_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_GetLocalSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EntitledUserOrGroupLocalSummaryView EntitledUserOrGroup_GetLocalSummaryView(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/EntitledUserOrGroup_GetLocalSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        EntitledUserOrGroup_GetLocalSummaryViewsResponse EntitledUserOrGroup_GetLocalSummaryViews(EntitledUserOrGroup_GetLocalSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/EventDatabaseHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EventDatabaseHealthInfo EventDatabaseHealth_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/EventDatabase_Clear", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void EventDatabase_Clear(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/EventDatabase_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EventDatabaseInfo EventDatabase_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/EventDatabase_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        EventDatabase_UpdateResponse EventDatabase_Update(EventDatabase_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/FarmHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        FarmHealthInfo FarmHealth_Get(ManagedObjectReference _this, FarmId id);

        [OperationContract(Action = "urn:vdi/Farm_AddRDSServers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Farm_AddRDSServersResponse Farm_AddRDSServers(Farm_AddRDSServersRequest request);

        [OperationContract(Action = "urn:vdi/Farm_CancelScheduleMaintenance", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Farm_CancelScheduleMaintenance(ManagedObjectReference _this, FarmId id, string maintenanceMode);

        [OperationContract(Action = "urn:vdi/Farm_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        FarmId Farm_Create(ManagedObjectReference _this, FarmSpec spec);

        [OperationContract(Action = "urn:vdi/Farm_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Farm_Delete(ManagedObjectReference _this, FarmId id);

        [OperationContract(Action = "urn:vdi/Farm_DiscoverInstalledApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Farm_DiscoverInstalledApplicationsResponse Farm_DiscoverInstalledApplications(Farm_DiscoverInstalledApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/Farm_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        FarmInfo Farm_Get(ManagedObjectReference _this, FarmId id);

        [OperationContract(Action = "urn:vdi/Farm_GetByNamingPattern", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        FarmInfo Farm_GetByNamingPattern(ManagedObjectReference _this, string namingPattern);

        [OperationContract(Action = "urn:vdi/Farm_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        FarmSummaryView Farm_GetSummaryView(ManagedObjectReference _this, FarmId id);

        [OperationContract(Action = "urn:vdi/Farm_ImageManagementScheduleMaintenance", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Farm_ImageManagementScheduleMaintenance(ManagedObjectReference _this, FarmId id, FarmMaintenanceSpec spec);

        [OperationContract(Action = "urn:vdi/Farm_Recompose", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Farm_Recompose(ManagedObjectReference _this, FarmId id, FarmRecomposeSpec spec);

        [OperationContract(Action = "urn:vdi/Farm_RemoveRDSServers", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Farm_RemoveRDSServersResponse Farm_RemoveRDSServers(Farm_RemoveRDSServersRequest request);

        [OperationContract(Action = "urn:vdi/Farm_ScheduleMaintenance", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Farm_ScheduleMaintenance(ManagedObjectReference _this, FarmId id, FarmMaintenanceSpec spec);

        [OperationContract(Action = "urn:vdi/Farm_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Farm_UpdateResponse Farm_Update(Farm_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Farm_ValidateInstalledApplications", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Farm_ValidateInstalledApplicationsResponse Farm_ValidateInstalledApplications(Farm_ValidateInstalledApplicationsRequest request);

        [OperationContract(Action = "urn:vdi/GatewayAccessUserOrGroup_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserOrGroupId GatewayAccessUserOrGroup_Create(ManagedObjectReference _this, GatewayAccessUserOrGroupData data);

        [OperationContract(Action = "urn:vdi/GatewayAccessUserOrGroup_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GatewayAccessUserOrGroup_Delete(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/GatewayAccessUserOrGroup_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GatewayAccessUserOrGroupInfo GatewayAccessUserOrGroup_Get(ManagedObjectReference _this, UserOrGroupId id);

        [OperationContract(Action = "urn:vdi/GatewayAccessUserOrGroup_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GatewayAccessUserOrGroup_ListResponse GatewayAccessUserOrGroup_List(GatewayAccessUserOrGroup_ListRequest request);

        [OperationContract(Action = "urn:vdi/GatewayHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GatewayHealthInfo GatewayHealth_Get(ManagedObjectReference _this, GatewayId id);

        [OperationContract(Action = "urn:vdi/GatewayHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GatewayHealth_ListResponse GatewayHealth_List(GatewayHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/Gateway_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GatewayInfo Gateway_Get(ManagedObjectReference _this, GatewayId id);

        [OperationContract(Action = "urn:vdi/Gateway_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Gateway_ListResponse Gateway_List(Gateway_ListRequest request);

        [OperationContract(Action = "urn:vdi/Gateway_Register", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GatewayId Gateway_Register(ManagedObjectReference _this, GatewaySpec spec);

        [OperationContract(Action = "urn:vdi/Gateway_Unregister", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Gateway_Unregister(ManagedObjectReference _this, GatewayId id);

        [OperationContract(Action = "urn:vdi/GlobalApplicationEntitlement_AddApplicationsToGAE", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalApplicationEntitlement_AddApplicationsToGAEResponse GlobalApplicationEntitlement_AddApplicationsToGAE(GlobalApplicationEntitlement_AddApplicationsToGAERequest request);

        [OperationContract(Action = "urn:vdi/GlobalApplicationEntitlement_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalApplicationEntitlementId GlobalApplicationEntitlement_Create(ManagedObjectReference _this, GlobalApplicationEntitlementBase @base);

        [OperationContract(Action = "urn:vdi/GlobalApplicationEntitlement_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GlobalApplicationEntitlement_Delete(ManagedObjectReference _this, GlobalApplicationEntitlementId id);

        [OperationContract(Action = "urn:vdi/GlobalApplicationEntitlement_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalApplicationEntitlementInfo GlobalApplicationEntitlement_Get(ManagedObjectReference _this, GlobalApplicationEntitlementId id);

        [OperationContract(Action = "urn:vdi/GlobalApplicationEntitlement_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalApplicationEntitlement_UpdateResponse GlobalApplicationEntitlement_Update(GlobalApplicationEntitlement_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_AddDesktopsToGE", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_AddDesktopsToGEResponse GlobalEntitlement_AddDesktopsToGE(GlobalEntitlement_AddDesktopsToGERequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalEntitlementId GlobalEntitlement_Create(ManagedObjectReference _this, GlobalEntitlementBase @base);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GlobalEntitlement_Delete(ManagedObjectReference _this, GlobalEntitlementId id);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalEntitlementInfo GlobalEntitlement_Get(ManagedObjectReference _this, GlobalEntitlementId id);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalEntitlementSummaryView GlobalEntitlement_GetSummaryView(ManagedObjectReference _this, GlobalEntitlementId id);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_GetSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_GetSummaryViewsResponse GlobalEntitlement_GetSummaryViews(GlobalEntitlement_GetSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_ListCompatibleBackupGAEs", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_ListCompatibleBackupGAEsResponse GlobalEntitlement_ListCompatibleBackupGAEs(GlobalEntitlement_ListCompatibleBackupGAEsRequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_ListCompatibleBackupGEs", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_ListCompatibleBackupGEsResponse GlobalEntitlement_ListCompatibleBackupGEs(GlobalEntitlement_ListCompatibleBackupGEsRequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_RemoveDesktopsFromGE", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_RemoveDesktopsFromGEResponse GlobalEntitlement_RemoveDesktopsFromGE(GlobalEntitlement_RemoveDesktopsFromGERequest request);

        [OperationContract(Action = "urn:vdi/GlobalEntitlement_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalEntitlement_UpdateResponse GlobalEntitlement_Update(GlobalEntitlement_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void GlobalSessionQueryService_Delete(ManagedObjectReference _this, QueryId id);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_GetCount", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalSessionQueryService_GetCountResponse GlobalSessionQueryService_GetCount(GlobalSessionQueryService_GetCountRequest request);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_GetCountWithSpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalSessionQueryService_GetCountWithSpecResponse GlobalSessionQueryService_GetCountWithSpec(GlobalSessionQueryService_GetCountWithSpecRequest request);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_GetNext", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_GetNext(ManagedObjectReference _this, QueryId id);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_QueryByBrokeringPod", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_QueryByBrokeringPod(ManagedObjectReference _this, PodId pod, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_QueryByDesktop", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_QueryByDesktop(ManagedObjectReference _this, DesktopId desktop, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_QueryByPod", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_QueryByPod(ManagedObjectReference _this, PodId pod, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_QueryByUser", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_QueryByUser(ManagedObjectReference _this, UserOrGroupId user, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize);

        [OperationContract(Action = "urn:vdi/GlobalSessionQueryService_QueryWithSpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults GlobalSessionQueryService_QueryWithSpec(ManagedObjectReference _this, GlobalSessionQueryServiceQuerySpec querySpec);

        [OperationContract(Action = "urn:vdi/GlobalSettings_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalSettingsInfo GlobalSettings_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/GlobalSettings_GetEnvironmentSettings", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        EnvironmentSettings GlobalSettings_GetEnvironmentSettings(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/GlobalSettings_GetFeatureSettings", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalFeatureSettings GlobalSettings_GetFeatureSettings(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/GlobalSettings_GetPreLogonSettings", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GlobalPreLogonSettings GlobalSettings_GetPreLogonSettings(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/GlobalSettings_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        GlobalSettings_UpdateResponse GlobalSettings_Update(GlobalSettings_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/HostOrCluster_GetHostOrClusterTree", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        HostOrClusterTreeNode HostOrCluster_GetHostOrClusterTree(ManagedObjectReference _this, DatacenterId datacenter);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_CreateAssets", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementAsset_CreateAssetsResponse ImageManagementAsset_CreateAssets(ImageManagementAsset_CreateAssetsRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ImageManagementAsset_Delete(ManagedObjectReference _this, ImageManagementAssetId id);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ImageManagementAssetInfo ImageManagementAsset_Get(ManagedObjectReference _this, ImageManagementAssetId id);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_GetByImageManagementTagAndVirtualCenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ImageManagementAssetInfo ImageManagementAsset_GetByImageManagementTagAndVirtualCenter(ManagedObjectReference _this, ImageManagementTagId imageManagementTag, VirtualCenterId virtualCenter);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_ListByImageManagementVersion", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementAsset_ListByImageManagementVersionResponse ImageManagementAsset_ListByImageManagementVersion(ImageManagementAsset_ListByImageManagementVersionRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementAsset_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementAsset_UpdateResponse ImageManagementAsset_Update(ImageManagementAsset_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementStream_CreateStreams", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementStream_CreateStreamsResponse ImageManagementStream_CreateStreams(ImageManagementStream_CreateStreamsRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementStream_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ImageManagementStream_Delete(ManagedObjectReference _this, ImageManagementStreamId id);

        [OperationContract(Action = "urn:vdi/ImageManagementStream_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ImageManagementStreamInfo ImageManagementStream_Get(ManagedObjectReference _this, ImageManagementStreamId id);

        [OperationContract(Action = "urn:vdi/ImageManagementStream_ListBySpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementStream_ListBySpecResponse ImageManagementStream_ListBySpec(ImageManagementStream_ListBySpecRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementStream_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementStream_UpdateResponse ImageManagementStream_Update(ImageManagementStream_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementTag_CreateTags", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementTag_CreateTagsResponse ImageManagementTag_CreateTags(ImageManagementTag_CreateTagsRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementTag_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ImageManagementTag_Delete(ManagedObjectReference _this, ImageManagementTagId id);

        [OperationContract(Action = "urn:vdi/ImageManagementTag_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ImageManagementTagInfo ImageManagementTag_Get(ManagedObjectReference _this, ImageManagementTagId id);

        [OperationContract(Action = "urn:vdi/ImageManagementTag_ListBySpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementTag_ListBySpecResponse ImageManagementTag_ListBySpec(ImageManagementTag_ListBySpecRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementTag_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementTag_UpdateResponse ImageManagementTag_Update(ImageManagementTag_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementVersion_CreateVersions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementVersion_CreateVersionsResponse ImageManagementVersion_CreateVersions(ImageManagementVersion_CreateVersionsRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementVersion_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ImageManagementVersion_Delete(ManagedObjectReference _this, ImageManagementVersionId id);

        [OperationContract(Action = "urn:vdi/ImageManagementVersion_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ImageManagementVersionInfo ImageManagementVersion_Get(ManagedObjectReference _this, ImageManagementVersionId id);

        [OperationContract(Action = "urn:vdi/ImageManagementVersion_ListByImageManagementStream", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementVersion_ListByImageManagementStreamResponse ImageManagementVersion_ListByImageManagementStream(ImageManagementVersion_ListByImageManagementStreamRequest request);

        [OperationContract(Action = "urn:vdi/ImageManagementVersion_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ImageManagementVersion_UpdateResponse ImageManagementVersion_Update(ImageManagementVersion_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/InstantCloneEngineDomainAdministrator_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        InstantCloneEngineDomainAdministratorId InstantCloneEngineDomainAdministrator_Create(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorSpec spec);

        [OperationContract(Action = "urn:vdi/InstantCloneEngineDomainAdministrator_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void InstantCloneEngineDomainAdministrator_Delete(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorId id);

        [OperationContract(Action = "urn:vdi/InstantCloneEngineDomainAdministrator_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        InstantCloneEngineDomainAdministratorInfo InstantCloneEngineDomainAdministrator_Get(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorId id);

        [OperationContract(Action = "urn:vdi/InstantCloneEngineDomainAdministrator_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        InstantCloneEngineDomainAdministrator_ListResponse InstantCloneEngineDomainAdministrator_List(InstantCloneEngineDomainAdministrator_ListRequest request);

        [OperationContract(Action = "urn:vdi/InstantCloneEngineDomainAdministrator_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        InstantCloneEngineDomainAdministrator_UpdateResponse InstantCloneEngineDomainAdministrator_Update(InstantCloneEngineDomainAdministrator_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/JwtToken_Generate", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        JwtTokenInfo JwtToken_Generate(ManagedObjectReference _this, JwtTokenGenerationSpec spec);

        [OperationContract(Action = "urn:vdi/JwtToken_GetPublicKeys", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        JwtToken_GetPublicKeysResponse JwtToken_GetPublicKeys(JwtToken_GetPublicKeysRequest request);

        [OperationContract(Action = "urn:vdi/License_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        LicenseInfo License_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/License_Set", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void License_Set(ManagedObjectReference _this, string licenseKey);

        [OperationContract(Action = "urn:vdi/LogCollector_Clean", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_CleanResponse LogCollector_Clean(LogCollector_CleanRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_Collect", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_CollectResponse LogCollector_Collect(LogCollector_CollectRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_GetDownloadURL", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_GetDownloadURLResponse LogCollector_GetDownloadURL(LogCollector_GetDownloadURLRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_GetTaskInfo", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_GetTaskInfoResponse LogCollector_GetTaskInfo(LogCollector_GetTaskInfoRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_GetTaskInfoById", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_GetTaskInfoByIdResponse LogCollector_GetTaskInfoById(LogCollector_GetTaskInfoByIdRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_ListResponse LogCollector_List(LogCollector_ListRequest request);

        [OperationContract(Action = "urn:vdi/LogCollector_Purge", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        LogCollector_PurgeResponse LogCollector_Purge(LogCollector_PurgeRequest request);

        [OperationContract(Action = "urn:vdi/LogonTiming_GetClientLogonTimingData", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string LogonTiming_GetClientLogonTimingData(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Machine_CancelTasks", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_CancelTasksResponse Machine_CancelTasks(Machine_CancelTasksRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_Delete(ManagedObjectReference _this, MachineId id, MachineDeleteSpec spec);

        [OperationContract(Action = "urn:vdi/Machine_DeleteMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_DeleteMachinesResponse Machine_DeleteMachines(Machine_DeleteMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_EnterMaintenanceMode", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_EnterMaintenanceMode(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_EnterMaintenanceModeMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_EnterMaintenanceModeMachinesResponse Machine_EnterMaintenanceModeMachines(Machine_EnterMaintenanceModeMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_ExitMaintenanceMode", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_ExitMaintenanceMode(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_ExitMaintenanceModeMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_ExitMaintenanceModeMachinesResponse Machine_ExitMaintenanceModeMachines(Machine_ExitMaintenanceModeMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MachineInfo Machine_Get(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_GetInfosResponse Machine_GetInfos(Machine_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/Machine_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MachineSummaryView Machine_GetSummaryView(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_GetSummaryViews", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_GetSummaryViewsResponse Machine_GetSummaryViews(Machine_GetSummaryViewsRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Rebuild", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_Rebuild(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_RebuildMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_RebuildMachinesResponse Machine_RebuildMachines(Machine_RebuildMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Recover", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_Recover(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_RecoverMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_RecoverMachinesResponse Machine_RecoverMachines(Machine_RecoverMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Register", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MachineRegisterResult Machine_Register(ManagedObjectReference _this, MachineRegisterSpec spec);

        [OperationContract(Action = "urn:vdi/Machine_Reset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_Reset(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_ResetMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_ResetMachinesResponse Machine_ResetMachines(Machine_ResetMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Restart", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Machine_Restart(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/Machine_RestartMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_RestartMachinesResponse Machine_RestartMachines(Machine_RestartMachinesRequest request);

        [OperationContract(Action = "urn:vdi/Machine_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Machine_UpdateResponse Machine_Update(Machine_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/MessageClient_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        MessageClient_CreateResponse MessageClient_Create(MessageClient_CreateRequest request);

        [OperationContract(Action = "urn:vdi/MessageClient_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MessageClientInfo MessageClient_Delete(ManagedObjectReference _this, MessageClientId id);

        [OperationContract(Action = "urn:vdi/MessageClient_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MessageClientInfo MessageClient_Get(ManagedObjectReference _this, MessageClientId id);

        [OperationContract(Action = "urn:vdi/MessageClient_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        MessageClient_UpdateResponse MessageClient_Update(MessageClient_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Monitoring_GetDesktopCounters", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Monitoring_GetDesktopCountersResponse Monitoring_GetDesktopCounters(Monitoring_GetDesktopCountersRequest request);

        [OperationContract(Action = "urn:vdi/Monitoring_GetGECounter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        GECounter Monitoring_GetGECounter(ManagedObjectReference _this, GlobalEntitlementId id);

        [OperationContract(Action = "urn:vdi/Monitoring_GetHealthCounters", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Monitoring_GetHealthCountersResponse Monitoring_GetHealthCounters(Monitoring_GetHealthCountersRequest request);

        [OperationContract(Action = "urn:vdi/NetworkInterfaceCard_ListBySnapshot", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        NetworkInterfaceCard_ListBySnapshotResponse NetworkInterfaceCard_ListBySnapshot(NetworkInterfaceCard_ListBySnapshotRequest request);

        [OperationContract(Action = "urn:vdi/NetworkInterfaceCard_ListByTemplate", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        NetworkInterfaceCard_ListByTemplateResponse NetworkInterfaceCard_ListByTemplate(NetworkInterfaceCard_ListByTemplateRequest request);

        [OperationContract(Action = "urn:vdi/NetworkLabel_ListByHostOrCluster", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        NetworkLabel_ListByHostOrClusterResponse NetworkLabel_ListByHostOrCluster(NetworkLabel_ListByHostOrClusterRequest request);

        [OperationContract(Action = "urn:vdi/NetworkLabel_ListByNetworkLabelSpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        NetworkLabel_ListByNetworkLabelSpecResponse NetworkLabel_ListByNetworkLabelSpec(NetworkLabel_ListByNetworkLabelSpecRequest request);

        [OperationContract(Action = "urn:vdi/NetworkProxyConfiguration_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        NetworkProxyConfigurationDetail NetworkProxyConfiguration_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/NetworkProxyConfiguration_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        NetworkProxyConfiguration_UpdateResponse NetworkProxyConfiguration_Update(NetworkProxyConfiguration_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Performance_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PerformanceInfo Performance_Get(ManagedObjectReference _this, SessionId id, long timestamp);

        [OperationContract(Action = "urn:vdi/Performance_GetDisplayProtocolPerformanceData", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        DisplayProtocolPerformanceData Performance_GetDisplayProtocolPerformanceData(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Performance_GetHistoricalPerformanceData", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Performance_GetHistoricalPerformanceDataResponse Performance_GetHistoricalPerformanceData(Performance_GetHistoricalPerformanceDataRequest request);

        [OperationContract(Action = "urn:vdi/Performance_GetProcessPerformanceData", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Performance_GetProcessPerformanceDataResponse Performance_GetProcessPerformanceData(Performance_GetProcessPerformanceDataRequest request);

        [OperationContract(Action = "urn:vdi/Performance_GetRemoteApplicationPerformanceData", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Performance_GetRemoteApplicationPerformanceDataResponse Performance_GetRemoteApplicationPerformanceData(Performance_GetRemoteApplicationPerformanceDataRequest request);

        [OperationContract(Action = "urn:vdi/Performance_GetRemoteApplicationStatistics", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Performance_GetRemoteApplicationStatisticsResponse Performance_GetRemoteApplicationStatistics(Performance_GetRemoteApplicationStatisticsRequest request);

        [OperationContract(Action = "urn:vdi/Permission_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PermissionId Permission_Create(ManagedObjectReference _this, PermissionBase @base);

        [OperationContract(Action = "urn:vdi/Permission_CreatePermissions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Permission_CreatePermissionsResponse Permission_CreatePermissions(Permission_CreatePermissionsRequest request);

        [OperationContract(Action = "urn:vdi/Permission_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Permission_Delete(ManagedObjectReference _this, PermissionId id);

        [OperationContract(Action = "urn:vdi/Permission_DeletePermissions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Permission_DeletePermissionsResponse Permission_DeletePermissions(Permission_DeletePermissionsRequest request);

        [OperationContract(Action = "urn:vdi/Permission_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PermissionInfo Permission_Get(ManagedObjectReference _this, PermissionId id);

        [OperationContract(Action = "urn:vdi/Permission_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Permission_GetInfosResponse Permission_GetInfos(Permission_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/Permission_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Permission_ListResponse Permission_List(Permission_ListRequest request);

        [OperationContract(Action = "urn:vdi/PersistentDiskQueryService_QueryWithSpec", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults PersistentDiskQueryService_QueryWithSpec(ManagedObjectReference _this, PersistentDiskQueryServiceQuerySpec querySpec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Attach", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void PersistentDisk_Attach(ManagedObjectReference _this, PersistentDiskId id, PersistentDiskAttachSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PersistentDiskId PersistentDisk_Create(ManagedObjectReference _this, PersistentDiskSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void PersistentDisk_Delete(ManagedObjectReference _this, PersistentDiskId id, PersistentDiskDeleteSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Detach", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void PersistentDisk_Detach(ManagedObjectReference _this, PersistentDiskId id, PersistentDiskDetachSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PersistentDiskInfo PersistentDisk_Get(ManagedObjectReference _this, PersistentDiskId id);

        [OperationContract(Action = "urn:vdi/PersistentDisk_PreviewRecreateMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PersistentDisk_PreviewRecreateMachinesResponse PersistentDisk_PreviewRecreateMachines(PersistentDisk_PreviewRecreateMachinesRequest request);

        [OperationContract(Action = "urn:vdi/PersistentDisk_RecreateMachine", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        MachineId PersistentDisk_RecreateMachine(ManagedObjectReference _this, PersistentDiskId id, PersistentDiskRecreateMachineSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_RecreateMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PersistentDisk_RecreateMachinesResponse PersistentDisk_RecreateMachines(PersistentDisk_RecreateMachinesRequest request);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Replace", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void PersistentDisk_Replace(ManagedObjectReference _this, PersistentDiskId id, PersistentDiskReplaceSpec spec);

        [OperationContract(Action = "urn:vdi/PersistentDisk_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PersistentDisk_UpdateResponse PersistentDisk_Update(PersistentDisk_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/PodAssignment_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PodAssignmentInfo PodAssignment_Get(ManagedObjectReference _this, PodAssignmentId id);

        [OperationContract(Action = "urn:vdi/PodAssignment_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PodAssignment_GetInfosResponse PodAssignment_GetInfos(PodAssignment_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/PodEndpoint_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PodEndpointInfo PodEndpoint_Get(ManagedObjectReference _this, PodEndpointId id);

        [OperationContract(Action = "urn:vdi/PodEndpoint_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PodEndpoint_ListResponse PodEndpoint_List(PodEndpoint_ListRequest request);

        [OperationContract(Action = "urn:vdi/PodFederation_Eject", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void PodFederation_Eject(ManagedObjectReference _this, PodId pod);

        [OperationContract(Action = "urn:vdi/PodFederation_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PodFederationInfo PodFederation_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/PodFederation_Initialize", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        TaskInfo PodFederation_Initialize(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/PodFederation_Join", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        TaskInfo PodFederation_Join(ManagedObjectReference _this, string remotePodAddress, string userName, SecureString password);

        [OperationContract(Action = "urn:vdi/PodFederation_Uninitialize", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        TaskInfo PodFederation_Uninitialize(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/PodFederation_Unjoin", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        TaskInfo PodFederation_Unjoin(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/PodFederation_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PodFederation_UpdateResponse PodFederation_Update(PodFederation_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/PodHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PodHealthInfo PodHealth_Get(ManagedObjectReference _this, PodId id);

        [OperationContract(Action = "urn:vdi/PodHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        PodHealth_ListResponse PodHealth_List(PodHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/Pod_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PodInfo Pod_Get(ManagedObjectReference _this, PodId id);

        [OperationContract(Action = "urn:vdi/Pod_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Pod_ListResponse Pod_List(Pod_ListRequest request);

        [OperationContract(Action = "urn:vdi/Pod_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Pod_UpdateResponse Pod_Update(Pod_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Policies_Clear", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Policies_Clear(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup);

        [OperationContract(Action = "urn:vdi/Policies_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        PoliciesInfo Policies_Get(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup);

        [OperationContract(Action = "urn:vdi/Policies_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Policies_ListResponse Policies_List(Policies_ListRequest request);

        [OperationContract(Action = "urn:vdi/Policies_ListUnentitledPolicies", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Policies_ListUnentitledPoliciesResponse Policies_ListUnentitledPolicies(Policies_ListUnentitledPoliciesRequest request);

        [OperationContract(Action = "urn:vdi/Policies_Set", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Policies_Set(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup, PoliciesSettings settings);

        [OperationContract(Action = "urn:vdi/Policies_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Policies_UpdateResponse Policies_Update(Policies_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Privilege_ListSelectablePrivileges", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Privilege_ListSelectablePrivilegesResponse Privilege_ListSelectablePrivileges(Privilege_ListSelectablePrivilegesRequest request);

        [OperationContract(Action = "urn:vdi/QueryService_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults QueryService_Create(ManagedObjectReference _this, QueryDefinition definition);

        [OperationContract(Action = "urn:vdi/QueryService_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void QueryService_Delete(ManagedObjectReference _this, QueryId id);

        [OperationContract(Action = "urn:vdi/QueryService_DeleteAll", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void QueryService_DeleteAll(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/QueryService_DeleteByIds", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        QueryService_DeleteByIdsResponse QueryService_DeleteByIds(QueryService_DeleteByIdsRequest request);

        [OperationContract(Action = "urn:vdi/QueryService_GetCount", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        int QueryService_GetCount(ManagedObjectReference _this, QueryDefinition definition);

        [OperationContract(Action = "urn:vdi/QueryService_GetNext", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults QueryService_GetNext(ManagedObjectReference _this, QueryId id);

        [OperationContract(Action = "urn:vdi/QueryService_Query", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        QueryResults QueryService_Query(ManagedObjectReference _this, QueryDefinition definition);

        [OperationContract(Action = "urn:vdi/RADIUSAuthenticator_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RADIUSAuthenticatorId RADIUSAuthenticator_Create(ManagedObjectReference _this, RADIUSAuthenticatorSpec spec);

        [OperationContract(Action = "urn:vdi/RADIUSAuthenticator_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RADIUSAuthenticator_Delete(ManagedObjectReference _this, RADIUSAuthenticatorId id);

        [OperationContract(Action = "urn:vdi/RADIUSAuthenticator_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RADIUSAuthenticatorInfo RADIUSAuthenticator_Get(ManagedObjectReference _this, RADIUSAuthenticatorId id);

        [OperationContract(Action = "urn:vdi/RADIUSAuthenticator_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        RADIUSAuthenticator_ListResponse RADIUSAuthenticator_List(RADIUSAuthenticator_ListRequest request);

        [OperationContract(Action = "urn:vdi/RADIUSAuthenticator_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        RADIUSAuthenticator_UpdateResponse RADIUSAuthenticator_Update(RADIUSAuthenticator_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/RDSServer_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RDSServer_Delete(ManagedObjectReference _this, RDSServerId id);

        [OperationContract(Action = "urn:vdi/RDSServer_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RDSServerInfo RDSServer_Get(ManagedObjectReference _this, RDSServerId id);

        [OperationContract(Action = "urn:vdi/RDSServer_GetSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RDSServerSummaryView RDSServer_GetSummaryView(ManagedObjectReference _this, RDSServerId id);

        [OperationContract(Action = "urn:vdi/RDSServer_Recover", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RDSServer_Recover(ManagedObjectReference _this, RDSServerId id);

        [OperationContract(Action = "urn:vdi/RDSServer_RecoverMachines", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        RDSServer_RecoverMachinesResponse RDSServer_RecoverMachines(RDSServer_RecoverMachinesRequest request);

        [OperationContract(Action = "urn:vdi/RDSServer_Register", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RDSServerRegisterResult RDSServer_Register(ManagedObjectReference _this, RDSServerRegisterSpec spec);

        [OperationContract(Action = "urn:vdi/RDSServer_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        RDSServer_UpdateResponse RDSServer_Update(RDSServer_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/RegisteredPhysicalMachine_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RegisteredPhysicalMachine_Delete(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/RegisteredPhysicalMachine_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RegisteredPhysicalMachineInfo RegisteredPhysicalMachine_Get(ManagedObjectReference _this, MachineId id);

        [OperationContract(Action = "urn:vdi/RegisteredPhysicalMachine_Register", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RegisteredPhysicalMachineRegisterResult RegisteredPhysicalMachine_Register(ManagedObjectReference _this, RegisteredPhysicalMachineRegisterSpec spec);

        [OperationContract(Action = "urn:vdi/RemoteApplication_EndApplication", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void RemoteApplication_EndApplication(ManagedObjectReference _this, SessionId id, string applicationId);

        [OperationContract(Action = "urn:vdi/RemoteApplication_GetS4BPairingMode", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string RemoteApplication_GetS4BPairingMode(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/RemoteAssistantTicket_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RemoteAssistantTicketInfo RemoteAssistantTicket_Get(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/RemoteProcess_EndProcess", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        bool RemoteProcess_EndProcess(ManagedObjectReference _this, SessionId id, RemoteProcessBase process);

        [OperationContract(Action = "urn:vdi/ResourcePool_GetResourcePoolTree", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ResourcePoolInfo ResourcePool_GetResourcePoolTree(ManagedObjectReference _this, HostOrClusterId hostOrCluster);

        [OperationContract(Action = "urn:vdi/ResourceSettings_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ResourceSettingsInfo ResourceSettings_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/Role_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RoleId Role_Create(ManagedObjectReference _this, RoleBase @base);

        [OperationContract(Action = "urn:vdi/Role_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Role_Delete(ManagedObjectReference _this, RoleId id);

        [OperationContract(Action = "urn:vdi/Role_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        RoleInfo Role_Get(ManagedObjectReference _this, RoleId id);

        [OperationContract(Action = "urn:vdi/Role_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Role_ListResponse Role_List(Role_ListRequest request);

        [OperationContract(Action = "urn:vdi/Role_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Role_UpdateResponse Role_Update(Role_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticatorHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SAMLAuthenticatorHealthInfo SAMLAuthenticatorHealth_Get(ManagedObjectReference _this, SAMLAuthenticatorId id);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticatorHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SAMLAuthenticatorHealth_ListResponse SAMLAuthenticatorHealth_List(SAMLAuthenticatorHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticator_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SAMLAuthenticatorId SAMLAuthenticator_Create(ManagedObjectReference _this, SAMLAuthenticatorSpec spec);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticator_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SAMLAuthenticator_Delete(ManagedObjectReference _this, SAMLAuthenticatorId id);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticator_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SAMLAuthenticatorInfo SAMLAuthenticator_Get(ManagedObjectReference _this, SAMLAuthenticatorId id);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticator_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SAMLAuthenticator_ListResponse SAMLAuthenticator_List(SAMLAuthenticator_ListRequest request);

        [OperationContract(Action = "urn:vdi/SAMLAuthenticator_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SAMLAuthenticator_UpdateResponse SAMLAuthenticator_Update(SAMLAuthenticator_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/SecondaryCredentials_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SecondaryCredentialsId SecondaryCredentials_Create(ManagedObjectReference _this, SecondaryCredentialsSpec spec);

        [OperationContract(Action = "urn:vdi/SecondaryCredentials_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void SecondaryCredentials_Delete(ManagedObjectReference _this, SecondaryCredentialsId id, SecondaryCredentialsDeleteSpec spec);

        [OperationContract(Action = "urn:vdi/SecondaryCredentials_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SecondaryCredentialsInfo SecondaryCredentials_Get(ManagedObjectReference _this, SecondaryCredentialsId id);

        [OperationContract(Action = "urn:vdi/SecondaryCredentials_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SecondaryCredentials_ListResponse SecondaryCredentials_List(SecondaryCredentials_ListRequest request);

        [OperationContract(Action = "urn:vdi/SecondaryCredentials_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SecondaryCredentials_UpdateResponse SecondaryCredentials_Update(SecondaryCredentials_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/SecurityServerHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SecurityServerHealthInfo SecurityServerHealth_Get(ManagedObjectReference _this, SecurityServerId id);

        [OperationContract(Action = "urn:vdi/SecurityServerHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SecurityServerHealth_ListResponse SecurityServerHealth_List(SecurityServerHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/SecurityServer_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SecurityServerInfo SecurityServer_Get(ManagedObjectReference _this, SecurityServerId id);

        [OperationContract(Action = "urn:vdi/SecurityServer_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SecurityServer_ListResponse SecurityServer_List(SecurityServer_ListRequest request);

        [OperationContract(Action = "urn:vdi/SecurityServer_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        SecurityServer_UpdateResponse SecurityServer_Update(SecurityServer_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/SessionStatistics_GetLocalSessionStatistics", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        LocalSessionStatistics SessionStatistics_GetLocalSessionStatistics(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/Session_Disconnect", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_Disconnect(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_DisconnectSessions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_DisconnectSessionsResponse Session_DisconnectSessions(Session_DisconnectSessionsRequest request);

        [OperationContract(Action = "urn:vdi/Session_GetLocalSummaryView", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SessionLocalSummaryView Session_GetLocalSummaryView(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_Logoff", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_Logoff(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_LogoffForced", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_LogoffForced(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_LogoffSessions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_LogoffSessionsResponse Session_LogoffSessions(Session_LogoffSessionsRequest request);

        [OperationContract(Action = "urn:vdi/Session_LogoffSessionsForced", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_LogoffSessionsForcedResponse Session_LogoffSessionsForced(Session_LogoffSessionsForcedRequest request);

        [OperationContract(Action = "urn:vdi/Session_Reset", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_Reset(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_ResetSessions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_ResetSessionsResponse Session_ResetSessions(Session_ResetSessionsRequest request);

        [OperationContract(Action = "urn:vdi/Session_Restart", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_Restart(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/Session_RestartSessions", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_RestartSessionsResponse Session_RestartSessions(Session_RestartSessionsRequest request);

        [OperationContract(Action = "urn:vdi/Session_SendMessage", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Session_SendMessage(ManagedObjectReference _this, SessionId id, string msgType, string message);

        [OperationContract(Action = "urn:vdi/Session_SendMessages", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Session_SendMessagesResponse Session_SendMessages(Session_SendMessagesRequest request);

        [OperationContract(Action = "urn:vdi/Site_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SiteId Site_Create(ManagedObjectReference _this, SiteBase @base);

        [OperationContract(Action = "urn:vdi/Site_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Site_Delete(ManagedObjectReference _this, SiteId id);

        [OperationContract(Action = "urn:vdi/Site_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SiteInfo Site_Get(ManagedObjectReference _this, SiteId id);

        [OperationContract(Action = "urn:vdi/Site_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Site_ListResponse Site_List(Site_ListRequest request);

        [OperationContract(Action = "urn:vdi/Site_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Site_UpdateResponse Site_Update(Site_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/SpaceReclamation_IsSupportedByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string SpaceReclamation_IsSupportedByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition);

        [OperationContract(Action = "urn:vdi/SpaceReclamation_IsSupportedByVirtualCenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string SpaceReclamation_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter);

        [OperationContract(Action = "urn:vdi/StorageAcceleratorHost_ListByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        StorageAcceleratorHost_ListByServerDefinitionResponse StorageAcceleratorHost_ListByServerDefinition(StorageAcceleratorHost_ListByServerDefinitionRequest request);

        [OperationContract(Action = "urn:vdi/StorageAcceleratorHost_ListByVirtualCenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        StorageAcceleratorHost_ListByVirtualCenterResponse StorageAcceleratorHost_ListByVirtualCenter(StorageAcceleratorHost_ListByVirtualCenterRequest request);

        [OperationContract(Action = "urn:vdi/StorageAccelerator_IsSupportedByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string StorageAccelerator_IsSupportedByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition);

        [OperationContract(Action = "urn:vdi/StorageAccelerator_IsSupportedByVirtualCenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string StorageAccelerator_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter);

        [OperationContract(Action = "urn:vdi/Syslog_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        SyslogInfo Syslog_Get(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/Syslog_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        Syslog_UpdateResponse Syslog_Update(Syslog_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/Task_Cancel", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void Task_Cancel(ManagedObjectReference _this, TaskId id);

        [OperationContract(Action = "urn:vdi/Task_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        TaskInfo Task_Get(ManagedObjectReference _this, TaskId id);

        [OperationContract(Action = "urn:vdi/URLRedirection_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        URLRedirectionId URLRedirection_Create(ManagedObjectReference _this, URLRedirectionSpec urlRedirectionSpec);

        [OperationContract(Action = "urn:vdi/URLRedirection_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void URLRedirection_Delete(ManagedObjectReference _this, URLRedirectionId id);

        [OperationContract(Action = "urn:vdi/URLRedirection_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        URLRedirectionInfo URLRedirection_Get(ManagedObjectReference _this, URLRedirectionId id);

        [OperationContract(Action = "urn:vdi/URLRedirection_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        URLRedirection_ListResponse URLRedirection_List(URLRedirection_ListRequest request);

        [OperationContract(Action = "urn:vdi/URLRedirection_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        URLRedirection_UpdateResponse URLRedirection_Update(URLRedirection_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserOrGroupId UnauthenticatedAccessUser_Create(ManagedObjectReference _this, UnauthenticatedAccessUserData userData);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UnauthenticatedAccessUser_Delete(ManagedObjectReference _this, UserOrGroupId userId);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UnauthenticatedAccessUserInfo UnauthenticatedAccessUser_Get(ManagedObjectReference _this, UserOrGroupId userId);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_IsUnauthenticatedAccessUser", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        bool UnauthenticatedAccessUser_IsUnauthenticatedAccessUser(ManagedObjectReference _this, UserOrGroupId userId);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UnauthenticatedAccessUser_ListResponse UnauthenticatedAccessUser_List(UnauthenticatedAccessUser_ListRequest request);

        [OperationContract(Action = "urn:vdi/UnauthenticatedAccessUser_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserOrGroupId UnauthenticatedAccessUser_Update(ManagedObjectReference _this, UnauthenticatedAccessUserData userData);

        [OperationContract(Action = "urn:vdi/UsageStatistics_GetLicensingCounters", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UsageStatisticsLicensingCountersInfo UsageStatistics_GetLicensingCounters(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/UsageStatistics_ResetHighestUsageCount", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UsageStatistics_ResetHighestUsageCount(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/UsageStatistics_ResetNamedUsersCount", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UsageStatistics_ResetNamedUsersCount(ManagedObjectReference _this);

        [OperationContract(Action = "urn:vdi/UserEntitlement_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserEntitlementId UserEntitlement_Create(ManagedObjectReference _this, UserEntitlementBase @base);

        [OperationContract(Action = "urn:vdi/UserEntitlement_CreateUserEntitlements", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserEntitlement_CreateUserEntitlementsResponse UserEntitlement_CreateUserEntitlements(UserEntitlement_CreateUserEntitlementsRequest request);

        [OperationContract(Action = "urn:vdi/UserEntitlement_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UserEntitlement_Delete(ManagedObjectReference _this, UserEntitlementId id);

        [OperationContract(Action = "urn:vdi/UserEntitlement_DeleteUserEntitlements", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserEntitlement_DeleteUserEntitlementsResponse UserEntitlement_DeleteUserEntitlements(UserEntitlement_DeleteUserEntitlementsRequest request);

        [OperationContract(Action = "urn:vdi/UserEntitlement_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserEntitlementInfo UserEntitlement_Get(ManagedObjectReference _this, UserEntitlementId id);

        [OperationContract(Action = "urn:vdi/UserEntitlement_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserEntitlement_GetInfosResponse UserEntitlement_GetInfos(UserEntitlement_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserHomeSiteId UserHomeSite_Create(ManagedObjectReference _this, UserHomeSiteBase @base);

        [OperationContract(Action = "urn:vdi/UserHomeSite_CreateOrUpdate", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_CreateOrUpdateResponse UserHomeSite_CreateOrUpdate(UserHomeSite_CreateOrUpdateRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void UserHomeSite_Delete(ManagedObjectReference _this, UserHomeSiteId id);

        [OperationContract(Action = "urn:vdi/UserHomeSite_DeleteUserHomeSites", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_DeleteUserHomeSitesResponse UserHomeSite_DeleteUserHomeSites(UserHomeSite_DeleteUserHomeSitesRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        UserHomeSiteInfo UserHomeSite_Get(ManagedObjectReference _this, UserHomeSiteId id);

        [OperationContract(Action = "urn:vdi/UserHomeSite_GetInfos", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_GetInfosResponse UserHomeSite_GetInfos(UserHomeSite_GetInfosRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_ListResponse UserHomeSite_List(UserHomeSite_ListRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_Resolve", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_ResolveResponse UserHomeSite_Resolve(UserHomeSite_ResolveRequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_ResolveForGAE", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_ResolveForGAEResponse UserHomeSite_ResolveForGAE(UserHomeSite_ResolveForGAERequest request);

        [OperationContract(Action = "urn:vdi/UserHomeSite_ResolveHomeSites", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        UserHomeSite_ResolveHomeSitesResponse UserHomeSite_ResolveHomeSites(UserHomeSite_ResolveHomeSitesRequest request);

        [OperationContract(Action = "urn:vdi/Validator_validateName", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ValidationResponse Validator_validateName(ManagedObjectReference _this, ValidationSpec spec);

        [OperationContract(Action = "urn:vdi/ViewClient_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ViewClientInfo ViewClient_Get(ManagedObjectReference _this, SessionId id);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ViewComposerDomainAdministratorId ViewComposerDomainAdministrator_Create(ManagedObjectReference _this, ViewComposerDomainAdministratorSpec spec);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_CreateByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ViewComposerDomainAdministratorId ViewComposerDomainAdministrator_CreateByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition, ViewComposerDomainAdministratorBase @base);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ViewComposerDomainAdministrator_Delete(ManagedObjectReference _this, ViewComposerDomainAdministratorId id);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_DeleteByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void ViewComposerDomainAdministrator_DeleteByServerDefinition(ManagedObjectReference _this, ViewComposerDomainAdministratorId id, ServerDefinition serverDefinition);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ViewComposerDomainAdministratorInfo ViewComposerDomainAdministrator_Get(ManagedObjectReference _this, ViewComposerDomainAdministratorId id);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerDomainAdministrator_ListResponse ViewComposerDomainAdministrator_List(ViewComposerDomainAdministrator_ListRequest request);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_ListByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerDomainAdministrator_ListByServerDefinitionResponse ViewComposerDomainAdministrator_ListByServerDefinition(ViewComposerDomainAdministrator_ListByServerDefinitionRequest request);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerDomainAdministrator_UpdateResponse ViewComposerDomainAdministrator_Update(ViewComposerDomainAdministrator_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_UpdateByServerDefinition", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerDomainAdministrator_UpdateByServerDefinitionResponse ViewComposerDomainAdministrator_UpdateByServerDefinition(ViewComposerDomainAdministrator_UpdateByServerDefinitionRequest request);

        [OperationContract(Action = "urn:vdi/ViewComposerDomainAdministrator_listFarmAndDesktopNames", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerDomainAdministrator_listFarmAndDesktopNamesResponse ViewComposerDomainAdministrator_listFarmAndDesktopNames(ViewComposerDomainAdministrator_listFarmAndDesktopNamesRequest request);

        [OperationContract(Action = "urn:vdi/ViewComposerHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        ViewComposerHealthInfo ViewComposerHealth_Get(ManagedObjectReference _this, VirtualCenterId id);

        [OperationContract(Action = "urn:vdi/ViewComposerHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        ViewComposerHealth_ListResponse ViewComposerHealth_List(ViewComposerHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/VirtualCenterHealth_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VirtualCenterHealthInfo VirtualCenterHealth_Get(ManagedObjectReference _this, VirtualCenterId id);

        [OperationContract(Action = "urn:vdi/VirtualCenterHealth_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualCenterHealth_ListResponse VirtualCenterHealth_List(VirtualCenterHealth_ListRequest request);

        [OperationContract(Action = "urn:vdi/VirtualCenterStatistics_getSummaryStatistics", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VirtualCenterSummaryStatistics VirtualCenterStatistics_getSummaryStatistics(ManagedObjectReference _this, VirtualCenterId id);

        [OperationContract(Action = "urn:vdi/VirtualCenterStatistics_listSummaryStatistics", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualCenterStatistics_listSummaryStatisticsResponse VirtualCenterStatistics_listSummaryStatistics(VirtualCenterStatistics_listSummaryStatisticsRequest request);

        [OperationContract(Action = "urn:vdi/VirtualCenter_Create", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VirtualCenterId VirtualCenter_Create(ManagedObjectReference _this, VirtualCenterSpec spec);

        [OperationContract(Action = "urn:vdi/VirtualCenter_Delete", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        void VirtualCenter_Delete(ManagedObjectReference _this, VirtualCenterId id);

        [OperationContract(Action = "urn:vdi/VirtualCenter_Get", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VirtualCenterInfo VirtualCenter_Get(ManagedObjectReference _this, VirtualCenterId id);

        [OperationContract(Action = "urn:vdi/VirtualCenter_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualCenter_ListResponse VirtualCenter_List(VirtualCenter_ListRequest request);

        [OperationContract(Action = "urn:vdi/VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCResponse VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMC(VirtualCenter_ListUnsupportedDesktopsAndFarmsForVMCRequest request);

        [OperationContract(Action = "urn:vdi/VirtualCenter_Update", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualCenter_UpdateResponse VirtualCenter_Update(VirtualCenter_UpdateRequest request);

        [OperationContract(Action = "urn:vdi/VirtualDisk_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualDisk_ListResponse VirtualDisk_List(VirtualDisk_ListRequest request);

        [OperationContract(Action = "urn:vdi/VirtualDisk_ListAllDisks", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualDisk_ListAllDisksResponse VirtualDisk_ListAllDisks(VirtualDisk_ListAllDisksRequest request);

        [OperationContract(Action = "urn:vdi/VirtualMachine_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VirtualMachine_ListResponse VirtualMachine_List(VirtualMachine_ListRequest request);

        [OperationContract(Action = "urn:vdi/VirtualSAN_GetVsanDatastoreCostForFullClone", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForFullClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent);

        [OperationContract(Action = "urn:vdi/VirtualSAN_GetVsanDatastoreCostForInstantClone", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForInstantClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent);

        [OperationContract(Action = "urn:vdi/VirtualSAN_GetVsanDatastoreCostForLinkedClone", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForLinkedClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent);

        [OperationContract(Action = "urn:vdi/VirtualSAN_IsSupportedByHostOrCluster", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string VirtualSAN_IsSupportedByHostOrCluster(ManagedObjectReference _this, HostOrClusterId hostOrCluster);

        [OperationContract(Action = "urn:vdi/VirtualSAN_IsSupportedByVirtualCenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        string VirtualSAN_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter);

        [OperationContract(Action = "urn:vdi/VmFolder_GetVmFolderTree", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        [return: XmlElement("returnval"), MessageParameter(Name = "returnval")]
        VmFolderInfo VmFolder_GetVmFolderTree(ManagedObjectReference _this, DatacenterId datacenter);

        [OperationContract(Action = "urn:vdi/VmTemplate_List", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VmTemplate_ListResponse VmTemplate_List(VmTemplate_ListRequest request);

        [OperationContract(Action = "urn:vdi/VmTemplate_ListByDatacenter", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        VmTemplate_ListByDatacenterResponse VmTemplate_ListByDatacenter(VmTemplate_ListByDatacenterRequest request);
    }
}
