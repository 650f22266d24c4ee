namespace HorizonViewAccessor.ViewApiService {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class RDSHLoadBalancingMetricsSettings : DynamicData {
        
        private bool includeSessionCountField;

        private bool includeSessionCountFieldSpecified;
        
        private int cpuThresholdField;

        private bool cpuThresholdFieldSpecified;
        
        private int memThresholdField;

        private bool memThresholdFieldSpecified;
        
        private int diskQueueLengthThresholdField;

        private bool diskQueueLengthThresholdFieldSpecified;
        
        private int diskReadLatencyThresholdField;

        private bool diskReadLatencyThresholdFieldSpecified;
        
        private int diskWriteLatencyThresholdField;

        private bool diskWriteLatencyThresholdFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public bool includeSessionCount {
            get {
                return this.includeSessionCountField;
            }
            set {
                this.includeSessionCountField = value;
                this.RaisePropertyChanged("includeSessionCount");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool includeSessionCountSpecified {
            get {
                return this.includeSessionCountFieldSpecified;
            }
            set {
                this.includeSessionCountFieldSpecified = value;
                this.RaisePropertyChanged("includeSessionCountSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int cpuThreshold {
            get {
                return this.cpuThresholdField;
            }
            set {
                this.cpuThresholdField = value;
                this.RaisePropertyChanged("cpuThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cpuThresholdSpecified {
            get {
                return this.cpuThresholdFieldSpecified;
            }
            set {
                this.cpuThresholdFieldSpecified = value;
                this.RaisePropertyChanged("cpuThresholdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public int memThreshold {
            get {
                return this.memThresholdField;
            }
            set {
                this.memThresholdField = value;
                this.RaisePropertyChanged("memThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool memThresholdSpecified {
            get {
                return this.memThresholdFieldSpecified;
            }
            set {
                this.memThresholdFieldSpecified = value;
                this.RaisePropertyChanged("memThresholdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public int diskQueueLengthThreshold {
            get {
                return this.diskQueueLengthThresholdField;
            }
            set {
                this.diskQueueLengthThresholdField = value;
                this.RaisePropertyChanged("diskQueueLengthThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskQueueLengthThresholdSpecified {
            get {
                return this.diskQueueLengthThresholdFieldSpecified;
            }
            set {
                this.diskQueueLengthThresholdFieldSpecified = value;
                this.RaisePropertyChanged("diskQueueLengthThresholdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int diskReadLatencyThreshold {
            get {
                return this.diskReadLatencyThresholdField;
            }
            set {
                this.diskReadLatencyThresholdField = value;
                this.RaisePropertyChanged("diskReadLatencyThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskReadLatencyThresholdSpecified {
            get {
                return this.diskReadLatencyThresholdFieldSpecified;
            }
            set {
                this.diskReadLatencyThresholdFieldSpecified = value;
                this.RaisePropertyChanged("diskReadLatencyThresholdSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public int diskWriteLatencyThreshold {
            get {
                return this.diskWriteLatencyThresholdField;
            }
            set {
                this.diskWriteLatencyThresholdField = value;
                this.RaisePropertyChanged("diskWriteLatencyThreshold");
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskWriteLatencyThresholdSpecified {
            get {
                return this.diskWriteLatencyThresholdFieldSpecified;
            }
            set {
                this.diskWriteLatencyThresholdFieldSpecified = value;
                this.RaisePropertyChanged("diskWriteLatencyThresholdSpecified");
            }
        }
    }
}
