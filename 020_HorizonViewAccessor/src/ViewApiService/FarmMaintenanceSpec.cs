namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmMaintenanceSpec : DynamicData
    {

        private string maintenanceModeField;

        private System.DateTime scheduledTimeField;

        private bool scheduledTimeFieldSpecified;

        private string logoffSettingField;

        private bool stopOnFirstErrorField;

        private bool stopOnFirstErrorFieldSpecified;

        private FarmRecurringMaintenanceSettings recurringMaintenanceSettingsField;

        private FarmImageMaintenanceSettings imageMaintenanceSettingsField;

        private FarmImageManagementMaintenanceSettings imageManagementMaintenanceSettingsField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string maintenanceMode
        {
            get
            {
                return this.maintenanceModeField;
            }
            set
            {
                this.maintenanceModeField = value;
                this.RaisePropertyChanged("maintenanceMode");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public System.DateTime scheduledTime
        {
            get
            {
                return this.scheduledTimeField;
            }
            set
            {
                this.scheduledTimeField = value;
                this.RaisePropertyChanged("scheduledTime");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool scheduledTimeSpecified
        {
            get
            {
                return this.scheduledTimeFieldSpecified;
            }
            set
            {
                this.scheduledTimeFieldSpecified = value;
                this.RaisePropertyChanged("scheduledTimeSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public string logoffSetting
        {
            get
            {
                return this.logoffSettingField;
            }
            set
            {
                this.logoffSettingField = value;
                this.RaisePropertyChanged("logoffSetting");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public bool stopOnFirstError
        {
            get
            {
                return this.stopOnFirstErrorField;
            }
            set
            {
                this.stopOnFirstErrorField = value;
                this.RaisePropertyChanged("stopOnFirstError");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stopOnFirstErrorSpecified
        {
            get
            {
                return this.stopOnFirstErrorFieldSpecified;
            }
            set
            {
                this.stopOnFirstErrorFieldSpecified = value;
                this.RaisePropertyChanged("stopOnFirstErrorSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
        public FarmRecurringMaintenanceSettings recurringMaintenanceSettings
        {
            get
            {
                return this.recurringMaintenanceSettingsField;
            }
            set
            {
                this.recurringMaintenanceSettingsField = value;
                this.RaisePropertyChanged("recurringMaintenanceSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 5)]
        public FarmImageMaintenanceSettings imageMaintenanceSettings
        {
            get
            {
                return this.imageMaintenanceSettingsField;
            }
            set
            {
                this.imageMaintenanceSettingsField = value;
                this.RaisePropertyChanged("imageMaintenanceSettings");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public FarmImageManagementMaintenanceSettings imageManagementMaintenanceSettings
        {
            get
            {
                return this.imageManagementMaintenanceSettingsField;
            }
            set
            {
                this.imageManagementMaintenanceSettingsField = value;
                this.RaisePropertyChanged("imageManagementMaintenanceSettings");
            }
        }
    }
}
