namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class GlobalEntitlementData : DynamicData {
        
        private int localDesktopCountField;
        
        private int remoteDesktopCountField;
        
        private int userCountField;
        
        private int userGroupCountField;
        
        private int userGroupSiteOverrideCountField;
        
        private PodId[] memberPodsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int localDesktopCount {
            get {
                return this.localDesktopCountField;
            }
            set {
                this.localDesktopCountField = value;
                this.RaisePropertyChanged("localDesktopCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int remoteDesktopCount {
            get {
                return this.remoteDesktopCountField;
            }
            set {
                this.remoteDesktopCountField = value;
                this.RaisePropertyChanged("remoteDesktopCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int userCount {
            get {
                return this.userCountField;
            }
            set {
                this.userCountField = value;
                this.RaisePropertyChanged("userCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int userGroupCount {
            get {
                return this.userGroupCountField;
            }
            set {
                this.userGroupCountField = value;
                this.RaisePropertyChanged("userGroupCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int userGroupSiteOverrideCount {
            get {
                return this.userGroupSiteOverrideCountField;
            }
            set {
                this.userGroupSiteOverrideCountField = value;
                this.RaisePropertyChanged("userGroupSiteOverrideCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("memberPods", Order=5)]
        public PodId[] memberPods {
            get {
                return this.memberPodsField;
            }
            set {
                this.memberPodsField = value;
                this.RaisePropertyChanged("memberPods");
            }
        }
    }
}
