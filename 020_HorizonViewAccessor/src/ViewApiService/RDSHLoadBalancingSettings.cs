namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class RDSHLoadBalancingSettings : DynamicData {
        
        private bool useCustomScriptField;

        private bool useCustomScriptFieldSpecified;
        
        private RDSHLoadBalancingMetricsSettings lbMetricsSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool useCustomScript {
            get {
                return this.useCustomScriptField;
            }
            set {
                this.useCustomScriptField = value;
                this.RaisePropertyChanged("useCustomScript");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool useCustomScriptSpecified {
            get {
                return this.useCustomScriptFieldSpecified;
            }
            set {
                this.useCustomScriptFieldSpecified = value;
                this.RaisePropertyChanged("useCustomScriptSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public RDSHLoadBalancingMetricsSettings lbMetricsSettings {
            get {
                return this.lbMetricsSettingsField;
            }
            set {
                this.lbMetricsSettingsField = value;
                this.RaisePropertyChanged("lbMetricsSettings");
            }
        }
    }
}
