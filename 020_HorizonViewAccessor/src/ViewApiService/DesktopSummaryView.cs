namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public partial class DesktopSummaryView : DynamicData {
        
        private DesktopId idField;
        
        private DesktopSummaryData desktopSummaryDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public DesktopId id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("id");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public DesktopSummaryData desktopSummaryData {
            get {
                return this.desktopSummaryDataField;
            }
            set {
                this.desktopSummaryDataField = value;
                this.RaisePropertyChanged("desktopSummaryData");
            }
        }
    }
}
