namespace HorizonViewAccessor.ViewApiService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopDeleteSpec : DynamicData {

        private bool deleteFromDiskField;

        private bool deleteFromDiskFieldSpecified;

        private bool archivePersistentDiskField;

        private bool archivePersistentDiskFieldSpecified;

        private DatastorePathId archiveDatastorePathField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool deleteFromDisk {
            get {
                return this.deleteFromDiskField;
            }
            set {
                this.deleteFromDiskField = value;
                this.RaisePropertyChanged("deleteFromDisk");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool deleteFromDiskSpecified {
            get {
                return this.deleteFromDiskFieldSpecified;
            }
            set {
                this.deleteFromDiskFieldSpecified = value;
                this.RaisePropertyChanged("deleteFromDiskSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool archivePersistentDisk {
            get {
                return this.archivePersistentDiskField;
            }
            set {
                this.archivePersistentDiskField = value;
                this.RaisePropertyChanged("archivePersistentDisk");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool archivePersistentDiskSpecified {
            get {
                return this.archivePersistentDiskFieldSpecified;
            }
            set {
                this.archivePersistentDiskFieldSpecified = value;
                this.RaisePropertyChanged("archivePersistentDiskSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DatastorePathId archiveDatastorePath {
            get {
                return this.archiveDatastorePathField;
            }
            set {
                this.archiveDatastorePathField = value;
                this.RaisePropertyChanged("archiveDatastorePath");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopRDSDesktopSpec : DynamicData {

        private FarmId farmField;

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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopManualDesktopSpec : DynamicData {

        private DesktopUserAssignment userAssignmentField;

        private string sourceField;

        private MachineId[] machinesField;

        private VirtualCenterId virtualCenterField;

        private DesktopViewStorageAcceleratorSettings viewStorageAcceleratorSettingsField;

        private DesktopVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettingsField;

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

        [System.Xml.Serialization.XmlElementAttribute("machines", Order=2)]
        public MachineId[] machines {
            get {
                return this.machinesField;
            }
            set {
                this.machinesField = value;
                this.RaisePropertyChanged("machines");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopViewStorageAcceleratorSettings viewStorageAcceleratorSettings {
            get {
                return this.viewStorageAcceleratorSettingsField;
            }
            set {
                this.viewStorageAcceleratorSettingsField = value;
                this.RaisePropertyChanged("viewStorageAcceleratorSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopSpecificNamingSpec : DynamicData {

        private DesktopSpecifiedName[] specifiedNamesField;

        private bool startMachinesInMaintenanceModeField;

        private int numUnassignedMachinesKeptPoweredOnField;

        [System.Xml.Serialization.XmlElementAttribute("specifiedNames", Order=0)]
        public DesktopSpecifiedName[] specifiedNames {
            get {
                return this.specifiedNamesField;
            }
            set {
                this.specifiedNamesField = value;
                this.RaisePropertyChanged("specifiedNames");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool startMachinesInMaintenanceMode {
            get {
                return this.startMachinesInMaintenanceModeField;
            }
            set {
                this.startMachinesInMaintenanceModeField = value;
                this.RaisePropertyChanged("startMachinesInMaintenanceMode");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int numUnassignedMachinesKeptPoweredOn {
            get {
                return this.numUnassignedMachinesKeptPoweredOnField;
            }
            set {
                this.numUnassignedMachinesKeptPoweredOnField = value;
                this.RaisePropertyChanged("numUnassignedMachinesKeptPoweredOn");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopVirtualMachineNamingSpec : DynamicData {

        private string namingMethodField;

        private DesktopPatternNamingSettings patternNamingSettingsField;

        private DesktopSpecificNamingSpec specificNamingSpecField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string namingMethod {
            get {
                return this.namingMethodField;
            }
            set {
                this.namingMethodField = value;
                this.RaisePropertyChanged("namingMethod");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopPatternNamingSettings patternNamingSettings {
            get {
                return this.patternNamingSettingsField;
            }
            set {
                this.patternNamingSettingsField = value;
                this.RaisePropertyChanged("patternNamingSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DesktopSpecificNamingSpec specificNamingSpec {
            get {
                return this.specificNamingSpecField;
            }
            set {
                this.specificNamingSpecField = value;
                this.RaisePropertyChanged("specificNamingSpec");
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopAutomatedDesktopSpec : DynamicData {

        private string provisioningTypeField;

        private VirtualCenterId virtualCenterField;

        private DesktopUserAssignment userAssignmentField;

        private DesktopVirtualMachineNamingSpec vmNamingSpecField;

        private DesktopVirtualCenterProvisioningSettings virtualCenterProvisioningSettingsField;

        private DesktopVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettingsField;

        private DesktopCustomizationSettings customizationSettingsField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string provisioningType {
            get {
                return this.provisioningTypeField;
            }
            set {
                this.provisioningTypeField = value;
                this.RaisePropertyChanged("provisioningType");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public DesktopUserAssignment userAssignment {
            get {
                return this.userAssignmentField;
            }
            set {
                this.userAssignmentField = value;
                this.RaisePropertyChanged("userAssignment");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public DesktopVirtualMachineNamingSpec vmNamingSpec {
            get {
                return this.vmNamingSpecField;
            }
            set {
                this.vmNamingSpecField = value;
                this.RaisePropertyChanged("vmNamingSpec");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public DesktopVirtualCenterProvisioningSettings virtualCenterProvisioningSettings {
            get {
                return this.virtualCenterProvisioningSettingsField;
            }
            set {
                this.virtualCenterProvisioningSettingsField = value;
                this.RaisePropertyChanged("virtualCenterProvisioningSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public DesktopVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettings {
            get {
                return this.virtualCenterManagedCommonSettingsField;
            }
            set {
                this.virtualCenterManagedCommonSettingsField = value;
                this.RaisePropertyChanged("virtualCenterManagedCommonSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public DesktopCustomizationSettings customizationSettings {
            get {
                return this.customizationSettingsField;
            }
            set {
                this.customizationSettingsField = value;
                this.RaisePropertyChanged("customizationSettings");
            }
        }
    }
}
