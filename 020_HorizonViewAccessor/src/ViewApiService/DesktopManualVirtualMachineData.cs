namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopManualVirtualMachineData : DynamicData {
        
        private string vmNameField;
        
        private string userNameField;
        
        private string sidField;
        
        private string[] manualVirtualMachineErrorsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string vmName {
            get {
                return this.vmNameField;
            }
            set {
                this.vmNameField = value;
                this.RaisePropertyChanged("vmName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string userName {
            get {
                return this.userNameField;
            }
            set {
                this.userNameField = value;
                this.RaisePropertyChanged("userName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string sid {
            get {
                return this.sidField;
            }
            set {
                this.sidField = value;
                this.RaisePropertyChanged("sid");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("manualVirtualMachineErrors", Order=3)]
        public string[] manualVirtualMachineErrors {
            get {
                return this.manualVirtualMachineErrorsField;
            }
            set {
                this.manualVirtualMachineErrorsField = value;
                this.RaisePropertyChanged("manualVirtualMachineErrors");
            }
        }
    }
}
