using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [Serializable]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class DesktopBase : DynamicData
    {
        private string nameField;

        private string displayNameField;

        private AccessGroupId accessGroupField;

        private string descriptionField;

        [XmlElement(Order = 0)]
        public string name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
                RaisePropertyChanged("name");
            }
        }

        [XmlElement(Order = 1)]
        public string displayName
        {
            get
            {
                return displayNameField;
            }
            set
            {
                displayNameField = value;
                RaisePropertyChanged("displayName");
            }
        }

        [XmlElement(Order = 2)]
        public AccessGroupId accessGroup
        {
            get
            {
                return accessGroupField;
            }
            set
            {
                accessGroupField = value;
                RaisePropertyChanged("accessGroup");
            }
        }

        [XmlElement(Order = 3)]
        public string description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
                RaisePropertyChanged("description");
            }
        }
    }
    [Serializable]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    [DebuggerStepThrough]
    public class DesktopVirtualCenterData : DynamicData
    {
        private VirtualCenterId virtualCenterField;

        private string templatePathField;

        private string templateMoidField;

        private string parentVmPathField;

        private string snapshotPathField;

        private string parentVmMoidField;

        private string snapshotMoidField;

        private string pendingImageParentVmPathField;

        private string pendingImageSnapshotPathField;

        private string pendingImageParentVmMoidField;

        private string pendingImageSnapshotMoidField;

        private ImageManagementStreamId imageManagementStreamField;

        private ImageManagementTagId imageManagementTagField;

        private ImageManagementStreamId pendingImageManagementStreamField;

        private ImageManagementTagId pendingImageManagementTagField;

        [XmlElement(Order = 0)]
        public VirtualCenterId virtualCenter
        {
            get
            {
                return virtualCenterField;
            }
            set
            {
                virtualCenterField = value;
                RaisePropertyChanged("virtualCenter");
            }
        }

        [XmlElement(Order = 1)]
        public string templatePath
        {
            get
            {
                return templatePathField;
            }
            set
            {
                templatePathField = value;
                RaisePropertyChanged("templatePath");
            }
        }

        [XmlElement(Order = 2)]
        public string templateMoid
        {
            get
            {
                return templateMoidField;
            }
            set
            {
                templateMoidField = value;
                RaisePropertyChanged("templateMoid");
            }
        }

        [XmlElement(Order = 3)]
        public string parentVmPath
        {
            get
            {
                return parentVmPathField;
            }
            set
            {
                parentVmPathField = value;
                RaisePropertyChanged("parentVmPath");
            }
        }

        [XmlElement(Order = 4)]
        public string snapshotPath
        {
            get
            {
                return snapshotPathField;
            }
            set
            {
                snapshotPathField = value;
                RaisePropertyChanged("snapshotPath");
            }
        }

        [XmlElement(Order = 5)]
        public string parentVmMoid
        {
            get
            {
                return parentVmMoidField;
            }
            set
            {
                parentVmMoidField = value;
                RaisePropertyChanged("parentVmMoid");
            }
        }

        [XmlElement(Order = 6)]
        public string snapshotMoid
        {
            get
            {
                return snapshotMoidField;
            }
            set
            {
                snapshotMoidField = value;
                RaisePropertyChanged("snapshotMoid");
            }
        }

        [XmlElement(Order = 7)]
        public string pendingImageParentVmPath
        {
            get
            {
                return pendingImageParentVmPathField;
            }
            set
            {
                pendingImageParentVmPathField = value;
                RaisePropertyChanged("pendingImageParentVmPath");
            }
        }

        [XmlElement(Order = 8)]
        public string pendingImageSnapshotPath
        {
            get
            {
                return pendingImageSnapshotPathField;
            }
            set
            {
                pendingImageSnapshotPathField = value;
                RaisePropertyChanged("pendingImageSnapshotPath");
            }
        }

        [XmlElement(Order = 9)]
        public string pendingImageParentVmMoid
        {
            get
            {
                return pendingImageParentVmMoidField;
            }
            set
            {
                pendingImageParentVmMoidField = value;
                RaisePropertyChanged("pendingImageParentVmMoid");
            }
        }

        [XmlElement(Order = 10)]
        public string pendingImageSnapshotMoid
        {
            get
            {
                return pendingImageSnapshotMoidField;
            }
            set
            {
                pendingImageSnapshotMoidField = value;
                RaisePropertyChanged("pendingImageSnapshotMoid");
            }
        }

        [XmlElement(Order = 11)]
        public ImageManagementStreamId imageManagementStream
        {
            get
            {
                return imageManagementStreamField;
            }
            set
            {
                imageManagementStreamField = value;
                RaisePropertyChanged("imageManagementStream");
            }
        }

        [XmlElement(Order = 12)]
        public ImageManagementTagId imageManagementTag
        {
            get
            {
                return imageManagementTagField;
            }
            set
            {
                imageManagementTagField = value;
                RaisePropertyChanged("imageManagementTag");
            }
        }

        [XmlElement(Order = 13)]
        public ImageManagementStreamId pendingImageManagementStream
        {
            get
            {
                return pendingImageManagementStreamField;
            }
            set
            {
                pendingImageManagementStreamField = value;
                RaisePropertyChanged("pendingImageManagementStream");
            }
        }

        [XmlElement(Order = 14)]
        public ImageManagementTagId pendingImageManagementTag
        {
            get
            {
                return pendingImageManagementTagField;
            }
            set
            {
                pendingImageManagementTagField = value;
                RaisePropertyChanged("pendingImageManagementTag");
            }
        }
    }
    [Serializable]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class DesktopInfo : DynamicData
    {
        private DesktopId idField;

        private DesktopBase baseField;

        private DesktopSettings desktopSettingsField;

        private string typeField;

        private string sourceField;

        private string imageSourceField;

        private DesktopAutomatedDesktopData automatedDesktopDataField;

        private DesktopManualDesktopData manualDesktopDataField;

        private DesktopRDSDesktopData rdsDesktopDataField;

        private DesktopGlobalEntitlementData globalEntitlementDataField;

        [XmlElement(Order = 0)]
        public DesktopId id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
                RaisePropertyChanged("id");
            }
        }

        [XmlElement(Order = 1)]
        public DesktopBase @base
        {
            get
            {
                return baseField;
            }
            set
            {
                baseField = value;
                RaisePropertyChanged("base");
            }
        }

        [XmlElement(Order = 2)]
        public DesktopSettings desktopSettings
        {
            get
            {
                return desktopSettingsField;
            }
            set
            {
                desktopSettingsField = value;
                RaisePropertyChanged("desktopSettings");
            }
        }

        [XmlElement(Order = 3)]
        public string type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
                RaisePropertyChanged("type");
            }
        }

        [XmlElement(Order = 4)]
        public string source
        {
            get
            {
                return sourceField;
            }
            set
            {
                sourceField = value;
                RaisePropertyChanged("source");
            }
        }

        [XmlElement(Order = 5)]
        public string imageSource
        {
            get
            {
                return imageSourceField;
            }
            set
            {
                imageSourceField = value;
                RaisePropertyChanged("imageSource");
            }
        }

        [XmlElement(Order = 6)]
        public DesktopAutomatedDesktopData automatedDesktopData
        {
            get
            {
                return automatedDesktopDataField;
            }
            set
            {
                automatedDesktopDataField = value;
                RaisePropertyChanged("automatedDesktopData");
            }
        }

        [XmlElement(Order = 7)]
        public DesktopManualDesktopData manualDesktopData
        {
            get
            {
                return manualDesktopDataField;
            }
            set
            {
                manualDesktopDataField = value;
                RaisePropertyChanged("manualDesktopData");
            }
        }

        [XmlElement(Order = 8)]
        public DesktopRDSDesktopData rdsDesktopData
        {
            get
            {
                return rdsDesktopDataField;
            }
            set
            {
                rdsDesktopDataField = value;
                RaisePropertyChanged("rdsDesktopData");
            }
        }

        [XmlElement(Order = 9)]
        public DesktopGlobalEntitlementData globalEntitlementData
        {
            get
            {
                return globalEntitlementDataField;
            }
            set
            {
                globalEntitlementDataField = value;
                RaisePropertyChanged("globalEntitlementData");
            }
        }
    }
    [Serializable]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class DesktopSettings : DynamicData
    {
        private bool enabledField;

        private bool deletingField;

        private string[] connectionServerRestrictionsField;

        private DesktopLogoffSettings logoffSettingsField;

        private DesktopDisplayProtocolSettings displayProtocolSettingsField;

        private DesktopAdobeFlashSettings flashSettingsField;

        private DesktopMirageConfigurationOverrides mirageConfigurationOverridesField;

        private string categoryFolderNameField;

        private bool clientRestrictionsField;

        private bool clientRestrictionsFieldSpecified;

        private string[] shortcutLocationsField;

        private bool allowMultipleSessionsPerUserField;

        private bool allowMultipleSessionsPerUserFieldSpecified;

        private string supportedSessionTypeField;

        private bool cloudManagedField;

        private bool cloudManagedFieldSpecified;

        private bool cloudAssignedField;

        private bool cloudAssignedFieldSpecified;

        [XmlElement(Order = 0)]
        public bool enabled
        {
            get
            {
                return enabledField;
            }
            set
            {
                enabledField = value;
                RaisePropertyChanged("enabled");
            }
        }

        [XmlElement(Order = 1)]
        public bool deleting
        {
            get
            {
                return deletingField;
            }
            set
            {
                deletingField = value;
                RaisePropertyChanged("deleting");
            }
        }

        [XmlElement("connectionServerRestrictions", Order = 2)]
        public string[] connectionServerRestrictions
        {
            get
            {
                return connectionServerRestrictionsField;
            }
            set
            {
                connectionServerRestrictionsField = value;
                RaisePropertyChanged("connectionServerRestrictions");
            }
        }

        [XmlElement(Order = 3)]
        public DesktopLogoffSettings logoffSettings
        {
            get
            {
                return logoffSettingsField;
            }
            set
            {
                logoffSettingsField = value;
                RaisePropertyChanged("logoffSettings");
            }
        }

        [XmlElement(Order = 4)]
        public DesktopDisplayProtocolSettings displayProtocolSettings
        {
            get
            {
                return displayProtocolSettingsField;
            }
            set
            {
                displayProtocolSettingsField = value;
                RaisePropertyChanged("displayProtocolSettings");
            }
        }

        [XmlElement(Order = 5)]
        public DesktopAdobeFlashSettings flashSettings
        {
            get
            {
                return flashSettingsField;
            }
            set
            {
                flashSettingsField = value;
                RaisePropertyChanged("flashSettings");
            }
        }

        [XmlElement(Order = 6)]
        public DesktopMirageConfigurationOverrides mirageConfigurationOverrides
        {
            get
            {
                return mirageConfigurationOverridesField;
            }
            set
            {
                mirageConfigurationOverridesField = value;
                RaisePropertyChanged("mirageConfigurationOverrides");
            }
        }

        [XmlElement(Order = 7)]
        public string categoryFolderName
        {
            get
            {
                return categoryFolderNameField;
            }
            set
            {
                categoryFolderNameField = value;
                RaisePropertyChanged("categoryFolderName");
            }
        }

        [XmlElement(Order = 8)]
        public bool clientRestrictions
        {
            get
            {
                return clientRestrictionsField;
            }
            set
            {
                clientRestrictionsField = value;
                RaisePropertyChanged("clientRestrictions");
            }
        }

        [XmlIgnore]
        public bool clientRestrictionsSpecified
        {
            get
            {
                return clientRestrictionsFieldSpecified;
            }
            set
            {
                clientRestrictionsFieldSpecified = value;
                RaisePropertyChanged("clientRestrictionsSpecified");
            }
        }

        [XmlElement("shortcutLocations", Order = 9)]
        public string[] shortcutLocations
        {
            get
            {
                return shortcutLocationsField;
            }
            set
            {
                shortcutLocationsField = value;
                RaisePropertyChanged("shortcutLocations");
            }
        }

        [XmlElement(Order = 10)]
        public bool allowMultipleSessionsPerUser
        {
            get
            {
                return allowMultipleSessionsPerUserField;
            }
            set
            {
                allowMultipleSessionsPerUserField = value;
                RaisePropertyChanged("allowMultipleSessionsPerUser");
            }
        }

        [XmlIgnore]
        public bool allowMultipleSessionsPerUserSpecified
        {
            get
            {
                return allowMultipleSessionsPerUserFieldSpecified;
            }
            set
            {
                allowMultipleSessionsPerUserFieldSpecified = value;
                RaisePropertyChanged("allowMultipleSessionsPerUserSpecified");
            }
        }

        [XmlElement(Order = 11)]
        public string supportedSessionType
        {
            get
            {
                return supportedSessionTypeField;
            }
            set
            {
                supportedSessionTypeField = value;
                RaisePropertyChanged("supportedSessionType");
            }
        }

        [XmlElement(Order = 12)]
        public bool cloudManaged
        {
            get
            {
                return cloudManagedField;
            }
            set
            {
                cloudManagedField = value;
                RaisePropertyChanged("cloudManaged");
            }
        }

        [XmlIgnore]
        public bool cloudManagedSpecified
        {
            get
            {
                return cloudManagedFieldSpecified;
            }
            set
            {
                cloudManagedFieldSpecified = value;
                RaisePropertyChanged("cloudManagedSpecified");
            }
        }

        [XmlElement(Order = 13)]
        public bool cloudAssigned
        {
            get
            {
                return cloudAssignedField;
            }
            set
            {
                cloudAssignedField = value;
                RaisePropertyChanged("cloudAssigned");
            }
        }

        [XmlIgnore]
        public bool cloudAssignedSpecified
        {
            get
            {
                return cloudAssignedFieldSpecified;
            }
            set
            {
                cloudAssignedFieldSpecified = value;
                RaisePropertyChanged("cloudAssignedSpecified");
            }
        }
    }
    [Serializable]
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class DesktopLogoffSettings : DynamicData
    {
        private string powerPolicyField;

        private string automaticLogoffPolicyField;

        private int automaticLogoffMinutesField;

        private bool automaticLogoffMinutesFieldSpecified;

        private bool allowUsersToResetMachinesField;

        private bool allowMultipleSessionsPerUserField;

        private string deleteOrRefreshMachineAfterLogoffField;

        private string refreshOsDiskAfterLogoffField;

        private int refreshPeriodDaysForReplicaOsDiskField;

        private bool refreshPeriodDaysForReplicaOsDiskFieldSpecified;

        private int refreshThresholdPercentageForReplicaOsDiskField;

        private bool refreshThresholdPercentageForReplicaOsDiskFieldSpecified;

        private string emptySessionTimeoutPolicyField;

        private int emptySessionTimeoutMinutesField;

        private bool emptySessionTimeoutMinutesFieldSpecified;

        private bool logoffAfterTimeoutField;

        private bool logoffAfterTimeoutFieldSpecified;

        [XmlElement(Order = 0)]
        public string powerPolicy
        {
            get
            {
                return powerPolicyField;
            }
            set
            {
                powerPolicyField = value;
                RaisePropertyChanged("powerPolicy");
            }
        }

        [XmlElement(Order = 1)]
        public string automaticLogoffPolicy
        {
            get
            {
                return automaticLogoffPolicyField;
            }
            set
            {
                automaticLogoffPolicyField = value;
                RaisePropertyChanged("automaticLogoffPolicy");
            }
        }

        [XmlElement(Order = 2)]
        public int automaticLogoffMinutes
        {
            get
            {
                return automaticLogoffMinutesField;
            }
            set
            {
                automaticLogoffMinutesField = value;
                RaisePropertyChanged("automaticLogoffMinutes");
            }
        }

        [XmlIgnore]
        public bool automaticLogoffMinutesSpecified
        {
            get
            {
                return automaticLogoffMinutesFieldSpecified;
            }
            set
            {
                automaticLogoffMinutesFieldSpecified = value;
                RaisePropertyChanged("automaticLogoffMinutesSpecified");
            }
        }

        [XmlElement(Order = 3)]
        public bool allowUsersToResetMachines
        {
            get
            {
                return allowUsersToResetMachinesField;
            }
            set
            {
                allowUsersToResetMachinesField = value;
                RaisePropertyChanged("allowUsersToResetMachines");
            }
        }

        [XmlElement(Order = 4)]
        public bool allowMultipleSessionsPerUser
        {
            get
            {
                return allowMultipleSessionsPerUserField;
            }
            set
            {
                allowMultipleSessionsPerUserField = value;
                RaisePropertyChanged("allowMultipleSessionsPerUser");
            }
        }

        [XmlElement(Order = 5)]
        public string deleteOrRefreshMachineAfterLogoff
        {
            get
            {
                return deleteOrRefreshMachineAfterLogoffField;
            }
            set
            {
                deleteOrRefreshMachineAfterLogoffField = value;
                RaisePropertyChanged("deleteOrRefreshMachineAfterLogoff");
            }
        }

        [XmlElement(Order = 6)]
        public string refreshOsDiskAfterLogoff
        {
            get
            {
                return refreshOsDiskAfterLogoffField;
            }
            set
            {
                refreshOsDiskAfterLogoffField = value;
                RaisePropertyChanged("refreshOsDiskAfterLogoff");
            }
        }

        [XmlElement(Order = 7)]
        public int refreshPeriodDaysForReplicaOsDisk
        {
            get
            {
                return refreshPeriodDaysForReplicaOsDiskField;
            }
            set
            {
                refreshPeriodDaysForReplicaOsDiskField = value;
                RaisePropertyChanged("refreshPeriodDaysForReplicaOsDisk");
            }
        }

        [XmlIgnore]
        public bool refreshPeriodDaysForReplicaOsDiskSpecified
        {
            get
            {
                return refreshPeriodDaysForReplicaOsDiskFieldSpecified;
            }
            set
            {
                refreshPeriodDaysForReplicaOsDiskFieldSpecified = value;
                RaisePropertyChanged("refreshPeriodDaysForReplicaOsDiskSpecified");
            }
        }

        [XmlElement(Order = 8)]
        public int refreshThresholdPercentageForReplicaOsDisk
        {
            get
            {
                return refreshThresholdPercentageForReplicaOsDiskField;
            }
            set
            {
                refreshThresholdPercentageForReplicaOsDiskField = value;
                RaisePropertyChanged("refreshThresholdPercentageForReplicaOsDisk");
            }
        }

        [XmlIgnore]
        public bool refreshThresholdPercentageForReplicaOsDiskSpecified
        {
            get
            {
                return refreshThresholdPercentageForReplicaOsDiskFieldSpecified;
            }
            set
            {
                refreshThresholdPercentageForReplicaOsDiskFieldSpecified = value;
                RaisePropertyChanged("refreshThresholdPercentageForReplicaOsDiskSpecified");
            }
        }

        [XmlElement(Order = 9)]
        public string emptySessionTimeoutPolicy
        {
            get
            {
                return emptySessionTimeoutPolicyField;
            }
            set
            {
                emptySessionTimeoutPolicyField = value;
                RaisePropertyChanged("emptySessionTimeoutPolicy");
            }
        }

        [XmlElement(Order = 10)]
        public int emptySessionTimeoutMinutes
        {
            get
            {
                return emptySessionTimeoutMinutesField;
            }
            set
            {
                emptySessionTimeoutMinutesField = value;
                RaisePropertyChanged("emptySessionTimeoutMinutes");
            }
        }

        [XmlIgnore]
        public bool emptySessionTimeoutMinutesSpecified
        {
            get
            {
                return emptySessionTimeoutMinutesFieldSpecified;
            }
            set
            {
                emptySessionTimeoutMinutesFieldSpecified = value;
                RaisePropertyChanged("emptySessionTimeoutMinutesSpecified");
            }
        }

        [XmlElement(Order = 11)]
        public bool logoffAfterTimeout
        {
            get
            {
                return logoffAfterTimeoutField;
            }
            set
            {
                logoffAfterTimeoutField = value;
                RaisePropertyChanged("logoffAfterTimeout");
            }
        }

        [XmlIgnore]
        public bool logoffAfterTimeoutSpecified
        {
            get
            {
                return logoffAfterTimeoutFieldSpecified;
            }
            set
            {
                logoffAfterTimeoutFieldSpecified = value;
                RaisePropertyChanged("logoffAfterTimeoutSpecified");
            }
        }
    }
}
