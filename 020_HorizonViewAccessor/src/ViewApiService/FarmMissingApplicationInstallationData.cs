namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmMissingApplicationInstallationData : DynamicData {
        
        private string applicationExePathField;
        
        private string[] rdsServerNamesField;
        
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
        [System.Xml.Serialization.XmlElementAttribute("rdsServerNames", Order=1)]
        public string[] rdsServerNames {
            get {
                return this.rdsServerNamesField;
            }
            set {
                this.rdsServerNamesField = value;
                this.RaisePropertyChanged("rdsServerNames");
            }
        }
    }
}
