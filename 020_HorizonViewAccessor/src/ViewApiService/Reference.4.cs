namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopInstantCloneDesktopProvisioningStatusData : DynamicData {
        private string operationField;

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

        private DesktopPushImageSettings pushImageSettingsField;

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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public DesktopPushImageSettings pushImageSettings {
            get {
                return this.pushImageSettingsField;
            }
            set {
                this.pushImageSettingsField = value;
                this.RaisePropertyChanged("pushImageSettings");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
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
    public partial class DesktopPushImageSettings : DynamicData {
        private System.DateTime startTimeField;

        private bool startTimeFieldSpecified;

        private string logoffSettingField;

        private bool stopOnFirstErrorField;

        private bool addVirtualTPMField;

        private bool addVirtualTPMFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public System.DateTime startTime {
            get {
                return this.startTimeField;
            }
            set {
                this.startTimeField = value;
                this.RaisePropertyChanged("startTime");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified {
            get {
                return this.startTimeFieldSpecified;
            }
            set {
                this.startTimeFieldSpecified = value;
                this.RaisePropertyChanged("startTimeSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool addVirtualTPM {
            get {
                return this.addVirtualTPMField;
            }
            set {
                this.addVirtualTPMField = value;
                this.RaisePropertyChanged("addVirtualTPM");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool addVirtualTPMSpecified {
            get {
                return this.addVirtualTPMFieldSpecified;
            }
            set {
                this.addVirtualTPMFieldSpecified = value;
                this.RaisePropertyChanged("addVirtualTPMSpecified");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopCustomizationSettings : DynamicData {
        
        private string customizationTypeField;
        
        private ViewComposerDomainAdministratorId domainAdministratorField;
        
        private ADContainerId adContainerField;
        
        private bool reusePreExistingAccountsField;
        
        private DesktopNoCustomizationSettings noCustomizationSettingsField;
        
        private DesktopSysprepCustomizationSettings sysprepCustomizationSettingsField;
        
        private DesktopQuickprepCustomizationSettings quickprepCustomizationSettingsField;
        
        private DesktopCloneprepCustomizationSettings cloneprepCustomizationSettingsField;
        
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
        public DesktopNoCustomizationSettings noCustomizationSettings {
            get {
                return this.noCustomizationSettingsField;
            }
            set {
                this.noCustomizationSettingsField = value;
                this.RaisePropertyChanged("noCustomizationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public DesktopSysprepCustomizationSettings sysprepCustomizationSettings {
            get {
                return this.sysprepCustomizationSettingsField;
            }
            set {
                this.sysprepCustomizationSettingsField = value;
                this.RaisePropertyChanged("sysprepCustomizationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public DesktopQuickprepCustomizationSettings quickprepCustomizationSettings {
            get {
                return this.quickprepCustomizationSettingsField;
            }
            set {
                this.quickprepCustomizationSettingsField = value;
                this.RaisePropertyChanged("quickprepCustomizationSettings");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public DesktopCloneprepCustomizationSettings cloneprepCustomizationSettings {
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
    public partial class DesktopNoCustomizationSettings : DynamicData {
        
        private bool doNotPowerOnVMsAfterCreationField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool doNotPowerOnVMsAfterCreation {
            get {
                return this.doNotPowerOnVMsAfterCreationField;
            }
            set {
                this.doNotPowerOnVMsAfterCreationField = value;
                this.RaisePropertyChanged("doNotPowerOnVMsAfterCreation");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopSysprepCustomizationSettings : DynamicData {
        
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
    public partial class DesktopQuickprepCustomizationSettings : DynamicData {
        
        private string powerOffScriptNameField;
        
        private string powerOffScriptParametersField;
        
        private string postSynchronizationScriptNameField;
        
        private string postSynchronizationScriptParametersField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string postSynchronizationScriptParameters {
            get {
                return this.postSynchronizationScriptParametersField;
            }
            set {
                this.postSynchronizationScriptParametersField = value;
                this.RaisePropertyChanged("postSynchronizationScriptParameters");
            }
        }
    }
}
