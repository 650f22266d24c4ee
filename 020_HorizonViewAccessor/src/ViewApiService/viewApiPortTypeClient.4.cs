namespace HorizonViewAccessor.ViewApiService {
    using System.Diagnostics;
    using System.Net.Http.Headers;
    using System.Net.Http;
    using System.Net.Security;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Dispatcher;
    using System.ServiceModel.Security;
    using System.CodeDom.Compiler;
    using System.ComponentModel;

    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<HorizonViewAccessor.ViewApiService.viewApiPortType>, HorizonViewAccessor.ViewApiService.viewApiPortType {

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_UpdateResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_Update(HorizonViewAccessor.ViewApiService.Machine_UpdateRequest request) {
            return base.Channel.Machine_Update(request);
        }
        
        public void Machine_Update(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id, HorizonViewAccessor.ViewApiService.MapEntry[] updates) {
            HorizonViewAccessor.ViewApiService.Machine_UpdateRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            HorizonViewAccessor.ViewApiService.Machine_UpdateResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_Update(inValue);
        }
        
        public void Machine_Reset(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_Reset(_this, id);
        }
        
        public void Machine_Restart(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_Restart(_this, id);
        }
        
        public void Machine_Rebuild(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_Rebuild(_this, id);
        }
        
        public void Machine_EnterMaintenanceMode(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_EnterMaintenanceMode(_this, id);
        }
        
        public void Machine_ExitMaintenanceMode(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_ExitMaintenanceMode(_this, id);
        }
        
        public void Machine_Delete(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id, HorizonViewAccessor.ViewApiService.MachineDeleteSpec spec) {
            base.Channel.Machine_Delete(_this, id, spec);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_ResetMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_ResetMachines(HorizonViewAccessor.ViewApiService.Machine_ResetMachinesRequest request) {
            return base.Channel.Machine_ResetMachines(request);
        }
        
        public void Machine_ResetMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_ResetMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_ResetMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_ResetMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_ResetMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_RestartMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_RestartMachines(HorizonViewAccessor.ViewApiService.Machine_RestartMachinesRequest request) {
            return base.Channel.Machine_RestartMachines(request);
        }
        
        public void Machine_RestartMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_RestartMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_RestartMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_RestartMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_RestartMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_RebuildMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_RebuildMachines(HorizonViewAccessor.ViewApiService.Machine_RebuildMachinesRequest request) {
            return base.Channel.Machine_RebuildMachines(request);
        }
        
        public void Machine_RebuildMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_RebuildMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_RebuildMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_RebuildMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_RebuildMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_EnterMaintenanceModeMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_EnterMaintenanceModeMachines(HorizonViewAccessor.ViewApiService.Machine_EnterMaintenanceModeMachinesRequest request) {
            return base.Channel.Machine_EnterMaintenanceModeMachines(request);
        }
        
        public void Machine_EnterMaintenanceModeMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_EnterMaintenanceModeMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_EnterMaintenanceModeMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_EnterMaintenanceModeMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_EnterMaintenanceModeMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_ExitMaintenanceModeMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_ExitMaintenanceModeMachines(HorizonViewAccessor.ViewApiService.Machine_ExitMaintenanceModeMachinesRequest request) {
            return base.Channel.Machine_ExitMaintenanceModeMachines(request);
        }
        
        public void Machine_ExitMaintenanceModeMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_ExitMaintenanceModeMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_ExitMaintenanceModeMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_ExitMaintenanceModeMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_ExitMaintenanceModeMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_DeleteMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_DeleteMachines(HorizonViewAccessor.ViewApiService.Machine_DeleteMachinesRequest request) {
            return base.Channel.Machine_DeleteMachines(request);
        }
        
        public void Machine_DeleteMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids, HorizonViewAccessor.ViewApiService.MachineDeleteSpec spec) {
            HorizonViewAccessor.ViewApiService.Machine_DeleteMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_DeleteMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            inValue.spec = spec;
            HorizonViewAccessor.ViewApiService.Machine_DeleteMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_DeleteMachines(inValue);
        }
        
        public HorizonViewAccessor.ViewApiService.MachineRegisterResult Machine_Register(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineRegisterSpec spec) {
            return base.Channel.Machine_Register(_this, spec);
        }
        
        public void Machine_Recover(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.Machine_Recover(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_RecoverMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_RecoverMachines(HorizonViewAccessor.ViewApiService.Machine_RecoverMachinesRequest request) {
            return base.Channel.Machine_RecoverMachines(request);
        }
        
        public void Machine_RecoverMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_RecoverMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_RecoverMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_RecoverMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_RecoverMachines(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.Machine_CancelTasksResponse HorizonViewAccessor.ViewApiService.viewApiPortType.Machine_CancelTasks(HorizonViewAccessor.ViewApiService.Machine_CancelTasksRequest request) {
            return base.Channel.Machine_CancelTasks(request);
        }
        
        public void Machine_CancelTasks(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId[] ids) {
            HorizonViewAccessor.ViewApiService.Machine_CancelTasksRequest inValue = new HorizonViewAccessor.ViewApiService.Machine_CancelTasksRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.Machine_CancelTasksResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).Machine_CancelTasks(inValue);
        }
        
        public HorizonViewAccessor.ViewApiService.PersistentDiskId PersistentDisk_Create(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskSpec spec) {
            return base.Channel.PersistentDisk_Create(_this, spec);
        }
        
        public HorizonViewAccessor.ViewApiService.PersistentDiskInfo PersistentDisk_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id) {
            return base.Channel.PersistentDisk_Get(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.PersistentDisk_UpdateResponse HorizonViewAccessor.ViewApiService.viewApiPortType.PersistentDisk_Update(HorizonViewAccessor.ViewApiService.PersistentDisk_UpdateRequest request) {
            return base.Channel.PersistentDisk_Update(request);
        }
        
        public void PersistentDisk_Update(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.MapEntry[] updates) {
            HorizonViewAccessor.ViewApiService.PersistentDisk_UpdateRequest inValue = new HorizonViewAccessor.ViewApiService.PersistentDisk_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            HorizonViewAccessor.ViewApiService.PersistentDisk_UpdateResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).PersistentDisk_Update(inValue);
        }
        
        public void PersistentDisk_Delete(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.PersistentDiskDeleteSpec spec) {
            base.Channel.PersistentDisk_Delete(_this, id, spec);
        }
        
        public HorizonViewAccessor.ViewApiService.MachineId PersistentDisk_RecreateMachine(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.PersistentDiskRecreateMachineSpec spec) {
            return base.Channel.PersistentDisk_RecreateMachine(_this, id, spec);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.PersistentDisk_RecreateMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.PersistentDisk_RecreateMachines(HorizonViewAccessor.ViewApiService.PersistentDisk_RecreateMachinesRequest request) {
            return base.Channel.PersistentDisk_RecreateMachines(request);
        }
        
        public HorizonViewAccessor.ViewApiService.PersistentDiskRecreateMachineInfo[] PersistentDisk_RecreateMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskRecreateMachineSpec[] specs) {
            HorizonViewAccessor.ViewApiService.PersistentDisk_RecreateMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.PersistentDisk_RecreateMachinesRequest();
            inValue._this = _this;
            inValue.specs = specs;
            HorizonViewAccessor.ViewApiService.PersistentDisk_RecreateMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).PersistentDisk_RecreateMachines(inValue);
            return retVal.returnval;
        }
        
        public void PersistentDisk_Attach(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.PersistentDiskAttachSpec spec) {
            base.Channel.PersistentDisk_Attach(_this, id, spec);
        }
        
        public void PersistentDisk_Detach(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.PersistentDiskDetachSpec spec) {
            base.Channel.PersistentDisk_Detach(_this, id, spec);
        }
        
        public void PersistentDisk_Replace(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskId id, HorizonViewAccessor.ViewApiService.PersistentDiskReplaceSpec spec) {
            base.Channel.PersistentDisk_Replace(_this, id, spec);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.PersistentDisk_PreviewRecreateMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.PersistentDisk_PreviewRecreateMachines(HorizonViewAccessor.ViewApiService.PersistentDisk_PreviewRecreateMachinesRequest request) {
            return base.Channel.PersistentDisk_PreviewRecreateMachines(request);
        }
        
        public HorizonViewAccessor.ViewApiService.PersistentDiskIncompatibleReasons[] PersistentDisk_PreviewRecreateMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskRecreateMachineSpec[] specs) {
            HorizonViewAccessor.ViewApiService.PersistentDisk_PreviewRecreateMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.PersistentDisk_PreviewRecreateMachinesRequest();
            inValue._this = _this;
            inValue.specs = specs;
            HorizonViewAccessor.ViewApiService.PersistentDisk_PreviewRecreateMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).PersistentDisk_PreviewRecreateMachines(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.QueryResults PersistentDiskQueryService_QueryWithSpec(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.PersistentDiskQueryServiceQuerySpec querySpec) {
            return base.Channel.PersistentDiskQueryService_QueryWithSpec(_this, querySpec);
        }
        
        public HorizonViewAccessor.ViewApiService.RDSServerInfo RDSServer_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId id) {
            return base.Channel.RDSServer_Get(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.RDSServerSummaryView RDSServer_GetSummaryView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId id) {
            return base.Channel.RDSServer_GetSummaryView(_this, id);
        }
        
        public void RDSServer_Delete(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId id) {
            base.Channel.RDSServer_Delete(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.RDSServer_UpdateResponse HorizonViewAccessor.ViewApiService.viewApiPortType.RDSServer_Update(HorizonViewAccessor.ViewApiService.RDSServer_UpdateRequest request) {
            return base.Channel.RDSServer_Update(request);
        }
        
        public void RDSServer_Update(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId id, HorizonViewAccessor.ViewApiService.MapEntry[] updates) {
            HorizonViewAccessor.ViewApiService.RDSServer_UpdateRequest inValue = new HorizonViewAccessor.ViewApiService.RDSServer_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            HorizonViewAccessor.ViewApiService.RDSServer_UpdateResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).RDSServer_Update(inValue);
        }
        
        public HorizonViewAccessor.ViewApiService.RDSServerRegisterResult RDSServer_Register(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerRegisterSpec spec) {
            return base.Channel.RDSServer_Register(_this, spec);
        }
        
        public void RDSServer_Recover(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId id) {
            base.Channel.RDSServer_Recover(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.RDSServer_RecoverMachinesResponse HorizonViewAccessor.ViewApiService.viewApiPortType.RDSServer_RecoverMachines(HorizonViewAccessor.ViewApiService.RDSServer_RecoverMachinesRequest request) {
            return base.Channel.RDSServer_RecoverMachines(request);
        }
        
        public void RDSServer_RecoverMachines(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RDSServerId[] ids) {
            HorizonViewAccessor.ViewApiService.RDSServer_RecoverMachinesRequest inValue = new HorizonViewAccessor.ViewApiService.RDSServer_RecoverMachinesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.RDSServer_RecoverMachinesResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).RDSServer_RecoverMachines(inValue);
        }
        
        public HorizonViewAccessor.ViewApiService.RegisteredPhysicalMachineInfo RegisteredPhysicalMachine_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            return base.Channel.RegisteredPhysicalMachine_Get(_this, id);
        }
        
        public void RegisteredPhysicalMachine_Delete(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.MachineId id) {
            base.Channel.RegisteredPhysicalMachine_Delete(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.RegisteredPhysicalMachineRegisterResult RegisteredPhysicalMachine_Register(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.RegisteredPhysicalMachineRegisterSpec spec) {
            return base.Channel.RegisteredPhysicalMachine_Register(_this, spec);
        }
        
        public HorizonViewAccessor.ViewApiService.LocalSessionStatistics SessionStatistics_GetLocalSessionStatistics(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            return base.Channel.SessionStatistics_GetLocalSessionStatistics(_this);
        }
        
        public HorizonViewAccessor.ViewApiService.UsageStatisticsLicensingCountersInfo UsageStatistics_GetLicensingCounters(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            return base.Channel.UsageStatistics_GetLicensingCounters(_this);
        }
        
        public void UsageStatistics_ResetHighestUsageCount(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            base.Channel.UsageStatistics_ResetHighestUsageCount(_this);
        }
        
        public void UsageStatistics_ResetNamedUsersCount(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            base.Channel.UsageStatistics_ResetNamedUsersCount(_this);
        }
        
        public HorizonViewAccessor.ViewApiService.VirtualCenterSummaryStatistics VirtualCenterStatistics_getSummaryStatistics(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.VirtualCenterId id) {
            return base.Channel.VirtualCenterStatistics_getSummaryStatistics(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.VirtualCenterStatistics_listSummaryStatisticsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.VirtualCenterStatistics_listSummaryStatistics(HorizonViewAccessor.ViewApiService.VirtualCenterStatistics_listSummaryStatisticsRequest request) {
            return base.Channel.VirtualCenterStatistics_listSummaryStatistics(request);
        }
        
        public HorizonViewAccessor.ViewApiService.VirtualCenterSummaryStatistics[] VirtualCenterStatistics_listSummaryStatistics(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            HorizonViewAccessor.ViewApiService.VirtualCenterStatistics_listSummaryStatisticsRequest inValue = new HorizonViewAccessor.ViewApiService.VirtualCenterStatistics_listSummaryStatisticsRequest();
            inValue._this = _this;
            HorizonViewAccessor.ViewApiService.VirtualCenterStatistics_listSummaryStatisticsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).VirtualCenterStatistics_listSummaryStatistics(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.DesktopTaskInfo DesktopTask_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.DesktopTaskId id) {
            return base.Channel.DesktopTask_Get(_this, id);
        }
        
        public void DesktopTask_Cancel(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.DesktopTaskId id) {
            base.Channel.DesktopTask_Cancel(_this, id);
        }
        
        public void DesktopTask_Pause(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.DesktopTaskId id) {
            base.Channel.DesktopTask_Pause(_this, id);
        }
        
        public void DesktopTask_Resume(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.DesktopTaskId id, HorizonViewAccessor.ViewApiService.ResumeTaskSpec resumeTaskSpec) {
            base.Channel.DesktopTask_Resume(_this, id, resumeTaskSpec);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.DesktopTask_ListResponse HorizonViewAccessor.ViewApiService.viewApiPortType.DesktopTask_List(HorizonViewAccessor.ViewApiService.DesktopTask_ListRequest request) {
            return base.Channel.DesktopTask_List(request);
        }
        
        public HorizonViewAccessor.ViewApiService.DesktopTaskInfo[] DesktopTask_List(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.DesktopId id) {
            HorizonViewAccessor.ViewApiService.DesktopTask_ListRequest inValue = new HorizonViewAccessor.ViewApiService.DesktopTask_ListRequest();
            inValue._this = _this;
            inValue.id = id;
            HorizonViewAccessor.ViewApiService.DesktopTask_ListResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).DesktopTask_List(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.TaskInfo Task_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.TaskId id) {
            return base.Channel.Task_Get(_this, id);
        }
        
        public void Task_Cancel(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.TaskId id) {
            base.Channel.Task_Cancel(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupInfo ADUserOrGroup_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.ADUserOrGroup_Get(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupSummaryView ADUserOrGroup_GetSummaryView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.ADUserOrGroup_GetSummaryView(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupView ADUserOrGroup_GetView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.ADUserOrGroup_GetView(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetInfosResponse HorizonViewAccessor.ViewApiService.viewApiPortType.ADUserOrGroup_GetInfos(HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetInfosRequest request) {
            return base.Channel.ADUserOrGroup_GetInfos(request);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupInfo[] ADUserOrGroup_GetInfos(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetInfosRequest inValue = new HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetInfosResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).ADUserOrGroup_GetInfos(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetSummaryViewsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.ADUserOrGroup_GetSummaryViews(HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetSummaryViewsRequest request) {
            return base.Channel.ADUserOrGroup_GetSummaryViews(request);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupSummaryView[] ADUserOrGroup_GetSummaryViews(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetSummaryViewsRequest inValue = new HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetSummaryViewsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetSummaryViewsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).ADUserOrGroup_GetSummaryViews(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetViewsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.ADUserOrGroup_GetViews(HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetViewsRequest request) {
            return base.Channel.ADUserOrGroup_GetViews(request);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupView[] ADUserOrGroup_GetViews(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetViewsRequest inValue = new HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetViewsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetViewsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).ADUserOrGroup_GetViews(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetEntitlementGroupsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.ADUserOrGroup_GetEntitlementGroups(HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetEntitlementGroupsRequest request) {
            return base.Channel.ADUserOrGroup_GetEntitlementGroups(request);
        }
        
        public HorizonViewAccessor.ViewApiService.ADGroupInfo[] ADUserOrGroup_GetEntitlementGroups(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetEntitlementGroupsRequest inValue = new HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetEntitlementGroupsRequest();
            inValue._this = _this;
            inValue.id = id;
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_GetEntitlementGroupsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).ADUserOrGroup_GetEntitlementGroups(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupSummaryView ADUserOrGroup_Refresh(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.ADUserOrGroup_Refresh(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.ADUserOrGroup_RefreshUsersOrGroupsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.ADUserOrGroup_RefreshUsersOrGroups(HorizonViewAccessor.ViewApiService.ADUserOrGroup_RefreshUsersOrGroupsRequest request) {
            return base.Channel.ADUserOrGroup_RefreshUsersOrGroups(request);
        }
        
        public HorizonViewAccessor.ViewApiService.ADUserOrGroupSummaryView[] ADUserOrGroup_RefreshUsersOrGroups(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_RefreshUsersOrGroupsRequest inValue = new HorizonViewAccessor.ViewApiService.ADUserOrGroup_RefreshUsersOrGroupsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.ADUserOrGroup_RefreshUsersOrGroupsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).ADUserOrGroup_RefreshUsersOrGroups(inValue);
            return retVal.returnval;
        }
        
        public void ADUserOrGroup_ValidateCredentials(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.ADUserCredentialSpec adUserCredentialSpec) {
            base.Channel.ADUserOrGroup_ValidateCredentials(_this, adUserCredentialSpec);
        }
        
        public HorizonViewAccessor.ViewApiService.AccessGroupId AccessGroup_Create(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.AccessGroupBase @base) {
            return base.Channel.AccessGroup_Create(_this, @base);
        }
        
        public HorizonViewAccessor.ViewApiService.AccessGroupInfo AccessGroup_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.AccessGroupId id) {
            return base.Channel.AccessGroup_Get(_this, id);
        }
        
        public void AccessGroup_Delete(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.AccessGroupId entityId) {
            base.Channel.AccessGroup_Delete(_this, entityId);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.AccessGroup_ListResponse HorizonViewAccessor.ViewApiService.viewApiPortType.AccessGroup_List(HorizonViewAccessor.ViewApiService.AccessGroup_ListRequest request) {
            return base.Channel.AccessGroup_List(request);
        }
        
        public HorizonViewAccessor.ViewApiService.AccessGroupInfo[] AccessGroup_List(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            HorizonViewAccessor.ViewApiService.AccessGroup_ListRequest inValue = new HorizonViewAccessor.ViewApiService.AccessGroup_ListRequest();
            inValue._this = _this;
            HorizonViewAccessor.ViewApiService.AccessGroup_ListResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).AccessGroup_List(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupInfo AdminUserOrGroup_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.AdminUserOrGroup_Get(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupView AdminUserOrGroup_GetView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.AdminUserOrGroup_GetView(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupLoginView AdminUserOrGroup_GetLoginView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            return base.Channel.AdminUserOrGroup_GetLoginView(_this);
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupLoginView AdminUserOrGroup_GetLoginViewById(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.AdminUserOrGroup_GetLoginViewById(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListResponse HorizonViewAccessor.ViewApiService.viewApiPortType.AdminUserOrGroup_List(HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListRequest request) {
            return base.Channel.AdminUserOrGroup_List(request);
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupInfo[] AdminUserOrGroup_List(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListRequest inValue = new HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListRequest();
            inValue._this = _this;
            HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).AdminUserOrGroup_List(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListViewsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.AdminUserOrGroup_ListViews(HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListViewsRequest request) {
            return base.Channel.AdminUserOrGroup_ListViews(request);
        }
        
        public HorizonViewAccessor.ViewApiService.AdminUserOrGroupView[] AdminUserOrGroup_ListViews(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this) {
            HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListViewsRequest inValue = new HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListViewsRequest();
            inValue._this = _this;
            HorizonViewAccessor.ViewApiService.AdminUserOrGroup_ListViewsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).AdminUserOrGroup_ListViews(inValue);
            return retVal.returnval;
        }
        
        public HorizonViewAccessor.ViewApiService.EntitledUserOrGroupInfo EntitledUserOrGroup_Get(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.EntitledUserOrGroup_Get(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.EntitledUserOrGroupLocalSummaryView EntitledUserOrGroup_GetLocalSummaryView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.EntitledUserOrGroup_GetLocalSummaryView(_this, id);
        }
        
        public HorizonViewAccessor.ViewApiService.EntitledUserOrGroupGlobalSummaryView EntitledUserOrGroup_GetGlobalSummaryView(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId id) {
            return base.Channel.EntitledUserOrGroup_GetGlobalSummaryView(_this, id);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetInfosResponse HorizonViewAccessor.ViewApiService.viewApiPortType.EntitledUserOrGroup_GetInfos(HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetInfosRequest request) {
            return base.Channel.EntitledUserOrGroup_GetInfos(request);
        }
        
        public HorizonViewAccessor.ViewApiService.EntitledUserOrGroupInfo[] EntitledUserOrGroup_GetInfos(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetInfosRequest inValue = new HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetInfosResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).EntitledUserOrGroup_GetInfos(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetLocalSummaryViewsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.EntitledUserOrGroup_GetLocalSummaryViews(HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetLocalSummaryViewsRequest request) {
            return base.Channel.EntitledUserOrGroup_GetLocalSummaryViews(request);
        }
        
        public HorizonViewAccessor.ViewApiService.EntitledUserOrGroupLocalSummaryView[] EntitledUserOrGroup_GetLocalSummaryViews(HorizonViewAccessor.ViewApiService.ManagedObjectReference _this, HorizonViewAccessor.ViewApiService.UserOrGroupId[] ids) {
            HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetLocalSummaryViewsRequest inValue = new HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetLocalSummaryViewsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetLocalSummaryViewsResponse retVal = ((HorizonViewAccessor.ViewApiService.viewApiPortType)(this)).EntitledUserOrGroup_GetLocalSummaryViews(inValue);
            return retVal.returnval;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetGlobalSummaryViewsResponse HorizonViewAccessor.ViewApiService.viewApiPortType.EntitledUserOrGroup_GetGlobalSummaryViews(HorizonViewAccessor.ViewApiService.EntitledUserOrGroup_GetGlobalSummaryViewsRequest request) {
            return base.Channel.EntitledUserOrGroup_GetGlobalSummaryViews(request);
        }
    }
}
