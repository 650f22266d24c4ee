namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopPersistentDiskSettings : DynamicData {
        
        private bool redirectWindowsProfileField;
        
        private bool useSeparateDatastoresPersistentAndOSDisksField;

        private bool useSeparateDatastoresPersistentAndOSDisksFieldSpecified;
        
        private DesktopVirtualCenterDatastoreSettings[] persistentDiskDatastoresField;
        
        private int diskSizeMBField;

        private bool diskSizeMBFieldSpecified;
        
        private string diskDriveLetterField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool redirectWindowsProfile {
            get {
                return this.redirectWindowsProfileField;
            }
            set {
                this.redirectWindowsProfileField = value;
                this.RaisePropertyChanged("redirectWindowsProfile");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool useSeparateDatastoresPersistentAndOSDisks {
            get {
                return this.useSeparateDatastoresPersistentAndOSDisksField;
            }
            set {
                this.useSeparateDatastoresPersistentAndOSDisksField = value;
                this.RaisePropertyChanged("useSeparateDatastoresPersistentAndOSDisks");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool useSeparateDatastoresPersistentAndOSDisksSpecified {
            get {
                return this.useSeparateDatastoresPersistentAndOSDisksFieldSpecified;
            }
            set {
                this.useSeparateDatastoresPersistentAndOSDisksFieldSpecified = value;
                this.RaisePropertyChanged("useSeparateDatastoresPersistentAndOSDisksSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("persistentDiskDatastores", Order=2)]
        public DesktopVirtualCenterDatastoreSettings[] persistentDiskDatastores {
            get {
                return this.persistentDiskDatastoresField;
            }
            set {
                this.persistentDiskDatastoresField = value;
                this.RaisePropertyChanged("persistentDiskDatastores");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int diskSizeMB {
            get {
                return this.diskSizeMBField;
            }
            set {
                this.diskSizeMBField = value;
                this.RaisePropertyChanged("diskSizeMB");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskSizeMBSpecified {
            get {
                return this.diskSizeMBFieldSpecified;
            }
            set {
                this.diskSizeMBFieldSpecified = value;
                this.RaisePropertyChanged("diskSizeMBSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string diskDriveLetter {
            get {
                return this.diskDriveLetterField;
            }
            set {
                this.diskDriveLetterField = value;
                this.RaisePropertyChanged("diskDriveLetter");
            }
        }
    }
}
