namespace HorizonViewAccessor.ViewApiService
{
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<viewApiPortType>, viewApiPortType {
        
        public viewApiPortTypeClient() {
        }
        
        public viewApiPortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public viewApiPortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public viewApiPortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public viewApiPortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void AuthenticationManager_Login(ManagedObjectReference _this, string username, SecureString password, string domain) {
            base.Channel.AuthenticationManager_Login(_this, username, password, domain);
        }
        
        public void AuthenticationManager_LoginByToken(ManagedObjectReference _this, JwtTokenData data) {
            base.Channel.AuthenticationManager_LoginByToken(_this, data);
        }
        
        public void AuthenticationManager_Logout(ManagedObjectReference _this) {
            base.Channel.AuthenticationManager_Logout(_this);
        }
        
        public void AuthenticationManager_SetLocale(ManagedObjectReference _this, string locale) {
            base.Channel.AuthenticationManager_SetLocale(_this, locale);
        }
        
        public GlobalApplicationEntitlementId GlobalApplicationEntitlement_Create(ManagedObjectReference _this, GlobalApplicationEntitlementBase @base) {
            return base.Channel.GlobalApplicationEntitlement_Create(_this, @base);
        }
        
        public GlobalApplicationEntitlementInfo GlobalApplicationEntitlement_Get(ManagedObjectReference _this, GlobalApplicationEntitlementId id) {
            return base.Channel.GlobalApplicationEntitlement_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalApplicationEntitlement_UpdateResponse viewApiPortType.GlobalApplicationEntitlement_Update(GlobalApplicationEntitlement_UpdateRequest request) {
            return base.Channel.GlobalApplicationEntitlement_Update(request);
        }
        
        public void GlobalApplicationEntitlement_Update(ManagedObjectReference _this, GlobalApplicationEntitlementId id, MapEntry[] updates) {
            GlobalApplicationEntitlement_UpdateRequest inValue = new GlobalApplicationEntitlement_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ((viewApiPortType)(this)).GlobalApplicationEntitlement_Update(inValue);
        }
        
        public void GlobalApplicationEntitlement_Delete(ManagedObjectReference _this, GlobalApplicationEntitlementId id) {
            base.Channel.GlobalApplicationEntitlement_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalApplicationEntitlement_AddApplicationsToGAEResponse viewApiPortType.GlobalApplicationEntitlement_AddApplicationsToGAE(GlobalApplicationEntitlement_AddApplicationsToGAERequest request) {
            return base.Channel.GlobalApplicationEntitlement_AddApplicationsToGAE(request);
        }
        
        public void GlobalApplicationEntitlement_AddApplicationsToGAE(ManagedObjectReference _this, GlobalApplicationEntitlementId id, ApplicationId[] applications) {
            GlobalApplicationEntitlement_AddApplicationsToGAERequest inValue = new GlobalApplicationEntitlement_AddApplicationsToGAERequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.applications = applications;
            ((viewApiPortType)(this)).GlobalApplicationEntitlement_AddApplicationsToGAE(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_ListCompatibleBackupGAEsResponse viewApiPortType.GlobalEntitlement_ListCompatibleBackupGAEs(GlobalEntitlement_ListCompatibleBackupGAEsRequest request) {
            return base.Channel.GlobalEntitlement_ListCompatibleBackupGAEs(request);
        }
        
        public GlobalApplicationEntitlementInfo[] GlobalEntitlement_ListCompatibleBackupGAEs(ManagedObjectReference _this, GlobalApplicationEntitlementId id) {
            GlobalEntitlement_ListCompatibleBackupGAEsRequest inValue = new GlobalEntitlement_ListCompatibleBackupGAEsRequest();
            inValue._this = _this;
            inValue.id = id;
            GlobalEntitlement_ListCompatibleBackupGAEsResponse retVal = ((viewApiPortType)(this)).GlobalEntitlement_ListCompatibleBackupGAEs(inValue);
            return retVal.returnval;
        }
        
        public GlobalEntitlementId GlobalEntitlement_Create(ManagedObjectReference _this, GlobalEntitlementBase @base) {
            return base.Channel.GlobalEntitlement_Create(_this, @base);
        }
        
        public GlobalEntitlementInfo GlobalEntitlement_Get(ManagedObjectReference _this, GlobalEntitlementId id) {
            return base.Channel.GlobalEntitlement_Get(_this, id);
        }
        
        public GlobalEntitlementSummaryView GlobalEntitlement_GetSummaryView(ManagedObjectReference _this, GlobalEntitlementId id) {
            return base.Channel.GlobalEntitlement_GetSummaryView(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_GetSummaryViewsResponse viewApiPortType.GlobalEntitlement_GetSummaryViews(GlobalEntitlement_GetSummaryViewsRequest request) {
            return base.Channel.GlobalEntitlement_GetSummaryViews(request);
        }
        
        public GlobalEntitlementSummaryView[] GlobalEntitlement_GetSummaryViews(ManagedObjectReference _this, GlobalEntitlementId[] ids) {
            GlobalEntitlement_GetSummaryViewsRequest inValue = new GlobalEntitlement_GetSummaryViewsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            GlobalEntitlement_GetSummaryViewsResponse retVal = ((viewApiPortType)(this)).GlobalEntitlement_GetSummaryViews(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_UpdateResponse viewApiPortType.GlobalEntitlement_Update(GlobalEntitlement_UpdateRequest request) {
            return base.Channel.GlobalEntitlement_Update(request);
        }
        
        public void GlobalEntitlement_Update(ManagedObjectReference _this, GlobalEntitlementId id, MapEntry[] updates) {
            GlobalEntitlement_UpdateRequest inValue = new GlobalEntitlement_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ((viewApiPortType)(this)).GlobalEntitlement_Update(inValue);
        }
        
        public void GlobalEntitlement_Delete(ManagedObjectReference _this, GlobalEntitlementId id) {
            base.Channel.GlobalEntitlement_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_AddDesktopsToGEResponse viewApiPortType.GlobalEntitlement_AddDesktopsToGE(GlobalEntitlement_AddDesktopsToGERequest request) {
            return base.Channel.GlobalEntitlement_AddDesktopsToGE(request);
        }
        
        public void GlobalEntitlement_AddDesktopsToGE(ManagedObjectReference _this, GlobalEntitlementId id, DesktopId[] desktops) {
            GlobalEntitlement_AddDesktopsToGERequest inValue = new GlobalEntitlement_AddDesktopsToGERequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.desktops = desktops;
            ((viewApiPortType)(this)).GlobalEntitlement_AddDesktopsToGE(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_RemoveDesktopsFromGEResponse viewApiPortType.GlobalEntitlement_RemoveDesktopsFromGE(GlobalEntitlement_RemoveDesktopsFromGERequest request) {
            return base.Channel.GlobalEntitlement_RemoveDesktopsFromGE(request);
        }
        
        public void GlobalEntitlement_RemoveDesktopsFromGE(ManagedObjectReference _this, GlobalEntitlementId id, DesktopId[] desktops) {
            GlobalEntitlement_RemoveDesktopsFromGERequest inValue = new GlobalEntitlement_RemoveDesktopsFromGERequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.desktops = desktops;
            ((viewApiPortType)(this)).GlobalEntitlement_RemoveDesktopsFromGE(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalEntitlement_ListCompatibleBackupGEsResponse viewApiPortType.GlobalEntitlement_ListCompatibleBackupGEs(GlobalEntitlement_ListCompatibleBackupGEsRequest request) {
            return base.Channel.GlobalEntitlement_ListCompatibleBackupGEs(request);
        }
        
        public GlobalEntitlementInfo[] GlobalEntitlement_ListCompatibleBackupGEs(ManagedObjectReference _this, GlobalEntitlementId id) {
            GlobalEntitlement_ListCompatibleBackupGEsRequest inValue = new GlobalEntitlement_ListCompatibleBackupGEsRequest();
            inValue._this = _this;
            inValue.id = id;
            GlobalEntitlement_ListCompatibleBackupGEsResponse retVal = ((viewApiPortType)(this)).GlobalEntitlement_ListCompatibleBackupGEs(inValue);
            return retVal.returnval;
        }
        
        public PodInfo Pod_Get(ManagedObjectReference _this, PodId id) {
            return base.Channel.Pod_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Pod_ListResponse viewApiPortType.Pod_List(Pod_ListRequest request) {
            return base.Channel.Pod_List(request);
        }
        
        public PodInfo[] Pod_List(ManagedObjectReference _this) {
            Pod_ListRequest inValue = new Pod_ListRequest();
            inValue._this = _this;
            Pod_ListResponse retVal = ((viewApiPortType)(this)).Pod_List(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Pod_UpdateResponse viewApiPortType.Pod_Update(Pod_UpdateRequest request) {
            return base.Channel.Pod_Update(request);
        }
        
        public void Pod_Update(ManagedObjectReference _this, PodId id, MapEntry[] updates) {
            Pod_UpdateRequest inValue = new Pod_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ((viewApiPortType)(this)).Pod_Update(inValue);
        }
        
        public PodAssignmentInfo PodAssignment_Get(ManagedObjectReference _this, PodAssignmentId id) {
            return base.Channel.PodAssignment_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PodAssignment_GetInfosResponse viewApiPortType.PodAssignment_GetInfos(PodAssignment_GetInfosRequest request) {
            return base.Channel.PodAssignment_GetInfos(request);
        }
        
        public PodAssignmentInfo[] PodAssignment_GetInfos(ManagedObjectReference _this, PodAssignmentId[] ids) {
            PodAssignment_GetInfosRequest inValue = new PodAssignment_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            PodAssignment_GetInfosResponse retVal = ((viewApiPortType)(this)).PodAssignment_GetInfos(inValue);
            return retVal.returnval;
        }
        
        public PodEndpointInfo PodEndpoint_Get(ManagedObjectReference _this, PodEndpointId id) {
            return base.Channel.PodEndpoint_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PodEndpoint_ListResponse viewApiPortType.PodEndpoint_List(PodEndpoint_ListRequest request) {
            return base.Channel.PodEndpoint_List(request);
        }
        
        public PodEndpointInfo[] PodEndpoint_List(ManagedObjectReference _this, PodId pod) {
            PodEndpoint_ListRequest inValue = new PodEndpoint_ListRequest();
            inValue._this = _this;
            inValue.pod = pod;
            PodEndpoint_ListResponse retVal = ((viewApiPortType)(this)).PodEndpoint_List(inValue);
            return retVal.returnval;
        }
        
        public TaskInfo PodFederation_Initialize(ManagedObjectReference _this) {
            return base.Channel.PodFederation_Initialize(_this);
        }
        
        public TaskInfo PodFederation_Uninitialize(ManagedObjectReference _this) {
            return base.Channel.PodFederation_Uninitialize(_this);
        }
        
        public PodFederationInfo PodFederation_Get(ManagedObjectReference _this) {
            return base.Channel.PodFederation_Get(_this);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PodFederation_UpdateResponse viewApiPortType.PodFederation_Update(PodFederation_UpdateRequest request) {
            return base.Channel.PodFederation_Update(request);
        }
        
        public void PodFederation_Update(ManagedObjectReference _this, MapEntry[] updates) {
            PodFederation_UpdateRequest inValue = new PodFederation_UpdateRequest();
            inValue._this = _this;
            inValue.updates = updates;
            ((viewApiPortType)(this)).PodFederation_Update(inValue);
        }
        
        public TaskInfo PodFederation_Join(ManagedObjectReference _this, string remotePodAddress, string userName, SecureString password) {
            return base.Channel.PodFederation_Join(_this, remotePodAddress, userName, password);
        }
        
        public TaskInfo PodFederation_Unjoin(ManagedObjectReference _this) {
            return base.Channel.PodFederation_Unjoin(_this);
        }
        
        public void PodFederation_Eject(ManagedObjectReference _this, PodId pod) {
            base.Channel.PodFederation_Eject(_this, pod);
        }
        
        public SiteId Site_Create(ManagedObjectReference _this, SiteBase @base) {
            return base.Channel.Site_Create(_this, @base);
        }
        
        public SiteInfo Site_Get(ManagedObjectReference _this, SiteId id) {
            return base.Channel.Site_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Site_ListResponse viewApiPortType.Site_List(Site_ListRequest request) {
            return base.Channel.Site_List(request);
        }
        
        public SiteInfo[] Site_List(ManagedObjectReference _this) {
            Site_ListRequest inValue = new Site_ListRequest();
            inValue._this = _this;
            Site_ListResponse retVal = ((viewApiPortType)(this)).Site_List(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Site_UpdateResponse viewApiPortType.Site_Update(Site_UpdateRequest request) {
            return base.Channel.Site_Update(request);
        }
        
        public void Site_Update(ManagedObjectReference _this, SiteId id, MapEntry[] updates) {
            Site_UpdateRequest inValue = new Site_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ((viewApiPortType)(this)).Site_Update(inValue);
        }
        
        public void Site_Delete(ManagedObjectReference _this, SiteId id) {
            base.Channel.Site_Delete(_this, id);
        }
        
        public UserHomeSiteId UserHomeSite_Create(ManagedObjectReference _this, UserHomeSiteBase @base) {
            return base.Channel.UserHomeSite_Create(_this, @base);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_CreateOrUpdateResponse viewApiPortType.UserHomeSite_CreateOrUpdate(UserHomeSite_CreateOrUpdateRequest request) {
            return base.Channel.UserHomeSite_CreateOrUpdate(request);
        }
        
        public UserHomeSiteId[] UserHomeSite_CreateOrUpdate(ManagedObjectReference _this, UserHomeSitesSpec spec) {
            UserHomeSite_CreateOrUpdateRequest inValue = new UserHomeSite_CreateOrUpdateRequest();
            inValue._this = _this;
            inValue.spec = spec;
            UserHomeSite_CreateOrUpdateResponse retVal = ((viewApiPortType)(this)).UserHomeSite_CreateOrUpdate(inValue);
            return retVal.returnval;
        }
        
        public UserHomeSiteInfo UserHomeSite_Get(ManagedObjectReference _this, UserHomeSiteId id) {
            return base.Channel.UserHomeSite_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_GetInfosResponse viewApiPortType.UserHomeSite_GetInfos(UserHomeSite_GetInfosRequest request) {
            return base.Channel.UserHomeSite_GetInfos(request);
        }
        
        public UserHomeSiteInfo[] UserHomeSite_GetInfos(ManagedObjectReference _this, UserHomeSiteId[] ids) {
            UserHomeSite_GetInfosRequest inValue = new UserHomeSite_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            UserHomeSite_GetInfosResponse retVal = ((viewApiPortType)(this)).UserHomeSite_GetInfos(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_ListResponse viewApiPortType.UserHomeSite_List(UserHomeSite_ListRequest request) {
            return base.Channel.UserHomeSite_List(request);
        }
        
        public UserHomeSiteInfo[] UserHomeSite_List(ManagedObjectReference _this, UserOrGroupId userOrGroup) {
            UserHomeSite_ListRequest inValue = new UserHomeSite_ListRequest();
            inValue._this = _this;
            inValue.userOrGroup = userOrGroup;
            UserHomeSite_ListResponse retVal = ((viewApiPortType)(this)).UserHomeSite_List(inValue);
            return retVal.returnval;
        }
        
        public void UserHomeSite_Delete(ManagedObjectReference _this, UserHomeSiteId id) {
            base.Channel.UserHomeSite_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_DeleteUserHomeSitesResponse viewApiPortType.UserHomeSite_DeleteUserHomeSites(UserHomeSite_DeleteUserHomeSitesRequest request) {
            return base.Channel.UserHomeSite_DeleteUserHomeSites(request);
        }
        
        public void UserHomeSite_DeleteUserHomeSites(ManagedObjectReference _this, UserHomeSiteId[] ids) {
            UserHomeSite_DeleteUserHomeSitesRequest inValue = new UserHomeSite_DeleteUserHomeSitesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            ((viewApiPortType)(this)).UserHomeSite_DeleteUserHomeSites(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_ResolveResponse viewApiPortType.UserHomeSite_Resolve(UserHomeSite_ResolveRequest request) {
            return base.Channel.UserHomeSite_Resolve(request);
        }
        
        public UserHomeSiteInfo[] UserHomeSite_Resolve(ManagedObjectReference _this, UserOrGroupId user, GlobalEntitlementId globalEntitlement) {
            UserHomeSite_ResolveRequest inValue = new UserHomeSite_ResolveRequest();
            inValue._this = _this;
            inValue.user = user;
            inValue.globalEntitlement = globalEntitlement;
            UserHomeSite_ResolveResponse retVal = ((viewApiPortType)(this)).UserHomeSite_Resolve(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_ResolveForGAEResponse viewApiPortType.UserHomeSite_ResolveForGAE(UserHomeSite_ResolveForGAERequest request) {
            return base.Channel.UserHomeSite_ResolveForGAE(request);
        }
        
        public UserHomeSiteInfo[] UserHomeSite_ResolveForGAE(ManagedObjectReference _this, UserOrGroupId user, GlobalApplicationEntitlementId globalApplicationEntitlement) {
            UserHomeSite_ResolveForGAERequest inValue = new UserHomeSite_ResolveForGAERequest();
            inValue._this = _this;
            inValue.user = user;
            inValue.globalApplicationEntitlement = globalApplicationEntitlement;
            UserHomeSite_ResolveForGAEResponse retVal = ((viewApiPortType)(this)).UserHomeSite_ResolveForGAE(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserHomeSite_ResolveHomeSitesResponse viewApiPortType.UserHomeSite_ResolveHomeSites(UserHomeSite_ResolveHomeSitesRequest request) {
            return base.Channel.UserHomeSite_ResolveHomeSites(request);
        }
        
        public UserHomeSiteResolutionInfo[] UserHomeSite_ResolveHomeSites(ManagedObjectReference _this, UserOrGroupId id) {
            UserHomeSite_ResolveHomeSitesRequest inValue = new UserHomeSite_ResolveHomeSitesRequest();
            inValue._this = _this;
            inValue.id = id;
            UserHomeSite_ResolveHomeSitesResponse retVal = ((viewApiPortType)(this)).UserHomeSite_ResolveHomeSites(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ADDomainHealth_ListResponse viewApiPortType.ADDomainHealth_List(ADDomainHealth_ListRequest request) {
            return base.Channel.ADDomainHealth_List(request);
        }
        
        public ADDomainHealthInfo[] ADDomainHealth_List(ManagedObjectReference _this) {
            ADDomainHealth_ListRequest inValue = new ADDomainHealth_ListRequest();
            inValue._this = _this;
            ADDomainHealth_ListResponse retVal = ((viewApiPortType)(this)).ADDomainHealth_List(inValue);
            return retVal.returnval;
        }
        
        public CertificateSSOConnectorHealthInfo CertificateSSOConnectorHealth_Get(ManagedObjectReference _this, CertificateSSOConnectorId id) {
            return base.Channel.CertificateSSOConnectorHealth_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CertificateSSOConnectorHealth_ListResponse viewApiPortType.CertificateSSOConnectorHealth_List(CertificateSSOConnectorHealth_ListRequest request) {
            return base.Channel.CertificateSSOConnectorHealth_List(request);
        }
        
        public CertificateSSOConnectorHealthInfo[] CertificateSSOConnectorHealth_List(ManagedObjectReference _this) {
            CertificateSSOConnectorHealth_ListRequest inValue = new CertificateSSOConnectorHealth_ListRequest();
            inValue._this = _this;
            CertificateSSOConnectorHealth_ListResponse retVal = ((viewApiPortType)(this)).CertificateSSOConnectorHealth_List(inValue);
            return retVal.returnval;
        }
        
        public ConnectionServerHealthInfo ConnectionServerHealth_Get(ManagedObjectReference _this, ConnectionServerId id) {
            return base.Channel.ConnectionServerHealth_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConnectionServerHealth_ListResponse viewApiPortType.ConnectionServerHealth_List(ConnectionServerHealth_ListRequest request) {
            return base.Channel.ConnectionServerHealth_List(request);
        }
        
        public ConnectionServerHealthInfo[] ConnectionServerHealth_List(ManagedObjectReference _this) {
            ConnectionServerHealth_ListRequest inValue = new ConnectionServerHealth_ListRequest();
            inValue._this = _this;
            ConnectionServerHealth_ListResponse retVal = ((viewApiPortType)(this)).ConnectionServerHealth_List(inValue);
            return retVal.returnval;
        }
        
        public DesktopHealthInfo DesktopHealth_Get(ManagedObjectReference _this, DesktopId id) {
            return base.Channel.DesktopHealth_Get(_this, id);
        }
        
        public EventDatabaseHealthInfo EventDatabaseHealth_Get(ManagedObjectReference _this) {
            return base.Channel.EventDatabaseHealth_Get(_this);
        }
        
        public FarmHealthInfo FarmHealth_Get(ManagedObjectReference _this, FarmId id) {
            return base.Channel.FarmHealth_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GatewayHealth_ListResponse viewApiPortType.GatewayHealth_List(GatewayHealth_ListRequest request) {
            return base.Channel.GatewayHealth_List(request);
        }
        
        public GatewayHealthInfo[] GatewayHealth_List(ManagedObjectReference _this) {
            GatewayHealth_ListRequest inValue = new GatewayHealth_ListRequest();
            inValue._this = _this;
            GatewayHealth_ListResponse retVal = ((viewApiPortType)(this)).GatewayHealth_List(inValue);
            return retVal.returnval;
        }
        
        public GatewayHealthInfo GatewayHealth_Get(ManagedObjectReference _this, GatewayId id) {
            return base.Channel.GatewayHealth_Get(_this, id);
        }
        
        public GECounter Monitoring_GetGECounter(ManagedObjectReference _this, GlobalEntitlementId id) {
            return base.Channel.Monitoring_GetGECounter(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Monitoring_GetDesktopCountersResponse viewApiPortType.Monitoring_GetDesktopCounters(Monitoring_GetDesktopCountersRequest request) {
            return base.Channel.Monitoring_GetDesktopCounters(request);
        }
        
        public DesktopCounter[] Monitoring_GetDesktopCounters(ManagedObjectReference _this, DesktopId[] ids) {
            Monitoring_GetDesktopCountersRequest inValue = new Monitoring_GetDesktopCountersRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Monitoring_GetDesktopCountersResponse retVal = ((viewApiPortType)(this)).Monitoring_GetDesktopCounters(inValue);
            return retVal.returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Monitoring_GetHealthCountersResponse viewApiPortType.Monitoring_GetHealthCounters(Monitoring_GetHealthCountersRequest request) {
            return base.Channel.Monitoring_GetHealthCounters(request);
        }
        
        public HealthCounter[] Monitoring_GetHealthCounters(ManagedObjectReference _this) {
            Monitoring_GetHealthCountersRequest inValue = new Monitoring_GetHealthCountersRequest();
            inValue._this = _this;
            Monitoring_GetHealthCountersResponse retVal = ((viewApiPortType)(this)).Monitoring_GetHealthCounters(inValue);
            return retVal.returnval;
        }
        
        public PodHealthInfo PodHealth_Get(ManagedObjectReference _this, PodId id) {
            return base.Channel.PodHealth_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PodHealth_ListResponse viewApiPortType.PodHealth_List(PodHealth_ListRequest request) {
            return base.Channel.PodHealth_List(request);
        }
        
        public PodHealthInfo[] PodHealth_List(ManagedObjectReference _this) {
            PodHealth_ListRequest inValue = new PodHealth_ListRequest();
            inValue._this = _this;
            PodHealth_ListResponse retVal = ((viewApiPortType)(this)).PodHealth_List(inValue);
            return retVal.returnval;
        }
        
        public SAMLAuthenticatorHealthInfo SAMLAuthenticatorHealth_Get(ManagedObjectReference _this, SAMLAuthenticatorId id) {
            return base.Channel.SAMLAuthenticatorHealth_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SAMLAuthenticatorHealth_ListResponse viewApiPortType.SAMLAuthenticatorHealth_List(SAMLAuthenticatorHealth_ListRequest request) {
            return base.Channel.SAMLAuthenticatorHealth_List(request);
        }
        
        public SAMLAuthenticatorHealthInfo[] SAMLAuthenticatorHealth_List(ManagedObjectReference _this) {
            SAMLAuthenticatorHealth_ListRequest inValue = new SAMLAuthenticatorHealth_ListRequest();
            inValue._this = _this;
            SAMLAuthenticatorHealth_ListResponse retVal = ((viewApiPortType)(this)).SAMLAuthenticatorHealth_List(inValue);
            return retVal.returnval;
        }
    }
}
