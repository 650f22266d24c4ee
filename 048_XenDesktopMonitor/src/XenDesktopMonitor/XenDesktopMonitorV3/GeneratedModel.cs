namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System.Data.Services.Common;
    using System.CodeDom.Compiler;
    
    
    /// <summary>
    /// There are no comments for XenDesktopMonitor.XenDesktopMonitorV3.DirectorAgent in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [EntitySetAttribute("DirectorAgent")]
    [DataServiceKeyAttribute("Id")]
    public class DirectorAgent : global::System.ComponentModel.INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _Id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _ResourceLocationId;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ResourceLocationName;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Fqdn;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _Component;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ComponentId;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ComponentStatus;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _PrivateKey;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _EncryptionKey;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Nullable<System.DateTime> _LastCollectionDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Nullable<int> _LastCollectionStatus;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Version;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _CreatedBy;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ModifiedBy;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ModifiedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static DirectorAgent CreateDirectorAgent(System.Guid ID, System.Guid resourceLocationId, string fqdn, int component, System.DateTime createdDate, System.DateTime modifiedDate)
        {
            DirectorAgent directorAgent = new DirectorAgent();
            directorAgent.Id = ID;
            directorAgent.ResourceLocationId = resourceLocationId;
            directorAgent.Fqdn = fqdn;
            directorAgent.Component = component;
            directorAgent.CreatedDate = createdDate;
            directorAgent.ModifiedDate = modifiedDate;
            return directorAgent;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// There are no comments for Property ResourceLocationId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid ResourceLocationId
        {
            get
            {
                return this._ResourceLocationId;
            }
            set
            {
                this._ResourceLocationId = value;
                this.OnPropertyChanged("ResourceLocationId");
            }
        }
        /// <summary>
        /// There are no comments for Property ResourceLocationName in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ResourceLocationName
        {
            get
            {
                return this._ResourceLocationName;
            }
            set
            {
                this._ResourceLocationName = value;
                this.OnPropertyChanged("ResourceLocationName");
            }
        }
        /// <summary>
        /// There are no comments for Property Fqdn in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Fqdn
        {
            get
            {
                return this._Fqdn;
            }
            set
            {
                this._Fqdn = value;
                this.OnPropertyChanged("Fqdn");
            }
        }
        /// <summary>
        /// There are no comments for Property Component in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int Component
        {
            get
            {
                return this._Component;
            }
            set
            {
                this._Component = value;
                this.OnPropertyChanged("Component");
            }
        }
        /// <summary>
        /// There are no comments for Property ComponentId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ComponentId
        {
            get
            {
                return this._ComponentId;
            }
            set
            {
                this._ComponentId = value;
                this.OnPropertyChanged("ComponentId");
            }
        }
        /// <summary>
        /// There are no comments for Property ComponentStatus in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ComponentStatus
        {
            get
            {
                return this._ComponentStatus;
            }
            set
            {
                this._ComponentStatus = value;
                this.OnPropertyChanged("ComponentStatus");
            }
        }
        /// <summary>
        /// There are no comments for Property PrivateKey in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string PrivateKey
        {
            get
            {
                return this._PrivateKey;
            }
            set
            {
                this._PrivateKey = value;
                this.OnPropertyChanged("PrivateKey");
            }
        }
        /// <summary>
        /// There are no comments for Property EncryptionKey in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string EncryptionKey
        {
            get
            {
                return this._EncryptionKey;
            }
            set
            {
                this._EncryptionKey = value;
                this.OnPropertyChanged("EncryptionKey");
            }
        }
        /// <summary>
        /// There are no comments for Property LastCollectionDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Nullable<System.DateTime> LastCollectionDate
        {
            get
            {
                return this._LastCollectionDate;
            }
            set
            {
                this._LastCollectionDate = value;
                this.OnPropertyChanged("LastCollectionDate");
            }
        }
        /// <summary>
        /// There are no comments for Property LastCollectionStatus in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Nullable<int> LastCollectionStatus
        {
            get
            {
                return this._LastCollectionStatus;
            }
            set
            {
                this._LastCollectionStatus = value;
                this.OnPropertyChanged("LastCollectionStatus");
            }
        }
        /// <summary>
        /// There are no comments for Property Version in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Version
        {
            get
            {
                return this._Version;
            }
            set
            {
                this._Version = value;
                this.OnPropertyChanged("Version");
            }
        }
        /// <summary>
        /// There are no comments for Property CreatedBy in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string CreatedBy
        {
            get
            {
                return this._CreatedBy;
            }
            set
            {
                this._CreatedBy = value;
                this.OnPropertyChanged("CreatedBy");
            }
        }
        /// <summary>
        /// There are no comments for Property ModifiedBy in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ModifiedBy
        {
            get
            {
                return this._ModifiedBy;
            }
            set
            {
                this._ModifiedBy = value;
                this.OnPropertyChanged("ModifiedBy");
            }
        }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
                this.OnPropertyChanged("CreatedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
                this.OnPropertyChanged("ModifiedDate");
            }
        }
        /// <summary>
        /// This event is raised when the value of the property is changed
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is invoked when the value of the property is changed
        /// </summary>
        /// <param name="property"> The property which value is changed</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
    /// <summary>
    /// There are no comments for XenDesktopMonitor.XenDesktopMonitorV3.DirectorAgentCommandsHistory in the schema.
    /// </summary>
    /// <KeyProperties>
    /// AgentId
    /// Attribute
    /// </KeyProperties>
    [EntitySetAttribute("DirectorAgentCommandsHistory")]
    [DataServiceKeyAttribute("AgentId", "Attribute")]
    public class DirectorAgentCommandsHistory : global::System.ComponentModel.INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _AgentId;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Attribute;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _Value;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CollectedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ExpiryDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static DirectorAgentCommandsHistory CreateDirectorAgentCommandsHistory(System.Guid agentId, string attribute, string value, System.DateTime collectedDate, System.DateTime expiryDate)
        {
            DirectorAgentCommandsHistory directorAgentCommandsHistory = new DirectorAgentCommandsHistory();
            directorAgentCommandsHistory.AgentId = agentId;
            directorAgentCommandsHistory.Attribute = attribute;
            directorAgentCommandsHistory.Value = value;
            directorAgentCommandsHistory.CollectedDate = collectedDate;
            directorAgentCommandsHistory.ExpiryDate = expiryDate;
            return directorAgentCommandsHistory;
        }
        /// <summary>
        /// There are no comments for Property AgentId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid AgentId
        {
            get
            {
                return this._AgentId;
            }
            set
            {
                this._AgentId = value;
                this.OnPropertyChanged("AgentId");
            }
        }
        /// <summary>
        /// There are no comments for Property Attribute in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Attribute
        {
            get
            {
                return this._Attribute;
            }
            set
            {
                this._Attribute = value;
                this.OnPropertyChanged("Attribute");
            }
        }
        /// <summary>
        /// There are no comments for Property Value in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string Value
        {
            get
            {
                return this._Value;
            }
            set
            {
                this._Value = value;
                this.OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// There are no comments for Property CollectedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CollectedDate
        {
            get
            {
                return this._CollectedDate;
            }
            set
            {
                this._CollectedDate = value;
                this.OnPropertyChanged("CollectedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property ExpiryDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime ExpiryDate
        {
            get
            {
                return this._ExpiryDate;
            }
            set
            {
                this._ExpiryDate = value;
                this.OnPropertyChanged("ExpiryDate");
            }
        }
        /// <summary>
        /// This event is raised when the value of the property is changed
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is invoked when the value of the property is changed
        /// </summary>
        /// <param name="property"> The property which value is changed</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
    /// <summary>
    /// There are no comments for XenDesktopMonitor.XenDesktopMonitorV3.FailureLogSummary in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [EntitySetAttribute("FailureLogSummaries")]
    [DataServiceKeyAttribute("Id")]
    public class FailureLogSummary : global::System.ComponentModel.INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private long _Id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _SummaryDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _DesktopGroupId;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _FailureCategory;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _FailureCode;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _FailureCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _Granularity;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ModifiedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private DesktopGroup _DesktopGroup;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static FailureLogSummary CreateFailureLogSummary(long ID, System.DateTime summaryDate, System.Guid desktopGroupId, int failureCategory, int failureCode, int failureCount, int granularity, System.DateTime createdDate, System.DateTime modifiedDate)
        {
            FailureLogSummary failureLogSummary = new FailureLogSummary();
            failureLogSummary.Id = ID;
            failureLogSummary.SummaryDate = summaryDate;
            failureLogSummary.DesktopGroupId = desktopGroupId;
            failureLogSummary.FailureCategory = failureCategory;
            failureLogSummary.FailureCode = failureCode;
            failureLogSummary.FailureCount = failureCount;
            failureLogSummary.Granularity = granularity;
            failureLogSummary.CreatedDate = createdDate;
            failureLogSummary.ModifiedDate = modifiedDate;
            return failureLogSummary;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public long Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// There are no comments for Property SummaryDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime SummaryDate
        {
            get
            {
                return this._SummaryDate;
            }
            set
            {
                this._SummaryDate = value;
                this.OnPropertyChanged("SummaryDate");
            }
        }
        /// <summary>
        /// There are no comments for Property DesktopGroupId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid DesktopGroupId
        {
            get
            {
                return this._DesktopGroupId;
            }
            set
            {
                this._DesktopGroupId = value;
                this.OnPropertyChanged("DesktopGroupId");
            }
        }
        /// <summary>
        /// There are no comments for Property FailureCategory in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int FailureCategory
        {
            get
            {
                return this._FailureCategory;
            }
            set
            {
                this._FailureCategory = value;
                this.OnPropertyChanged("FailureCategory");
            }
        }
        /// <summary>
        /// There are no comments for Property FailureCode in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int FailureCode
        {
            get
            {
                return this._FailureCode;
            }
            set
            {
                this._FailureCode = value;
                this.OnPropertyChanged("FailureCode");
            }
        }
        /// <summary>
        /// There are no comments for Property FailureCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int FailureCount
        {
            get
            {
                return this._FailureCount;
            }
            set
            {
                this._FailureCount = value;
                this.OnPropertyChanged("FailureCount");
            }
        }
        /// <summary>
        /// There are no comments for Property Granularity in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int Granularity
        {
            get
            {
                return this._Granularity;
            }
            set
            {
                this._Granularity = value;
                this.OnPropertyChanged("Granularity");
            }
        }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
                this.OnPropertyChanged("CreatedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
                this.OnPropertyChanged("ModifiedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property DesktopGroup in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public DesktopGroup DesktopGroup
        {
            get
            {
                return this._DesktopGroup;
            }
            set
            {
                this._DesktopGroup = value;
                this.OnPropertyChanged("DesktopGroup");
            }
        }
        /// <summary>
        /// This event is raised when the value of the property is changed
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is invoked when the value of the property is changed
        /// </summary>
        /// <param name="property"> The property which value is changed</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
    /// <summary>
    /// There are no comments for XenDesktopMonitor.XenDesktopMonitorV3.LhcReport in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [EntitySetAttribute("LhcReport")]
    [DataServiceKeyAttribute("Id")]
    public class LhcReport : global::System.ComponentModel.INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private long _Id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _StartDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _EndDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SessionBrokeredCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _ReconnectedSessionCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _MachineInZoneCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _MachineRegisteredCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ZoneName;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private string _ControllerName;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static LhcReport CreateLhcReport(long ID, System.DateTime startDate, System.DateTime endDate, int sessionBrokeredCount, int reconnectedSessionCount, int machineInZoneCount, int machineRegisteredCount, string zoneName, string controllerName)
        {
            LhcReport lhcReport = new LhcReport();
            lhcReport.Id = ID;
            lhcReport.StartDate = startDate;
            lhcReport.EndDate = endDate;
            lhcReport.SessionBrokeredCount = sessionBrokeredCount;
            lhcReport.ReconnectedSessionCount = reconnectedSessionCount;
            lhcReport.MachineInZoneCount = machineInZoneCount;
            lhcReport.MachineRegisteredCount = machineRegisteredCount;
            lhcReport.ZoneName = zoneName;
            lhcReport.ControllerName = controllerName;
            return lhcReport;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public long Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// There are no comments for Property StartDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime StartDate
        {
            get
            {
                return this._StartDate;
            }
            set
            {
                this._StartDate = value;
                this.OnPropertyChanged("StartDate");
            }
        }
        /// <summary>
        /// There are no comments for Property EndDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime EndDate
        {
            get
            {
                return this._EndDate;
            }
            set
            {
                this._EndDate = value;
                this.OnPropertyChanged("EndDate");
            }
        }
        /// <summary>
        /// There are no comments for Property SessionBrokeredCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SessionBrokeredCount
        {
            get
            {
                return this._SessionBrokeredCount;
            }
            set
            {
                this._SessionBrokeredCount = value;
                this.OnPropertyChanged("SessionBrokeredCount");
            }
        }
        /// <summary>
        /// There are no comments for Property ReconnectedSessionCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int ReconnectedSessionCount
        {
            get
            {
                return this._ReconnectedSessionCount;
            }
            set
            {
                this._ReconnectedSessionCount = value;
                this.OnPropertyChanged("ReconnectedSessionCount");
            }
        }
        /// <summary>
        /// There are no comments for Property MachineInZoneCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int MachineInZoneCount
        {
            get
            {
                return this._MachineInZoneCount;
            }
            set
            {
                this._MachineInZoneCount = value;
                this.OnPropertyChanged("MachineInZoneCount");
            }
        }
        /// <summary>
        /// There are no comments for Property MachineRegisteredCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int MachineRegisteredCount
        {
            get
            {
                return this._MachineRegisteredCount;
            }
            set
            {
                this._MachineRegisteredCount = value;
                this.OnPropertyChanged("MachineRegisteredCount");
            }
        }
        /// <summary>
        /// There are no comments for Property ZoneName in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ZoneName
        {
            get
            {
                return this._ZoneName;
            }
            set
            {
                this._ZoneName = value;
                this.OnPropertyChanged("ZoneName");
            }
        }
        /// <summary>
        /// There are no comments for Property ControllerName in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public string ControllerName
        {
            get
            {
                return this._ControllerName;
            }
            set
            {
                this._ControllerName = value;
                this.OnPropertyChanged("ControllerName");
            }
        }
        /// <summary>
        /// This event is raised when the value of the property is changed
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is invoked when the value of the property is changed
        /// </summary>
        /// <param name="property"> The property which value is changed</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
    /// <summary>
    /// There are no comments for XenDesktopMonitor.XenDesktopMonitorV3.LoadIndexSummary in the schema.
    /// </summary>
    /// <KeyProperties>
    /// Id
    /// </KeyProperties>
    [EntitySetAttribute("LoadIndexSummaries")]
    [DataServiceKeyAttribute("Id")]
    public class LoadIndexSummary : global::System.ComponentModel.INotifyPropertyChanged
    {
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private long _Id;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _SummaryDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.Guid _MachineId;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumLoadIndex;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumCpu;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumNetwork;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumDisk;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumMemory;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _SumSessionCount;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private int _Granularity;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ModifiedDate;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        private Machine _Machine;
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public static LoadIndexSummary CreateLoadIndexSummary(long ID, System.DateTime summaryDate, System.Guid machineId, int sumCount, int sumLoadIndex, int sumCpu, int sumNetwork, int sumDisk, int sumMemory, int sumSessionCount, int granularity, System.DateTime createdDate, System.DateTime modifiedDate)
        {
            LoadIndexSummary loadIndexSummary = new LoadIndexSummary();
            loadIndexSummary.Id = ID;
            loadIndexSummary.SummaryDate = summaryDate;
            loadIndexSummary.MachineId = machineId;
            loadIndexSummary.SumCount = sumCount;
            loadIndexSummary.SumLoadIndex = sumLoadIndex;
            loadIndexSummary.SumCpu = sumCpu;
            loadIndexSummary.SumNetwork = sumNetwork;
            loadIndexSummary.SumDisk = sumDisk;
            loadIndexSummary.SumMemory = sumMemory;
            loadIndexSummary.SumSessionCount = sumSessionCount;
            loadIndexSummary.Granularity = granularity;
            loadIndexSummary.CreatedDate = createdDate;
            loadIndexSummary.ModifiedDate = modifiedDate;
            return loadIndexSummary;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public long Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
                this.OnPropertyChanged("Id");
            }
        }
        /// <summary>
        /// There are no comments for Property SummaryDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime SummaryDate
        {
            get
            {
                return this._SummaryDate;
            }
            set
            {
                this._SummaryDate = value;
                this.OnPropertyChanged("SummaryDate");
            }
        }
        /// <summary>
        /// There are no comments for Property MachineId in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.Guid MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
                this.OnPropertyChanged("MachineId");
            }
        }
        /// <summary>
        /// There are no comments for Property SumCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumCount
        {
            get
            {
                return this._SumCount;
            }
            set
            {
                this._SumCount = value;
                this.OnPropertyChanged("SumCount");
            }
        }
        /// <summary>
        /// There are no comments for Property SumLoadIndex in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumLoadIndex
        {
            get
            {
                return this._SumLoadIndex;
            }
            set
            {
                this._SumLoadIndex = value;
                this.OnPropertyChanged("SumLoadIndex");
            }
        }
        /// <summary>
        /// There are no comments for Property SumCpu in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumCpu
        {
            get
            {
                return this._SumCpu;
            }
            set
            {
                this._SumCpu = value;
                this.OnPropertyChanged("SumCpu");
            }
        }
        /// <summary>
        /// There are no comments for Property SumNetwork in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumNetwork
        {
            get
            {
                return this._SumNetwork;
            }
            set
            {
                this._SumNetwork = value;
                this.OnPropertyChanged("SumNetwork");
            }
        }
        /// <summary>
        /// There are no comments for Property SumDisk in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumDisk
        {
            get
            {
                return this._SumDisk;
            }
            set
            {
                this._SumDisk = value;
                this.OnPropertyChanged("SumDisk");
            }
        }
        /// <summary>
        /// There are no comments for Property SumMemory in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumMemory
        {
            get
            {
                return this._SumMemory;
            }
            set
            {
                this._SumMemory = value;
                this.OnPropertyChanged("SumMemory");
            }
        }
        /// <summary>
        /// There are no comments for Property SumSessionCount in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int SumSessionCount
        {
            get
            {
                return this._SumSessionCount;
            }
            set
            {
                this._SumSessionCount = value;
                this.OnPropertyChanged("SumSessionCount");
            }
        }
        /// <summary>
        /// There are no comments for Property Granularity in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public int Granularity
        {
            get
            {
                return this._Granularity;
            }
            set
            {
                this._Granularity = value;
                this.OnPropertyChanged("Granularity");
            }
        }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
                this.OnPropertyChanged("CreatedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public System.DateTime ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
                this.OnPropertyChanged("ModifiedDate");
            }
        }
        /// <summary>
        /// There are no comments for Property Machine in the schema.
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public Machine Machine
        {
            get
            {
                return this._Machine;
            }
            set
            {
                this._Machine = value;
                this.OnPropertyChanged("Machine");
            }
        }
        /// <summary>
        /// This event is raised when the value of the property is changed
        /// </summary>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is invoked when the value of the property is changed
        /// </summary>
        /// <param name="property"> The property which value is changed</param>
        [GeneratedCodeAttribute("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }
    }
}
