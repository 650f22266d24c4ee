namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmProvisioningView : DynamicData {
        
        private FarmId idField;
        
        private string provisioningTypeField;
        
        private string operatingSystemField;
        
        private string operatingSystemArchitectureField;
        
        private FarmBase baseField;
        
        private FarmVirtualCenterData virtualCenterDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FarmId id {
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
        public string provisioningType {
            get {
                return this.provisioningTypeField;
            }
            set {
                this.provisioningTypeField = value;
                this.RaisePropertyChanged("provisioningType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string operatingSystem {
            get {
                return this.operatingSystemField;
            }
            set {
                this.operatingSystemField = value;
                this.RaisePropertyChanged("operatingSystem");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string operatingSystemArchitecture {
            get {
                return this.operatingSystemArchitectureField;
            }
            set {
                this.operatingSystemArchitectureField = value;
                this.RaisePropertyChanged("operatingSystemArchitecture");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public FarmBase @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
                this.RaisePropertyChanged("base");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public FarmVirtualCenterData virtualCenterData {
            get {
                return this.virtualCenterDataField;
            }
            set {
                this.virtualCenterDataField = value;
                this.RaisePropertyChanged("virtualCenterData");
            }
        }
    }
}
