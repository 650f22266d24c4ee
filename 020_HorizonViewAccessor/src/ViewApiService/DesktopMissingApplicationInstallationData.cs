namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopMissingApplicationInstallationData : DynamicData {
        
        private string applicationExePathField;
        
        private string[] machineNamesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string applicationExePath {
            get {
                return this.applicationExePathField;
            }
            set {
                this.applicationExePathField = value;
                this.RaisePropertyChanged("applicationExePath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("machineNames", Order=1)]
        public string[] machineNames {
            get {
                return this.machineNamesField;
            }
            set {
                this.machineNamesField = value;
                this.RaisePropertyChanged("machineNames");
            }
        }
    }
}
