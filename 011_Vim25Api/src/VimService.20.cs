namespace Vim25Api {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event QueryPhysicalVsanDisksCompletedEventHandler QueryPhysicalVsanDisksCompleted;
        
        /// <remarks/>
        public event QueryVsanObjectsCompletedEventHandler QueryVsanObjectsCompleted;
        
        /// <remarks/>
        public event QueryObjectsOnPhysicalVsanDiskCompletedEventHandler QueryObjectsOnPhysicalVsanDiskCompleted;
        
        /// <remarks/>
        public event QueryDisksForVsanCompletedEventHandler QueryDisksForVsanCompleted;
        
        /// <remarks/>
        public event AddDisks_TaskCompletedEventHandler AddDisks_TaskCompleted;
        
        /// <remarks/>
        public event InitializeDisks_TaskCompletedEventHandler InitializeDisks_TaskCompleted;
        
        /// <remarks/>
        public event RemoveDisk_TaskCompletedEventHandler RemoveDisk_TaskCompleted;
        
        /// <remarks/>
        public event RemoveDiskMapping_TaskCompletedEventHandler RemoveDiskMapping_TaskCompleted;
        
        /// <remarks/>
        public event UpdateVsan_TaskCompletedEventHandler UpdateVsan_TaskCompleted;
        
        /// <remarks/>
        public event QueryHostStatusCompletedEventHandler QueryHostStatusCompleted;
        
        /// <remarks/>
        public event QueryOptionsCompletedEventHandler QueryOptionsCompleted;
        
        /// <remarks/>
        public event UpdateOptionsCompletedEventHandler UpdateOptionsCompleted;
        
        /// <remarks/>
        public event CheckCompliance_TaskCompletedEventHandler CheckCompliance_TaskCompleted;
        
        /// <remarks/>
        public event QueryComplianceStatusCompletedEventHandler QueryComplianceStatusCompleted;
        
        /// <remarks/>
        public event ClearComplianceStatusCompletedEventHandler ClearComplianceStatusCompleted;
        
        /// <remarks/>
        public event QueryExpressionMetadataCompletedEventHandler QueryExpressionMetadataCompleted;
        
        /// <remarks/>
        public event RetrieveDescriptionCompletedEventHandler RetrieveDescriptionCompleted;
        
        /// <remarks/>
        public event DestroyProfileCompletedEventHandler DestroyProfileCompleted;
        
        /// <remarks/>
        public event AssociateProfileCompletedEventHandler AssociateProfileCompleted;
        
        /// <remarks/>
        public event DissociateProfileCompletedEventHandler DissociateProfileCompleted;
        
        /// <remarks/>
        public event CheckProfileCompliance_TaskCompletedEventHandler CheckProfileCompliance_TaskCompleted;
        
        /// <remarks/>
        public event ExportProfileCompletedEventHandler ExportProfileCompleted;
        
        /// <remarks/>
        public event CreateProfileCompletedEventHandler CreateProfileCompleted;
        
        /// <remarks/>
        public event QueryPolicyMetadataCompletedEventHandler QueryPolicyMetadataCompleted;
        
        /// <remarks/>
        public event FindAssociatedProfileCompletedEventHandler FindAssociatedProfileCompleted;
        
        /// <remarks/>
        public event UpdateClusterProfileCompletedEventHandler UpdateClusterProfileCompleted;
        
        /// <remarks/>
        public event UpdateReferenceHostCompletedEventHandler UpdateReferenceHostCompleted;
    }
}
