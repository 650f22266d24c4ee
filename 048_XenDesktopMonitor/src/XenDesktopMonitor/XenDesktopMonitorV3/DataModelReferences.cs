namespace XenDesktopMonitor.XenDesktopMonitorV3
{
    using System;
    using System.ComponentModel;
    using System.Data.Services.Common;
    using System.CodeDom.Compiler;

    
    [EntitySetAttribute("ProbeResults")]
    [DataServiceKeyAttribute("Id")]
    public class ProbeResult : INotifyPropertyChanged
    {
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private long _Id;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private long _ProbeLogId;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _StageId;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private bool _StageResult;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private string _StageLog;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _StageTimeTaken;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private ProbeLog _ProbeLog;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private ProbeStage _ProbeStage;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static ProbeResult CreateProbeResult(long ID, long probeLogId, int stageId, bool stageResult, int stageTimeTaken, System.DateTime createdDate)
        {
            ProbeResult probeResult = new ProbeResult();
            probeResult.Id = ID;
            probeResult.ProbeLogId = probeLogId;
            probeResult.StageId = stageId;
            probeResult.StageResult = stageResult;
            probeResult.StageTimeTaken = stageTimeTaken;
            probeResult.CreatedDate = createdDate;
            return probeResult;
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public long ProbeLogId
        {
            get
            {
                return this._ProbeLogId;
            }
            set
            {
                this._ProbeLogId = value;
                this.OnPropertyChanged("ProbeLogId");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int StageId
        {
            get
            {
                return this._StageId;
            }
            set
            {
                this._StageId = value;
                this.OnPropertyChanged("StageId");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public bool StageResult
        {
            get
            {
                return this._StageResult;
            }
            set
            {
                this._StageResult = value;
                this.OnPropertyChanged("StageResult");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public string StageLog
        {
            get
            {
                return this._StageLog;
            }
            set
            {
                this._StageLog = value;
                this.OnPropertyChanged("StageLog");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int StageTimeTaken
        {
            get
            {
                return this._StageTimeTaken;
            }
            set
            {
                this._StageTimeTaken = value;
                this.OnPropertyChanged("StageTimeTaken");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public ProbeLog ProbeLog
        {
            get
            {
                return this._ProbeLog;
            }
            set
            {
                this._ProbeLog = value;
                this.OnPropertyChanged("ProbeLog");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public ProbeStage ProbeStage
        {
            get
            {
                return this._ProbeStage;
            }
            set
            {
                this._ProbeStage = value;
                this.OnPropertyChanged("ProbeStage");
            }
        }

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    [EntitySetAttribute("ProbeRuleEndpoints")]
    [DataServiceKeyAttribute(new string[] {
            "EndPointId",
            "RuleId"})]
    public class ProbeRuleEndPoint : INotifyPropertyChanged
    {
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _RuleId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _EndPointId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private ProbeEndPoint _ProbeEndPoint;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private ProbeRule _ProbeRule;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static ProbeRuleEndPoint CreateProbeRuleEndPoint(int ruleId, int endPointId)
        {
            ProbeRuleEndPoint probeRuleEndPoint = new ProbeRuleEndPoint();
            probeRuleEndPoint.RuleId = ruleId;
            probeRuleEndPoint.EndPointId = endPointId;
            return probeRuleEndPoint;
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int RuleId
        {
            get
            {
                return this._RuleId;
            }
            set
            {
                this._RuleId = value;
                this.OnPropertyChanged("RuleId");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int EndPointId
        {
            get
            {
                return this._EndPointId;
            }
            set
            {
                this._EndPointId = value;
                this.OnPropertyChanged("EndPointId");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public ProbeEndPoint ProbeEndPoint
        {
            get
            {
                return this._ProbeEndPoint;
            }
            set
            {
                this._ProbeEndPoint = value;
                this.OnPropertyChanged("ProbeEndPoint");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public ProbeRule ProbeRule
        {
            get
            {
                return this._ProbeRule;
            }
            set
            {
                this._ProbeRule = value;
                this.OnPropertyChanged("ProbeRule");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    [EntitySetAttribute("ProbeRuleApplications")]
    [DataServiceKeyAttribute(new string[] {
            "ApplicationId",
            "RuleId"})]
    public class ProbeRuleApplication : INotifyPropertyChanged
    {
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private int _RuleId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.Guid _ApplicationId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Application _Application;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private ProbeRule _ProbeRule;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static ProbeRuleApplication CreateProbeRuleApplication(int ruleId, System.Guid applicationId)
        {
            ProbeRuleApplication probeRuleApplication = new ProbeRuleApplication();
            probeRuleApplication.RuleId = ruleId;
            probeRuleApplication.ApplicationId = applicationId;
            return probeRuleApplication;
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public int RuleId
        {
            get
            {
                return this._RuleId;
            }
            set
            {
                this._RuleId = value;
                this.OnPropertyChanged("RuleId");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public System.Guid ApplicationId
        {
            get
            {
                return this._ApplicationId;
            }
            set
            {
                this._ApplicationId = value;
                this.OnPropertyChanged("ApplicationId");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Application Application
        {
            get
            {
                return this._Application;
            }
            set
            {
                this._Application = value;
                this.OnPropertyChanged("Application");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public ProbeRule ProbeRule
        {
            get
            {
                return this._ProbeRule;
            }
            set
            {
                this._ProbeRule = value;
                this.OnPropertyChanged("ProbeRule");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }

    [EntitySetAttribute("ResourceUtilization")]
    [DataServiceKeyAttribute(new string[] {
            "CollectedDate",
            "MachineId"})]
    public class ResourceUtilization : INotifyPropertyChanged
    {
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.Guid _MachineId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CollectedDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _PercentCpu;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _UsedMemory;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _TotalMemory;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private short _SessionCount;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ModifiedDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.Guid _DesktopGroupId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _AvgIcaRttInMs;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DesktopGroup _DesktopGroup;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Machine _Machine;
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static ResourceUtilization CreateResourceUtilization(System.Guid machineId, System.DateTime collectedDate, double percentCpu, double usedMemory, double totalMemory, short sessionCount, System.DateTime createdDate, System.DateTime modifiedDate, System.Guid desktopGroupId)
        {
            ResourceUtilization resourceUtilization = new ResourceUtilization();
            resourceUtilization.MachineId = machineId;
            resourceUtilization.CollectedDate = collectedDate;
            resourceUtilization.PercentCpu = percentCpu;
            resourceUtilization.UsedMemory = usedMemory;
            resourceUtilization.TotalMemory = totalMemory;
            resourceUtilization.SessionCount = sessionCount;
            resourceUtilization.CreatedDate = createdDate;
            resourceUtilization.ModifiedDate = modifiedDate;
            resourceUtilization.DesktopGroupId = desktopGroupId;
            return resourceUtilization;
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double PercentCpu
        {
            get
            {
                return this._PercentCpu;
            }
            set
            {
                this._PercentCpu = value;
                this.OnPropertyChanged("PercentCpu");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double UsedMemory
        {
            get
            {
                return this._UsedMemory;
            }
            set
            {
                this._UsedMemory = value;
                this.OnPropertyChanged("UsedMemory");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double TotalMemory
        {
            get
            {
                return this._TotalMemory;
            }
            set
            {
                this._TotalMemory = value;
                this.OnPropertyChanged("TotalMemory");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public short SessionCount
        {
            get
            {
                return this._SessionCount;
            }
            set
            {
                this._SessionCount = value;
                this.OnPropertyChanged("SessionCount");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> AvgIcaRttInMs
        {
            get
            {
                return this._AvgIcaRttInMs;
            }
            set
            {
                this._AvgIcaRttInMs = value;
                this.OnPropertyChanged("AvgIcaRttInMs");
            }
        }
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
    
    [EntitySetAttribute("ResourceUtilizationSummary")]
    [DataServiceKeyAttribute(new string[] {
            "Granularity",
            "MachineId",
            "SummaryDate"})]
    public class ResourceUtilizationSummary : INotifyPropertyChanged
    {
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.Guid _MachineId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private short _Granularity;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _SummaryDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.Guid _DesktopGroupId;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _AvgPercentCpu;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _PeakPercentCpu;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _AvgUsedMemory;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _PeakUsedMemory;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private double _AvgTotalMemory;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private short _TotalSessionCount;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _AvgIcaRttInMs;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<int> _AvgLogOnDurationInMs;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _UptimeInMinutes;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _UpTimeWithoutSessionInMinutes;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _DisconnectTimeInMinutes;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Nullable<short> _IdleTimeInMinutes;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _CreatedDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private System.DateTime _ModifiedDate;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private DesktopGroup _DesktopGroup;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        private Machine _Machine;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public static ResourceUtilizationSummary CreateResourceUtilizationSummary(System.Guid machineId, short granularity, System.DateTime summaryDate, System.Guid desktopGroupId, double avgPercentCpu, double peakPercentCpu, double avgUsedMemory, double peakUsedMemory, double avgTotalMemory, short totalSessionCount, System.DateTime createdDate, System.DateTime modifiedDate)
        {
            ResourceUtilizationSummary resourceUtilizationSummary = new ResourceUtilizationSummary();
            resourceUtilizationSummary.MachineId = machineId;
            resourceUtilizationSummary.Granularity = granularity;
            resourceUtilizationSummary.SummaryDate = summaryDate;
            resourceUtilizationSummary.DesktopGroupId = desktopGroupId;
            resourceUtilizationSummary.AvgPercentCpu = avgPercentCpu;
            resourceUtilizationSummary.PeakPercentCpu = peakPercentCpu;
            resourceUtilizationSummary.AvgUsedMemory = avgUsedMemory;
            resourceUtilizationSummary.PeakUsedMemory = peakUsedMemory;
            resourceUtilizationSummary.AvgTotalMemory = avgTotalMemory;
            resourceUtilizationSummary.TotalSessionCount = totalSessionCount;
            resourceUtilizationSummary.CreatedDate = createdDate;
            resourceUtilizationSummary.ModifiedDate = modifiedDate;
            return resourceUtilizationSummary;
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public short Granularity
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double AvgPercentCpu
        {
            get
            {
                return this._AvgPercentCpu;
            }
            set
            {
                this._AvgPercentCpu = value;
                this.OnPropertyChanged("AvgPercentCpu");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double PeakPercentCpu
        {
            get
            {
                return this._PeakPercentCpu;
            }
            set
            {
                this._PeakPercentCpu = value;
                this.OnPropertyChanged("PeakPercentCpu");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double AvgUsedMemory
        {
            get
            {
                return this._AvgUsedMemory;
            }
            set
            {
                this._AvgUsedMemory = value;
                this.OnPropertyChanged("AvgUsedMemory");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double PeakUsedMemory
        {
            get
            {
                return this._PeakUsedMemory;
            }
            set
            {
                this._PeakUsedMemory = value;
                this.OnPropertyChanged("PeakUsedMemory");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public double AvgTotalMemory
        {
            get
            {
                return this._AvgTotalMemory;
            }
            set
            {
                this._AvgTotalMemory = value;
                this.OnPropertyChanged("AvgTotalMemory");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public short TotalSessionCount
        {
            get
            {
                return this._TotalSessionCount;
            }
            set
            {
                this._TotalSessionCount = value;
                this.OnPropertyChanged("TotalSessionCount");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> AvgIcaRttInMs
        {
            get
            {
                return this._AvgIcaRttInMs;
            }
            set
            {
                this._AvgIcaRttInMs = value;
                this.OnPropertyChanged("AvgIcaRttInMs");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<int> AvgLogOnDurationInMs
        {
            get
            {
                return this._AvgLogOnDurationInMs;
            }
            set
            {
                this._AvgLogOnDurationInMs = value;
                this.OnPropertyChanged("AvgLogOnDurationInMs");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> UptimeInMinutes
        {
            get
            {
                return this._UptimeInMinutes;
            }
            set
            {
                this._UptimeInMinutes = value;
                this.OnPropertyChanged("UptimeInMinutes");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> UpTimeWithoutSessionInMinutes
        {
            get
            {
                return this._UpTimeWithoutSessionInMinutes;
            }
            set
            {
                this._UpTimeWithoutSessionInMinutes = value;
                this.OnPropertyChanged("UpTimeWithoutSessionInMinutes");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> DisconnectTimeInMinutes
        {
            get
            {
                return this._DisconnectTimeInMinutes;
            }
            set
            {
                this._DisconnectTimeInMinutes = value;
                this.OnPropertyChanged("DisconnectTimeInMinutes");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public Nullable<short> IdleTimeInMinutes
        {
            get
            {
                return this._IdleTimeInMinutes;
            }
            set
            {
                this._IdleTimeInMinutes = value;
                this.OnPropertyChanged("IdleTimeInMinutes");
            }
        }
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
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

        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        public event PropertyChangedEventHandler PropertyChanged;
        
        [GeneratedCode("System.Data.Services.Design", "1.0.0")]
        protected virtual void OnPropertyChanged(string property)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }
}
