/*
 * Client-side proxy methods for the View API SOAP service, reached through WCF's ClientBase
 * channel. Most list operations come in pairs. An explicit viewApiPortType implementation, hidden
 * from editors, passes a wrapped request message straight to base.Channel. A public overload
 * builds that request from plain arguments, calls the explicit member through an interface cast
 * and returns the response's returnval field. Single-object queries and support checks skip the
 * wrapper and hand their arguments to the channel directly. Every method is synchronous, blocking
 * until the channel returns or throws, and passes its _this argument on unchanged.
 */
namespace HorizonViewAccessor.ViewApiService {
    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<viewApiPortType>, viewApiPortType {
        
        /// <summary>
        /// Builds the wrapped request from _this and id, dispatches it through the interface cast
        /// and returns the string array held in the response's returnval.
        /// </summary>
        public string[] ViewComposerDomainAdministrator_listFarmAndDesktopNames(ManagedObjectReference _this, ViewComposerDomainAdministratorId id) {
            ViewComposerDomainAdministrator_listFarmAndDesktopNamesRequest inValue = new ViewComposerDomainAdministrator_listFarmAndDesktopNamesRequest();
            inValue._this = _this;
            inValue.id = id;
            return ((viewApiPortType)(this)).ViewComposerDomainAdministrator_listFarmAndDesktopNames(inValue).returnval;
        }
        
        /// <summary>
        /// Unwrapped void operation: the arguments go straight to the channel, so the only sign of
        /// success is returning without an exception.
        /// </summary>
        public void ViewComposerDomainAdministrator_DeleteByServerDefinition(ManagedObjectReference _this, ViewComposerDomainAdministratorId id, ServerDefinition serverDefinition) {
            base.Channel.ViewComposerDomainAdministrator_DeleteByServerDefinition(_this, id, serverDefinition);
        }
        
        /// <summary>
        /// Explicit implementation, callable only through a viewApiPortType reference. The
        /// attribute hides it from editor completion, which leaves the public overload below as the
        /// usual entry point. The request message reaches the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BaseImageSnapshot_ListResponse viewApiPortType.BaseImageSnapshot_List(BaseImageSnapshot_ListRequest request) {
            return base.Channel.BaseImageSnapshot_List(request);
        }

        /// <summary>
        /// Worked path for every pair: BaseImageSnapshot_List(mor, vmId) sets _this to mor and
        /// baseImageVm to vmId. The cast then dispatches to the explicit member above, whose
        /// channel call yields a BaseImageSnapshot_ListResponse. That response's returnval array is
        /// what the caller gets.
        /// </summary>
        public BaseImageSnapshotInfo[] BaseImageSnapshot_List(ManagedObjectReference _this, BaseImageVmId baseImageVm) {
            BaseImageSnapshot_ListRequest inValue = new BaseImageSnapshot_ListRequest();
            inValue._this = _this;
            inValue.baseImageVm = baseImageVm;
            // Without the cast this call would not compile, because the request-taking member
            // exists only as an explicit interface implementation.
            return ((viewApiPortType)(this)).BaseImageSnapshot_List(inValue).returnval;
        }
        
        /// <summary>
        /// Same pass-through pattern as the snapshot listing; only the message types differ.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BaseImageVm_ListResponse viewApiPortType.BaseImageVm_List(BaseImageVm_ListRequest request) {
            return base.Channel.BaseImageVm_List(request);
        }

        /// <summary>
        /// Lists base-image VMs scoped by a VirtualCenterId, the only field besides _this that this
        /// request carries.
        /// </summary>
        public BaseImageVmInfo[] BaseImageVm_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            BaseImageVm_ListRequest inValue = new BaseImageVm_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).BaseImageVm_List(inValue).returnval;
        }
        
        /// <summary>
        /// Datacenter-scoped counterpart of BaseImageVm_List, with its own request and response
        /// message pair.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        BaseImageVm_ListByDatacenterResponse viewApiPortType.BaseImageVm_ListByDatacenter(BaseImageVm_ListByDatacenterRequest request) {
            return base.Channel.BaseImageVm_ListByDatacenter(request);
        }

        /// <summary>
        /// Fills datacenter instead of virtualCenter; the returned element type is the same
        /// BaseImageVmInfo as in the virtual-center listing.
        /// </summary>
        public BaseImageVmInfo[] BaseImageVm_ListByDatacenter(ManagedObjectReference _this, DatacenterId datacenter) {
            BaseImageVm_ListByDatacenterRequest inValue = new BaseImageVm_ListByDatacenterRequest();
            inValue._this = _this;
            inValue.datacenter = datacenter;
            return ((viewApiPortType)(this)).BaseImageVm_ListByDatacenter(inValue).returnval;
        }
        
        /// <summary>
        /// No wrapper message here: the channel method takes _this and id directly and returns one
        /// BaseImageVmInfo rather than an array.
        /// </summary>
        public BaseImageVmInfo BaseImageVm_Get(ManagedObjectReference _this, BaseImageVmId id) {
            return base.Channel.BaseImageVm_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the customization-spec request message to the channel as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CustomizationSpec_ListResponse viewApiPortType.CustomizationSpec_List(CustomizationSpec_ListRequest request) {
            return base.Channel.CustomizationSpec_List(request);
        }

        /// <summary>
        /// Copies the VirtualCenterId into the request's virtualCenter field and returns the
        /// CustomizationSpecInfo array from returnval.
        /// </summary>
        public CustomizationSpecInfo[] CustomizationSpec_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            CustomizationSpec_ListRequest inValue = new CustomizationSpec_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).CustomizationSpec_List(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the datacenter listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datacenter_ListResponse viewApiPortType.Datacenter_List(Datacenter_ListRequest request) {
            return base.Channel.Datacenter_List(request);
        }

        /// <summary>
        /// Datacenters are listed per VirtualCenterId; the result comes back as a DatacenterInfo
        /// array taken from returnval.
        /// </summary>
        public DatacenterInfo[] Datacenter_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            Datacenter_ListRequest inValue = new Datacenter_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).Datacenter_List(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the space-requirement request, which carries a spec object rather than an id.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datastore_GetDatastoreRequirementsResponse viewApiPortType.Datastore_GetDatastoreRequirements(Datastore_GetDatastoreRequirementsRequest request) {
            return base.Channel.Datastore_GetDatastoreRequirements(request);
        }

        /// <summary>
        /// Sends one DatastoreRequirementSpec in the spec field and returns the
        /// DatastoreSpaceRequirement array the service places in returnval.
        /// </summary>
        public DatastoreSpaceRequirement[] Datastore_GetDatastoreRequirements(ManagedObjectReference _this, DatastoreRequirementSpec spec) {
            Datastore_GetDatastoreRequirementsRequest inValue = new Datastore_GetDatastoreRequirementsRequest();
            inValue._this = _this;
            inValue.spec = spec;
            return ((viewApiPortType)(this)).Datastore_GetDatastoreRequirements(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the host-or-cluster datastore listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datastore_ListDatastoresByHostOrClusterResponse viewApiPortType.Datastore_ListDatastoresByHostOrCluster(Datastore_ListDatastoresByHostOrClusterRequest request) {
            return base.Channel.Datastore_ListDatastoresByHostOrCluster(request);
        }

        /// <summary>
        /// The HostOrClusterId goes into the request field hostOrCluster; results arrive as
        /// DatastoreInfo elements.
        /// </summary>
        public DatastoreInfo[] Datastore_ListDatastoresByHostOrCluster(ManagedObjectReference _this, HostOrClusterId hostOrCluster) {
            Datastore_ListDatastoresByHostOrClusterRequest inValue = new Datastore_ListDatastoresByHostOrClusterRequest();
            inValue._this = _this;
            inValue.hostOrCluster = hostOrCluster;
            return ((viewApiPortType)(this)).Datastore_ListDatastoresByHostOrCluster(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the datastore-cluster listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datastore_ListDatastoreClustersByHostOrClusterResponse viewApiPortType.Datastore_ListDatastoreClustersByHostOrCluster(Datastore_ListDatastoreClustersByHostOrClusterRequest request) {
            return base.Channel.Datastore_ListDatastoreClustersByHostOrCluster(request);
        }

        /// <summary>
        /// Uses the same scoping as the datastore listing above but returns DatastoreClusterInfo
        /// elements instead of DatastoreInfo.
        /// </summary>
        public DatastoreClusterInfo[] Datastore_ListDatastoreClustersByHostOrCluster(ManagedObjectReference _this, HostOrClusterId hostOrCluster) {
            Datastore_ListDatastoreClustersByHostOrClusterRequest inValue = new Datastore_ListDatastoreClustersByHostOrClusterRequest();
            inValue._this = _this;
            inValue.hostOrCluster = hostOrCluster;
            return ((viewApiPortType)(this)).Datastore_ListDatastoreClustersByHostOrCluster(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the desktop-or-farm datastore request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datastore_ListDatastoresByDesktopOrFarmResponse viewApiPortType.Datastore_ListDatastoresByDesktopOrFarm(Datastore_ListDatastoresByDesktopOrFarmRequest request) {
            return base.Channel.Datastore_ListDatastoresByDesktopOrFarm(request);
        }

        /// <summary>
        /// Scopes by a DatastoreSpec object rather than an id, yet returns the same DatastoreInfo
        /// element type as the host-or-cluster listing.
        /// </summary>
        public DatastoreInfo[] Datastore_ListDatastoresByDesktopOrFarm(ManagedObjectReference _this, DatastoreSpec spec) {
            Datastore_ListDatastoresByDesktopOrFarmRequest inValue = new Datastore_ListDatastoresByDesktopOrFarmRequest();
            inValue._this = _this;
            inValue.spec = spec;
            return ((viewApiPortType)(this)).Datastore_ListDatastoresByDesktopOrFarm(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the datastore usage request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Datastore_GetUsageResponse viewApiPortType.Datastore_GetUsage(Datastore_GetUsageRequest request) {
            return base.Channel.Datastore_GetUsage(request);
        }

        /// <summary>
        /// Takes a single DatastoreId and returns the DesktopOrFarmDatastoreUsageInfo array from
        /// returnval.
        /// </summary>
        public DesktopOrFarmDatastoreUsageInfo[] Datastore_GetUsage(ManagedObjectReference _this, DatastoreId id) {
            Datastore_GetUsageRequest inValue = new Datastore_GetUsageRequest();
            inValue._this = _this;
            inValue.id = id;
            return ((viewApiPortType)(this)).Datastore_GetUsage(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the datastore path request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DatastorePath_ListResponse viewApiPortType.DatastorePath_List(DatastorePath_ListRequest request) {
            return base.Channel.DatastorePath_List(request);
        }

        /// <summary>
        /// Needs two scoping fields: both virtualCenter and datastore are set, in addition to
        /// _this, before dispatch.
        /// </summary>
        public DatastorePathInfo[] DatastorePath_List(ManagedObjectReference _this, VirtualCenterId virtualCenter, DatastoreId datastore) {
            DatastorePath_ListRequest inValue = new DatastorePath_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            inValue.datastore = datastore;
            return ((viewApiPortType)(this)).DatastorePath_List(inValue).returnval;
        }
        
        /// <summary>
        /// Direct channel call that returns one tree node, not an array, for the given datacenter.
        /// </summary>
        public HostOrClusterTreeNode HostOrCluster_GetHostOrClusterTree(ManagedObjectReference _this, DatacenterId datacenter) {
            return base.Channel.HostOrCluster_GetHostOrClusterTree(_this, datacenter);
        }
        
        /// <summary>
        /// Forwards the template NIC listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        NetworkInterfaceCard_ListByTemplateResponse viewApiPortType.NetworkInterfaceCard_ListByTemplate(NetworkInterfaceCard_ListByTemplateRequest request) {
            return base.Channel.NetworkInterfaceCard_ListByTemplate(request);
        }

        /// <summary>
        /// Fills the request's template field from the VmTemplateId and returns
        /// NetworkInterfaceCardInfo elements.
        /// </summary>
        public NetworkInterfaceCardInfo[] NetworkInterfaceCard_ListByTemplate(ManagedObjectReference _this, VmTemplateId template) {
            NetworkInterfaceCard_ListByTemplateRequest inValue = new NetworkInterfaceCard_ListByTemplateRequest();
            inValue._this = _this;
            inValue.template = template;
            return ((viewApiPortType)(this)).NetworkInterfaceCard_ListByTemplate(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the snapshot NIC listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        NetworkInterfaceCard_ListBySnapshotResponse viewApiPortType.NetworkInterfaceCard_ListBySnapshot(NetworkInterfaceCard_ListBySnapshotRequest request) {
            return base.Channel.NetworkInterfaceCard_ListBySnapshot(request);
        }

        /// <summary>
        /// Same result type as the template variant, but scoped by a BaseImageSnapshotId placed in
        /// baseImageSnapshot.
        /// </summary>
        public NetworkInterfaceCardInfo[] NetworkInterfaceCard_ListBySnapshot(ManagedObjectReference _this, BaseImageSnapshotId baseImageSnapshot) {
            NetworkInterfaceCard_ListBySnapshotRequest inValue = new NetworkInterfaceCard_ListBySnapshotRequest();
            inValue._this = _this;
            inValue.baseImageSnapshot = baseImageSnapshot;
            return ((viewApiPortType)(this)).NetworkInterfaceCard_ListBySnapshot(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the network-label request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        NetworkLabel_ListByHostOrClusterResponse viewApiPortType.NetworkLabel_ListByHostOrCluster(NetworkLabel_ListByHostOrClusterRequest request) {
            return base.Channel.NetworkLabel_ListByHostOrCluster(request);
        }

        /// <summary>
        /// The HostOrClusterId parameter is named cluster, and so is the request field, so the
        /// value maps straight across.
        /// </summary>
        public NetworkLabelInfo[] NetworkLabel_ListByHostOrCluster(ManagedObjectReference _this, HostOrClusterId cluster) {
            NetworkLabel_ListByHostOrClusterRequest inValue = new NetworkLabel_ListByHostOrClusterRequest();
            inValue._this = _this;
            inValue.cluster = cluster;
            return ((viewApiPortType)(this)).NetworkLabel_ListByHostOrCluster(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the spec-based network-label request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        NetworkLabel_ListByNetworkLabelSpecResponse viewApiPortType.NetworkLabel_ListByNetworkLabelSpec(NetworkLabel_ListByNetworkLabelSpecRequest request) {
            return base.Channel.NetworkLabel_ListByNetworkLabelSpec(request);
        }

        /// <summary>
        /// Same NetworkLabelInfo result as the host-or-cluster listing, but selected through a
        /// NetworkLabelSpec in the spec field.
        /// </summary>
        public NetworkLabelInfo[] NetworkLabel_ListByNetworkLabelSpec(ManagedObjectReference _this, NetworkLabelSpec spec) {
            NetworkLabel_ListByNetworkLabelSpecRequest inValue = new NetworkLabel_ListByNetworkLabelSpecRequest();
            inValue._this = _this;
            inValue.spec = spec;
            return ((viewApiPortType)(this)).NetworkLabel_ListByNetworkLabelSpec(inValue).returnval;
        }
        
        /// <summary>
        /// Direct channel call returning one ResourcePoolInfo for the given host or cluster.
        /// </summary>
        public ResourcePoolInfo ResourcePool_GetResourcePoolTree(ManagedObjectReference _this, HostOrClusterId hostOrCluster) {
            return base.Channel.ResourcePool_GetResourcePoolTree(_this, hostOrCluster);
        }
        
        /// <summary>
        /// The support checks return the service's string reply unchanged; this method does not
        /// parse or validate it.
        /// </summary>
        public string SpaceReclamation_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            return base.Channel.SpaceReclamation_IsSupportedByVirtualCenter(_this, virtualCenter);
        }
        
        /// <summary>
        /// Same support check, keyed by a ServerDefinition instead of a VirtualCenterId.
        /// </summary>
        public string SpaceReclamation_IsSupportedByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition) {
            return base.Channel.SpaceReclamation_IsSupportedByServerDefinition(_this, serverDefinition);
        }
        
        /// <summary>
        /// Support check keyed by a VirtualCenterId; the string reply passes through unparsed.
        /// </summary>
        public string StorageAccelerator_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            return base.Channel.StorageAccelerator_IsSupportedByVirtualCenter(_this, virtualCenter);
        }
        
        /// <summary>
        /// Variant of the check above that takes a ServerDefinition.
        /// </summary>
        public string StorageAccelerator_IsSupportedByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition) {
            return base.Channel.StorageAccelerator_IsSupportedByServerDefinition(_this, serverDefinition);
        }
        
        /// <summary>
        /// Forwards the host listing request for a virtual center unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StorageAcceleratorHost_ListByVirtualCenterResponse viewApiPortType.StorageAcceleratorHost_ListByVirtualCenter(StorageAcceleratorHost_ListByVirtualCenterRequest request) {
            return base.Channel.StorageAcceleratorHost_ListByVirtualCenter(request);
        }

        /// <summary>
        /// Copies the VirtualCenterId into virtualCenter and returns the StorageAcceleratorHostInfo
        /// array from returnval.
        /// </summary>
        public StorageAcceleratorHostInfo[] StorageAcceleratorHost_ListByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            StorageAcceleratorHost_ListByVirtualCenterRequest inValue = new StorageAcceleratorHost_ListByVirtualCenterRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).StorageAcceleratorHost_ListByVirtualCenter(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the server-definition host listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        StorageAcceleratorHost_ListByServerDefinitionResponse viewApiPortType.StorageAcceleratorHost_ListByServerDefinition(StorageAcceleratorHost_ListByServerDefinitionRequest request) {
            return base.Channel.StorageAcceleratorHost_ListByServerDefinition(request);
        }

        /// <summary>
        /// Same result type as the virtual-center listing; the ServerDefinition fills the
        /// serverDefinition field instead.
        /// </summary>
        public StorageAcceleratorHostInfo[] StorageAcceleratorHost_ListByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition) {
            StorageAcceleratorHost_ListByServerDefinitionRequest inValue = new StorageAcceleratorHost_ListByServerDefinitionRequest();
            inValue._this = _this;
            inValue.serverDefinition = serverDefinition;
            return ((viewApiPortType)(this)).StorageAcceleratorHost_ListByServerDefinition(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the virtual disk listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VirtualDisk_ListResponse viewApiPortType.VirtualDisk_List(VirtualDisk_ListRequest request) {
            return base.Channel.VirtualDisk_List(request);
        }

        /// <summary>
        /// Like DatastorePath_List, this sets both virtualCenter and datastore before dispatch,
        /// here returning VirtualDiskInfo elements.
        /// </summary>
        public VirtualDiskInfo[] VirtualDisk_List(ManagedObjectReference _this, VirtualCenterId virtualCenter, DatastoreId datastore) {
            VirtualDisk_ListRequest inValue = new VirtualDisk_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            inValue.datastore = datastore;
            return ((viewApiPortType)(this)).VirtualDisk_List(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the all-disks request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VirtualDisk_ListAllDisksResponse viewApiPortType.VirtualDisk_ListAllDisks(VirtualDisk_ListAllDisksRequest request) {
            return base.Channel.VirtualDisk_ListAllDisks(request);
        }

        /// <summary>
        /// Selects disks through a VirtualDiskListSpec rather than ids, returning the same
        /// VirtualDiskInfo type as VirtualDisk_List.
        /// </summary>
        public VirtualDiskInfo[] VirtualDisk_ListAllDisks(ManagedObjectReference _this, VirtualDiskListSpec virtualDiskListSpec) {
            VirtualDisk_ListAllDisksRequest inValue = new VirtualDisk_ListAllDisksRequest();
            inValue._this = _this;
            inValue.virtualDiskListSpec = virtualDiskListSpec;
            return ((viewApiPortType)(this)).VirtualDisk_ListAllDisks(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the VM listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VirtualMachine_ListResponse viewApiPortType.VirtualMachine_List(VirtualMachine_ListRequest request) {
            return base.Channel.VirtualMachine_List(request);
        }

        /// <summary>
        /// Lists VirtualMachineInfo entries for one VirtualCenterId taken from the virtualCenter
        /// field.
        /// </summary>
        public VirtualMachineInfo[] VirtualMachine_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            VirtualMachine_ListRequest inValue = new VirtualMachine_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).VirtualMachine_List(inValue).returnval;
        }
        
        /// <summary>
        /// Direct string-returning check for a virtual center, passed through without
        /// interpretation.
        /// </summary>
        public string VirtualSAN_IsSupportedByVirtualCenter(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            return base.Channel.VirtualSAN_IsSupportedByVirtualCenter(_this, virtualCenter);
        }
        
        /// <summary>
        /// Same kind of check, scoped to a HostOrClusterId.
        /// </summary>
        public string VirtualSAN_IsSupportedByHostOrCluster(ManagedObjectReference _this, HostOrClusterId hostOrCluster) {
            return base.Channel.VirtualSAN_IsSupportedByHostOrCluster(_this, hostOrCluster);
        }
        
        /// <summary>
        /// The three cost queries differ only in the channel operation they invoke; each forwards
        /// virtualCenter and isPersistent unchanged and returns one VsanDatastoreCost.
        /// </summary>
        public VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForLinkedClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent) {
            return base.Channel.VirtualSAN_GetVsanDatastoreCostForLinkedClone(_this, virtualCenter, isPersistent);
        }
        
        /// <summary>
        /// Instant-clone variant of the cost query above.
        /// </summary>
        public VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForInstantClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent) {
            return base.Channel.VirtualSAN_GetVsanDatastoreCostForInstantClone(_this, virtualCenter, isPersistent);
        }
        
        /// <summary>
        /// Full-clone variant of the cost query above.
        /// </summary>
        public VsanDatastoreCost VirtualSAN_GetVsanDatastoreCostForFullClone(ManagedObjectReference _this, VirtualCenterId virtualCenter, bool isPersistent) {
            return base.Channel.VirtualSAN_GetVsanDatastoreCostForFullClone(_this, virtualCenter, isPersistent);
        }
        
        /// <summary>
        /// Direct channel call returning one VmFolderInfo tree for the datacenter.
        /// </summary>
        public VmFolderInfo VmFolder_GetVmFolderTree(ManagedObjectReference _this, DatacenterId datacenter) {
            return base.Channel.VmFolder_GetVmFolderTree(_this, datacenter);
        }
        
        /// <summary>
        /// Forwards the template listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VmTemplate_ListResponse viewApiPortType.VmTemplate_List(VmTemplate_ListRequest request) {
            return base.Channel.VmTemplate_List(request);
        }

        /// <summary>
        /// Virtual-center-scoped template listing, mirroring BaseImageVm_List in how it fills and
        /// unwraps the request.
        /// </summary>
        public VmTemplateInfo[] VmTemplate_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            VmTemplate_ListRequest inValue = new VmTemplate_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            return ((viewApiPortType)(this)).VmTemplate_List(inValue).returnval;
        }
        
        /// <summary>
        /// Forwards the datacenter template listing request unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        VmTemplate_ListByDatacenterResponse viewApiPortType.VmTemplate_ListByDatacenter(VmTemplate_ListByDatacenterRequest request) {
            return base.Channel.VmTemplate_ListByDatacenter(request);
        }

        /// <summary>
        /// Datacenter-scoped counterpart of VmTemplate_List; only the filled request field differs,
        /// and the result is still a VmTemplateInfo array.
        /// </summary>
        public VmTemplateInfo[] VmTemplate_ListByDatacenter(ManagedObjectReference _this, DatacenterId datacenter) {
            VmTemplate_ListByDatacenterRequest inValue = new VmTemplate_ListByDatacenterRequest();
            inValue._this = _this;
            inValue.datacenter = datacenter;
            return ((viewApiPortType)(this)).VmTemplate_ListByDatacenter(inValue).returnval;
        }
    }
}
