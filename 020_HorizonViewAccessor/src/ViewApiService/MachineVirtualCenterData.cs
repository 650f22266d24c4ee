namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class MachineVirtualCenterData : DynamicData {
        
        private VirtualCenterId virtualCenterField;
        
        private string hostnameField;
        
        private string pathField;
        
        private string virtualMachinePowerStateField;
        
        private string viewStorageAcceleratorStateField;
        
        private int memoryMBField;
        
        private bool memoryMBFieldSpecified;
        
        private MachineVirtualDiskData[] virtualDisksField;
        
        private bool missingInVCenterField;
        
        private bool inHoldCustomizationField;
        
        private MachineNetworkLabelData[] networkLabelsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string hostname {
            get {
                return this.hostnameField;
            }
            set {
                this.hostnameField = value;
                this.RaisePropertyChanged("hostname");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string path {
            get {
                return this.pathField;
            }
            set {
                this.pathField = value;
                this.RaisePropertyChanged("path");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string virtualMachinePowerState {
            get {
                return this.virtualMachinePowerStateField;
            }
            set {
                this.virtualMachinePowerStateField = value;
                this.RaisePropertyChanged("virtualMachinePowerState");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string viewStorageAcceleratorState {
            get {
                return this.viewStorageAcceleratorStateField;
            }
            set {
                this.viewStorageAcceleratorStateField = value;
                this.RaisePropertyChanged("viewStorageAcceleratorState");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int memoryMB {
            get {
                return this.memoryMBField;
            }
            set {
                this.memoryMBField = value;
                this.RaisePropertyChanged("memoryMB");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool memoryMBSpecified {
            get {
                return this.memoryMBFieldSpecified;
            }
            set {
                this.memoryMBFieldSpecified = value;
                this.RaisePropertyChanged("memoryMBSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("virtualDisks", Order=6)]
        public MachineVirtualDiskData[] virtualDisks {
            get {
                return this.virtualDisksField;
            }
            set {
                this.virtualDisksField = value;
                this.RaisePropertyChanged("virtualDisks");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public bool missingInVCenter {
            get {
                return this.missingInVCenterField;
            }
            set {
                this.missingInVCenterField = value;
                this.RaisePropertyChanged("missingInVCenter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool inHoldCustomization {
            get {
                return this.inHoldCustomizationField;
            }
            set {
                this.inHoldCustomizationField = value;
                this.RaisePropertyChanged("inHoldCustomization");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("networkLabels", Order=9)]
        public MachineNetworkLabelData[] networkLabels {
            get {
                return this.networkLabelsField;
            }
            set {
                this.networkLabelsField = value;
                this.RaisePropertyChanged("networkLabels");
            }
        }
    }
}
