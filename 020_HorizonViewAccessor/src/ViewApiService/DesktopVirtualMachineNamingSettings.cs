namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopVirtualMachineNamingSettings : DynamicData {
        
        private string namingMethodField;
        
        private DesktopPatternNamingSettings patternNamingSettingsField;
        
        private DesktopSpecificNamingSettings specificNamingSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string namingMethod {
            get {
                return this.namingMethodField;
            }
            set {
                this.namingMethodField = value;
                this.RaisePropertyChanged("namingMethod");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopPatternNamingSettings patternNamingSettings {
            get {
                return this.patternNamingSettingsField;
            }
            set {
                this.patternNamingSettingsField = value;
                this.RaisePropertyChanged("patternNamingSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DesktopSpecificNamingSettings specificNamingSettings {
            get {
                return this.specificNamingSettingsField;
            }
            set {
                this.specificNamingSettingsField = value;
                this.RaisePropertyChanged("specificNamingSettings");
            }
        }
    }
}
