namespace HorizonViewAccessor.ViewApiService {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class GlobalApplicationEntitlementBase : DynamicData {
        private string displayNameField;
        
        private string descriptionField;
        
        private string scopeField;
        
        private bool fromHomeField;
        
        private bool requireHomeSiteField;
        
        private bool multipleSessionAutoCleanField;
        
        private bool enabledField;
        
        private string[] supportedDisplayProtocolsField;
        
        private string defaultDisplayProtocolField;
        
        private bool allowUsersToChooseProtocolField;
        
        private bool enableHTMLAccessField;
        
        private bool enableHTMLAccessFieldSpecified;
        
        private string[] connectionServerRestrictionsField;
        
        private bool enablePreLaunchField;
        
        private bool enablePreLaunchFieldSpecified;
        
        private string categoryFolderNameField;
        
        private bool clientRestrictionsField;
        
        private bool clientRestrictionsFieldSpecified;
        
        private string[] shortcutLocationsField;
        
        private string multiSessionModeField;
        
        private GlobalApplicationEntitlementId backupGAEField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string displayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
                this.RaisePropertyChanged("displayName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
                this.RaisePropertyChanged("description");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string scope {
            get {
                return this.scopeField;
            }
            set {
                this.scopeField = value;
                this.RaisePropertyChanged("scope");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public bool fromHome {
            get {
                return this.fromHomeField;
            }
            set {
                this.fromHomeField = value;
                this.RaisePropertyChanged("fromHome");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public bool requireHomeSite {
            get {
                return this.requireHomeSiteField;
            }
            set {
                this.requireHomeSiteField = value;
                this.RaisePropertyChanged("requireHomeSite");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public bool multipleSessionAutoClean {
            get {
                return this.multipleSessionAutoCleanField;
            }
            set {
                this.multipleSessionAutoCleanField = value;
                this.RaisePropertyChanged("multipleSessionAutoClean");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("supportedDisplayProtocols", Order=7)]
        public string[] supportedDisplayProtocols {
            get {
                return this.supportedDisplayProtocolsField;
            }
            set {
                this.supportedDisplayProtocolsField = value;
                this.RaisePropertyChanged("supportedDisplayProtocols");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string defaultDisplayProtocol {
            get {
                return this.defaultDisplayProtocolField;
            }
            set {
                this.defaultDisplayProtocolField = value;
                this.RaisePropertyChanged("defaultDisplayProtocol");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public bool allowUsersToChooseProtocol {
            get {
                return this.allowUsersToChooseProtocolField;
            }
            set {
                this.allowUsersToChooseProtocolField = value;
                this.RaisePropertyChanged("allowUsersToChooseProtocol");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool enableHTMLAccess {
            get {
                return this.enableHTMLAccessField;
            }
            set {
                this.enableHTMLAccessField = value;
                this.RaisePropertyChanged("enableHTMLAccess");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enableHTMLAccessSpecified {
            get {
                return this.enableHTMLAccessFieldSpecified;
            }
            set {
                this.enableHTMLAccessFieldSpecified = value;
                this.RaisePropertyChanged("enableHTMLAccessSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("connectionServerRestrictions", Order=11)]
        public string[] connectionServerRestrictions {
            get {
                return this.connectionServerRestrictionsField;
            }
            set {
                this.connectionServerRestrictionsField = value;
                this.RaisePropertyChanged("connectionServerRestrictions");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool enablePreLaunch {
            get {
                return this.enablePreLaunchField;
            }
            set {
                this.enablePreLaunchField = value;
                this.RaisePropertyChanged("enablePreLaunch");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string categoryFolderName {
            get {
                return this.categoryFolderNameField;
            }
            set {
                this.categoryFolderNameField = value;
                this.RaisePropertyChanged("categoryFolderName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public bool clientRestrictions {
            get {
                return this.clientRestrictionsField;
            }
            set {
                this.clientRestrictionsField = value;
                this.RaisePropertyChanged("clientRestrictions");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute("shortcutLocations", Order=15)]
        public string[] shortcutLocations {
            get {
                return this.shortcutLocationsField;
            }
            set {
                this.shortcutLocationsField = value;
                this.RaisePropertyChanged("shortcutLocations");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string multiSessionMode {
            get {
                return this.multiSessionModeField;
            }
            set {
                this.multiSessionModeField = value;
                this.RaisePropertyChanged("multiSessionMode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public GlobalApplicationEntitlementId backupGAE {
            get {
                return this.backupGAEField;
            }
            set {
                this.backupGAEField = value;
                this.RaisePropertyChanged("backupGAE");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PartialFailureFaultResult : DynamicData {
        private LocalizedMethodFault faultField;
        
        private object resultField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LocalizedMethodFault fault {
            get {
                return this.faultField;
            }
            set {
                this.faultField = value;
                this.RaisePropertyChanged("fault");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public object result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("result");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class VirtualDiskListSpec : DynamicData {
        private VirtualCenterId virtualCenterField;
        
        private DatastoreId datastoreField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DatastoreId datastore {
            get {
                return this.datastoreField;
            }
            set {
                this.datastoreField = value;
                this.RaisePropertyChanged("datastore");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class NetworkLabelSpec : DynamicData {
        private HostOrClusterId hostOrClusterIdField;
        
        private string networkTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public HostOrClusterId hostOrClusterId {
            get {
                return this.hostOrClusterIdField;
            }
            set {
                this.hostOrClusterIdField = value;
                this.RaisePropertyChanged("hostOrClusterId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string networkType {
            get {
                return this.networkTypeField;
            }
            set {
                this.networkTypeField = value;
                this.RaisePropertyChanged("networkType");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DatastoreSpec : DynamicData {
        private HostOrClusterId hostOrClusterIdField;
        
        private DesktopId desktopIdField;
        
        private FarmId farmIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public HostOrClusterId hostOrClusterId {
            get {
                return this.hostOrClusterIdField;
            }
            set {
                this.hostOrClusterIdField = value;
                this.RaisePropertyChanged("hostOrClusterId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopId desktopId {
            get {
                return this.desktopIdField;
            }
            set {
                this.desktopIdField = value;
                this.RaisePropertyChanged("desktopId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public FarmId farmId {
            get {
                return this.farmIdField;
            }
            set {
                this.farmIdField = value;
                this.RaisePropertyChanged("farmId");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DatastoreRequirementSpec : DynamicData {
        private DesktopId desktopIdField;
        
        private FarmId farmIdField;
        
        private bool isFarmField;
        
        private string sourceField;
        
        private BaseImageVmId vmIdField;
        
        private BaseImageSnapshotId snapshotIdField;
        
        private VmTemplateId vmTemplateIdField;
        
        private int poolSizeField;
        
        private bool isPersistentField;
        
        private double userDiskSizeField;
        
        private bool userDiskSizeFieldSpecified;
        
        private bool useVsanField;
        
        private bool useSeparateReplicaAndOSDiskField;
        
        private bool useSeparatePersistentAndOSDiskField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DesktopId desktopId {
            get {
                return this.desktopIdField;
            }
            set {
                this.desktopIdField = value;
                this.RaisePropertyChanged("desktopId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public FarmId farmId {
            get {
                return this.farmIdField;
            }
            set {
                this.farmIdField = value;
                this.RaisePropertyChanged("farmId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public bool isFarm {
            get {
                return this.isFarmField;
            }
            set {
                this.isFarmField = value;
                this.RaisePropertyChanged("isFarm");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
                this.RaisePropertyChanged("source");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public BaseImageVmId vmId {
            get {
                return this.vmIdField;
            }
            set {
                this.vmIdField = value;
                this.RaisePropertyChanged("vmId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public BaseImageSnapshotId snapshotId {
            get {
                return this.snapshotIdField;
            }
            set {
                this.snapshotIdField = value;
                this.RaisePropertyChanged("snapshotId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public VmTemplateId vmTemplateId {
            get {
                return this.vmTemplateIdField;
            }
            set {
                this.vmTemplateIdField = value;
                this.RaisePropertyChanged("vmTemplateId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public int poolSize {
            get {
                return this.poolSizeField;
            }
            set {
                this.poolSizeField = value;
                this.RaisePropertyChanged("poolSize");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public bool isPersistent {
            get {
                return this.isPersistentField;
            }
            set {
                this.isPersistentField = value;
                this.RaisePropertyChanged("isPersistent");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public double userDiskSize {
            get {
                return this.userDiskSizeField;
            }
            set {
                this.userDiskSizeField = value;
                this.RaisePropertyChanged("userDiskSize");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool userDiskSizeSpecified {
            get {
                return this.userDiskSizeFieldSpecified;
            }
            set {
                this.userDiskSizeFieldSpecified = value;
                this.RaisePropertyChanged("userDiskSizeSpecified");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public bool useVsan {
            get {
                return this.useVsanField;
            }
            set {
                this.useVsanField = value;
                this.RaisePropertyChanged("useVsan");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public bool useSeparateReplicaAndOSDisk {
            get {
                return this.useSeparateReplicaAndOSDiskField;
            }
            set {
                this.useSeparateReplicaAndOSDiskField = value;
                this.RaisePropertyChanged("useSeparateReplicaAndOSDisk");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public bool useSeparatePersistentAndOSDisk {
            get {
                return this.useSeparatePersistentAndOSDiskField;
            }
            set {
                this.useSeparatePersistentAndOSDiskField = value;
                this.RaisePropertyChanged("useSeparatePersistentAndOSDisk");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ServerDefinition : DynamicData {
        private ServerSpec serverSpecField;
        
        private CertificateThumbprint certificateThumbprintField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public ServerSpec serverSpec {
            get {
                return this.serverSpecField;
            }
            set {
                this.serverSpecField = value;
                this.RaisePropertyChanged("serverSpec");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public CertificateThumbprint certificateThumbprint {
            get {
                return this.certificateThumbprintField;
            }
            set {
                this.certificateThumbprintField = value;
                this.RaisePropertyChanged("certificateThumbprint");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ViewComposerDomainAdministratorSpec : DynamicData {
        private VirtualCenterId virtualCenterField;
        
        private ViewComposerDomainAdministratorBase baseField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ViewComposerDomainAdministratorBase @base {
            get {
                return this.baseField;
            }
            set {
                this.baseField = value;
                this.RaisePropertyChanged("base");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class LogCollectorFilter : DynamicData {
        private string[] logCollectorFilterTypeField;
        
        [System.Xml.Serialization.XmlElementAttribute("logCollectorFilterType", Order=0)]
        public string[] logCollectorFilterType {
            get {
                return this.logCollectorFilterTypeField;
            }
            set {
                this.logCollectorFilterTypeField = value;
                this.RaisePropertyChanged("logCollectorFilterType");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class LogCollectorSpec : DynamicData {
        private LogCollectorComponentIdentifier logCollectorComponentIdField;
        
        private LogCollectorFilter logCollectorFilterField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public LogCollectorComponentIdentifier logCollectorComponentId {
            get {
                return this.logCollectorComponentIdField;
            }
            set {
                this.logCollectorComponentIdField = value;
                this.RaisePropertyChanged("logCollectorComponentId");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public LogCollectorFilter logCollectorFilter {
            get {
                return this.logCollectorFilterField;
            }
            set {
                this.logCollectorFilterField = value;
                this.RaisePropertyChanged("logCollectorFilter");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ImageManagementTagQuerySpec : DynamicData {
        private bool fetchAvailableAssetsOnlyField;
        
        private bool fetchAvailableAssetsOnlyFieldSpecified;
        
        private string provisioningTypeField;
        
        private string resourceTypeField;
        
        private ImageManagementStreamId imageManagementStreamField;
        
        private VirtualCenterId virtualCenterField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool fetchAvailableAssetsOnly {
            get {
                return this.fetchAvailableAssetsOnlyField;
            }
            set {
                this.fetchAvailableAssetsOnlyField = value;
                this.RaisePropertyChanged("fetchAvailableAssetsOnly");
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fetchAvailableAssetsOnlySpecified {
            get {
                return this.fetchAvailableAssetsOnlyFieldSpecified;
            }
            set {
                this.fetchAvailableAssetsOnlyFieldSpecified = value;
                this.RaisePropertyChanged("fetchAvailableAssetsOnlySpecified");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string resourceType {
            get {
                return this.resourceTypeField;
            }
            set {
                this.resourceTypeField = value;
                this.RaisePropertyChanged("resourceType");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public ImageManagementStreamId imageManagementStream {
            get {
                return this.imageManagementStreamField;
            }
            set {
                this.imageManagementStreamField = value;
                this.RaisePropertyChanged("imageManagementStream");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public VirtualCenterId virtualCenter {
            get {
                return this.virtualCenterField;
            }
            set {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ImageManagementStreamQuerySpec : DynamicData {
        private string statusField;
        
        private string provisioningTypeField;
        
        private string resourceTypeField;
        
        private VirtualCenterId virtualCenterField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
                this.RaisePropertyChanged("status");
            }
        }
        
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
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string resourceType {
            get {
                return this.resourceTypeField;
            }
            set {
                this.resourceTypeField = value;
                this.RaisePropertyChanged("resourceType");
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
    }
}
