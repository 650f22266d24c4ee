namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmRDSServerNamingSpec : DynamicData
    {

        private string namingMethodField;

        private FarmPatternNamingSettings patternNamingSettingsField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public string namingMethod
        {
            get
            {
                return this.namingMethodField;
            }
            set
            {
                this.namingMethodField = value;
                this.RaisePropertyChanged("namingMethod");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public FarmPatternNamingSettings patternNamingSettings
        {
            get
            {
                return this.patternNamingSettingsField;
            }
            set
            {
                this.patternNamingSettingsField = value;
                this.RaisePropertyChanged("patternNamingSettings");
            }
        }
    }
}
