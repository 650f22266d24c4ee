namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class MachineNetworkLabelData : DynamicData {
        
        private string networkLabelNameField;
        
        private string nicNameField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string networkLabelName {
            get {
                return this.networkLabelNameField;
            }
            set {
                this.networkLabelNameField = value;
                this.RaisePropertyChanged("networkLabelName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string nicName {
            get {
                return this.nicNameField;
            }
            set {
                this.nicNameField = value;
                this.RaisePropertyChanged("nicName");
            }
        }
    }
}
