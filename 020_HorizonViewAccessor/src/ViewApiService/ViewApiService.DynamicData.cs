namespace HorizonViewAccessor.ViewApiService {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopDisplayProtocolSettings : DynamicData {
        
        private string[] supportedDisplayProtocolsField;
        
        private string defaultDisplayProtocolField;
        
        private bool allowUsersToChooseProtocolField;
        
        private DesktopPCoIPDisplaySettings pcoipDisplaySettingsField;
        
        private bool enableHTMLAccessField;
        
        private bool enableCollaborationField;
        
        private bool enableCollaborationFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("supportedDisplayProtocols", Order=0)]
        public string[] supportedDisplayProtocols {
            get {
                return this.supportedDisplayProtocolsField;
            }
            set {
                this.supportedDisplayProtocolsField = value;
                this.RaisePropertyChanged("supportedDisplayProtocols");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool allowUsersToChooseProtocol {
            get {
                return this.allowUsersToChooseProtocolField;
            }
            set {
                this.allowUsersToChooseProtocolField = value;
                this.RaisePropertyChanged("allowUsersToChooseProtocol");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public DesktopPCoIPDisplaySettings pcoipDisplaySettings {
            get {
                return this.pcoipDisplaySettingsField;
            }
            set {
                this.pcoipDisplaySettingsField = value;
                this.RaisePropertyChanged("pcoipDisplaySettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopPCoIPDisplaySettings : DynamicData {
        
        private string renderer3DField;
        
        private bool enableGRIDvGPUsField;
        
        private bool enableGRIDvGPUsFieldSpecified;
        
        private string vGPUGridProfileField;
        
        private int vRamSizeMBField;
        
        private bool vRamSizeMBFieldSpecified;
        
        private long vRamSizeKBField;
        
        private bool vRamSizeKBFieldSpecified;
        
        private int maxNumberOfMonitorsField;
        
        private bool maxNumberOfMonitorsFieldSpecified;
        
        private string maxResolutionOfAnyOneMonitorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string renderer3D {
            get {
                return this.renderer3DField;
            }
            set {
                this.renderer3DField = value;
                this.RaisePropertyChanged("renderer3D");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string vGPUGridProfile {
            get {
                return this.vGPUGridProfileField;
            }
            set {
                this.vGPUGridProfileField = value;
                this.RaisePropertyChanged("vGPUGridProfile");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int vRamSizeMB {
            get {
                return this.vRamSizeMBField;
            }
            set {
                this.vRamSizeMBField = value;
                this.RaisePropertyChanged("vRamSizeMB");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vRamSizeMBSpecified {
            get {
                return this.vRamSizeMBFieldSpecified;
            }
            set {
                this.vRamSizeMBFieldSpecified = value;
                this.RaisePropertyChanged("vRamSizeMBSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public long vRamSizeKB {
            get {
                return this.vRamSizeKBField;
            }
            set {
                this.vRamSizeKBField = value;
                this.RaisePropertyChanged("vRamSizeKB");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vRamSizeKBSpecified {
            get {
                return this.vRamSizeKBFieldSpecified;
            }
            set {
                this.vRamSizeKBFieldSpecified = value;
                this.RaisePropertyChanged("vRamSizeKBSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int maxNumberOfMonitors {
            get {
                return this.maxNumberOfMonitorsField;
            }
            set {
                this.maxNumberOfMonitorsField = value;
                this.RaisePropertyChanged("maxNumberOfMonitors");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxNumberOfMonitorsSpecified {
            get {
                return this.maxNumberOfMonitorsFieldSpecified;
            }
            set {
                this.maxNumberOfMonitorsFieldSpecified = value;
                this.RaisePropertyChanged("maxNumberOfMonitorsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string maxResolutionOfAnyOneMonitor {
            get {
                return this.maxResolutionOfAnyOneMonitorField;
            }
            set {
                this.maxResolutionOfAnyOneMonitorField = value;
                this.RaisePropertyChanged("maxResolutionOfAnyOneMonitor");
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopAdobeFlashSettings : DynamicData {
        
        private string qualityField;
        
        private string throttlingField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string quality {
            get {
                return this.qualityField;
            }
            set {
                this.qualityField = value;
                this.RaisePropertyChanged("quality");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string throttling {
            get {
                return this.throttlingField;
            }
            set {
                this.throttlingField = value;
                this.RaisePropertyChanged("throttling");
            }
        }
    }
}
