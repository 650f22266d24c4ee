namespace HorizonViewAccessor.ViewApiService {
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmInstantCloneProvisioningStatusData : DynamicData {
        
        private string operationField;
        
        private System.DateTime operationTimeField;
        
        private bool operationTimeFieldSpecified;
        
        private string instantClonePendingImageStateField;
        
        private string instantCloneCurrentImageStateField;
        
        private BaseImageVmId pendingImageParentVmField;
        
        private BaseImageSnapshotId pendingImageSnapshotField;
        
        private string pendingImageParentVmPathField;

        private string pendingImageSnapshotPathField;
        
        private ImageManagementStreamId pendingImageManagementStreamField;
        
        private ImageManagementTagId pendingImageManagementTagField;

        private string pendingImageManagementStreamNameField;

        private string pendingImageManagementTagNameField;

        private FarmScheduledMaintenanceData scheduledMaintenanceDataField;
        
        private string pendingImageErrorField;
        
        private int pendingImageProgressField;
        
        private bool pendingImageProgressFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string operation {
            get {
                return this.operationField;
            }
            set {
                this.operationField = value;
                this.RaisePropertyChanged("operation");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime operationTime {
            get {
                return this.operationTimeField;
            }
            set {
                this.operationTimeField = value;
                this.RaisePropertyChanged("operationTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operationTimeSpecified {
            get {
                return this.operationTimeFieldSpecified;
            }
            set {
                this.operationTimeFieldSpecified = value;
                this.RaisePropertyChanged("operationTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string instantClonePendingImageState {
            get {
                return this.instantClonePendingImageStateField;
            }
            set {
                this.instantClonePendingImageStateField = value;
                this.RaisePropertyChanged("instantClonePendingImageState");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string instantCloneCurrentImageState {
            get {
                return this.instantCloneCurrentImageStateField;
            }
            set {
                this.instantCloneCurrentImageStateField = value;
                this.RaisePropertyChanged("instantCloneCurrentImageState");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public BaseImageVmId pendingImageParentVm {
            get {
                return this.pendingImageParentVmField;
            }
            set {
                this.pendingImageParentVmField = value;
                this.RaisePropertyChanged("pendingImageParentVm");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public BaseImageSnapshotId pendingImageSnapshot {
            get {
                return this.pendingImageSnapshotField;
            }
            set {
                this.pendingImageSnapshotField = value;
                this.RaisePropertyChanged("pendingImageSnapshot");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string pendingImageParentVmPath {
            get {
                return this.pendingImageParentVmPathField;
            }
            set {
                this.pendingImageParentVmPathField = value;
                this.RaisePropertyChanged("pendingImageParentVmPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string pendingImageSnapshotPath {
            get {
                return this.pendingImageSnapshotPathField;
            }
            set {
                this.pendingImageSnapshotPathField = value;
                this.RaisePropertyChanged("pendingImageSnapshotPath");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public ImageManagementStreamId pendingImageManagementStream {
            get {
                return this.pendingImageManagementStreamField;
            }
            set {
                this.pendingImageManagementStreamField = value;
                this.RaisePropertyChanged("pendingImageManagementStream");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public ImageManagementTagId pendingImageManagementTag {
            get {
                return this.pendingImageManagementTagField;
            }
            set {
                this.pendingImageManagementTagField = value;
                this.RaisePropertyChanged("pendingImageManagementTag");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string pendingImageManagementStreamName {
            get {
                return this.pendingImageManagementStreamNameField;
            }
            set {
                this.pendingImageManagementStreamNameField = value;
                this.RaisePropertyChanged("pendingImageManagementStreamName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string pendingImageManagementTagName {
            get {
                return this.pendingImageManagementTagNameField;
            }
            set {
                this.pendingImageManagementTagNameField = value;
                this.RaisePropertyChanged("pendingImageManagementTagName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public FarmScheduledMaintenanceData scheduledMaintenanceData {
            get {
                return this.scheduledMaintenanceDataField;
            }
            set {
                this.scheduledMaintenanceDataField = value;
                this.RaisePropertyChanged("scheduledMaintenanceData");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string pendingImageError {
            get {
                return this.pendingImageErrorField;
            }
            set {
                this.pendingImageErrorField = value;
                this.RaisePropertyChanged("pendingImageError");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public int pendingImageProgress {
            get {
                return this.pendingImageProgressField;
            }
            set {
                this.pendingImageProgressField = value;
                this.RaisePropertyChanged("pendingImageProgress");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pendingImageProgressSpecified {
            get {
                return this.pendingImageProgressFieldSpecified;
            }
            set {
                this.pendingImageProgressFieldSpecified = value;
                this.RaisePropertyChanged("pendingImageProgressSpecified");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmScheduledMaintenanceData : DynamicData {
        
        private System.DateTime nextScheduledTimeField;
        
        private bool nextScheduledTimeFieldSpecified;
        
        private bool immediateMaintenanceScheduledField;
        
        private bool immediateMaintenanceScheduledFieldSpecified;
        
        private string logoffSettingField;
        
        private bool stopOnFirstErrorField;
        
        private bool stopOnFirstErrorFieldSpecified;
        
        private FarmRecurringMaintenanceSettings recurringMaintenanceSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime nextScheduledTime {
            get {
                return this.nextScheduledTimeField;
            }
            set {
                this.nextScheduledTimeField = value;
                this.RaisePropertyChanged("nextScheduledTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nextScheduledTimeSpecified {
            get {
                return this.nextScheduledTimeFieldSpecified;
            }
            set {
                this.nextScheduledTimeFieldSpecified = value;
                this.RaisePropertyChanged("nextScheduledTimeSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool immediateMaintenanceScheduled {
            get {
                return this.immediateMaintenanceScheduledField;
            }
            set {
                this.immediateMaintenanceScheduledField = value;
                this.RaisePropertyChanged("immediateMaintenanceScheduled");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool immediateMaintenanceScheduledSpecified {
            get {
                return this.immediateMaintenanceScheduledFieldSpecified;
            }
            set {
                this.immediateMaintenanceScheduledFieldSpecified = value;
                this.RaisePropertyChanged("immediateMaintenanceScheduledSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string logoffSetting {
            get {
                return this.logoffSettingField;
            }
            set {
                this.logoffSettingField = value;
                this.RaisePropertyChanged("logoffSetting");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool stopOnFirstError {
            get {
                return this.stopOnFirstErrorField;
            }
            set {
                this.stopOnFirstErrorField = value;
                this.RaisePropertyChanged("stopOnFirstError");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stopOnFirstErrorSpecified {
            get {
                return this.stopOnFirstErrorFieldSpecified;
            }
            set {
                this.stopOnFirstErrorFieldSpecified = value;
                this.RaisePropertyChanged("stopOnFirstErrorSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public FarmRecurringMaintenanceSettings recurringMaintenanceSettings {
            get {
                return this.recurringMaintenanceSettingsField;
            }
            set {
                this.recurringMaintenanceSettingsField = value;
                this.RaisePropertyChanged("recurringMaintenanceSettings");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmRecurringMaintenanceSettings : DynamicData {
        
        private string startTimeField;
        
        private string maintenancePeriodField;
        
        private int startIntField;
        
        private bool startIntFieldSpecified;
        
        private int everyIntField;
        
        private bool everyIntFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string startTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
                this.RaisePropertyChanged("startTime");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string maintenancePeriod {
            get {
                return this.maintenancePeriodField;
            }
            set {
                this.maintenancePeriodField = value;
                this.RaisePropertyChanged("maintenancePeriod");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int startInt {
            get {
                return this.startIntField;
            }
            set {
                this.startIntField = value;
                this.RaisePropertyChanged("startInt");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startIntSpecified {
            get {
                return this.startIntFieldSpecified;
            }
            set {
                this.startIntFieldSpecified = value;
                this.RaisePropertyChanged("startIntSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int everyInt {
            get {
                return this.everyIntField;
            }
            set {
                this.everyIntField = value;
                this.RaisePropertyChanged("everyInt");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool everyIntSpecified {
            get {
                return this.everyIntFieldSpecified;
            }
            set {
                this.everyIntFieldSpecified = value;
                this.RaisePropertyChanged("everyIntSpecified");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmCustomizationSettings : DynamicData {
        
        private string customizationTypeField;
        
        private ViewComposerDomainAdministratorId domainAdministratorField;
        
        private ADContainerId adContainerField;
        
        private bool reusePreExistingAccountsField;
        
        private FarmSysprepCustomizationSettings sysprepCustomizationSettingsField;
        
        private FarmCloneprepCustomizationSettings cloneprepCustomizationSettingsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string customizationType {
            get {
                return this.customizationTypeField;
            }
            set {
                this.customizationTypeField = value;
                this.RaisePropertyChanged("customizationType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ViewComposerDomainAdministratorId domainAdministrator {
            get {
                return this.domainAdministratorField;
            }
            set {
                this.domainAdministratorField = value;
                this.RaisePropertyChanged("domainAdministrator");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public ADContainerId adContainer {
            get {
                return this.adContainerField;
            }
            set {
                this.adContainerField = value;
                this.RaisePropertyChanged("adContainer");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool reusePreExistingAccounts {
            get {
                return this.reusePreExistingAccountsField;
            }
            set {
                this.reusePreExistingAccountsField = value;
                this.RaisePropertyChanged("reusePreExistingAccounts");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public FarmSysprepCustomizationSettings sysprepCustomizationSettings {
            get {
                return this.sysprepCustomizationSettingsField;
            }
            set {
                this.sysprepCustomizationSettingsField = value;
                this.RaisePropertyChanged("sysprepCustomizationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public FarmCloneprepCustomizationSettings cloneprepCustomizationSettings {
            get {
                return this.cloneprepCustomizationSettingsField;
            }
            set {
                this.cloneprepCustomizationSettingsField = value;
                this.RaisePropertyChanged("cloneprepCustomizationSettings");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class ViewComposerDomainAdministratorId : EntityId {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class ADContainerId : EntityId {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmSysprepCustomizationSettings : DynamicData {
        
        private CustomizationSpecId customizationSpecField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public CustomizationSpecId customizationSpec {
            get {
                return this.customizationSpecField;
            }
            set {
                this.customizationSpecField = value;
                this.RaisePropertyChanged("customizationSpec");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class CustomizationSpecId : EntityId {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmCloneprepCustomizationSettings : DynamicData {
        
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
    public partial class InstantCloneEngineDomainAdministratorId : EntityId {
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class FarmRDSServerMaxSessionsData : DynamicData {
        
        private string maxSessionsTypeField;
        
        private int maxSessionsField;
        
        private bool maxSessionsFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int maxSessions {
            get {
                return this.maxSessionsField;
            }
            set {
                this.maxSessionsField = value;
                this.RaisePropertyChanged("maxSessions");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxSessionsSpecified {
            get {
                return this.maxSessionsFieldSpecified;
            }
            set {
                this.maxSessionsFieldSpecified = value;
                this.RaisePropertyChanged("maxSessionsSpecified");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopProvisioningView : DynamicData {
        
        private DesktopId idField;
        
        private string provisioningTypeField;
        
        private string operatingSystemField;
        
        private string operatingSystemArchitectureField;
        
        private DesktopBase baseField;
        
        private DesktopVirtualCenterData virtualCenterDataField;
        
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopBase @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
                this.RaisePropertyChanged("base");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public DesktopVirtualCenterData virtualCenterData {
            get {
                return this.virtualCenterDataField;
            }
            set {
                this.virtualCenterDataField = value;
                this.RaisePropertyChanged("virtualCenterData");
            }
        }
    }
}
