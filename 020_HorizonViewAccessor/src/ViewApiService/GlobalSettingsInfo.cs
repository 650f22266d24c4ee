using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace HorizonViewAccessor.ViewApiService
{
    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class GlobalFeatureSettings : DynamicData
    {
        private bool enableHelpdeskField;

        private bool enableHelpdeskFieldSpecified;

        private bool enableImageManagementField;

        private bool enableImageManagementFieldSpecified;

        private bool cloudManagedField;

        private bool cloudManagedFieldSpecified;

        public GlobalFeatureSettings()
        {
        }

        [XmlElement(Order = 0)]
        public bool enableHelpdesk
        {
            get
            {
                return enableHelpdeskField;
            }
            set
            {
                enableHelpdeskField = value;
                RaisePropertyChanged("enableHelpdesk");
            }
        }

        [XmlIgnore]
        public bool enableHelpdeskSpecified
        {
            get
            {
                return enableHelpdeskFieldSpecified;
            }
            set
            {
                enableHelpdeskFieldSpecified = value;
                RaisePropertyChanged("enableHelpdeskSpecified");
            }
        }

        [XmlElement(Order = 1)]
        public bool enableImageManagement
        {
            get
            {
                return enableImageManagementField;
            }
            set
            {
                enableImageManagementField = value;
                RaisePropertyChanged("enableImageManagement");
            }
        }

        [XmlIgnore]
        public bool enableImageManagementSpecified
        {
            get
            {
                return enableImageManagementFieldSpecified;
            }
            set
            {
                enableImageManagementFieldSpecified = value;
                RaisePropertyChanged("enableImageManagementSpecified");
            }
        }

        [XmlElement(Order = 2)]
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
    }

    [GeneratedCode("System.Xml", "4.7.2612.0")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "urn:vdi")]
    public class GlobalSettingsInfo : DynamicData
    {
        private GlobalSettingsGeneralData generalDataField;

        private GlobalSettingsSecurityData securityDataField;

        private GlobalSettingsMirageConfiguration mirageConfigurationField;

        private GlobalSettingsDataRecoveryPasswordData dataRecoveryPasswordDataField;

        private GlobalSettingsJmpConfiguration jmpConfigurationField;

        private GlobalSettingsClientRestrictionConfiguration clientRestrictionConfigurationField;

        private GlobalFeatureSettings featureSettingsField;

        public GlobalSettingsInfo()
        {
        }

        [XmlElement(Order = 0)]
        public GlobalSettingsGeneralData generalData
        {
            get
            {
                return generalDataField;
            }
            set
            {
                generalDataField = value;
                RaisePropertyChanged("generalData");
            }
        }

        [XmlElement(Order = 1)]
        public GlobalSettingsSecurityData securityData
        {
            get
            {
                return securityDataField;
            }
            set
            {
                securityDataField = value;
                RaisePropertyChanged("securityData");
            }
        }

        [XmlElement(Order = 2)]
        public GlobalSettingsMirageConfiguration mirageConfiguration
        {
            get
            {
                return mirageConfigurationField;
            }
            set
            {
                mirageConfigurationField = value;
                RaisePropertyChanged("mirageConfiguration");
            }
        }

        [XmlElement(Order = 3)]
        public GlobalSettingsDataRecoveryPasswordData dataRecoveryPasswordData
        {
            get
            {
                return dataRecoveryPasswordDataField;
            }
            set
            {
                dataRecoveryPasswordDataField = value;
                RaisePropertyChanged("dataRecoveryPasswordData");
            }
        }

        [XmlElement(Order = 4)]
        public GlobalSettingsJmpConfiguration jmpConfiguration
        {
            get
            {
                return jmpConfigurationField;
            }
            set
            {
                jmpConfigurationField = value;
                RaisePropertyChanged("jmpConfiguration");
            }
        }

        [XmlElement(Order = 5)]
        public GlobalSettingsClientRestrictionConfiguration clientRestrictionConfiguration
        {
            get
            {
                return clientRestrictionConfigurationField;
            }
            set
            {
                clientRestrictionConfigurationField = value;
                RaisePropertyChanged("clientRestrictionConfiguration");
            }
        }

        [XmlElement(Order = 6)]
        public GlobalFeatureSettings featureSettings
        {
            get
            {
                return featureSettingsField;
            }
            set
            {
                featureSettingsField = value;
                RaisePropertyChanged("featureSettings");
            }
        }
    }
}
