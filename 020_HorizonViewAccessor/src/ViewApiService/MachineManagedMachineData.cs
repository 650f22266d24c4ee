namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class MachineManagedMachineData : DynamicData {
        
        private MachineVirtualCenterData virtualCenterDataField;
        
        private MachineViewComposerData viewComposerDataField;
        
        private System.DateTime createTimeField;
        
        private bool createTimeFieldSpecified;
        
        private string cloneErrorMessageField;
        
        private System.DateTime cloneErrorTimeField;
        
        private bool cloneErrorTimeFieldSpecified;
        
        private bool inMaintenanceModeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MachineVirtualCenterData virtualCenterData {
            get {
                return this.virtualCenterDataField;
            }
            set {
                this.virtualCenterDataField = value;
                this.RaisePropertyChanged("virtualCenterData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MachineViewComposerData viewComposerData {
            get {
                return this.viewComposerDataField;
            }
            set {
                this.viewComposerDataField = value;
                this.RaisePropertyChanged("viewComposerData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public System.DateTime createTime {
            get {
                return this.createTimeField;
            }
            set {
                this.createTimeField = value;
                this.RaisePropertyChanged("createTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool createTimeSpecified {
            get {
                return this.createTimeFieldSpecified;
            }
            set {
                this.createTimeFieldSpecified = value;
                this.RaisePropertyChanged("createTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string cloneErrorMessage {
            get {
                return this.cloneErrorMessageField;
            }
            set {
                this.cloneErrorMessageField = value;
                this.RaisePropertyChanged("cloneErrorMessage");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public System.DateTime cloneErrorTime {
            get {
                return this.cloneErrorTimeField;
            }
            set {
                this.cloneErrorTimeField = value;
                this.RaisePropertyChanged("cloneErrorTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cloneErrorTimeSpecified {
            get {
                return this.cloneErrorTimeFieldSpecified;
            }
            set {
                this.cloneErrorTimeFieldSpecified = value;
                this.RaisePropertyChanged("cloneErrorTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool inMaintenanceMode {
            get {
                return this.inMaintenanceModeField;
            }
            set {
                this.inMaintenanceModeField = value;
                this.RaisePropertyChanged("inMaintenanceMode");
            }
        }
    }
}
