namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmNetworkLabelAssignmentSpec : DynamicData {
        
        private bool enabledField;
        
        private NetworkLabelId networkLabelField;
        
        private string maxLabelTypeField;
        
        private int maxLabelField;

        private bool maxLabelFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public NetworkLabelId networkLabel {
            get {
                return this.networkLabelField;
            }
            set {
                this.networkLabelField = value;
                this.RaisePropertyChanged("networkLabel");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string maxLabelType {
            get {
                return this.maxLabelTypeField;
            }
            set {
                this.maxLabelTypeField = value;
                this.RaisePropertyChanged("maxLabelType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int maxLabel {
            get {
                return this.maxLabelField;
            }
            set {
                this.maxLabelField = value;
                this.RaisePropertyChanged("maxLabel");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxLabelSpecified {
            get {
                return this.maxLabelFieldSpecified;
            }
            set {
                this.maxLabelFieldSpecified = value;
                this.RaisePropertyChanged("maxLabelSpecified");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class NetworkLabelId : EntityId {
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmVirtualCenterManagedCommonSettings : DynamicData {
        
        private string transparentPageSharingScopeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string transparentPageSharingScope {
            get {
                return this.transparentPageSharingScopeField;
            }
            set {
                this.transparentPageSharingScopeField = value;
                this.RaisePropertyChanged("transparentPageSharingScope");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmVirtualCenterNamesData : DynamicData {
        
        private string parentVmPathField;
        
        private string snapshotPathField;
        
        private string imageManagementStreamNameField;
        
        private string imageManagementTagNameField;
        
        private string datacenterPathField;
        
        private string vmFolderPathField;
        
        private string hostOrClusterPathField;
        
        private string resourcePoolPathField;
        
        private string[] datastorePathsField;
        
        private string replicaDiskDatastorePathField;
        
        private string[] nicNamesField;
        
        private string[] networkLabelNamesField;
        
        private string customizationSpecNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string parentVmPath {
            get {
                return this.parentVmPathField;
            }
            set {
                this.parentVmPathField = value;
                this.RaisePropertyChanged("parentVmPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string snapshotPath {
            get {
                return this.snapshotPathField;
            }
            set {
                this.snapshotPathField = value;
                this.RaisePropertyChanged("snapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string imageManagementStreamName {
            get {
                return this.imageManagementStreamNameField;
            }
            set {
                this.imageManagementStreamNameField = value;
                this.RaisePropertyChanged("imageManagementStreamName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string imageManagementTagName {
            get {
                return this.imageManagementTagNameField;
            }
            set {
                this.imageManagementTagNameField = value;
                this.RaisePropertyChanged("imageManagementTagName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string datacenterPath {
            get {
                return this.datacenterPathField;
            }
            set {
                this.datacenterPathField = value;
                this.RaisePropertyChanged("datacenterPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string vmFolderPath {
            get {
                return this.vmFolderPathField;
            }
            set {
                this.vmFolderPathField = value;
                this.RaisePropertyChanged("vmFolderPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string hostOrClusterPath {
            get {
                return this.hostOrClusterPathField;
            }
            set {
                this.hostOrClusterPathField = value;
                this.RaisePropertyChanged("hostOrClusterPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string resourcePoolPath {
            get {
                return this.resourcePoolPathField;
            }
            set {
                this.resourcePoolPathField = value;
                this.RaisePropertyChanged("resourcePoolPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("datastorePaths", Order=8)]
        public string[] datastorePaths {
            get {
                return this.datastorePathsField;
            }
            set {
                this.datastorePathsField = value;
                this.RaisePropertyChanged("datastorePaths");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string replicaDiskDatastorePath {
            get {
                return this.replicaDiskDatastorePathField;
            }
            set {
                this.replicaDiskDatastorePathField = value;
                this.RaisePropertyChanged("replicaDiskDatastorePath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nicNames", Order=10)]
        public string[] nicNames {
            get {
                return this.nicNamesField;
            }
            set {
                this.nicNamesField = value;
                this.RaisePropertyChanged("nicNames");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("networkLabelNames", Order=11)]
        public string[] networkLabelNames {
            get {
                return this.networkLabelNamesField;
            }
            set {
                this.networkLabelNamesField = value;
                this.RaisePropertyChanged("networkLabelNames");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string customizationSpecName {
            get {
                return this.customizationSpecNameField;
            }
            set {
                this.customizationSpecNameField = value;
                this.RaisePropertyChanged("customizationSpecName");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmProvisioningStatusData : DynamicData {
        
        private string lastProvisioningErrorField;
        
        private System.DateTime lastProvisioningErrorTimeField;

        private bool lastProvisioningErrorTimeFieldSpecified;
        
        private FarmInstantCloneProvisioningStatusData instantCloneProvisioningStatusDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string lastProvisioningError {
            get {
                return this.lastProvisioningErrorField;
            }
            set {
                this.lastProvisioningErrorField = value;
                this.RaisePropertyChanged("lastProvisioningError");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime lastProvisioningErrorTime {
            get {
                return this.lastProvisioningErrorTimeField;
            }
            set {
                this.lastProvisioningErrorTimeField = value;
                this.RaisePropertyChanged("lastProvisioningErrorTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastProvisioningErrorTimeSpecified {
            get {
                return this.lastProvisioningErrorTimeFieldSpecified;
            }
            set {
                this.lastProvisioningErrorTimeFieldSpecified = value;
                this.RaisePropertyChanged("lastProvisioningErrorTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FarmInstantCloneProvisioningStatusData instantCloneProvisioningStatusData {
            get {
                return this.instantCloneProvisioningStatusDataField;
            }
            set {
                this.instantCloneProvisioningStatusDataField = value;
                this.RaisePropertyChanged("instantCloneProvisioningStatusData");
            }
        }
    }
}
