namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopRefreshSpec : DynamicData
    {

        private System.DateTime startTimeField;

        private bool startTimeFieldSpecified;

        private string logoffSettingField;

        private bool stopOnFirstErrorField;

        private MachineId[] machinesField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public System.DateTime startTime
        {
            get
            {
                return this.startTimeField;
            }
            set
            {
                this.startTimeField = value;
                this.RaisePropertyChanged("startTime");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified
        {
            get
            {
                return this.startTimeFieldSpecified;
            }
            set
            {
                this.startTimeFieldSpecified = value;
                this.RaisePropertyChanged("startTimeSpecified");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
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

        [System.Xml.Serialization.XmlElementAttribute("machines", Order = 3)]
        public MachineId[] machines
        {
            get
            {
                return this.machinesField;
            }
            set
            {
                this.machinesField = value;
                this.RaisePropertyChanged("machines");
            }
        }
    }
}
