namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event InstallHostPatch_TaskCompletedEventHandler InstallHostPatch_TaskCompleted;
        
        /// <remarks/>
        public event InstallHostPatchV2_TaskCompletedEventHandler InstallHostPatchV2_TaskCompleted;
        
        /// <remarks/>
        public event UninstallHostPatch_TaskCompletedEventHandler UninstallHostPatch_TaskCompleted;
        
        /// <remarks/>
        public event QueryHostPatch_TaskCompletedEventHandler QueryHostPatch_TaskCompleted;
        
        /// <remarks/>
        public event RefreshCompletedEventHandler RefreshCompleted;
        
        /// <remarks/>
        public event UpdatePassthruConfigCompletedEventHandler UpdatePassthruConfigCompleted;
        
        /// <remarks/>
        public event ConfigurePowerPolicyCompletedEventHandler ConfigurePowerPolicyCompleted;
        
        /// <remarks/>
        public event UpdateServicePolicyCompletedEventHandler UpdateServicePolicyCompleted;
        
        /// <remarks/>
        public event StartServiceCompletedEventHandler StartServiceCompleted;
        
        /// <remarks/>
        public event StopServiceCompletedEventHandler StopServiceCompleted;
        
        /// <remarks/>
        public event RestartServiceCompletedEventHandler RestartServiceCompleted;
        
        /// <remarks/>
        public event UninstallServiceCompletedEventHandler UninstallServiceCompleted;
        
        /// <remarks/>
        public event RefreshServicesCompletedEventHandler RefreshServicesCompleted;
        
        /// <remarks/>
        public event ReconfigureSnmpAgentCompletedEventHandler ReconfigureSnmpAgentCompleted;
        
        /// <remarks/>
        public event SendTestNotificationCompletedEventHandler SendTestNotificationCompleted;
        
        /// <remarks/>
        public event RetrieveDiskPartitionInfoCompletedEventHandler RetrieveDiskPartitionInfoCompleted;
        
        /// <remarks/>
        public event ComputeDiskPartitionInfoCompletedEventHandler ComputeDiskPartitionInfoCompleted;
        
        /// <remarks/>
        public event ComputeDiskPartitionInfoForResizeCompletedEventHandler ComputeDiskPartitionInfoForResizeCompleted;
        
        /// <remarks/>
        public event UpdateDiskPartitionsCompletedEventHandler UpdateDiskPartitionsCompleted;
        
        /// <remarks/>
        public event FormatVmfsCompletedEventHandler FormatVmfsCompleted;
        
        /// <remarks/>
        public event MountVmfsVolumeCompletedEventHandler MountVmfsVolumeCompleted;
        
        /// <remarks/>
        public event UnmountVmfsVolumeCompletedEventHandler UnmountVmfsVolumeCompleted;
        
        /// <remarks/>
        public event DeleteVmfsVolumeStateCompletedEventHandler DeleteVmfsVolumeStateCompleted;
        
        /// <remarks/>
        public event RescanVmfsCompletedEventHandler RescanVmfsCompleted;
        
        /// <remarks/>
        public event AttachVmfsExtentCompletedEventHandler AttachVmfsExtentCompleted;
        
        /// <remarks/>
        public event ExpandVmfsExtentCompletedEventHandler ExpandVmfsExtentCompleted;
        
        /// <remarks/>
        public event UpgradeVmfsCompletedEventHandler UpgradeVmfsCompleted;
    }
}
