namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopSummaryData : DynamicData {
        
        private string nameField;
        
        private string displayNameField;
        
        private bool enabledField;
        
        private bool deletingField;
        
        private string typeField;
        
        private string sourceField;
        
        private string imageSourceField;
        
        private string userAssignmentField;
        
        private AccessGroupId accessGroupField;
        
        private GlobalEntitlementId globalEntitlementField;
        
        private VirtualCenterId virtualCenterField;
        
        private bool provisioningEnabledField;
        
        private bool provisioningEnabledFieldSpecified;
        
        private int numMachinesField;
        
        private int numSessionsField;
        
        private FarmId farmField;
        
        private string[] supportedDomainsField;
        
        private string lastProvisioningErrorField;
        
        private string categoryFolderNameField;
        
        private bool enableAppRemotingField;
        
        private bool enableAppRemotingFieldSpecified;
        
        private int applicationCountField;
        
        private bool applicationCountFieldSpecified;
        
        private string supportedSessionTypeField;
        
        private int numApplicationSessionsField;
        
        private bool numApplicationSessionsFieldSpecified;
        
        private bool cloudManagedField;
        
        private bool cloudManagedFieldSpecified;
        
        private bool cloudAssignedField;
        
        private bool cloudAssignedFieldSpecified;
        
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string userAssignment {
            get {
                return this.userAssignmentField;
            }
            set {
                this.userAssignmentField = value;
                this.RaisePropertyChanged("userAssignment");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public GlobalEntitlementId globalEntitlement {
            get {
                return this.globalEntitlementField;
            }
            set {
                this.globalEntitlementField = value;
                this.RaisePropertyChanged("globalEntitlement");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public int numMachines {
            get {
                return this.numMachinesField;
            }
            set {
                this.numMachinesField = value;
                this.RaisePropertyChanged("numMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int numSessions {
            get {
                return this.numSessionsField;
            }
            set {
                this.numSessionsField = value;
                this.RaisePropertyChanged("numSessions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public FarmId farm {
            get {
                return this.farmField;
            }
            set {
                this.farmField = value;
                this.RaisePropertyChanged("farm");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("supportedDomains", Order=15)]
        public string[] supportedDomains {
            get {
                return this.supportedDomainsField;
            }
            set {
                this.supportedDomainsField = value;
                this.RaisePropertyChanged("supportedDomains");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string lastProvisioningError {
            get {
                return this.lastProvisioningErrorField;
            }
            set {
                this.lastProvisioningErrorField = value;
                this.RaisePropertyChanged("lastProvisioningError");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string categoryFolderName {
            get {
                return this.categoryFolderNameField;
            }
            set {
                this.categoryFolderNameField = value;
                this.RaisePropertyChanged("categoryFolderName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool enableAppRemoting {
            get {
                return this.enableAppRemotingField;
            }
            set {
                this.enableAppRemotingField = value;
                this.RaisePropertyChanged("enableAppRemoting");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableAppRemotingSpecified {
            get {
                return this.enableAppRemotingFieldSpecified;
            }
            set {
                this.enableAppRemotingFieldSpecified = value;
                this.RaisePropertyChanged("enableAppRemotingSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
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
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applicationCountSpecified {
            get {
                return this.applicationCountFieldSpecified;
            }
            set {
                this.applicationCountFieldSpecified = value;
                this.RaisePropertyChanged("applicationCountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
        public string supportedSessionType {
            get {
                return this.supportedSessionTypeField;
            }
            set {
                this.supportedSessionTypeField = value;
                this.RaisePropertyChanged("supportedSessionType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public int numApplicationSessions {
            get {
                return this.numApplicationSessionsField;
            }
            set {
                this.numApplicationSessionsField = value;
                this.RaisePropertyChanged("numApplicationSessions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numApplicationSessionsSpecified {
            get {
                return this.numApplicationSessionsFieldSpecified;
            }
            set {
                this.numApplicationSessionsFieldSpecified = value;
                this.RaisePropertyChanged("numApplicationSessionsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=22)]
        public bool cloudManaged {
            get {
                return this.cloudManagedField;
            }
            set {
                this.cloudManagedField = value;
                this.RaisePropertyChanged("cloudManaged");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cloudManagedSpecified {
            get {
                return this.cloudManagedFieldSpecified;
            }
            set {
                this.cloudManagedFieldSpecified = value;
                this.RaisePropertyChanged("cloudManagedSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=23)]
        public bool cloudAssigned {
            get {
                return this.cloudAssignedField;
            }
            set {
                this.cloudAssignedField = value;
                this.RaisePropertyChanged("cloudAssigned");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cloudAssignedSpecified {
            get {
                return this.cloudAssignedFieldSpecified;
            }
            set {
                this.cloudAssignedFieldSpecified = value;
                this.RaisePropertyChanged("cloudAssignedSpecified");
            }
        }
    }
}
