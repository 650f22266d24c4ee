namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class MachineViewComposerData : DynamicData {
        
        private string baseImagePathField;
        
        private string baseImageSnapshotPathField;
        
        private string pendingBaseImagePathField;
        
        private string pendingBaseImageSnapshotPathField;
        
        private string imageManagementStreamNameField;
        
        private string imageManagementTagNameField;
        
        private string pendingImageManagementStreamNameField;
        
        private string pendingImageManagementTagNameField;
        
        private System.DateTime lastMaintenanceTimeField;
        
        private bool lastMaintenanceTimeFieldSpecified;
        
        private string operationField;
        
        private string autoRefreshLogOffSettingField;
        
        private string operationStateField;
        
        private string[] datastorePathsField;
        
        private PersistentDiskId[] persistentDisksField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string baseImagePath {
            get {
                return this.baseImagePathField;
            }
            set {
                this.baseImagePathField = value;
                this.RaisePropertyChanged("baseImagePath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string baseImageSnapshotPath {
            get {
                return this.baseImageSnapshotPathField;
            }
            set {
                this.baseImageSnapshotPathField = value;
                this.RaisePropertyChanged("baseImageSnapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string pendingBaseImagePath {
            get {
                return this.pendingBaseImagePathField;
            }
            set {
                this.pendingBaseImagePathField = value;
                this.RaisePropertyChanged("pendingBaseImagePath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string pendingBaseImageSnapshotPath {
            get {
                return this.pendingBaseImageSnapshotPathField;
            }
            set {
                this.pendingBaseImageSnapshotPathField = value;
                this.RaisePropertyChanged("pendingBaseImageSnapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string pendingImageManagementStreamName {
            get {
                return this.pendingImageManagementStreamNameField;
            }
            set {
                this.pendingImageManagementStreamNameField = value;
                this.RaisePropertyChanged("pendingImageManagementStreamName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string pendingImageManagementTagName {
            get {
                return this.pendingImageManagementTagNameField;
            }
            set {
                this.pendingImageManagementTagNameField = value;
                this.RaisePropertyChanged("pendingImageManagementTagName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public System.DateTime lastMaintenanceTime {
            get {
                return this.lastMaintenanceTimeField;
            }
            set {
                this.lastMaintenanceTimeField = value;
                this.RaisePropertyChanged("lastMaintenanceTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastMaintenanceTimeSpecified {
            get {
                return this.lastMaintenanceTimeFieldSpecified;
            }
            set {
                this.lastMaintenanceTimeFieldSpecified = value;
                this.RaisePropertyChanged("lastMaintenanceTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
                this.RaisePropertyChanged("operation");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string autoRefreshLogOffSetting {
            get {
                return this.autoRefreshLogOffSettingField;
            }
            set {
                this.autoRefreshLogOffSettingField = value;
                this.RaisePropertyChanged("autoRefreshLogOffSetting");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string operationState {
            get {
                return this.operationStateField;
            }
            set {
                this.operationStateField = value;
                this.RaisePropertyChanged("operationState");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("datastorePaths", Order=12)]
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
        [System.Xml.Serialization.XmlElementAttribute("persistentDisks", Order=13)]
        public PersistentDiskId[] persistentDisks {
            get {
                return this.persistentDisksField;
            }
            set {
                this.persistentDisksField = value;
                this.RaisePropertyChanged("persistentDisks");
            }
        }
    }
}
