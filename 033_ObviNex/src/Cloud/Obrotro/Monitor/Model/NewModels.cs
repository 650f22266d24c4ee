using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public class Hypervisor
    {

        public Hypervisor()
        {
        }

        /// <summary>
        /// Fills only the value-type fields; Name and Machines stay null, so callers that enumerate
        /// Machines must check for null or assign a list first.
        /// </summary>
        public static Hypervisor CreateHypervisor(global::System.Guid ID, global::System.Int32 lifecycleState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            Hypervisor hypervisor = new global::Cloud.Obrotro.Monitor.Model.Hypervisor();
            hypervisor.Id = ID;
            hypervisor.LifecycleState = lifecycleState;
            hypervisor.CreatedDate = createdDate;
            hypervisor.ModifiedDate = modifiedDate;
            return hypervisor;
        }

        /// <summary>
        /// There are no comments for Id in the schema.
        /// </summary>
        public global::System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        private global::System.Guid _Id;

        /// <summary>
        /// There are no comments for Name in the schema.
        /// </summary>
        public global::System.String Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        private global::System.String _Name;

        /// <summary>
        /// There are no comments for LifecycleState in the schema.
        /// </summary>
        public global::System.Int32 LifecycleState
        {
            get
            {
                return this._LifecycleState;
            }
            set
            {
                this._LifecycleState = value;
            }
        }
        private global::System.Int32 _LifecycleState;

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
            }
        }
        private global::System.DateTimeOffset _CreatedDate;

        /// <summary>
        /// There are no comments for ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
            }
        }
        private global::System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// Not initialised by the constructor or the factory, so this is null rather than empty on
        /// a new hypervisor.
        /// </summary>
        public List<Machine> Machines { get; set; }
    }

    public class MachineFailureLog
    {

        public MachineFailureLog()
        {
        }

        /// <summary>
        /// Fills only the non-nullable fields; MachineId, FailureEndDate and Machine stay null, so
        /// the log is not tied to any machine until a caller sets them.
        /// </summary>
        public static MachineFailureLog CreateMachineFailureLog(global::System.Int64 ID, global::System.DateTimeOffset failureStartDate, global::System.Int32 faultState, global::System.Int32 lastDeregisteredCode, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            MachineFailureLog machineFailureLog = new global::Cloud.Obrotro.Monitor.Model.MachineFailureLog();
            machineFailureLog.Id = ID;
            machineFailureLog.FailureStartDate = failureStartDate;
            machineFailureLog.FaultState = faultState;
            machineFailureLog.LastDeregisteredCode = lastDeregisteredCode;
            machineFailureLog.CreatedDate = createdDate;
            machineFailureLog.ModifiedDate = modifiedDate;
            return machineFailureLog;
        }

        /// <summary>
        /// There are no comments for Id in the schema.
        /// </summary>
        public global::System.Int64 Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        private global::System.Int64 _Id;

        /// <summary>
        /// There are no comments for MachineId in the schema.
        /// </summary>
        public global::System.Guid? MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
            }
        }
        private global::System.Guid? _MachineId;

        /// <summary>
        /// There are no comments for FailureStartDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset FailureStartDate
        {
            get
            {
                return this._FailureStartDate;
            }
            set
            {
                this._FailureStartDate = value;
            }
        }
        private global::System.DateTimeOffset _FailureStartDate;

        /// <summary>
        /// There are no comments for FailureEndDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset? FailureEndDate
        {
            get
            {
                return this._FailureEndDate;
            }
            set
            {
                this._FailureEndDate = value;
            }
        }
        /// <summary>
        /// Null means the failure period has no recorded end; the factory never sets this, so a log
        /// built by CreateMachineFailureLog starts open-ended until a caller assigns an end date.
        /// </summary>
        private global::System.DateTimeOffset? _FailureEndDate;

        /// <summary>
        /// There are no comments for FaultState in the schema.
        /// </summary>
        public global::System.Int32 FaultState
        {
            get
            {
                return this._FaultState;
            }
            set
            {
                this._FaultState = value;
            }
        }
        private global::System.Int32 _FaultState;

        /// <summary>
        /// There are no comments for LastDeregisteredCode in the schema.
        /// </summary>
        public global::System.Int32 LastDeregisteredCode
        {
            get
            {
                return this._LastDeregisteredCode;
            }
            set
            {
                this._LastDeregisteredCode = value;
            }
        }
        private global::System.Int32 _LastDeregisteredCode;

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
            }
        }
        private global::System.DateTimeOffset _CreatedDate;

        /// <summary>
        /// There are no comments for ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
            }
        }
        private global::System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// The navigation reference and MachineId are set independently; neither setter updates the
        /// other, so code that links a log to a machine must keep Machine.Id and MachineId
        /// consistent itself.
        /// </summary>
        public Machine Machine { get; set; }
    }

    public class MachineHotfixLog
    {

        public MachineHotfixLog()
        {
        }

        /// <summary>
        /// Sets the change type and current state but leaves MachineId, HotfixId and both
        /// navigation references null; the caller must link the entry to a machine and a hotfix.
        /// </summary>
        public static MachineHotfixLog CreateMachineHotfixLog(global::System.Int64 ID, global::System.Int32 changeType, global::System.Boolean currentState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            MachineHotfixLog machineHotfixLog = new global::Cloud.Obrotro.Monitor.Model.MachineHotfixLog();
            machineHotfixLog.Id = ID;
            machineHotfixLog.ChangeType = changeType;
            machineHotfixLog.CurrentState = currentState;
            machineHotfixLog.CreatedDate = createdDate;
            machineHotfixLog.ModifiedDate = modifiedDate;
            return machineHotfixLog;
        }

        /// <summary>
        /// There are no comments for Id in the schema.
        /// </summary>
        public global::System.Int64 Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        private global::System.Int64 _Id;

        /// <summary>
        /// There are no comments for MachineId in the schema.
        /// </summary>
        public global::System.Guid? MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
            }
        }
        private global::System.Guid? _MachineId;

        /// <summary>
        /// There are no comments for HotfixId in the schema.
        /// </summary>
        public global::System.Guid? HotfixId
        {
            get
            {
                return this._HotfixId;
            }
            set
            {
                this._HotfixId = value;
            }
        }
        private global::System.Guid? _HotfixId;

        /// <summary>
        /// There are no comments for ChangeType in the schema.
        /// </summary>
        public global::System.Int32 ChangeType
        {
            get
            {
                return this._ChangeType;
            }
            set
            {
                this._ChangeType = value;
            }
        }
        private global::System.Int32 _ChangeType;

        /// <summary>
        /// There are no comments for CurrentState in the schema.
        /// </summary>
        public global::System.Boolean CurrentState
        {
            get
            {
                return this._CurrentState;
            }
            set
            {
                this._CurrentState = value;
            }
        }
        /// <summary>
        /// Non-nullable, so an entry built with the parameterless constructor reports false here
        /// until it is set explicitly.
        /// </summary>
        private global::System.Boolean _CurrentState;

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
            }
        }
        private global::System.DateTimeOffset _CreatedDate;

        /// <summary>
        /// There are no comments for ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
            }
        }
        private global::System.DateTimeOffset _ModifiedDate;
        public Machine Machine { get; set; }
        /// <summary>
        /// Independent of HotfixId; assigning one does not update the other, so both must be set
        /// together to keep the entry consistent.
        /// </summary>
        public Hotfix Hotfix { get; set; }
    }

    public class Hotfix
    {

        public Hotfix()
        {
        }

        /// <summary>
        /// Only the identifier and the two timestamps are required; every descriptive string field
        /// stays null, so display code must tolerate a hotfix with no name, article or version.
        /// </summary>
        public static Hotfix CreateHotfix(global::System.Guid ID, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            Hotfix hotfix = new global::Cloud.Obrotro.Monitor.Model.Hotfix();
            hotfix.Id = ID;
            hotfix.CreatedDate = createdDate;
            hotfix.ModifiedDate = modifiedDate;
            return hotfix;
        }

        /// <summary>
        /// There are no comments for Id in the schema.
        /// </summary>
        public global::System.Guid Id
        {
            get
            {
                return this._Id;
            }
            set
            {
                this._Id = value;
            }
        }
        private global::System.Guid _Id;

        /// <summary>
        /// There are no comments for Name in the schema.
        /// </summary>
        public global::System.String Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this._Name = value;
            }
        }
        private global::System.String _Name;

        /// <summary>
        /// There are no comments for Article in the schema.
        /// </summary>
        public global::System.String Article
        {
            get
            {
                return this._Article;
            }
            set
            {
                this._Article = value;
            }
        }
        private global::System.String _Article;

        /// <summary>
        /// There are no comments for ArticleName in the schema.
        /// </summary>
        public global::System.String ArticleName
        {
            get
            {
                return this._ArticleName;
            }
            set
            {
                this._ArticleName = value;
            }
        }
        private global::System.String _ArticleName;

        /// <summary>
        /// There are no comments for FileName in the schema.
        /// </summary>
        public global::System.String FileName
        {
            get
            {
                return this._FileName;
            }
            set
            {
                this._FileName = value;
            }
        }
        private global::System.String _FileName;

        /// <summary>
        /// There are no comments for FileFormat in the schema.
        /// </summary>
        public global::System.String FileFormat
        {
            get
            {
                return this._FileFormat;
            }
            set
            {
                this._FileFormat = value;
            }
        }
        private global::System.String _FileFormat;

        /// <summary>
        /// There are no comments for Version in the schema.
        /// </summary>
        public global::System.String Version
        {
            get
            {
                return this._Version;
            }
            set
            {
                this._Version = value;
            }
        }
        private global::System.String _Version;

        /// <summary>
        /// There are no comments for ComponentName in the schema.
        /// </summary>
        public global::System.String ComponentName
        {
            get
            {
                return this._ComponentName;
            }
            set
            {
                this._ComponentName = value;
            }
        }
        private global::System.String _ComponentName;

        /// <summary>
        /// There are no comments for ComponentVersion in the schema.
        /// </summary>
        public global::System.String ComponentVersion
        {
            get
            {
                return this._ComponentVersion;
            }
            set
            {
                this._ComponentVersion = value;
            }
        }
        private global::System.String _ComponentVersion;

        /// <summary>
        /// There are no comments for CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate
        {
            get
            {
                return this._CreatedDate;
            }
            set
            {
                this._CreatedDate = value;
            }
        }
        private global::System.DateTimeOffset _CreatedDate;

        /// <summary>
        /// There are no comments for ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate
        {
            get
            {
                return this._ModifiedDate;
            }
            set
            {
                this._ModifiedDate = value;
            }
        }
        private global::System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// Null on a new hotfix, not an empty list; the change history is only present when a
        /// caller fills it.
        /// </summary>
        public List<MachineHotfixLog> MachineHotfixLogs { get; set; }
    }

    public class MachineMetric
    {

        public MachineMetric()
        {
        }

        /// <summary>
        /// Has no identifier of its own; a sample is distinguished only by MachineId and
        /// CollectedDate, and the factory leaves MachineId null, so the caller must set it before
        /// two samples from different machines can be told apart.
        /// </summary>
        public static MachineMetric CreateMachineMetric(global::System.DateTimeOffset collectedDate, global::System.Int64 iops, global::System.Double latency)
        {
            MachineMetric machineMetric = new global::Cloud.Obrotro.Monitor.Model.MachineMetric();
            machineMetric.CollectedDate = collectedDate;
            machineMetric.Iops = iops;
            machineMetric.Latency = latency;
            return machineMetric;
        }

        /// <summary>
        /// There are no comments for MachineId in the schema.
        /// </summary>
        public global::System.Guid? MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
            }
        }
        private global::System.Guid? _MachineId;

        /// <summary>
        /// There are no comments for CollectedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CollectedDate
        {
            get
            {
                return this._CollectedDate;
            }
            set
            {
                this._CollectedDate = value;
            }
        }
        private global::System.DateTimeOffset _CollectedDate;

        /// <summary>
        /// There are no comments for Iops in the schema.
        /// </summary>
        public global::System.Int64 Iops
        {
            get
            {
                return this._Iops;
            }
            set
            {
                this._Iops = value;
            }
        }
        /// <summary>
        /// Stored as a whole number while Latency is a double; a sample of 1500 operations with 2.5
        /// ms latency keeps both exactly as given.
        /// </summary>
        private global::System.Int64 _Iops;

        /// <summary>
        /// There are no comments for Latency in the schema.
        /// </summary>
        public global::System.Double Latency
        {
            get
            {
                return this._Latency;
            }
            set
            {
                this._Latency = value;
            }
        }
        private global::System.Double _Latency;
        public Machine Machine { get; set; }
    }

    public class MachineMetricDaySummary
    {

        public MachineMetricDaySummary()
        {
        }

        /// <summary>
        /// The averages are doubles while the peak is an integer, matching MachineMetric where Iops
        /// is integral; for samples of 100, 200 and 300 IOPS the average is 200.0 and the peak is
        /// 300.
        /// </summary>
        public static MachineMetricDaySummary CreateMachineMetricDaySummary(global::System.DateTimeOffset summaryDate, global::System.Double avgIops, global::System.Int64 peakIops, global::System.Double avgLatency)
        {
            MachineMetricDaySummary machineMetricDaySummary = new global::Cloud.Obrotro.Monitor.Model.MachineMetricDaySummary();
            machineMetricDaySummary.SummaryDate = summaryDate;
            machineMetricDaySummary.AvgIops = avgIops;
            machineMetricDaySummary.PeakIops = peakIops;
            machineMetricDaySummary.AvgLatency = avgLatency;
            return machineMetricDaySummary;
        }

        /// <summary>
        /// There are no comments for MachineId in the schema.
        /// </summary>
        public global::System.Guid? MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
            }
        }
        /// <summary>
        /// Null on a summary built by the factory; like MachineMetric, a summary has no key of its
        /// own and relies on MachineId with SummaryDate to be identified.
        /// </summary>
        private global::System.Guid? _MachineId;

        /// <summary>
        /// There are no comments for SummaryDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset SummaryDate
        {
            get
            {
                return this._SummaryDate;
            }
            set
            {
                this._SummaryDate = value;
            }
        }
        private global::System.DateTimeOffset _SummaryDate;

        /// <summary>
        /// There are no comments for AvgIops in the schema.
        /// </summary>
        public global::System.Double AvgIops
        {
            get
            {
                return this._AvgIops;
            }
            set
            {
                this._AvgIops = value;
            }
        }
        /// <summary>
        /// Held as a double so a daily mean that is not a whole number survives; for samples of 100
        /// and 201 IOPS this holds 150.5 rather than a truncated 150.
        /// </summary>
        private global::System.Double _AvgIops;

        /// <summary>
        /// There are no comments for PeakIops in the schema.
        /// </summary>
        public global::System.Int64 PeakIops
        {
            get
            {
                return this._PeakIops;
            }
            set
            {
                this._PeakIops = value;
            }
        }
        /// <summary>
        /// Same integral type as MachineMetric.Iops, so the largest sample of the day can be stored
        /// without conversion.
        /// </summary>
        private global::System.Int64 _PeakIops;

        /// <summary>
        /// There are no comments for AvgLatency in the schema.
        /// </summary>
        public global::System.Double AvgLatency
        {
            get
            {
                return this._AvgLatency;
            }
            set
            {
                this._AvgLatency = value;
            }
        }
        private global::System.Double _AvgLatency;
        public Machine Machine { get; set; }
    }

    /// <summary>
    /// There are no comments for DomainModel.ProcessInfo in the schema.
    /// </summary>
    public class ProcessInfo
    {

        public ProcessInfo()
        {
        }

        /// <summary>
        /// Create a new ProcessInfo object.
        /// </summary>
        /// <param name="processKey">Initial value of ProcessKey.</param>
        /// <param name="processId">Initial value of ProcessId.</param>
        public static ProcessInfo CreateProcessInfo(global::System.Int32 processKey, global::System.Int32 processId)
        {
            ProcessInfo processInfo = new global::Cloud.Obrotro.Monitor.Model.ProcessInfo();
            processInfo.ProcessKey = processKey;
            processInfo.ProcessId = processId;
            return processInfo;
        }

        /// <summary>
        /// There are no comments for ProcessKey in the schema.
        /// </summary>
        public global::System.Int32 ProcessKey
        {
            get
            {
                return this._ProcessKey;
            }
            set
            {
                this._ProcessKey = value;
            }
        }
        private global::System.Int32 _ProcessKey;

        /// <summary>
        /// There are no comments for ProcessId in the schema.
        /// </summary>
        public global::System.Int32 ProcessId
        {
            get
            {
                return this._ProcessId;
            }
            set
            {
                this._ProcessId = value;
            }
        }
        /// <summary>
        /// Stored separately from ProcessKey, so two entries may share a ProcessId while having
        /// different keys.
        /// </summary>
        private global::System.Int32 _ProcessId;

        /// <summary>
        /// There are no comments for ProcessName in the schema.
        /// </summary>
        public global::System.String ProcessName
        {
            get
            {
                return this._ProcessName;
            }
            set
            {
                this._ProcessName = value;
            }
        }
        private global::System.String _ProcessName;

        /// <summary>
        /// There are no comments for ProcessCreationDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset? ProcessCreationDate
        {
            get
            {
                return this._ProcessCreationDate;
            }
            set
            {
                this._ProcessCreationDate = value;
            }
        }
        /// <summary>
        /// Nullable, so a process can be recorded before its start time is known; consumers
        /// comparing creation times must handle null.
        /// </summary>
        private global::System.DateTimeOffset? _ProcessCreationDate;

        /// <summary>
        /// There are no comments for ApplicationName in the schema.
        /// </summary>
        public global::System.String ApplicationName
        {
            get
            {
                return this._ApplicationName;
            }
            set
            {
                this._ApplicationName = value;
            }
        }
        private global::System.String _ApplicationName;

        /// <summary>
        /// There are no comments for MachineId in the schema.
        /// </summary>
        public global::System.Guid? MachineId
        {
            get
            {
                return this._MachineId;
            }
            set
            {
                this._MachineId = value;
            }
        }
        private global::System.Guid? _MachineId;

        /// <summary>
        /// There are no comments for SessionId in the schema.
        /// </summary>
        public global::System.Guid? SessionId
        {
            get
            {
                return this._SessionId;
            }
            set
            {
                this._SessionId = value;
            }
        }
        /// <summary>
        /// Nullable alongside MachineId, so a process can belong to a machine, a session, both or
        /// neither; nothing here enforces that either is set.
        /// </summary>
        private global::System.Guid? _SessionId;
        public global::Cloud.Obrotro.Monitor.Model.Machine Machine { get; set; }
        /// <summary>
        /// Independent of SessionId; setting the reference does not fill the identifier, so both
        /// must be kept in step by the caller.
        /// </summary>
        public global::Cloud.Obrotro.Monitor.Model.Session Session { get; set; }
        /// <summary>
        /// All four utilization collections start null rather than empty, so readers must check for
        /// null before enumerating them.
        /// </summary>
        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ProcessUtilization> ProcessUtilization { get; set; }
        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ProcessUtilizationMinuteSummary> ProcessUtilizationMinuteSummary { get; set; }
        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ProcessUtilizationHourSummary> ProcessUtilizationHourSummary { get; set; }
        public global::System.Collections.Generic.List<global::Cloud.Obrotro.Monitor.Model.ProcessUtilizationDaySummary> ProcessUtilizationDaySummary { get; set; }
    }
}
