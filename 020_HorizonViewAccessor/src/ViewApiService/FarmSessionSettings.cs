namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmSessionSettings : DynamicData {
        
        private string disconnectedSessionTimeoutPolicyField;
        
        private int disconnectedSessionTimeoutMinutesField;

        private bool disconnectedSessionTimeoutMinutesFieldSpecified;
        
        private string emptySessionTimeoutPolicyField;
        
        private int emptySessionTimeoutMinutesField;

        private bool emptySessionTimeoutMinutesFieldSpecified;
        
        private bool logoffAfterTimeoutField;
        
        private string preLaunchSessionTimeoutPolicyField;
        
        private int preLaunchSessionTimeoutMinutesField;

        private bool preLaunchSessionTimeoutMinutesFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string disconnectedSessionTimeoutPolicy {
            get {
                return this.disconnectedSessionTimeoutPolicyField;
            }
            set {
                this.disconnectedSessionTimeoutPolicyField = value;
                this.RaisePropertyChanged("disconnectedSessionTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int disconnectedSessionTimeoutMinutes {
            get {
                return this.disconnectedSessionTimeoutMinutesField;
            }
            set {
                this.disconnectedSessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("disconnectedSessionTimeoutMinutes");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool disconnectedSessionTimeoutMinutesSpecified {
            get {
                return this.disconnectedSessionTimeoutMinutesFieldSpecified;
            }
            set {
                this.disconnectedSessionTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("disconnectedSessionTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string emptySessionTimeoutPolicy {
            get {
                return this.emptySessionTimeoutPolicyField;
            }
            set {
                this.emptySessionTimeoutPolicyField = value;
                this.RaisePropertyChanged("emptySessionTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int emptySessionTimeoutMinutes {
            get {
                return this.emptySessionTimeoutMinutesField;
            }
            set {
                this.emptySessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("emptySessionTimeoutMinutes");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool emptySessionTimeoutMinutesSpecified {
            get {
                return this.emptySessionTimeoutMinutesFieldSpecified;
            }
            set {
                this.emptySessionTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("emptySessionTimeoutMinutesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool logoffAfterTimeout {
            get {
                return this.logoffAfterTimeoutField;
            }
            set {
                this.logoffAfterTimeoutField = value;
                this.RaisePropertyChanged("logoffAfterTimeout");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string preLaunchSessionTimeoutPolicy {
            get {
                return this.preLaunchSessionTimeoutPolicyField;
            }
            set {
                this.preLaunchSessionTimeoutPolicyField = value;
                this.RaisePropertyChanged("preLaunchSessionTimeoutPolicy");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public int preLaunchSessionTimeoutMinutes {
            get {
                return this.preLaunchSessionTimeoutMinutesField;
            }
            set {
                this.preLaunchSessionTimeoutMinutesField = value;
                this.RaisePropertyChanged("preLaunchSessionTimeoutMinutes");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool preLaunchSessionTimeoutMinutesSpecified {
            get {
                return this.preLaunchSessionTimeoutMinutesFieldSpecified;
            }
            set {
                this.preLaunchSessionTimeoutMinutesFieldSpecified = value;
                this.RaisePropertyChanged("preLaunchSessionTimeoutMinutesSpecified");
            }
        }
    }
}
