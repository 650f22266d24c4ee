namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopSpecifiedName : DynamicData {
        
        private string vmNameField;
        
        private UserOrGroupId userField;
        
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public UserOrGroupId user
        {
            get
            {
                return this.userField;
            }
            set
            {
                this.userField = value;
                this.RaisePropertyChanged("user");
            }
        }
    }
}
