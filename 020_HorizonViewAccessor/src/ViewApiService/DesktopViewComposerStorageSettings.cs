namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopViewComposerStorageSettings : DynamicData {
        
        private bool useSeparateDatastoresReplicaAndOSDisksField;
        
        private DatastoreId replicaDiskDatastoreField;
        
        private bool useNativeSnapshotsField;
        
        private DesktopSpaceReclamationSettings spaceReclamationSettingsField;
        
        private DesktopPersistentDiskSettings persistentDiskSettingsField;
        
        private DesktopNonPersistentDiskSettings nonPersistentDiskSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool useSeparateDatastoresReplicaAndOSDisks {
            get {
                return this.useSeparateDatastoresReplicaAndOSDisksField;
            }
            set {
                this.useSeparateDatastoresReplicaAndOSDisksField = value;
                this.RaisePropertyChanged("useSeparateDatastoresReplicaAndOSDisks");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DatastoreId replicaDiskDatastore {
            get {
                return this.replicaDiskDatastoreField;
            }
            set {
                this.replicaDiskDatastoreField = value;
                this.RaisePropertyChanged("replicaDiskDatastore");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool useNativeSnapshots {
            get {
                return this.useNativeSnapshotsField;
            }
            set {
                this.useNativeSnapshotsField = value;
                this.RaisePropertyChanged("useNativeSnapshots");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public DesktopSpaceReclamationSettings spaceReclamationSettings {
            get {
                return this.spaceReclamationSettingsField;
            }
            set {
                this.spaceReclamationSettingsField = value;
                this.RaisePropertyChanged("spaceReclamationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopPersistentDiskSettings persistentDiskSettings {
            get {
                return this.persistentDiskSettingsField;
            }
            set {
                this.persistentDiskSettingsField = value;
                this.RaisePropertyChanged("persistentDiskSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public DesktopNonPersistentDiskSettings nonPersistentDiskSettings {
            get {
                return this.nonPersistentDiskSettingsField;
            }
            set {
                this.nonPersistentDiskSettingsField = value;
                this.RaisePropertyChanged("nonPersistentDiskSettings");
            }
        }
    }
}
