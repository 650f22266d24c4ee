namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopNonPersistentDiskSettings : DynamicData {
        
        private bool redirectDisposableFilesField;

        private int diskSizeMBField;

        private bool diskSizeMBFieldSpecified;

        private string diskDriveLetterField;

        public DesktopNonPersistentDiskSettings() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool redirectDisposableFiles {
            get {
                return this.redirectDisposableFilesField;
            }
            set {
                this.redirectDisposableFilesField = value;
                this.RaisePropertyChanged("redirectDisposableFiles");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int diskSizeMB {
            get {
                return this.diskSizeMBField;
            }
            set {
                this.diskSizeMBField = value;
                this.RaisePropertyChanged("diskSizeMB");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskSizeMBSpecified {
            get {
                return this.diskSizeMBFieldSpecified;
            }
            set {
                this.diskSizeMBFieldSpecified = value;
                this.RaisePropertyChanged("diskSizeMBSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string diskDriveLetter {
            get {
                return this.diskDriveLetterField;
            }
            set {
                this.diskDriveLetterField = value;
                this.RaisePropertyChanged("diskDriveLetter");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopViewStorageAcceleratorSettings : DynamicData {
        
        private bool useViewStorageAcceleratorField;

        private string viewComposerDiskTypesField;

        private int regenerateViewStorageAcceleratorDaysField;

        private bool regenerateViewStorageAcceleratorDaysFieldSpecified;

        private DesktopBlackoutTime[] blackoutTimesField;

        public DesktopViewStorageAcceleratorSettings() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool useViewStorageAccelerator {
            get {
                return this.useViewStorageAcceleratorField;
            }
            set {
                this.useViewStorageAcceleratorField = value;
                this.RaisePropertyChanged("useViewStorageAccelerator");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string viewComposerDiskTypes {
            get {
                return this.viewComposerDiskTypesField;
            }
            set {
                this.viewComposerDiskTypesField = value;
                this.RaisePropertyChanged("viewComposerDiskTypes");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int regenerateViewStorageAcceleratorDays {
            get {
                return this.regenerateViewStorageAcceleratorDaysField;
            }
            set {
                this.regenerateViewStorageAcceleratorDaysField = value;
                this.RaisePropertyChanged("regenerateViewStorageAcceleratorDays");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool regenerateViewStorageAcceleratorDaysSpecified {
            get {
                return this.regenerateViewStorageAcceleratorDaysFieldSpecified;
            }
            set {
                this.regenerateViewStorageAcceleratorDaysFieldSpecified = value;
                this.RaisePropertyChanged("regenerateViewStorageAcceleratorDaysSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("blackoutTimes", Order=3)]
        public DesktopBlackoutTime[] blackoutTimes {
            get {
                return this.blackoutTimesField;
            }
            set {
                this.blackoutTimesField = value;
                this.RaisePropertyChanged("blackoutTimes");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopBlackoutTime : DynamicData {
        
        private string[] daysField;

        private string startTimeField;

        private string endTimeField;

        public DesktopBlackoutTime() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("days", Order=0)]
        public string[] days {
            get {
                return this.daysField;
            }
            set {
                this.daysField = value;
                this.RaisePropertyChanged("days");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string endTime {
            get {
                return this.endTimeField;
            }
            set {
                this.endTimeField = value;
                this.RaisePropertyChanged("endTime");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopVirtualCenterNetworkingSettings : DynamicData {
        
        private DesktopNetworkInterfaceCardSettings[] nicsField;

        public DesktopVirtualCenterNetworkingSettings() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nics", Order=0)]
        public DesktopNetworkInterfaceCardSettings[] nics {
            get {
                return this.nicsField;
            }
            set {
                this.nicsField = value;
                this.RaisePropertyChanged("nics");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopNetworkInterfaceCardSettings : DynamicData {
        
        private NetworkInterfaceCardId nicField;

        private DesktopNetworkLabelAssignmentSpec[] networkLabelAssignmentSpecsField;

        public DesktopNetworkInterfaceCardSettings() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public NetworkInterfaceCardId nic {
            get {
                return this.nicField;
            }
            set {
                this.nicField = value;
                this.RaisePropertyChanged("nic");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("networkLabelAssignmentSpecs", Order=1)]
        public DesktopNetworkLabelAssignmentSpec[] networkLabelAssignmentSpecs {
            get {
                return this.networkLabelAssignmentSpecsField;
            }
            set {
                this.networkLabelAssignmentSpecsField = value;
                this.RaisePropertyChanged("networkLabelAssignmentSpecs");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopNetworkLabelAssignmentSpec : DynamicData {
        
        private bool enabledField;

        private NetworkLabelId networkLabelField;

        private string maxLabelTypeField;

        private int maxLabelField;

        private bool maxLabelFieldSpecified;

        public DesktopNetworkLabelAssignmentSpec() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public NetworkLabelId networkLabel {
            get {
                return this.networkLabelField;
            }
            set {
                this.networkLabelField = value;
                this.RaisePropertyChanged("networkLabel");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string maxLabelType {
            get {
                return this.maxLabelTypeField;
            }
            set {
                this.maxLabelTypeField = value;
                this.RaisePropertyChanged("maxLabelType");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int maxLabel {
            get {
                return this.maxLabelField;
            }
            set {
                this.maxLabelField = value;
                this.RaisePropertyChanged("maxLabel");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxLabelSpecified {
            get {
                return this.maxLabelFieldSpecified;
            }
            set {
                this.maxLabelFieldSpecified = value;
                this.RaisePropertyChanged("maxLabelSpecified");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopVirtualCenterManagedCommonSettings : DynamicData {
        
        private string transparentPageSharingScopeField;

        public DesktopVirtualCenterManagedCommonSettings() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string transparentPageSharingScope {
            get {
                return this.transparentPageSharingScopeField;
            }
            set {
                this.transparentPageSharingScopeField = value;
                this.RaisePropertyChanged("transparentPageSharingScope");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopVirtualCenterNamesData : DynamicData {
        
        private string templatePathField;

        private string parentVmPathField;

        private string snapshotPathField;

        private string imageManagementStreamNameField;

        private string imageManagementTagNameField;

        private string datacenterPathField;

        private string vmFolderPathField;

        private string hostOrClusterPathField;

        private string resourcePoolPathField;

        private string[] datastorePathsField;

        private string sdrsClusterPathField;

        private string[] persistentDiskDatastorePathsField;

        private string replicaDiskDatastorePathField;

        private string[] nicNamesField;

        private string[] networkLabelNamesField;

        private string customizationSpecNameField;

        public DesktopVirtualCenterNamesData() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string templatePath {
            get {
                return this.templatePathField;
            }
            set {
                this.templatePathField = value;
                this.RaisePropertyChanged("templatePath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string parentVmPath {
            get {
                return this.parentVmPathField;
            }
            set {
                this.parentVmPathField = value;
                this.RaisePropertyChanged("parentVmPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string snapshotPath {
            get {
                return this.snapshotPathField;
            }
            set {
                this.snapshotPathField = value;
                this.RaisePropertyChanged("snapshotPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string imageManagementStreamName {
            get {
                return this.imageManagementStreamNameField;
            }
            set {
                this.imageManagementStreamNameField = value;
                this.RaisePropertyChanged("imageManagementStreamName");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string imageManagementTagName {
            get {
                return this.imageManagementTagNameField;
            }
            set {
                this.imageManagementTagNameField = value;
                this.RaisePropertyChanged("imageManagementTagName");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string datacenterPath {
            get {
                return this.datacenterPathField;
            }
            set {
                this.datacenterPathField = value;
                this.RaisePropertyChanged("datacenterPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string vmFolderPath {
            get {
                return this.vmFolderPathField;
            }
            set {
                this.vmFolderPathField = value;
                this.RaisePropertyChanged("vmFolderPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string hostOrClusterPath {
            get {
                return this.hostOrClusterPathField;
            }
            set {
                this.hostOrClusterPathField = value;
                this.RaisePropertyChanged("hostOrClusterPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string resourcePoolPath {
            get {
                return this.resourcePoolPathField;
            }
            set {
                this.resourcePoolPathField = value;
                this.RaisePropertyChanged("resourcePoolPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("datastorePaths", Order=9)]
        public string[] datastorePaths {
            get {
                return this.datastorePathsField;
            }
            set {
                this.datastorePathsField = value;
                this.RaisePropertyChanged("datastorePaths");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string sdrsClusterPath {
            get {
                return this.sdrsClusterPathField;
            }
            set {
                this.sdrsClusterPathField = value;
                this.RaisePropertyChanged("sdrsClusterPath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("persistentDiskDatastorePaths", Order=11)]
        public string[] persistentDiskDatastorePaths {
            get {
                return this.persistentDiskDatastorePathsField;
            }
            set {
                this.persistentDiskDatastorePathsField = value;
                this.RaisePropertyChanged("persistentDiskDatastorePaths");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string replicaDiskDatastorePath {
            get {
                return this.replicaDiskDatastorePathField;
            }
            set {
                this.replicaDiskDatastorePathField = value;
                this.RaisePropertyChanged("replicaDiskDatastorePath");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("nicNames", Order=13)]
        public string[] nicNames {
            get {
                return this.nicNamesField;
            }
            set {
                this.nicNamesField = value;
                this.RaisePropertyChanged("nicNames");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("networkLabelNames", Order=14)]
        public string[] networkLabelNames {
            get {
                return this.networkLabelNamesField;
            }
            set {
                this.networkLabelNamesField = value;
                this.RaisePropertyChanged("networkLabelNames");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string customizationSpecName {
            get {
                return this.customizationSpecNameField;
            }
            set {
                this.customizationSpecNameField = value;
                this.RaisePropertyChanged("customizationSpecName");
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DesktopProvisioningStatusData : DynamicData {
        
        private string lastProvisioningErrorField;

        private System.DateTime lastProvisioningErrorTimeField;

        private bool lastProvisioningErrorTimeFieldSpecified;

        private DesktopInstantCloneDesktopProvisioningStatusData instantCloneProvisioningStatusDataField;

        public DesktopProvisioningStatusData() {
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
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
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public System.DateTime lastProvisioningErrorTime {
            get {
                return this.lastProvisioningErrorTimeField;
            }
            set {
                this.lastProvisioningErrorTimeField = value;
                this.RaisePropertyChanged("lastProvisioningErrorTime");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastProvisioningErrorTimeSpecified {
            get {
                return this.lastProvisioningErrorTimeFieldSpecified;
            }
            set {
                this.lastProvisioningErrorTimeFieldSpecified = value;
                this.RaisePropertyChanged("lastProvisioningErrorTimeSpecified");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DesktopInstantCloneDesktopProvisioningStatusData instantCloneProvisioningStatusData {
            get {
                return this.instantCloneProvisioningStatusDataField;
            }
            set {
                this.instantCloneProvisioningStatusDataField = value;
                this.RaisePropertyChanged("instantCloneProvisioningStatusData");
            }
        }
    }
}
