namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopVirtualCenterProvisioningSettings : DynamicData {
        
        private bool enableProvisioningField;
        
        private bool stopProvisioningOnErrorField;
        
        private int minReadyVMsOnVComposerMaintenanceField;
        
        private DesktopVirtualCenterProvisioningData virtualCenterProvisioningDataField;
        
        private DesktopVirtualCenterStorageSettings virtualCenterStorageSettingsField;
        
        private DesktopVirtualCenterNetworkingSettings virtualCenterNetworkingSettingsField;
        
        private bool addVirtualTPMField;

        private bool addVirtualTPMFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool enableProvisioning {
            get {
                return this.enableProvisioningField;
            }
            set {
                this.enableProvisioningField = value;
                this.RaisePropertyChanged("enableProvisioning");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool stopProvisioningOnError {
            get {
                return this.stopProvisioningOnErrorField;
            }
            set {
                this.stopProvisioningOnErrorField = value;
                this.RaisePropertyChanged("stopProvisioningOnError");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int minReadyVMsOnVComposerMaintenance {
            get {
                return this.minReadyVMsOnVComposerMaintenanceField;
            }
            set {
                this.minReadyVMsOnVComposerMaintenanceField = value;
                this.RaisePropertyChanged("minReadyVMsOnVComposerMaintenance");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public DesktopVirtualCenterProvisioningData virtualCenterProvisioningData {
            get {
                return this.virtualCenterProvisioningDataField;
            }
            set {
                this.virtualCenterProvisioningDataField = value;
                this.RaisePropertyChanged("virtualCenterProvisioningData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopVirtualCenterStorageSettings virtualCenterStorageSettings {
            get {
                return this.virtualCenterStorageSettingsField;
            }
            set {
                this.virtualCenterStorageSettingsField = value;
                this.RaisePropertyChanged("virtualCenterStorageSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public DesktopVirtualCenterNetworkingSettings virtualCenterNetworkingSettings {
            get {
                return this.virtualCenterNetworkingSettingsField;
            }
            set {
                this.virtualCenterNetworkingSettingsField = value;
                this.RaisePropertyChanged("virtualCenterNetworkingSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool addVirtualTPM {
            get {
                return this.addVirtualTPMField;
            }
            set {
                this.addVirtualTPMField = value;
                this.RaisePropertyChanged("addVirtualTPM");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool addVirtualTPMSpecified {
            get {
                return this.addVirtualTPMFieldSpecified;
            }
            set {
                this.addVirtualTPMFieldSpecified = value;
                this.RaisePropertyChanged("addVirtualTPMSpecified");
            }
        }
    }
}
