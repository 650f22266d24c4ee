namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmData : DynamicData {
        
        private string nameField;
        
        private string displayNameField;
        
        private AccessGroupId accessGroupField;
        
        private string descriptionField;
        
        private bool enabledField;

        private bool enabledFieldSpecified;
        
        private bool deletingField;

        private bool deletingFieldSpecified;
        
        private FarmSessionSettings settingsField;
        
        private RDSHLoadBalancingSettings lbSettingsField;
        
        private DesktopId desktopField;
        
        private FarmDisplayProtocolSettings displayProtocolSettingsField;
        
        private int serverErrorThresholdField;

        private bool serverErrorThresholdFieldSpecified;
        
        private FarmMirageConfigurationOverrides mirageConfigurationOverridesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
                this.RaisePropertyChanged("displayName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public AccessGroupId accessGroup {
            get {
                return this.accessGroupField;
            }
            set {
                this.accessGroupField = value;
                this.RaisePropertyChanged("accessGroup");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
                this.RaisePropertyChanged("description");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool deleting {
            get {
                return this.deletingField;
            }
            set {
                this.deletingField = value;
                this.RaisePropertyChanged("deleting");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool deletingSpecified {
            get {
                return this.deletingFieldSpecified;
            }
            set {
                this.deletingFieldSpecified = value;
                this.RaisePropertyChanged("deletingSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public FarmSessionSettings settings {
            get {
                return this.settingsField;
            }
            set {
                this.settingsField = value;
                this.RaisePropertyChanged("settings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public RDSHLoadBalancingSettings lbSettings {
            get {
                return this.lbSettingsField;
            }
            set {
                this.lbSettingsField = value;
                this.RaisePropertyChanged("lbSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public DesktopId desktop {
            get {
                return this.desktopField;
            }
            set {
                this.desktopField = value;
                this.RaisePropertyChanged("desktop");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public FarmDisplayProtocolSettings displayProtocolSettings {
            get {
                return this.displayProtocolSettingsField;
            }
            set {
                this.displayProtocolSettingsField = value;
                this.RaisePropertyChanged("displayProtocolSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public int serverErrorThreshold {
            get {
                return this.serverErrorThresholdField;
            }
            set {
                this.serverErrorThresholdField = value;
                this.RaisePropertyChanged("serverErrorThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool serverErrorThresholdSpecified {
            get {
                return this.serverErrorThresholdFieldSpecified;
            }
            set {
                this.serverErrorThresholdFieldSpecified = value;
                this.RaisePropertyChanged("serverErrorThresholdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public FarmMirageConfigurationOverrides mirageConfigurationOverrides {
            get {
                return this.mirageConfigurationOverridesField;
            }
            set {
                this.mirageConfigurationOverridesField = value;
                this.RaisePropertyChanged("mirageConfigurationOverrides");
            }
        }
    }
}
