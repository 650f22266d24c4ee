namespace HorizonViewAccessor.ViewApiService
{
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PerformanceInfo : DynamicData
    {
        
        private long timestampField;
        
        private PerformanceData[] overallPerformanceField;
        
        private ProcessPerformanceData[] processesPerformanceField;
        
        private DisplayProtocolPerformanceData[] displayProtocolPerformanceField;

        /// <remarks/>
        [XmlElement(Order=0)]
        public long timestamp
        {
            get
            {
                return this.timestampField;
            }
            set
            {
                this.timestampField = value;
                this.RaisePropertyChanged("timestamp");
            }
        }
        
        /// <remarks/>
        [XmlElement("overallPerformance", Order=1)]
        public PerformanceData[] overallPerformance
        {
            get
            {
                return this.overallPerformanceField;
            }
            set
            {
                this.overallPerformanceField = value;
                this.RaisePropertyChanged("overallPerformance");
            }
        }
        
        /// <remarks/>
        [XmlElement("processesPerformance", Order=2)]
        public ProcessPerformanceData[] processesPerformance
        {
            get
            {
                return this.processesPerformanceField;
            }
            set
            {
                this.processesPerformanceField = value;
                this.RaisePropertyChanged("processesPerformance");
            }
        }
        
        /// <remarks/>
        [XmlElement("displayProtocolPerformance", Order=3)]
        public DisplayProtocolPerformanceData[] displayProtocolPerformance
        {
            get
            {
                return this.displayProtocolPerformanceField;
            }
            set
            {
                this.displayProtocolPerformanceField = value;
                this.RaisePropertyChanged("displayProtocolPerformance");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class PerformanceData : DynamicData
    {
        
        private double cpuField;
        
        private bool cpuFieldSpecified;
        
        private double memoryField;
        
        private bool memoryFieldSpecified;
        
        private double diskField;
        
        private bool diskFieldSpecified;

        /// <remarks/>
        [XmlElement(Order=0)]
        public double cpu
        {
            get
            {
                return this.cpuField;
            }
            set
            {
                this.cpuField = value;
                this.RaisePropertyChanged("cpu");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool cpuSpecified
        {
            get
            {
                return this.cpuFieldSpecified;
            }
            set
            {
                this.cpuFieldSpecified = value;
                this.RaisePropertyChanged("cpuSpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public double memory
        {
            get
            {
                return this.memoryField;
            }
            set
            {
                this.memoryField = value;
                this.RaisePropertyChanged("memory");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool memorySpecified
        {
            get
            {
                return this.memoryFieldSpecified;
            }
            set
            {
                this.memoryFieldSpecified = value;
                this.RaisePropertyChanged("memorySpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public double disk
        {
            get
            {
                return this.diskField;
            }
            set
            {
                this.diskField = value;
                this.RaisePropertyChanged("disk");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool diskSpecified
        {
            get
            {
                return this.diskFieldSpecified;
            }
            set
            {
                this.diskFieldSpecified = value;
                this.RaisePropertyChanged("diskSpecified");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class ProcessPerformanceData : DynamicData
    {
        
        private double cpuField;
        
        private bool cpuFieldSpecified;
        
        private double memoryField;
        
        private bool memoryFieldSpecified;
        
        private double diskField;
        
        private bool diskFieldSpecified;
        
        private string nameField;
        
        private long processIdField;
        
        private long createTimeField;
        
        private string userNameField;

        /// <remarks/>
        [XmlElement(Order=0)]
        public double cpu
        {
            get
            {
                return this.cpuField;
            }
            set
            {
                this.cpuField = value;
                this.RaisePropertyChanged("cpu");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool cpuSpecified
        {
            get
            {
                return this.cpuFieldSpecified;
            }
            set
            {
                this.cpuFieldSpecified = value;
                this.RaisePropertyChanged("cpuSpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public double memory
        {
            get
            {
                return this.memoryField;
            }
            set
            {
                this.memoryField = value;
                this.RaisePropertyChanged("memory");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool memorySpecified
        {
            get
            {
                return this.memoryFieldSpecified;
            }
            set
            {
                this.memoryFieldSpecified = value;
                this.RaisePropertyChanged("memorySpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public double disk
        {
            get
            {
                return this.diskField;
            }
            set
            {
                this.diskField = value;
                this.RaisePropertyChanged("disk");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool diskSpecified
        {
            get
            {
                return this.diskFieldSpecified;
            }
            set
            {
                this.diskFieldSpecified = value;
                this.RaisePropertyChanged("diskSpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=3)]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
                this.RaisePropertyChanged("name");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=4)]
        public long processId
        {
            get
            {
                return this.processIdField;
            }
            set
            {
                this.processIdField = value;
                this.RaisePropertyChanged("processId");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=5)]
        public long createTime
        {
            get
            {
                return this.createTimeField;
            }
            set
            {
                this.createTimeField = value;
                this.RaisePropertyChanged("createTime");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=6)]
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
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class DisplayProtocolPerformanceData : DynamicData
    {
        
        private BlastPerformanceData blastPerformanceDataField;
        
        private PcoipPerformanceData pcoipPerformanceDataField;
        
        /// <remarks/>
        [XmlElement(Order=0)]
        public BlastPerformanceData blastPerformanceData
        {
            get
            {
                return this.blastPerformanceDataField;
            }
            set
            {
                this.blastPerformanceDataField = value;
                this.RaisePropertyChanged("blastPerformanceData");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public PcoipPerformanceData pcoipPerformanceData
        {
            get
            {
                return this.pcoipPerformanceDataField;
            }
            set
            {
                this.pcoipPerformanceDataField = value;
                this.RaisePropertyChanged("pcoipPerformanceData");
            }
        }
    }
}
