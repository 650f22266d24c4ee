namespace Vim25Api {
    using System.Xml.Serialization;
    using System.CodeDom.Compiler;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web;

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event QueryVirtualDiskUuidCompletedEventHandler QueryVirtualDiskUuidCompleted;
        
        /// <remarks/>
        public event QueryVirtualDiskGeometryCompletedEventHandler QueryVirtualDiskGeometryCompleted;
        
        /// <remarks/>
        public event RefreshStorageInfoCompletedEventHandler RefreshStorageInfoCompleted;
        
        /// <remarks/>
        public event CreateSnapshot_TaskCompletedEventHandler CreateSnapshot_TaskCompleted;
        
        /// <remarks/>
        public event RevertToCurrentSnapshot_TaskCompletedEventHandler RevertToCurrentSnapshot_TaskCompleted;
        
        /// <remarks/>
        public event RemoveAllSnapshots_TaskCompletedEventHandler RemoveAllSnapshots_TaskCompleted;
        
        /// <remarks/>
        public event ConsolidateVMDisks_TaskCompletedEventHandler ConsolidateVMDisks_TaskCompleted;
        
        /// <remarks/>
        public event EstimateStorageForConsolidateSnapshots_TaskCompletedEventHandler EstimateStorageForConsolidateSnapshots_TaskCompleted;
        
        /// <remarks/>
        public event ReconfigVM_TaskCompletedEventHandler ReconfigVM_TaskCompleted;
        
        /// <remarks/>
        public event UpgradeVM_TaskCompletedEventHandler UpgradeVM_TaskCompleted;
        
        /// <remarks/>
        public event ExtractOvfEnvironmentCompletedEventHandler ExtractOvfEnvironmentCompleted;
        
        /// <remarks/>
        public event PowerOnVM_TaskCompletedEventHandler PowerOnVM_TaskCompleted;
        
        /// <remarks/>
        public event PowerOffVM_TaskCompletedEventHandler PowerOffVM_TaskCompleted;
        
        /// <remarks/>
        public event SuspendVM_TaskCompletedEventHandler SuspendVM_TaskCompleted;
        
        /// <remarks/>
        public event ResetVM_TaskCompletedEventHandler ResetVM_TaskCompleted;
        
        /// <remarks/>
        public event ShutdownGuestCompletedEventHandler ShutdownGuestCompleted;
        
        /// <remarks/>
        public event RebootGuestCompletedEventHandler RebootGuestCompleted;
        
        /// <remarks/>
        public event StandbyGuestCompletedEventHandler StandbyGuestCompleted;
        
        /// <remarks/>
        public event AnswerVMCompletedEventHandler AnswerVMCompleted;
        
        /// <remarks/>
        public event CustomizeVM_TaskCompletedEventHandler CustomizeVM_TaskCompleted;
        
        /// <remarks/>
        public event CheckCustomizationSpecCompletedEventHandler CheckCustomizationSpecCompleted;
        
        /// <remarks/>
        public event MigrateVM_TaskCompletedEventHandler MigrateVM_TaskCompleted;
        
        /// <remarks/>
        public event RelocateVM_TaskCompletedEventHandler RelocateVM_TaskCompleted;
        
        /// <remarks/>
        public event CloneVM_TaskCompletedEventHandler CloneVM_TaskCompleted;
        
        /// <remarks/>
        public event ExportVmCompletedEventHandler ExportVmCompleted;
        
        /// <remarks/>
        public event MarkAsTemplateCompletedEventHandler MarkAsTemplateCompleted;
        
        /// <remarks/>
        public event MarkAsVirtualMachineCompletedEventHandler MarkAsVirtualMachineCompleted;
    }
}
