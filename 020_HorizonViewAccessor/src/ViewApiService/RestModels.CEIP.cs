namespace HorizonViewAccessor.ViewApiService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DiagOperationResponse : DynamicData
    {
        
        private string statusField;
        
        private string messageField;

        [XmlElement(Order=0)]
        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
                this.RaisePropertyChanged("status");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=1)]
        public string message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
                this.RaisePropertyChanged("message");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class CEIPInfo : DynamicData
    {
        
        private bool enabledField;
        private string companySizeField;
        private string geolocationField;
        private string verticalField;

        [XmlElement(Order=0)]
        public bool enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
                this.RaisePropertyChanged("enabled");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=1)]
        public string companySize
        {
            get
            {
                return this.companySizeField;
            }
            set
            {
                this.companySizeField = value;
                this.RaisePropertyChanged("companySize");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=2)]
        public string geolocation
        {
            get
            {
                return this.geolocationField;
            }
            set
            {
                this.geolocationField = value;
                this.RaisePropertyChanged("geolocation");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=3)]
        public string vertical
        {
            get
            {
                return this.verticalField;
            }
            set
            {
                this.verticalField = value;
                this.RaisePropertyChanged("vertical");
            }
        }
    }
}
