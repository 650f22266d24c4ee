namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopManualVirtualMachineDefinition : DynamicData
    {

        private DesktopManualVirtualMachinesSpec[] manualVirtualMachinesSpecField;

        private DesktopId idField;

        private bool isNonPersistentDesktopField;

        private bool isNonPersistentDesktopFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("manualVirtualMachinesSpec", Order = 0)]
        public DesktopManualVirtualMachinesSpec[] manualVirtualMachinesSpec
        {
            get
            {
                return this.manualVirtualMachinesSpecField;
            }
            set
            {
                this.manualVirtualMachinesSpecField = value;
                this.RaisePropertyChanged("manualVirtualMachinesSpec");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public DesktopId id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public bool isNonPersistentDesktop
        {
            get
            {
                return this.isNonPersistentDesktopField;
            }
            set
            {
                this.isNonPersistentDesktopField = value;
                this.RaisePropertyChanged("isNonPersistentDesktop");
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isNonPersistentDesktopSpecified
        {
            get
            {
                return this.isNonPersistentDesktopFieldSpecified;
            }
            set
            {
                this.isNonPersistentDesktopFieldSpecified = value;
                this.RaisePropertyChanged("isNonPersistentDesktopSpecified");
            }
        }
    }
}
