namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopVirtualCenterStorageSettings : DynamicData {
        
        private DesktopVirtualCenterDatastoreSettings[] datastoresField;
        
        private bool useVSanField;
        
        private DesktopViewComposerStorageSettings viewComposerStorageSettingsField;
        
        private DesktopViewStorageAcceleratorSettings viewStorageAcceleratorSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("datastores", Order=0)]
        public DesktopVirtualCenterDatastoreSettings[] datastores {
            get {
                return this.datastoresField;
            }
            set {
                this.datastoresField = value;
                this.RaisePropertyChanged("datastores");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool useVSan {
            get {
                return this.useVSanField;
            }
            set {
                this.useVSanField = value;
                this.RaisePropertyChanged("useVSan");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DesktopViewComposerStorageSettings viewComposerStorageSettings {
            get {
                return this.viewComposerStorageSettingsField;
            }
            set {
                this.viewComposerStorageSettingsField = value;
                this.RaisePropertyChanged("viewComposerStorageSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public DesktopViewStorageAcceleratorSettings viewStorageAcceleratorSettings {
            get {
                return this.viewStorageAcceleratorSettingsField;
            }
            set {
                this.viewStorageAcceleratorSettingsField = value;
                this.RaisePropertyChanged("viewStorageAcceleratorSettings");
            }
        }
    }
}
