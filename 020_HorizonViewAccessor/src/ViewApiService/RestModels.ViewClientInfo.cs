namespace HorizonViewAccessor.ViewApiService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ViewClientInfo : DynamicData
    {
        
        private string remoteIpAddressField;
        private string ipAddressField;
        private string loggedOnDomainNameField;
        private string loggedOnUserNameField;
        private string macAddressField;
        private string domainNameField;
        private string machineNameField;
        private string typeField;
        private string brokerDnsNameField;
        private string versionField;

        /// <remarks/>
        [XmlElement(Order=0)]
        public string remoteIpAddress
        {
            get
            {
                return this.remoteIpAddressField;
            }
            set
            {
                this.remoteIpAddressField = value;
                this.RaisePropertyChanged("remoteIpAddress");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public string ipAddress
        {
            get
            {
                return this.ipAddressField;
            }
            set
            {
                this.ipAddressField = value;
                this.RaisePropertyChanged("ipAddress");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=2)]
        public string loggedOnDomainName
        {
            get
            {
                return this.loggedOnDomainNameField;
            }
            set
            {
                this.loggedOnDomainNameField = value;
                this.RaisePropertyChanged("loggedOnDomainName");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=3)]
        public string loggedOnUserName
        {
            get
            {
                return this.loggedOnUserNameField;
            }
            set
            {
                this.loggedOnUserNameField = value;
                this.RaisePropertyChanged("loggedOnUserName");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=4)]
        public string macAddress
        {
            get
            {
                return this.macAddressField;
            }
            set
            {
                this.macAddressField = value;
                this.RaisePropertyChanged("macAddress");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=5)]
        public string domainName
        {
            get
            {
                return this.domainNameField;
            }
            set
            {
                this.domainNameField = value;
                this.RaisePropertyChanged("domainName");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=6)]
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
    
        /// <remarks/>
        [XmlElement(Order=7)]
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
    
        /// <remarks/>
        [XmlElement(Order=8)]
        public string brokerDnsName
        {
            get
            {
                return this.brokerDnsNameField;
            }
            set
            {
                this.brokerDnsNameField = value;
                this.RaisePropertyChanged("brokerDnsName");
            }
        }
    
        /// <remarks/>
        [XmlElement(Order=9)]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
                this.RaisePropertyChanged("version");
            }
        }
    }
}
