namespace Vim25Api {
    
    
    /// <summary>
    /// The subscriber fields of the events whose accessors stand in the pieces that name their
    /// fields briefly (VimService.3, .6, .8, .10, .13 to .16 and .19).
    /// </summary>
    public partial class VimService {
        
        private RefreshDatastoreCompletedEventHandler bf;
        
        private RefreshDatastoreStorageInfoCompletedEventHandler bg;
        
        private UpdateVirtualMachineFiles_TaskCompletedEventHandler bh;
        
        private RenameDatastoreCompletedEventHandler bi;
        
        private DestroyDatastoreCompletedEventHandler bj;
        
        private DatastoreEnterMaintenanceModeCompletedEventHandler bk;
        
        private DatastoreExitMaintenanceMode_TaskCompletedEventHandler bl;
        
        private CreateDirectoryCompletedEventHandler bm;
        
        private DeleteDirectoryCompletedEventHandler bn;
        
        private QueryDescriptionsCompletedEventHandler bo;
        
        private BrowseDiagnosticLogCompletedEventHandler bp;
        
        private GenerateLogBundles_TaskCompletedEventHandler bq;
        
        private FetchDVPortKeysCompletedEventHandler br;
        
        private FetchDVPortsCompletedEventHandler bs;
        
        private QueryUsedVlanIdInDvsCompletedEventHandler bt;
        
        private ReconfigureDvs_TaskCompletedEventHandler bu;
        
        private PerformDvsProductSpecOperation_TaskCompletedEventHandler bv;
        
        private MergeDvs_TaskCompletedEventHandler bw;
        
        private AddDVPortgroup_TaskCompletedEventHandler bx;
        
        private MoveDVPort_TaskCompletedEventHandler bz;
        
        private UpdateDvsCapabilityCompletedEventHandler ca;
        
        private ReconfigureDVPort_TaskCompletedEventHandler cb;
        
        private RefreshDVPortStateCompletedEventHandler cc;
        
        private RectifyDvsHost_TaskCompletedEventHandler cd;
        
        private UpdateNetworkResourcePoolCompletedEventHandler ce;
        
        private AddNetworkResourcePoolCompletedEventHandler cf;
        
        private ReconfigureHostForDAS_TaskCompletedEventHandler em;
        
        private UpdateFlagsCompletedEventHandler en;
        
        private EnterLockdownModeCompletedEventHandler eo;
        
        private ExitLockdownModeCompletedEventHandler ep;
        
        private AcquireCimServicesTicketCompletedEventHandler eq;
        
        private UpdateIpmiCompletedEventHandler er;
        
        private RetrieveHardwareUptimeCompletedEventHandler es;
        
        private HttpNfcLeaseGetManifestCompletedEventHandler et;
        
        private HttpNfcLeaseCompleteCompletedEventHandler eu;
        
        private HttpNfcLeaseAbortCompletedEventHandler ev;
        
        private HttpNfcLeaseProgressCompletedEventHandler ew;
        
        private QueryIpPoolsCompletedEventHandler ex;
        
        private CreateIpPoolCompletedEventHandler ey;
        
        private UpdateIpPoolCompletedEventHandler ez;
        
        private DestroyIpPoolCompletedEventHandler fa;
        
        private AllocateIpv4AddressCompletedEventHandler fb;
        
        private AllocateIpv6AddressCompletedEventHandler fc;
        
        private ReleaseIpAllocationCompletedEventHandler fd;
        
        private QueryIPAllocationsCompletedEventHandler fe;
        
        private UpdateAssignedLicenseCompletedEventHandler ff;
        
        private RemoveAssignedLicenseCompletedEventHandler fg;
        
        private QueryAssignedLicensesCompletedEventHandler fh;
        
        private QuerySupportedFeaturesCompletedEventHandler fi;
        
        private QueryLicenseSourceAvailabilityCompletedEventHandler fj;
        
        private QueryLicenseUsageCompletedEventHandler fk;
        
        private SetLicenseEditionCompletedEventHandler fl;
        
        private CheckLicenseFeatureCompletedEventHandler fm;
        
        private EstimateDatabaseSizeCompletedEventHandler gp;
        
        private UpdateConfigCompletedEventHandler gq;
        
        private MoveIntoResourcePoolCompletedEventHandler gr;
        
        private UpdateChildResourceConfigurationCompletedEventHandler gs;
        
        private CreateResourcePoolCompletedEventHandler gt;
        
        private DestroyChildrenCompletedEventHandler gu;
        
        private CreateVAppCompletedEventHandler gv;
        
        private CreateChildVM_TaskCompletedEventHandler gw;
        
        private RegisterChildVM_TaskCompletedEventHandler gx;
        
        private ImportVAppCompletedEventHandler gy;
        
        private QueryResourceConfigOptionCompletedEventHandler gz;
        
        private RefreshRuntimeCompletedEventHandler ha;
        
        private FindByUuidCompletedEventHandler hb;
        
        private FindByDatastorePathCompletedEventHandler hc;
        
        private FindByDnsNameCompletedEventHandler hd;
        
        private FindByIpCompletedEventHandler he;
        
        private FindByInventoryPathCompletedEventHandler hf;
        
        private FindChildCompletedEventHandler hg;
        
        private FindAllByUuidCompletedEventHandler hh;
        
        private FindAllByDnsNameCompletedEventHandler hi;
        
        private FindAllByIpCompletedEventHandler hj;
        
        private CurrentTimeCompletedEventHandler hk;
        
        private RetrieveServiceContentCompletedEventHandler hl;
        
        private ValidateMigrationCompletedEventHandler hm;
        
        private QueryVMotionCompatibilityCompletedEventHandler hn;
        
        private RetrieveProductComponentsCompletedEventHandler ho;
        
        private QueryServiceListCompletedEventHandler hp;
        
        private UpdateServiceMessageCompletedEventHandler hq;
        
        private SetTaskDescriptionCompletedEventHandler iy;
        
        private ReadNextTasksCompletedEventHandler iz;
        
        private ReadPreviousTasksCompletedEventHandler ja;
        
        private CreateCollectorForTasksCompletedEventHandler jb;
        
        private CreateTaskCompletedEventHandler jc;
        
        private RetrieveUserGroupsCompletedEventHandler jd;
        
        private UpdateVAppConfigCompletedEventHandler je;
        
        private UpdateLinkedChildrenCompletedEventHandler jf;
        
        private CloneVApp_TaskCompletedEventHandler jg;
        
        private ExportVAppCompletedEventHandler jh;
        
        private PowerOnVApp_TaskCompletedEventHandler ji;
        
        private PowerOffVApp_TaskCompletedEventHandler jj;
        
        private SuspendVApp_TaskCompletedEventHandler jk;
        
        private unregisterVApp_TaskCompletedEventHandler jl;
        
        private CreateVirtualDisk_TaskCompletedEventHandler jm;
        
        private DeleteVirtualDisk_TaskCompletedEventHandler jn;
        
        private MoveVirtualDisk_TaskCompletedEventHandler jo;
        
        private CopyVirtualDisk_TaskCompletedEventHandler jp;
        
        private ExtendVirtualDisk_TaskCompletedEventHandler jq;
        
        private QueryVirtualDiskFragmentationCompletedEventHandler jr;
        
        private DefragmentVirtualDisk_TaskCompletedEventHandler js;
        
        private ShrinkVirtualDisk_TaskCompletedEventHandler jt;
        
        private InflateVirtualDisk_TaskCompletedEventHandler ju;
        
        private EagerZeroVirtualDisk_TaskCompletedEventHandler jv;
        
        private ZeroFillVirtualDisk_TaskCompletedEventHandler jw;
        
        private SetVirtualDiskUuidCompletedEventHandler jx;
        
        private TerminateVMCompletedEventHandler ma;
        
        private RemoveAlarmCompletedEventHandler mb;
        
        private ReconfigureAlarmCompletedEventHandler mc;
        
        private CreateAlarmCompletedEventHandler md;
        
        private GetAlarmCompletedEventHandler me;
        
        private AreAlarmActionsEnabledCompletedEventHandler mf;
        
        private EnableAlarmActionsCompletedEventHandler mg;
        
        private GetAlarmStateCompletedEventHandler mh;
        
        private AcknowledgeAlarmCompletedEventHandler mi;
        
        private ReconfigureDVPortgroup_TaskCompletedEventHandler mj;
        
        private DVPortgroupRollback_TaskCompletedEventHandler mk;
        
        private QueryAvailableDvsSpecCompletedEventHandler ml;
        
        private QueryCompatibleHostForNewDvsCompletedEventHandler mm;
        
        private QueryCompatibleHostForExistingDvsCompletedEventHandler mn;
        
        private QueryDvsCompatibleHostSpecCompletedEventHandler mo;
        
        private QueryDvsFeatureCapabilityCompletedEventHandler mp;
        
        private QueryDvsByUuidCompletedEventHandler mq;
        
        private QueryDvsConfigTargetCompletedEventHandler mr;
        
        private QueryDvsCheckCompatibilityCompletedEventHandler ms;
        
        private RectifyDvsOnHost_TaskCompletedEventHandler mt;
        
        private DVSManagerExportEntity_TaskCompletedEventHandler mu;
        
        private DVSManagerImportEntity_TaskCompletedEventHandler mv;
        
        private DVSManagerLookupDvPortGroupCompletedEventHandler mw;
        
        private UpdateDVSLacpGroupConfig_TaskCompletedEventHandler mx;
        
        private ReadNextEventsCompletedEventHandler my;
        
        private ReadPreviousEventsCompletedEventHandler mz;
        
        private RetrieveArgumentDescriptionCompletedEventHandler na;
        
        private CreateCollectorForEventsCompletedEventHandler nb;
        
        private LogUserEventCompletedEventHandler nc;
        
        private QueryEventsCompletedEventHandler nd;
        
        private PostEventCompletedEventHandler ne;
        
        private JoinDomain_TaskCompletedEventHandler nf;
        
        private JoinDomainWithCAM_TaskCompletedEventHandler ng;
        
        private ImportCertificateForCAM_TaskCompletedEventHandler nh;
        
        private LeaveCurrentDomain_TaskCompletedEventHandler ni;
        
        private ReconfigureAutostartCompletedEventHandler nj;
        
        private AutoStartPowerOnCompletedEventHandler nk;
        
        private AutoStartPowerOffCompletedEventHandler nl;
        
        private QueryBootDevicesCompletedEventHandler nm;
        
        private UpdateBootDeviceCompletedEventHandler nn;
        
        private ConfigureHostCache_TaskCompletedEventHandler np;
        
        private EnableHyperThreadingCompletedEventHandler nq;
        
        private DisableHyperThreadingCompletedEventHandler nr;
        
        private SearchDatastore_TaskCompletedEventHandler ns;
        
        private SearchDatastoreSubFolders_TaskCompletedEventHandler nt;
        
        private DeleteFileCompletedEventHandler nu;
        
        private UpdateLocalSwapDatastoreCompletedEventHandler nv;
        
        private QueryAvailableDisksForVmfsCompletedEventHandler nw;
        
        private QueryVmfsDatastoreCreateOptionsCompletedEventHandler ny;
        
        private CreateVmfsDatastoreCompletedEventHandler nz;
        
        private QueryVmfsDatastoreExtendOptionsCompletedEventHandler oa;
        
        private QueryVmfsDatastoreExpandOptionsCompletedEventHandler ob;
        
        private ExtendVmfsDatastoreCompletedEventHandler oc;
        
        private ExpandVmfsDatastoreCompletedEventHandler od;
        
        private CreateNasDatastoreCompletedEventHandler oe;
        
        private CreateLocalDatastoreCompletedEventHandler of;
        
        private RemoveDatastoreCompletedEventHandler og;
        
        private ConfigureDatastorePrincipalCompletedEventHandler oh;
        
        private QueryUnresolvedVmfsVolumesCompletedEventHandler oi;
        
        private ResignatureUnresolvedVmfsVolume_TaskCompletedEventHandler oj;
        
        private UpdateDateTimeConfigCompletedEventHandler ok;
        
        private QueryAvailableTimeZonesCompletedEventHandler ol;
        
        private QueryDateTimeCompletedEventHandler om;
        
        private UpdateDateTimeCompletedEventHandler oo;
        
        private RefreshDateTimeSystemCompletedEventHandler oq;
        
        private QueryAvailablePartitionCompletedEventHandler os;
        
        private SelectActivePartitionCompletedEventHandler ot;
        
        private QueryPartitionCreateOptionsCompletedEventHandler ou;
        
        private QueryPartitionCreateDescCompletedEventHandler ov;
        
        private CreateDiagnosticPartitionCompletedEventHandler ow;
        
        private EsxAgentHostManagerUpdateConfigCompletedEventHandler ox;
        
        private UpdateDefaultPolicyCompletedEventHandler oy;
        
        private EnableRulesetCompletedEventHandler oz;
        
        private DisableRulesetCompletedEventHandler pa;
        
        private UpdateRulesetCompletedEventHandler pb;
        
        private RefreshFirewallCompletedEventHandler pc;
        
        private ResetFirmwareToFactoryDefaultsCompletedEventHandler pd;
        
        private BackupFirmwareConfigurationCompletedEventHandler pe;
        
        private QueryFirmwareConfigUploadURLCompletedEventHandler pf;
        
        private RestoreFirmwareConfigurationCompletedEventHandler pg;
        
        private RefreshGraphicsManagerCompletedEventHandler ph;
        
        private IsSharedGraphicsActiveCompletedEventHandler pi;
        
        private RefreshHealthStatusSystemCompletedEventHandler pj;
        
        private ResetSystemHealthInfoCompletedEventHandler pk;
        
        private HostImageConfigGetAcceptanceCompletedEventHandler pl;
        
        private HostImageConfigGetProfileCompletedEventHandler pm;
        
        private UpdateHostImageAcceptanceLevelCompletedEventHandler pn;
        
        private QueryVnicStatusCompletedEventHandler po;
        
        private QueryPnicStatusCompletedEventHandler pp;
        
        private QueryBoundVnicsCompletedEventHandler pq;
        
        private QueryCandidateNicsCompletedEventHandler pr;
        
        private BindVnicCompletedEventHandler ps;
        
        private UnbindVnicCompletedEventHandler pt;
        
        private QueryMigrationDependenciesCompletedEventHandler pu;
        
        private QueryModulesCompletedEventHandler pv;
        
        private UpdateModuleOptionStringCompletedEventHandler pw;
        
        private QueryConfiguredModuleOptionStringCompletedEventHandler px;
        
        private CreateUserCompletedEventHandler py;
        
        private UpdateUserCompletedEventHandler pz;
        
        private CreateGroupCompletedEventHandler qa;
        
        private RemoveUserCompletedEventHandler qb;
        
        private RemoveGroupCompletedEventHandler qc;
        
        private AssignUserToGroupCompletedEventHandler qd;
        
        private UnassignUserFromGroupCompletedEventHandler qe;
        
        private ReconfigureServiceConsoleReservationCompletedEventHandler qf;
        
        private UpgradeVmLayoutCompletedEventHandler sh;
        
        private QueryUnresolvedVmfsVolumeCompletedEventHandler si;
        
        private ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler sj;
        
        private ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler sk;
        
        private UnmountForceMountedVmfsVolumeCompletedEventHandler sl;
        
        private RescanHbaCompletedEventHandler sm;
        
        private RescanAllHbaCompletedEventHandler sn;
        
        private UpdateSoftwareInternetScsiEnabledCompletedEventHandler so;
        
        private UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler sp;
        
        private UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler sq;
        
        private UpdateInternetScsiDigestPropertiesCompletedEventHandler sr;
        
        private UpdateInternetScsiAdvancedOptionsCompletedEventHandler ss;
        
        private UpdateInternetScsiIPPropertiesCompletedEventHandler st;
        
        private UpdateInternetScsiNameCompletedEventHandler su;
        
        private UpdateInternetScsiAliasCompletedEventHandler sv;
        
        private AddInternetScsiSendTargetsCompletedEventHandler sw;
        
        private RemoveInternetScsiSendTargetsCompletedEventHandler sx;
        
        private AddInternetScsiStaticTargetsCompletedEventHandler sy;
        
        private RemoveInternetScsiStaticTargetsCompletedEventHandler sz;
        
        private EnableMultipathPathCompletedEventHandler ta;
        
        private DisableMultipathPathCompletedEventHandler tb;
        
        private SetMultipathLunPolicyCompletedEventHandler tc;
        
        private QueryPathSelectionPolicyOptionsCompletedEventHandler td;
        
        private QueryStorageArrayTypePolicyOptionsCompletedEventHandler te;
    }
}
