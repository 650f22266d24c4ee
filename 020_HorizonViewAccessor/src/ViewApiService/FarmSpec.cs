namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmSpec : DynamicData
    {

        private string typeField;

        private FarmData dataField;

        private FarmAutomatedFarmSpec automatedFarmSpecField;

        private FarmManualFarmSpec manualFarmSpecField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
                this.RaisePropertyChanged("type");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public FarmData data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
                this.RaisePropertyChanged("data");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public FarmAutomatedFarmSpec automatedFarmSpec
        {
            get
            {
                return this.automatedFarmSpecField;
            }
            set
            {
                this.automatedFarmSpecField = value;
                this.RaisePropertyChanged("automatedFarmSpec");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public FarmManualFarmSpec manualFarmSpec
        {
            get
            {
                return this.manualFarmSpecField;
            }
            set
            {
                this.manualFarmSpecField = value;
                this.RaisePropertyChanged("manualFarmSpec");
            }
        }
    }
}
