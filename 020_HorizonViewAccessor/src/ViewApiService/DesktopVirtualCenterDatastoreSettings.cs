namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopVirtualCenterDatastoreSettings : DynamicData {
        
        private DatastoreId datastoreField;
        
        private bool sdrsClusterField;

        private bool sdrsClusterFieldSpecified;
        
        private string storageOvercommitField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DatastoreId datastore {
            get {
                return this.datastoreField;
            }
            set {
                this.datastoreField = value;
                this.RaisePropertyChanged("datastore");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool sdrsCluster {
            get {
                return this.sdrsClusterField;
            }
            set {
                this.sdrsClusterField = value;
                this.RaisePropertyChanged("sdrsCluster");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sdrsClusterSpecified {
            get {
                return this.sdrsClusterFieldSpecified;
            }
            set {
                this.sdrsClusterFieldSpecified = value;
                this.RaisePropertyChanged("sdrsClusterSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string storageOvercommit {
            get {
                return this.storageOvercommitField;
            }
            set {
                this.storageOvercommitField = value;
                this.RaisePropertyChanged("storageOvercommit");
            }
        }
    }
}
