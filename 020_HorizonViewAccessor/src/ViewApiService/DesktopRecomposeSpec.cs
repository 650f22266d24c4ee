namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopRecomposeSpec : DynamicData
    {

        private BaseImageVmId parentVmField;

        private BaseImageSnapshotId snapshotField;

        private System.DateTime startTimeField;

        private bool startTimeFieldSpecified;

        private string logoffSettingField;

        private bool stopOnFirstErrorField;

        private MachineId[] machinesField;

        private bool changeImageForNewVMsField;

        private bool changeImageForNewVMsFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public BaseImageVmId parentVm
        {
            get
            {
                return this.parentVmField;
            }
            set
            {
                this.parentVmField = value;
                this.RaisePropertyChanged("parentVm");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public BaseImageSnapshotId snapshot
        {
            get
            {
                return this.snapshotField;
            }
            set
            {
                this.snapshotField = value;
                this.RaisePropertyChanged("snapshot");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 4)]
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

        [System.Xml.Serialization.XmlElementAttribute("machines", Order = 5)]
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

        [System.Xml.Serialization.XmlElementAttribute(Order = 6)]
        public bool changeImageForNewVMs
        {
            get
            {
                return this.changeImageForNewVMsField;
            }
            set
            {
                this.changeImageForNewVMsField = value;
                this.RaisePropertyChanged("changeImageForNewVMs");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool changeImageForNewVMsSpecified
        {
            get
            {
                return this.changeImageForNewVMsFieldSpecified;
            }
            set
            {
                this.changeImageForNewVMsFieldSpecified = value;
                this.RaisePropertyChanged("changeImageForNewVMsSpecified");
            }
        }
    }
}
