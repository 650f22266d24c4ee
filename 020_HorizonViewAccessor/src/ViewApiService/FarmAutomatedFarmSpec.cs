namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmAutomatedFarmSpec : DynamicData
    {

        private string provisioningTypeField;

        private VirtualCenterId virtualCenterField;

        private FarmRDSServerNamingSpec rdsServerNamingSpecField;

        private FarmVirtualCenterProvisioningSettings virtualCenterProvisioningSettingsField;

        private FarmVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettingsField;

        private FarmCustomizationSettings customizationSettingsField;

        private FarmRDSServerMaxSessionsData rdsServerMaxSessionsDataField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string provisioningType
        {
            get
            {
                return this.provisioningTypeField;
            }
            set
            {
                this.provisioningTypeField = value;
                this.RaisePropertyChanged("provisioningType");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public VirtualCenterId virtualCenter
        {
            get
            {
                return this.virtualCenterField;
            }
            set
            {
                this.virtualCenterField = value;
                this.RaisePropertyChanged("virtualCenter");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public FarmRDSServerNamingSpec rdsServerNamingSpec
        {
            get
            {
                return this.rdsServerNamingSpecField;
            }
            set
            {
                this.rdsServerNamingSpecField = value;
                this.RaisePropertyChanged("rdsServerNamingSpec");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public FarmVirtualCenterProvisioningSettings virtualCenterProvisioningSettings
        {
            get
            {
                return this.virtualCenterProvisioningSettingsField;
            }
            set
            {
                this.virtualCenterProvisioningSettingsField = value;
                this.RaisePropertyChanged("virtualCenterProvisioningSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public FarmVirtualCenterManagedCommonSettings virtualCenterManagedCommonSettings
        {
            get
            {
                return this.virtualCenterManagedCommonSettingsField;
            }
            set
            {
                this.virtualCenterManagedCommonSettingsField = value;
                this.RaisePropertyChanged("virtualCenterManagedCommonSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public FarmCustomizationSettings customizationSettings
        {
            get
            {
                return this.customizationSettingsField;
            }
            set
            {
                this.customizationSettingsField = value;
                this.RaisePropertyChanged("customizationSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public FarmRDSServerMaxSessionsData rdsServerMaxSessionsData
        {
            get
            {
                return this.rdsServerMaxSessionsDataField;
            }
            set
            {
                this.rdsServerMaxSessionsDataField = value;
                this.RaisePropertyChanged("rdsServerMaxSessionsData");
            }
        }
    }
}
