namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class MachineInfo : DynamicData {
        
        private MachineId idField;
        
        private MachineBase baseField;
        
        private MachineMessageSecurityData messageSecurityDataField;
        
        private MachineManagedMachineData managedMachineDataField;
        
        private MachineAgentPairingData machineAgentPairingDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public MachineId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public MachineBase @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
                this.RaisePropertyChanged("base");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public MachineMessageSecurityData messageSecurityData {
            get {
                return this.messageSecurityDataField;
            }
            set {
                this.messageSecurityDataField = value;
                this.RaisePropertyChanged("messageSecurityData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public MachineManagedMachineData managedMachineData {
            get {
                return this.managedMachineDataField;
            }
            set {
                this.managedMachineDataField = value;
                this.RaisePropertyChanged("managedMachineData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public MachineAgentPairingData machineAgentPairingData {
            get {
                return this.machineAgentPairingDataField;
            }
            set {
                this.machineAgentPairingDataField = value;
                this.RaisePropertyChanged("machineAgentPairingData");
            }
        }
    }
}
