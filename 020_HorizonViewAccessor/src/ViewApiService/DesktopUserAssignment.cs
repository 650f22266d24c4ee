namespace HorizonViewAccessor.ViewApiService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DesktopUserAssignment : DynamicData {
        
        private string userAssignmentField;
        
        private bool automaticAssignmentField;

        private bool automaticAssignmentFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string userAssignment {
            get {
                return this.userAssignmentField;
            }
            set {
                this.userAssignmentField = value;
                this.RaisePropertyChanged("userAssignment");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public bool automaticAssignment {
            get {
                return this.automaticAssignmentField;
            }
            set {
                this.automaticAssignmentField = value;
                this.RaisePropertyChanged("automaticAssignment");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool automaticAssignmentSpecified {
            get {
                return this.automaticAssignmentFieldSpecified;
            }
            set {
                this.automaticAssignmentFieldSpecified = value;
                this.RaisePropertyChanged("automaticAssignmentSpecified");
            }
        }
    }
}
