namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class DesktopManualVirtualMachinesSpec : DynamicData
    {

        private string machineNameField;

        private string userNameField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string machineName
        {
            get
            {
                return this.machineNameField;
            }
            set
            {
                this.machineNameField = value;
                this.RaisePropertyChanged("machineName");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public string userName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
                this.RaisePropertyChanged("userName");
            }
        }
    }
}
