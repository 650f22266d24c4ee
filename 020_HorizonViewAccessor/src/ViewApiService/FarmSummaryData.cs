namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class FarmSummaryData : DynamicData {
        
        private string typeField;
        
        private string sourceField;
        
        private string imageSourceField;
        
        private string nameField;
        
        private string displayNameField;
        
        private string descriptionField;
        
        private AccessGroupId accessGroupField;
        
        private string accessGroupNameField;
        
        private bool enabledField;
        
        private bool provisioningEnabledField;
        
        private bool provisioningEnabledFieldSpecified;
        
        private bool deletingField;
        
        private bool deletingFieldSpecified;
        
        private DesktopId desktopField;
        
        private string desktopNameField;
        
        private int rdsServerCountField;
        
        private int applicationCountField;
        
        private string maxSessionsTypeField;
        
        private long maximumNumberOfSessionsField;
        
        private bool maximumNumberOfSessionsFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
                this.RaisePropertyChanged("source");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string imageSource {
            get {
                return this.imageSourceField;
            }
            set {
                this.imageSourceField = value;
                this.RaisePropertyChanged("imageSource");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string accessGroupName {
            get {
                return this.accessGroupNameField;
            }
            set {
                this.accessGroupNameField = value;
                this.RaisePropertyChanged("accessGroupName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool provisioningEnabled {
            get {
                return this.provisioningEnabledField;
            }
            set {
                this.provisioningEnabledField = value;
                this.RaisePropertyChanged("provisioningEnabled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool provisioningEnabledSpecified {
            get {
                return this.provisioningEnabledFieldSpecified;
            }
            set {
                this.provisioningEnabledFieldSpecified = value;
                this.RaisePropertyChanged("provisioningEnabledSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string desktopName {
            get {
                return this.desktopNameField;
            }
            set {
                this.desktopNameField = value;
                this.RaisePropertyChanged("desktopName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int rdsServerCount {
            get {
                return this.rdsServerCountField;
            }
            set {
                this.rdsServerCountField = value;
                this.RaisePropertyChanged("rdsServerCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int applicationCount {
            get {
                return this.applicationCountField;
            }
            set {
                this.applicationCountField = value;
                this.RaisePropertyChanged("applicationCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string maxSessionsType {
            get {
                return this.maxSessionsTypeField;
            }
            set {
                this.maxSessionsTypeField = value;
                this.RaisePropertyChanged("maxSessionsType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public long maximumNumberOfSessions {
            get {
                return this.maximumNumberOfSessionsField;
            }
            set {
                this.maximumNumberOfSessionsField = value;
                this.RaisePropertyChanged("maximumNumberOfSessions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maximumNumberOfSessionsSpecified {
            get {
                return this.maximumNumberOfSessionsFieldSpecified;
            }
            set {
                this.maximumNumberOfSessionsFieldSpecified = value;
                this.RaisePropertyChanged("maximumNumberOfSessionsSpecified");
            }
        }
    }
}
