namespace HorizonViewAccessor.ViewApiService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "urn:vdi")]
    public class FarmManualFarmSpec : DynamicData
    {

        private RDSServerId[] rdsServersField;

        [System.Xml.Serialization.XmlElementAttribute("rdsServers", Order = 0)]
        public RDSServerId[] rdsServers
        {
            get
            {
                return this.rdsServersField;
            }
            set
            {
                this.rdsServersField = value;
                this.RaisePropertyChanged("rdsServers");
            }
        }
    }
}
