namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopCloneprepCustomizationSettings : DynamicData {
        
        private InstantCloneEngineDomainAdministratorId instantCloneEngineDomainAdministratorField;
        
        private string powerOffScriptNameField;
        
        private string powerOffScriptParametersField;
        
        private string postSynchronizationScriptNameField;
        
        private string postSynchronizationScriptParametersField;
        
        private string primingComputerAccountField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public InstantCloneEngineDomainAdministratorId instantCloneEngineDomainAdministrator {
            get {
                return this.instantCloneEngineDomainAdministratorField;
            }
            set {
                this.instantCloneEngineDomainAdministratorField = value;
                this.RaisePropertyChanged("instantCloneEngineDomainAdministrator");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string powerOffScriptName {
            get {
                return this.powerOffScriptNameField;
            }
            set {
                this.powerOffScriptNameField = value;
                this.RaisePropertyChanged("powerOffScriptName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string powerOffScriptParameters {
            get {
                return this.powerOffScriptParametersField;
            }
            set {
                this.powerOffScriptParametersField = value;
                this.RaisePropertyChanged("powerOffScriptParameters");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string postSynchronizationScriptName {
            get {
                return this.postSynchronizationScriptNameField;
            }
            set {
                this.postSynchronizationScriptNameField = value;
                this.RaisePropertyChanged("postSynchronizationScriptName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string postSynchronizationScriptParameters {
            get {
                return this.postSynchronizationScriptParametersField;
            }
            set {
                this.postSynchronizationScriptParametersField = value;
                this.RaisePropertyChanged("postSynchronizationScriptParameters");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string primingComputerAccount {
            get {
                return this.primingComputerAccountField;
            }
            set {
                this.primingComputerAccountField = value;
                this.RaisePropertyChanged("primingComputerAccount");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopManualDesktopData : DynamicData {
        
        private DesktopUserAssignment userAssignmentField;
        
        private string sourceField;
        
        private VirtualCenterId virtualCenterField;
        
        private DesktopViewStorageAcceleratorSettings viewStorageAcceleratorSettingsField;
        
        private DesktopVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DesktopUserAssignment userAssignment {
            get {
                return this.userAssignmentField;
            }
            set {
                this.userAssignmentField = value;
                this.RaisePropertyChanged("userAssignment");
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettings {
            get {
                return this.virtualCenterManagedCommonSettingsField;
            }
            set {
                this.virtualCenterManagedCommonSettingsField = value;
                this.RaisePropertyChanged("virtualCenterManagedCommonSettings");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopRDSDesktopData : DynamicData {
        
        private FarmId farmField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public FarmId farm {
            get {
                return this.farmField;
            }
            set {
                this.farmField = value;
                this.RaisePropertyChanged("farm");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopGlobalEntitlementData : DynamicData {
        
        private GlobalEntitlementId globalEntitlementField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public GlobalEntitlementId globalEntitlement {
            get {
                return this.globalEntitlementField;
            }
            set {
                this.globalEntitlementField = value;
                this.RaisePropertyChanged("globalEntitlement");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopDetailView : DynamicData {
        
        private DesktopId idField;
        
        private DesktopDetailData desktopDetailDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DesktopId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopDetailData desktopDetailData {
            get {
                return this.desktopDetailDataField;
            }
            set {
                this.desktopDetailDataField = value;
                this.RaisePropertyChanged("desktopDetailData");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopDetailData : DynamicData {
        
        private string nameField;
        
        private string displayNameField;
        
        private string typeField;
        
        private bool enabledField;
        
        private string renderer3DField;
        
        private string operatingSystemField;
        
        private string operatingSystemArchitectureField;
        
        private string[] avmEndpointsField;
        
        private string[] supportedDomainsField;
        
        private string uemAgentVersionField;
        
        private string vcenterUrlField;
        
        private System.DateTime creationTimeField;
        
        private bool creationTimeFieldSpecified;
        
        private System.DateTime lastModifiedTimeField;
        
        private bool lastModifiedTimeFieldSpecified;
        
        private int numOfEntitledUsersField;
        
        private bool numOfEntitledUsersFieldSpecified;
        
        private int numMachinesField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string operatingSystem {
            get {
                return this.operatingSystemField;
            }
            set {
                this.operatingSystemField = value;
                this.RaisePropertyChanged("operatingSystem");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string operatingSystemArchitecture {
            get {
                return this.operatingSystemArchitectureField;
            }
            set {
                this.operatingSystemArchitectureField = value;
                this.RaisePropertyChanged("operatingSystemArchitecture");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("avmEndpoints", Order=7)]
        public string[] avmEndpoints {
            get {
                return this.avmEndpointsField;
            }
            set {
                this.avmEndpointsField = value;
                this.RaisePropertyChanged("avmEndpoints");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("supportedDomains", Order=8)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string uemAgentVersion {
            get {
                return this.uemAgentVersionField;
            }
            set {
                this.uemAgentVersionField = value;
                this.RaisePropertyChanged("uemAgentVersion");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string vcenterUrl {
            get {
                return this.vcenterUrlField;
            }
            set {
                this.vcenterUrlField = value;
                this.RaisePropertyChanged("vcenterUrl");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public System.DateTime creationTime {
            get {
                return this.creationTimeField;
            }
            set {
                this.creationTimeField = value;
                this.RaisePropertyChanged("creationTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool creationTimeSpecified {
            get {
                return this.creationTimeFieldSpecified;
            }
            set {
                this.creationTimeFieldSpecified = value;
                this.RaisePropertyChanged("creationTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public System.DateTime lastModifiedTime {
            get {
                return this.lastModifiedTimeField;
            }
            set {
                this.lastModifiedTimeField = value;
                this.RaisePropertyChanged("lastModifiedTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastModifiedTimeSpecified {
            get {
                return this.lastModifiedTimeFieldSpecified;
            }
            set {
                this.lastModifiedTimeFieldSpecified = value;
                this.RaisePropertyChanged("lastModifiedTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public int numOfEntitledUsers {
            get {
                return this.numOfEntitledUsersField;
            }
            set {
                this.numOfEntitledUsersField = value;
                this.RaisePropertyChanged("numOfEntitledUsers");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numOfEntitledUsersSpecified {
            get {
                return this.numOfEntitledUsersFieldSpecified;
            }
            set {
                this.numOfEntitledUsersFieldSpecified = value;
                this.RaisePropertyChanged("numOfEntitledUsersSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int numMachines {
            get {
                return this.numMachinesField;
            }
            set {
                this.numMachinesField = value;
                this.RaisePropertyChanged("numMachines");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopAssignmentView : DynamicData {
        
        private DesktopId idField;
        
        private DesktopAssignmentData desktopAssignmentDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DesktopId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopAssignmentData desktopAssignmentData {
            get {
                return this.desktopAssignmentDataField;
            }
            set {
                this.desktopAssignmentDataField = value;
                this.RaisePropertyChanged("desktopAssignmentData");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopAssignmentData : DynamicData {
        
        private string nameField;
        
        private string displayNameField;
        
        private bool enabledField;
        
        private string typeField;
        
        private string sourceField;
        
        private GlobalEntitlementId globalEntitlementField;
        
        private int numMachinesField;
        
        private string operatingSystemField;
        
        private string operatingSystemArchitectureField;
        
        private bool enableGRIDvGPUsField;
        
        private string renderer3DField;
        
        private bool allowUsersToChooseProtocolField;
        
        private bool allowMultipleSessionsPerUserField;
        
        private bool allowMultipleSessionsPerUserFieldSpecified;
        
        private bool allowUsersToResetMachinesField;
        
        private string defaultDisplayProtocolField;
        
        private bool enableHTMLAccessField;
        
        private bool enableCollaborationField;
        
        private bool enableCollaborationFieldSpecified;
        
        private string userAssignmentField;
        
        private bool multipleSessionAutoCleanField;
        
        private bool cloudManagedField;
        
        private bool cloudManagedFieldSpecified;
        
        private bool cloudAssignedField;
        
        private bool cloudAssignedFieldSpecified;
        
        private int numAssignedMachinesField;
        
        private bool numAssignedMachinesFieldSpecified;
        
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string operatingSystem {
            get {
                return this.operatingSystemField;
            }
            set {
                this.operatingSystemField = value;
                this.RaisePropertyChanged("operatingSystem");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string operatingSystemArchitecture {
            get {
                return this.operatingSystemArchitectureField;
            }
            set {
                this.operatingSystemArchitectureField = value;
                this.RaisePropertyChanged("operatingSystemArchitecture");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool allowMultipleSessionsPerUser {
            get {
                return this.allowMultipleSessionsPerUserField;
            }
            set {
                this.allowMultipleSessionsPerUserField = value;
                this.RaisePropertyChanged("allowMultipleSessionsPerUser");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allowMultipleSessionsPerUserSpecified {
            get {
                return this.allowMultipleSessionsPerUserFieldSpecified;
            }
            set {
                this.allowMultipleSessionsPerUserFieldSpecified = value;
                this.RaisePropertyChanged("allowMultipleSessionsPerUserSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public bool allowUsersToResetMachines {
            get {
                return this.allowUsersToResetMachinesField;
            }
            set {
                this.allowUsersToResetMachinesField = value;
                this.RaisePropertyChanged("allowUsersToResetMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=18)]
        public bool multipleSessionAutoClean {
            get {
                return this.multipleSessionAutoCleanField;
            }
            set {
                this.multipleSessionAutoCleanField = value;
                this.RaisePropertyChanged("multipleSessionAutoClean");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=20)]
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
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public int numAssignedMachines {
            get {
                return this.numAssignedMachinesField;
            }
            set {
                this.numAssignedMachinesField = value;
                this.RaisePropertyChanged("numAssignedMachines");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numAssignedMachinesSpecified {
            get {
                return this.numAssignedMachinesFieldSpecified;
            }
            set {
                this.numAssignedMachinesFieldSpecified = value;
                this.RaisePropertyChanged("numAssignedMachinesSpecified");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class ApplicationInfo : DynamicData {
        
        private ApplicationId idField;
        
        private ApplicationData dataField;

        private ApplicationExecutionData executionDataField;

        private ApplicationIconId[] iconsField;

        private ApplicationIconId[] customizedIconsField;
        
        private AccessGroupId accessGroupField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ApplicationId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ApplicationData data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
                this.RaisePropertyChanged("data");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ApplicationExecutionData executionData {
            get {
                return this.executionDataField;
            }
            set {
                this.executionDataField = value;
                this.RaisePropertyChanged("executionData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("icons", Order=3)]
        public ApplicationIconId[] icons {
            get {
                return this.iconsField;
            }
            set {
                this.iconsField = value;
                this.RaisePropertyChanged("icons");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("customizedIcons", Order=4)]
        public ApplicationIconId[] customizedIcons {
            get {
                return this.customizedIconsField;
            }
            set {
                this.customizedIconsField = value;
                this.RaisePropertyChanged("customizedIcons");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public AccessGroupId accessGroup {
            get {
                return this.accessGroupField;
            }
            set {
                this.accessGroupField = value;
                this.RaisePropertyChanged("accessGroup");
            }
        }
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class ApplicationId : EntityId {
    }
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class ApplicationData : DynamicData {
        
        private string nameField;
        
        private string displayNameField;
        
        private string descriptionField;

        private bool enabledField;

        private bool enabledFieldSpecified;
        
        private GlobalApplicationEntitlementId globalApplicationEntitlementField;

        private bool enableAntiAffinityRulesField;

        private bool enableAntiAffinityRulesFieldSpecified;

        private string[] antiAffinityPatternsField;

        private int antiAffinityCountField;

        private bool antiAffinityCountFieldSpecified;

        private bool enablePreLaunchField;

        private bool enablePreLaunchFieldSpecified;

        private string[] connectionServerRestrictionsField;
        
        private string categoryFolderNameField;
        
        private bool clientRestrictionsField;

        private bool clientRestrictionsFieldSpecified;

        private string[] shortcutLocationsField;
        
        private string multiSessionModeField;

        private int maxMultiSessionsField;

        private bool maxMultiSessionsFieldSpecified;
        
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public GlobalApplicationEntitlementId globalApplicationEntitlement {
            get {
                return this.globalApplicationEntitlementField;
            }
            set {
                this.globalApplicationEntitlementField = value;
                this.RaisePropertyChanged("globalApplicationEntitlement");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool enableAntiAffinityRules {
            get {
                return this.enableAntiAffinityRulesField;
            }
            set {
                this.enableAntiAffinityRulesField = value;
                this.RaisePropertyChanged("enableAntiAffinityRules");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableAntiAffinityRulesSpecified {
            get {
                return this.enableAntiAffinityRulesFieldSpecified;
            }
            set {
                this.enableAntiAffinityRulesFieldSpecified = value;
                this.RaisePropertyChanged("enableAntiAffinityRulesSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("antiAffinityPatterns", Order=6)]
        public string[] antiAffinityPatterns {
            get {
                return this.antiAffinityPatternsField;
            }
            set {
                this.antiAffinityPatternsField = value;
                this.RaisePropertyChanged("antiAffinityPatterns");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int antiAffinityCount {
            get {
                return this.antiAffinityCountField;
            }
            set {
                this.antiAffinityCountField = value;
                this.RaisePropertyChanged("antiAffinityCount");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool antiAffinityCountSpecified {
            get {
                return this.antiAffinityCountFieldSpecified;
            }
            set {
                this.antiAffinityCountFieldSpecified = value;
                this.RaisePropertyChanged("antiAffinityCountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool enablePreLaunch {
            get {
                return this.enablePreLaunchField;
            }
            set {
                this.enablePreLaunchField = value;
                this.RaisePropertyChanged("enablePreLaunch");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enablePreLaunchSpecified {
            get {
                return this.enablePreLaunchFieldSpecified;
            }
            set {
                this.enablePreLaunchFieldSpecified = value;
                this.RaisePropertyChanged("enablePreLaunchSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("connectionServerRestrictions", Order=9)]
        public string[] connectionServerRestrictions {
            get {
                return this.connectionServerRestrictionsField;
            }
            set {
                this.connectionServerRestrictionsField = value;
                this.RaisePropertyChanged("connectionServerRestrictions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool clientRestrictions {
            get {
                return this.clientRestrictionsField;
            }
            set {
                this.clientRestrictionsField = value;
                this.RaisePropertyChanged("clientRestrictions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool clientRestrictionsSpecified {
            get {
                return this.clientRestrictionsFieldSpecified;
            }
            set {
                this.clientRestrictionsFieldSpecified = value;
                this.RaisePropertyChanged("clientRestrictionsSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("shortcutLocations", Order=12)]
        public string[] shortcutLocations {
            get {
                return this.shortcutLocationsField;
            }
            set {
                this.shortcutLocationsField = value;
                this.RaisePropertyChanged("shortcutLocations");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string multiSessionMode {
            get {
                return this.multiSessionModeField;
            }
            set {
                this.multiSessionModeField = value;
                this.RaisePropertyChanged("multiSessionMode");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int maxMultiSessions {
            get {
                return this.maxMultiSessionsField;
            }
            set {
                this.maxMultiSessionsField = value;
                this.RaisePropertyChanged("maxMultiSessions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxMultiSessionsSpecified {
            get {
                return this.maxMultiSessionsFieldSpecified;
            }
            set {
                this.maxMultiSessionsFieldSpecified = value;
                this.RaisePropertyChanged("maxMultiSessionsSpecified");
            }
        }
    }
}
