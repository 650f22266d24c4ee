namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopPatternNamingSettings : DynamicData {
        
        private string namingPatternField;
        
        private int maxNumberOfMachinesField;
        
        private int numberOfSpareMachinesField;
        
        private string provisioningTimeField;
        
        private int minNumberOfMachinesField;

        private bool minNumberOfMachinesFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string namingPattern {
            get {
                return this.namingPatternField;
            }
            set {
                this.namingPatternField = value;
                this.RaisePropertyChanged("namingPattern");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int maxNumberOfMachines {
            get {
                return this.maxNumberOfMachinesField;
            }
            set {
                this.maxNumberOfMachinesField = value;
                this.RaisePropertyChanged("maxNumberOfMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int numberOfSpareMachines {
            get {
                return this.numberOfSpareMachinesField;
            }
            set {
                this.numberOfSpareMachinesField = value;
                this.RaisePropertyChanged("numberOfSpareMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string provisioningTime {
            get {
                return this.provisioningTimeField;
            }
            set {
                this.provisioningTimeField = value;
                this.RaisePropertyChanged("provisioningTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int minNumberOfMachines {
            get {
                return this.minNumberOfMachinesField;
            }
            set {
                this.minNumberOfMachinesField = value;
                this.RaisePropertyChanged("minNumberOfMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool minNumberOfMachinesSpecified {
            get {
                return this.minNumberOfMachinesFieldSpecified;
            }
            set {
                this.minNumberOfMachinesFieldSpecified = value;
                this.RaisePropertyChanged("minNumberOfMachinesSpecified");
            }
        }
    }
}
