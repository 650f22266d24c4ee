namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopSpaceReclamationSettings : DynamicData {
        
        private bool reclaimVmDiskSpaceField;
        
        private long reclamationThresholdGBField;

        private bool reclamationThresholdGBFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool reclaimVmDiskSpace {
            get {
                return this.reclaimVmDiskSpaceField;
            }
            set {
                this.reclaimVmDiskSpaceField = value;
                this.RaisePropertyChanged("reclaimVmDiskSpace");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public long reclamationThresholdGB {
            get {
                return this.reclamationThresholdGBField;
            }
            set {
                this.reclamationThresholdGBField = value;
                this.RaisePropertyChanged("reclamationThresholdGB");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reclamationThresholdGBSpecified {
            get {
                return this.reclamationThresholdGBFieldSpecified;
            }
            set {
                this.reclamationThresholdGBFieldSpecified = value;
                this.RaisePropertyChanged("reclamationThresholdGBSpecified");
            }
        }
    }
}
