namespace HorizonViewAccessor.ViewApiService
{
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class EventData : DynamicData
    {
        
        private string eventTypeField;
        
        private string severityField;
        
        private System.DateTime timeField;
        
        private string moduleField;
        
        private string messageField;
        
        private string nodeField;

        [XmlElement(Order=0)]
        public string eventType
        {
            get
            {
                return this.eventTypeField;
            }
            set
            {
                this.eventTypeField = value;
                this.RaisePropertyChanged("eventType");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public string severity
        {
            get
            {
                return this.severityField;
            }
            set
            {
                this.severityField = value;
                this.RaisePropertyChanged("severity");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public System.DateTime time
        {
            get
            {
                return this.timeField;
            }
            set
            {
                this.timeField = value;
                this.RaisePropertyChanged("time");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=3)]
        public string module
        {
            get
            {
                return this.moduleField;
            }
            set
            {
                this.moduleField = value;
                this.RaisePropertyChanged("module");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=4)]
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
        
        /// <remarks/>
        [XmlElement(Order=5)]
        public string node
        {
            get
            {
                return this.nodeField;
            }
            set
            {
                this.nodeField = value;
                this.RaisePropertyChanged("node");
            }
        }
        
        private UserOrGroupId userIdField;

        /// <remarks/>
        [XmlElement(Order=6)]
        public UserOrGroupId userId
        {
            get
            {
                return this.userIdField;
            }
            set
            {
                this.userIdField = value;
                this.RaisePropertyChanged("userId");
            }
        }
        
        private DesktopId desktopIdField;

        /// <remarks/>
        [XmlElement(Order=7)]
        public DesktopId desktopId
        {
            get
            {
                return this.desktopIdField;
            }
            set
            {
                this.desktopIdField = value;
                this.RaisePropertyChanged("desktopId");
            }
        }
        
        private ApplicationId applicationIdField;

        /// <remarks/>
        [XmlElement(Order=8)]
        public ApplicationId applicationId
        {
            get
            {
                return this.applicationIdField;
            }
            set
            {
                this.applicationIdField = value;
                this.RaisePropertyChanged("applicationId");
            }
        }
        
        private MachineId machineIdField;

        /// <remarks/>
        [XmlElement(Order=9)]
        public MachineId machineId
        {
            get
            {
                return this.machineIdField;
            }
            set
            {
                this.machineIdField = value;
                this.RaisePropertyChanged("machineId");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=10)]
        public RDSServerId rdsServerId
        {
            get
            {
                return this.rdsServerIdField;
            }
            set
            {
                this.rdsServerIdField = value;
                this.RaisePropertyChanged("rdsServerId");
            }
        }
        private RDSServerId rdsServerIdField;

        private FarmId farmIdField;

        [XmlElement(Order=11)]
        public FarmId farmId
        {
            get
            {
                return this.farmIdField;
            }
            set
            {
                this.farmIdField = value;
                this.RaisePropertyChanged("farmId");
            }
        }
        
        private SessionId sessionIdField;
        /// <remarks/>
        [XmlElement(Order=12)]
        public SessionId sessionId
        {
            get
            {
                return this.sessionIdField;
            }
            set
            {
                this.sessionIdField = value;
                this.RaisePropertyChanged("sessionId");
            }
        }

        private string logonTimingField;

        [XmlElement(Order=13)]
        public string logonTiming
        {
            get
            {
                return this.logonTimingField;
            }
            set
            {
                this.logonTimingField = value;
                this.RaisePropertyChanged("logonTiming");
            }
        }
        
        private PersistentDiskId persistentDiskIdField;

        [XmlElement(Order=14)]
        public PersistentDiskId persistentDiskId
        {
            get
            {
                return this.persistentDiskIdField;
            }
            set
            {
                this.persistentDiskIdField = value;
                this.RaisePropertyChanged("persistentDiskId");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class EventNamesData : DynamicData
    {
        
        private string userSidField;
        
        private string userDisplayNameField;
        
        private string desktopNameField;
        
        private string desktopDisplayNameField;
        
        private string applicationNameField;
        
        private string applicationDisplayNameField;
        
        private string machineNameField;
        
        private string machineGuidField;
        
        private string farmNameField;
        
        private string farmDisplayNameField;
        
        private string endUserDisplayNameField;
        
        private string thinappDisplayNameField;
        
        private int processIdField;
        
        private bool processIdFieldSpecified;
        
        private string processNameField;
        
        private string remoteApplicationDescriptionField;
        
        private string remoteApplicationIdField;
        
        private string persistentDiskNameField;
        
        /// <remarks/>
        [XmlElement(Order=0)]
        public string userSid
        {
            get
            {
                return this.userSidField;
            }
            set
            {
                this.userSidField = value;
                this.RaisePropertyChanged("userSid");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public string userDisplayName
        {
            get
            {
                return this.userDisplayNameField;
            }
            set
            {
                this.userDisplayNameField = value;
                this.RaisePropertyChanged("userDisplayName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public string desktopName
        {
            get
            {
                return this.desktopNameField;
            }
            set
            {
                this.desktopNameField = value;
                this.RaisePropertyChanged("desktopName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=3)]
        public string desktopDisplayName
        {
            get
            {
                return this.desktopDisplayNameField;
            }
            set
            {
                this.desktopDisplayNameField = value;
                this.RaisePropertyChanged("desktopDisplayName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=4)]
        public string applicationName
        {
            get
            {
                return this.applicationNameField;
            }
            set
            {
                this.applicationNameField = value;
                this.RaisePropertyChanged("applicationName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=5)]
        public string applicationDisplayName
        {
            get
            {
                return this.applicationDisplayNameField;
            }
            set
            {
                this.applicationDisplayNameField = value;
                this.RaisePropertyChanged("applicationDisplayName");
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
        public string machineGuid
        {
            get
            {
                return this.machineGuidField;
            }
            set
            {
                this.machineGuidField = value;
                this.RaisePropertyChanged("machineGuid");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=8)]
        public string farmName
        {
            get
            {
                return this.farmNameField;
            }
            set
            {
                this.farmNameField = value;
                this.RaisePropertyChanged("farmName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=9)]
        public string farmDisplayName
        {
            get
            {
                return this.farmDisplayNameField;
            }
            set
            {
                this.farmDisplayNameField = value;
                this.RaisePropertyChanged("farmDisplayName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=10)]
        public string endUserDisplayName
        {
            get
            {
                return this.endUserDisplayNameField;
            }
            set
            {
                this.endUserDisplayNameField = value;
                this.RaisePropertyChanged("endUserDisplayName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=11)]
        public string thinappDisplayName
        {
            get
            {
                return this.thinappDisplayNameField;
            }
            set
            {
                this.thinappDisplayNameField = value;
                this.RaisePropertyChanged("thinappDisplayName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=12)]
        public int processId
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
        [XmlIgnore]
        public bool processIdSpecified
        {
            get
            {
                return this.processIdFieldSpecified;
            }
            set
            {
                this.processIdFieldSpecified = value;
                this.RaisePropertyChanged("processIdSpecified");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=13)]
        public string processName
        {
            get
            {
                return this.processNameField;
            }
            set
            {
                this.processNameField = value;
                this.RaisePropertyChanged("processName");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=14)]
        public string remoteApplicationDescription
        {
            get
            {
                return this.remoteApplicationDescriptionField;
            }
            set
            {
                this.remoteApplicationDescriptionField = value;
                this.RaisePropertyChanged("remoteApplicationDescription");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=15)]
        public string remoteApplicationId
        {
            get
            {
                return this.remoteApplicationIdField;
            }
            set
            {
                this.remoteApplicationIdField = value;
                this.RaisePropertyChanged("remoteApplicationId");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=16)]
        public string persistentDiskName
        {
            get
            {
                return this.persistentDiskNameField;
            }
            set
            {
                this.persistentDiskNameField = value;
                this.RaisePropertyChanged("persistentDiskName");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class EventDatabaseInfo : DynamicData
    {
        
        private bool eventDatabaseSetField;
        
        private EventDatabaseSettings databaseField;
        
        private EventDatabaseEventSettings settingsField;
        
        /// <remarks/>
        [XmlElement(Order=0)]
        public bool eventDatabaseSet
        {
            get
            {
                return this.eventDatabaseSetField;
            }
            set
            {
                this.eventDatabaseSetField = value;
                this.RaisePropertyChanged("eventDatabaseSet");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public EventDatabaseSettings database
        {
            get
            {
                return this.databaseField;
            }
            set
            {
                this.databaseField = value;
                this.RaisePropertyChanged("database");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public EventDatabaseEventSettings settings
        {
            get
            {
                return this.settingsField;
            }
            set
            {
                this.settingsField = value;
                this.RaisePropertyChanged("settings");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class EventDatabaseSettings : DynamicData
    {
        
        private string serverField;
        
        private string typeField;
        
        private int portField;
        
        private string nameField;
        
        private string userNameField;
        
        private SecureString passwordField;
        
        private string tablePrefixField;
        
        private int queryTimeoutField;
        
        private bool queryTimeoutFieldSpecified;
        
        /// <remarks/>
        [XmlElement(Order=0)]
        public string server
        {
            get
            {
                return this.serverField;
            }
            set
            {
                this.serverField = value;
                this.RaisePropertyChanged("server");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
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
        [XmlElement(Order=2)]
        public int port
        {
            get
            {
                return this.portField;
            }
            set
            {
                this.portField = value;
                this.RaisePropertyChanged("port");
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
        
        /// <remarks/>
        [XmlElement(Order=5)]
        public SecureString password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
                this.RaisePropertyChanged("password");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=6)]
        public string tablePrefix
        {
            get
            {
                return this.tablePrefixField;
            }
            set
            {
                this.tablePrefixField = value;
                this.RaisePropertyChanged("tablePrefix");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=7)]
        public int queryTimeout
        {
            get
            {
                return this.queryTimeoutField;
            }
            set
            {
                this.queryTimeoutField = value;
                this.RaisePropertyChanged("queryTimeout");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool queryTimeoutSpecified
        {
            get
            {
                return this.queryTimeoutFieldSpecified;
            }
            set
            {
                this.queryTimeoutFieldSpecified = value;
                this.RaisePropertyChanged("queryTimeoutSpecified");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.2612.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vdi")]
    public class EventDatabaseEventSettings : DynamicData
    {
        
        private string showEventsForTimeField;
        
        private int classifyEventsAsNewForDaysField;
        
        private int adminEventsCountField;
        
        private bool adminEventsCountFieldSpecified;
        
        /// <remarks/>
        [XmlElement(Order=0)]
        public string showEventsForTime
        {
            get
            {
                return this.showEventsForTimeField;
            }
            set
            {
                this.showEventsForTimeField = value;
                this.RaisePropertyChanged("showEventsForTime");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=1)]
        public int classifyEventsAsNewForDays
        {
            get
            {
                return this.classifyEventsAsNewForDaysField;
            }
            set
            {
                this.classifyEventsAsNewForDaysField = value;
                this.RaisePropertyChanged("classifyEventsAsNewForDays");
            }
        }
        
        /// <remarks/>
        [XmlElement(Order=2)]
        public int adminEventsCount
        {
            get
            {
                return this.adminEventsCountField;
            }
            set
            {
                this.adminEventsCountField = value;
                this.RaisePropertyChanged("adminEventsCount");
            }
        }
        
        /// <remarks/>
        [XmlIgnore]
        public bool adminEventsCountSpecified
        {
            get
            {
                return this.adminEventsCountFieldSpecified;
            }
            set
            {
                this.adminEventsCountFieldSpecified = value;
                this.RaisePropertyChanged("adminEventsCountSpecified");
            }
        }
    }
}
