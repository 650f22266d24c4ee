namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event UpdateScsiLunDisplayNameCompletedEventHandler UpdateScsiLunDisplayNameCompleted;
        
        /// <remarks/>
        public event DetachScsiLunCompletedEventHandler DetachScsiLunCompleted;
        
        /// <remarks/>
        public event DeleteScsiLunStateCompletedEventHandler DeleteScsiLunStateCompleted;
        
        /// <remarks/>
        public event AttachScsiLunCompletedEventHandler AttachScsiLunCompleted;
        
        /// <remarks/>
        public event RefreshStorageSystemCompletedEventHandler RefreshStorageSystemCompleted;
        
        /// <remarks/>
        public event DiscoverFcoeHbasCompletedEventHandler DiscoverFcoeHbasCompleted;
        
        /// <remarks/>
        public event MarkForRemovalCompletedEventHandler MarkForRemovalCompleted;
        
        /// <remarks/>
        public event FormatVffsCompletedEventHandler FormatVffsCompleted;
        
        /// <remarks/>
        public event ExtendVffsCompletedEventHandler ExtendVffsCompleted;
        
        /// <remarks/>
        public event DestroyVffsCompletedEventHandler DestroyVffsCompleted;
        
        /// <remarks/>
        public event MountVffsVolumeCompletedEventHandler MountVffsVolumeCompleted;
        
        /// <remarks/>
        public event UnmountVffsVolumeCompletedEventHandler UnmountVffsVolumeCompleted;
        
        /// <remarks/>
        public event DeleteVffsVolumeStateCompletedEventHandler DeleteVffsVolumeStateCompleted;
        
        /// <remarks/>
        public event RescanVffsCompletedEventHandler RescanVffsCompleted;
        
        /// <remarks/>
        public event QueryAvailableSsdsCompletedEventHandler QueryAvailableSsdsCompleted;
        
        /// <remarks/>
        public event ConfigureVFlashResourceEx_TaskCompletedEventHandler ConfigureVFlashResourceEx_TaskCompleted;
        
        /// <remarks/>
        public event HostConfigureVFlashResourceCompletedEventHandler HostConfigureVFlashResourceCompleted;
        
        /// <remarks/>
        public event HostRemoveVFlashResourceCompletedEventHandler HostRemoveVFlashResourceCompleted;
        
        /// <remarks/>
        public event HostConfigVFlashCacheCompletedEventHandler HostConfigVFlashCacheCompleted;
        
        /// <remarks/>
        public event HostGetVFlashModuleDefaultConfigCompletedEventHandler HostGetVFlashModuleDefaultConfigCompleted;
        
        /// <remarks/>
        public event UpdateIpConfigCompletedEventHandler UpdateIpConfigCompleted;
        
        /// <remarks/>
        public event SelectVnicCompletedEventHandler SelectVnicCompleted;
        
        /// <remarks/>
        public event DeselectVnicCompletedEventHandler DeselectVnicCompleted;
        
        /// <remarks/>
        public event QueryNetConfigCompletedEventHandler QueryNetConfigCompleted;
        
        /// <remarks/>
        public event SelectVnicForNicTypeCompletedEventHandler SelectVnicForNicTypeCompleted;
        
        /// <remarks/>
        public event DeselectVnicForNicTypeCompletedEventHandler DeselectVnicForNicTypeCompleted;
        
        /// <remarks/>
        public event QueryCmmdsCompletedEventHandler QueryCmmdsCompleted;
    }
}
