namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopSpecificNamingSettings : DynamicData {
        
        private bool startMachinesInMaintenanceModeField;
        
        private int numUnassignedMachinesKeptPoweredOnField;

        private int numMachinesField;

        private bool numMachinesFieldSpecified;
        
        private DesktopSpecifiedName[] specifiedNamesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool startMachinesInMaintenanceMode {
            get {
                return this.startMachinesInMaintenanceModeField;
            }
            set {
                this.startMachinesInMaintenanceModeField = value;
                this.RaisePropertyChanged("startMachinesInMaintenanceMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int numUnassignedMachinesKeptPoweredOn {
            get {
                return this.numUnassignedMachinesKeptPoweredOnField;
            }
            set {
                this.numUnassignedMachinesKeptPoweredOnField = value;
                this.RaisePropertyChanged("numUnassignedMachinesKeptPoweredOn");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int numMachines {
            get {
                return this.numMachinesField;
            }
            set {
                this.numMachinesField = value;
                this.RaisePropertyChanged("numMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numMachinesSpecified {
            get {
                return this.numMachinesFieldSpecified;
            }
            set {
                this.numMachinesFieldSpecified = value;
                this.RaisePropertyChanged("numMachinesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("specifiedNames", Order=3)]
        public DesktopSpecifiedName[] specifiedNames {
            get {
                return this.specifiedNamesField;
            }
            set {
                this.specifiedNamesField = value;
                this.RaisePropertyChanged("specifiedNames");
            }
        }
    }
}
