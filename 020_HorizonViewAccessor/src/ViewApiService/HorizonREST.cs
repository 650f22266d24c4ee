using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace HorizonViewAccessor.ViewApiService
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmDisplayProtocolSettings : DynamicData {
        
        private string defaultDisplayProtocolField;
        
        private bool allowDisplayProtocolOverrideField;
        
        private bool allowDisplayProtocolOverrideFieldSpecified;
        
        private bool enableHTMLAccessField;
        
        private bool enableHTMLAccessFieldSpecified;
        
        private bool enableCollaborationField;
        
        private bool enableCollaborationFieldSpecified;
        
        private bool enableGRIDvGPUsField;
        
        private bool enableGRIDvGPUsFieldSpecified;
        
        private string vGPUGridProfileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string defaultDisplayProtocol {
            get {
                return this.defaultDisplayProtocolField;
            }
            set {
                this.defaultDisplayProtocolField = value;
                this.RaisePropertyChanged("defaultDisplayProtocol");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool allowDisplayProtocolOverride {
            get {
                return this.allowDisplayProtocolOverrideField;
            }
            set {
                this.allowDisplayProtocolOverrideField = value;
                this.RaisePropertyChanged("allowDisplayProtocolOverride");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowDisplayProtocolOverrideSpecified {
            get {
                return this.allowDisplayProtocolOverrideFieldSpecified;
            }
            set {
                this.allowDisplayProtocolOverrideFieldSpecified = value;
                this.RaisePropertyChanged("allowDisplayProtocolOverrideSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool enableHTMLAccess {
            get {
                return this.enableHTMLAccessField;
            }
            set {
                this.enableHTMLAccessField = value;
                this.RaisePropertyChanged("enableHTMLAccess");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableHTMLAccessSpecified {
            get {
                return this.enableHTMLAccessFieldSpecified;
            }
            set {
                this.enableHTMLAccessFieldSpecified = value;
                this.RaisePropertyChanged("enableHTMLAccessSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool enableCollaboration {
            get {
                return this.enableCollaborationField;
            }
            set {
                this.enableCollaborationField = value;
                this.RaisePropertyChanged("enableCollaboration");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableCollaborationSpecified {
            get {
                return this.enableCollaborationFieldSpecified;
            }
            set {
                this.enableCollaborationFieldSpecified = value;
                this.RaisePropertyChanged("enableCollaborationSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool enableGRIDvGPUs {
            get {
                return this.enableGRIDvGPUsField;
            }
            set {
                this.enableGRIDvGPUsField = value;
                this.RaisePropertyChanged("enableGRIDvGPUs");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableGRIDvGPUsSpecified {
            get {
                return this.enableGRIDvGPUsFieldSpecified;
            }
            set {
                this.enableGRIDvGPUsFieldSpecified = value;
                this.RaisePropertyChanged("enableGRIDvGPUsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string vGPUGridProfile {
            get {
                return this.vGPUGridProfileField;
            }
            set {
                this.vGPUGridProfileField = value;
                this.RaisePropertyChanged("vGPUGridProfile");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmMirageConfigurationOverrides : DynamicData {
        
        private bool overrideGlobalSettingField;
        
        private bool enabledField;
        
        private bool enabledFieldSpecified;
        
        private string urlField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool overrideGlobalSetting {
            get {
                return this.overrideGlobalSettingField;
            }
            set {
                this.overrideGlobalSettingField = value;
                this.RaisePropertyChanged("overrideGlobalSetting");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified {
            get {
                return this.enabledFieldSpecified;
            }
            set {
                this.enabledFieldSpecified = value;
                this.RaisePropertyChanged("enabledSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
                this.RaisePropertyChanged("url");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmAutomatedFarmData : DynamicData {
        
        private string provisioningTypeField;
        
        private VirtualCenterId virtualCenterField;
        
        private FarmRDSServerNamingSettings rdsServerNamingSettingsField;
        
        private FarmVirtualCenterProvisioningSettings virtualCenterProvisioningSettingsField;
        
        private FarmVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettingsField;
        
        private FarmVirtualCenterNamesData virtualCenterNamesDataField;
        
        private FarmProvisioningStatusData provisioningStatusDataField;
        
        private FarmCustomizationSettings customizationSettingsField;
        
        private FarmRDSServerMaxSessionsData rdsServerMaxSessionsDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FarmRDSServerNamingSettings rdsServerNamingSettings {
            get {
                return this.rdsServerNamingSettingsField;
            }
            set {
                this.rdsServerNamingSettingsField = value;
                this.RaisePropertyChanged("rdsServerNamingSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public FarmVirtualCenterProvisioningSettings virtualCenterProvisioningSettings {
            get {
                return this.virtualCenterProvisioningSettingsField;
            }
            set {
                this.virtualCenterProvisioningSettingsField = value;
                this.RaisePropertyChanged("virtualCenterProvisioningSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public FarmVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettings {
            get {
                return this.virtualCenterManagedCommonSettingsField;
            }
            set {
                this.virtualCenterManagedCommonSettingsField = value;
                this.RaisePropertyChanged("virtualCenterManagedCommonSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public FarmVirtualCenterNamesData virtualCenterNamesData {
            get {
                return this.virtualCenterNamesDataField;
            }
            set {
                this.virtualCenterNamesDataField = value;
                this.RaisePropertyChanged("virtualCenterNamesData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public FarmProvisioningStatusData provisioningStatusData {
            get {
                return this.provisioningStatusDataField;
            }
            set {
                this.provisioningStatusDataField = value;
                this.RaisePropertyChanged("provisioningStatusData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public FarmCustomizationSettings customizationSettings {
            get {
                return this.customizationSettingsField;
            }
            set {
                this.customizationSettingsField = value;
                this.RaisePropertyChanged("customizationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public FarmRDSServerMaxSessionsData rdsServerMaxSessionsData {
            get {
                return this.rdsServerMaxSessionsDataField;
            }
            set {
                this.rdsServerMaxSessionsDataField = value;
                this.RaisePropertyChanged("rdsServerMaxSessionsData");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmRDSServerNamingSettings : DynamicData {
        
        private string namingMethodField;
        
        private FarmPatternNamingSettings patternNamingSettingsField;
        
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
        public FarmPatternNamingSettings patternNamingSettings {
            get {
                return this.patternNamingSettingsField;
            }
            set {
                this.patternNamingSettingsField = value;
                this.RaisePropertyChanged("patternNamingSettings");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmPatternNamingSettings : DynamicData {
        
        private string namingPatternField;
        
        private int maxNumberOfRDSServersField;
        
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
        public int maxNumberOfRDSServers {
            get {
                return this.maxNumberOfRDSServersField;
            }
            set {
                this.maxNumberOfRDSServersField = value;
                this.RaisePropertyChanged("maxNumberOfRDSServers");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmVirtualCenterProvisioningSettings : DynamicData {
        
        private bool enableProvisioningField;
        
        private bool stopProvisioningOnErrorField;
        
        private int minReadyVMsOnVComposerMaintenanceField;
        
        private FarmVirtualCenterProvisioningData virtualCenterProvisioningDataField;
        
        private FarmVirtualCenterStorageSettings virtualCenterStorageSettingsField;
        
        private FarmVirtualCenterNetworkingSettings virtualCenterNetworkingSettingsField;
        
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
        public FarmVirtualCenterProvisioningData virtualCenterProvisioningData {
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
        public FarmVirtualCenterStorageSettings virtualCenterStorageSettings {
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
        public FarmVirtualCenterNetworkingSettings virtualCenterNetworkingSettings {
            get {
                return this.virtualCenterNetworkingSettingsField;
            }
            set {
                this.virtualCenterNetworkingSettingsField = value;
                this.RaisePropertyChanged("virtualCenterNetworkingSettings");
            }
        }
    }
}
