/*
 * Holds in-memory records for process usage summaries, session metrics, users, desktop summaries,
 * application errors and faults, probe end points, rules, logs, stages and results, and connection
 * failure categories. In every class, private backing fields sit behind get/set properties that
 * store and return a value with no checks, events or side effects. Each static Create method
 * builds an instance with new, assigns one argument to every non-nullable value-type member and
 * returns it. Strings, nullable ids, related objects and lists stay null. Classes link to each
 * other through both id properties and object references, and no code here keeps the two in step.
 */
namespace Cloud.Obrotro.Monitor.Model {
    using System;
    using System.Collections.Generic;
    
    /// <summary>
    /// Carries per-process CPU and memory averages and peaks, together with a SummaryDate, a
    /// ProcessKey and an optional MachineId. Its members match ProcessUtilizationMinuteSummary one
    /// for one. Neither class checks or rounds SummaryDate to an hour or a minute, so it holds
    /// whatever the caller assigns.
    /// </summary>
    public class ProcessUtilizationHourSummary {
        /// <summary>
        /// Guid? lets a summary exist without a machine id. The field starts null because the
        /// factory has no parameter for it.
        /// </summary>
        private System.Nullable<System.Guid> _MachineId;
        private System.DateTimeOffset _SummaryDate;
        /// <summary>
        /// _ProcessKey is stored apart from _ProcessInfo, so setting one leaves the other as it
        /// was.
        /// </summary>
        private int _ProcessKey;
        /// <summary>
        /// The four percentage fields are plain doubles with no bounds. Values above 100, below
        /// zero, or NaN are stored as given, and nothing here checks that a peak is at least its
        /// average.
        /// </summary>
        private double _AvgPercentCpu;
        private double _PeakPercentCpu;
        private double _AvgPercentMemory;
        private double _PeakPercentMemory;
        /// <summary>
        /// _ProcessInfo and _Machine are null after new and after the factory. They change only by
        /// assignment through their properties.
        /// </summary>
        private ProcessInfo _ProcessInfo;
        private Machine _Machine;
        /// <summary>
        /// Create a new ProcessUtilizationHourSummary object.
        /// </summary>
        /// <param name="summaryDate">Initial value of SummaryDate.</param>
        /// <param name="processKey">Initial value of ProcessKey.</param>
        /// <param name="avgPercentCpu">Initial value of AvgPercentCpu.</param>
        /// <param name="peakPercentCpu">Initial value of PeakPercentCpu.</param>
        /// <param name="avgPercentMemory">Initial value of AvgPercentMemory.</param>
        /// <param name="peakPercentMemory">Initial value of PeakPercentMemory.</param>
        public static ProcessUtilizationHourSummary CreateProcessUtilizationHourSummary(global::System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory) {
            // Example: CreateProcessUtilizationHourSummary(d, 42, 12.5, 80.0, 30.0, 55.0) returns
            // ProcessKey 42, AvgPercentCpu 12.5 and PeakPercentCpu 80.0, while MachineId.HasValue
            // is false and ProcessInfo and Machine are null.
            ProcessUtilizationHourSummary processUtilizationHourSummary = new ProcessUtilizationHourSummary();
            // Each assignment goes through a setter that only stores the value, so the order of
            // these six lines does not change the result.
            processUtilizationHourSummary.SummaryDate = summaryDate;
            processUtilizationHourSummary.ProcessKey = processKey;
            processUtilizationHourSummary.AvgPercentCpu = avgPercentCpu;
            processUtilizationHourSummary.PeakPercentCpu = peakPercentCpu;
            processUtilizationHourSummary.AvgPercentMemory = avgPercentMemory;
            processUtilizationHourSummary.PeakPercentMemory = peakPercentMemory;
            return processUtilizationHourSummary;
        }
        /// <summary>
        /// Reading MachineId.Value on a summary whose machine id was never set throws
        /// InvalidOperationException, so check HasValue first.
        /// </summary>
        public System.Nullable<System.Guid> MachineId {
            get {
                return this._MachineId;
            }
            set {
                this._MachineId = value;
            }
        }
        /// <summary>
        /// Because this is a DateTimeOffset, two summaries for the same instant with different
        /// offsets compare equal with == but still report different Offset values.
        /// </summary>
        public System.DateTimeOffset SummaryDate {
            get {
                return this._SummaryDate;
            }
            set {
                this._SummaryDate = value;
            }
        }
        public int ProcessKey {
            get {
                return this._ProcessKey;
            }
            set {
                this._ProcessKey = value;
            }
        }
        /// <summary>
        /// AvgPercentCpu and PeakPercentCpu are independent stores, so changing one never adjusts
        /// the other.
        /// </summary>
        public double AvgPercentCpu {
            get {
                return this._AvgPercentCpu;
            }
            set {
                this._AvgPercentCpu = value;
            }
        }
        public double PeakPercentCpu {
            get {
                return this._PeakPercentCpu;
            }
            set {
                this._PeakPercentCpu = value;
            }
        }
        public double AvgPercentMemory {
            get {
                return this._AvgPercentMemory;
            }
            set {
                this._AvgPercentMemory = value;
            }
        }
        public double PeakPercentMemory {
            get {
                return this._PeakPercentMemory;
            }
            set {
                this._PeakPercentMemory = value;
            }
        }
        /// <summary>
        /// The setter stores only the reference and leaves ProcessKey untouched, so code that swaps
        /// ProcessInfo and later reads ProcessKey must update both.
        /// </summary>
        public ProcessInfo ProcessInfo {
            get {
                return this._ProcessInfo;
            }
            set {
                this._ProcessInfo = value;
            }
        }
        /// <summary>
        /// Assigning Machine does not fill MachineId, and setting MachineId does not load Machine,
        /// so the two can name different machines.
        /// </summary>
        public Machine Machine {
            get {
                return this._Machine;
            }
            set {
                this._Machine = value;
            }
        }
    }
    /// <summary>
    /// Has the same fields, factory and properties as the hour summary. The two are unrelated
    /// types, so moving data between them means copying each property by hand.
    /// </summary>
    public class ProcessUtilizationMinuteSummary {
        private System.Nullable<System.Guid> _MachineId;
        private System.DateTimeOffset _SummaryDate;
        private int _ProcessKey;
        private double _AvgPercentCpu;
        private double _PeakPercentCpu;
        private double _AvgPercentMemory;
        private double _PeakPercentMemory;
        private ProcessInfo _ProcessInfo;
        private Machine _Machine;
        /// <summary>
        /// Create a new ProcessUtilizationMinuteSummary object.
        /// </summary>
        /// <param name="summaryDate">Initial value of SummaryDate.</param>
        /// <param name="processKey">Initial value of ProcessKey.</param>
        /// <param name="avgPercentCpu">Initial value of AvgPercentCpu.</param>
        /// <param name="peakPercentCpu">Initial value of PeakPercentCpu.</param>
        /// <param name="avgPercentMemory">Initial value of AvgPercentMemory.</param>
        /// <param name="peakPercentMemory">Initial value of PeakPercentMemory.</param>
        public static ProcessUtilizationMinuteSummary CreateProcessUtilizationMinuteSummary(global::System.DateTimeOffset summaryDate, int processKey, double avgPercentCpu, double peakPercentCpu, double avgPercentMemory, double peakPercentMemory) {
            // Takes the same six required values as the hour factory and leaves MachineId,
            // ProcessInfo and Machine null on return.
            ProcessUtilizationMinuteSummary processUtilizationMinuteSummary = new ProcessUtilizationMinuteSummary();
            processUtilizationMinuteSummary.SummaryDate = summaryDate;
            processUtilizationMinuteSummary.ProcessKey = processKey;
            processUtilizationMinuteSummary.AvgPercentCpu = avgPercentCpu;
            processUtilizationMinuteSummary.PeakPercentCpu = peakPercentCpu;
            processUtilizationMinuteSummary.AvgPercentMemory = avgPercentMemory;
            processUtilizationMinuteSummary.PeakPercentMemory = peakPercentMemory;
            return processUtilizationMinuteSummary;
        }
        /// <summary>
        /// Left null by the factory. Callers that attach a machine set this and Machine separately,
        /// because neither setter touches the other.
        /// </summary>
        public System.Nullable<System.Guid> MachineId {
            get {
                return this._MachineId;
            }
            set {
                this._MachineId = value;
            }
        }
        public System.DateTimeOffset SummaryDate {
            get {
                return this._SummaryDate;
            }
            set {
                this._SummaryDate = value;
            }
        }
        /// <summary>
        /// An int key with no lookup behind it here. Its link to ProcessInfo exists only if the
        /// caller sets both.
        /// </summary>
        public int ProcessKey {
            get {
                return this._ProcessKey;
            }
            set {
                this._ProcessKey = value;
            }
        }
        public double AvgPercentCpu {
            get {
                return this._AvgPercentCpu;
            }
            set {
                this._AvgPercentCpu = value;
            }
        }
        public double PeakPercentCpu {
            get {
                return this._PeakPercentCpu;
            }
            set {
                this._PeakPercentCpu = value;
            }
        }
        public double AvgPercentMemory {
            get {
                return this._AvgPercentMemory;
            }
            set {
                this._AvgPercentMemory = value;
            }
        }
        public double PeakPercentMemory {
            get {
                return this._PeakPercentMemory;
            }
            set {
                this._PeakPercentMemory = value;
            }
        }
        public ProcessInfo ProcessInfo {
            get {
                return this._ProcessInfo;
            }
            set {
                this._ProcessInfo = value;
            }
        }
        /// <summary>
        /// A plain reference store. Clearing it to null leaves MachineId as it was.
        /// </summary>
        public Machine Machine {
            get {
                return this._Machine;
            }
            set {
                this._Machine = value;
            }
        }
    }
    /// <summary>
    /// Pairs an IcaRttMS reading with the SessionId it belongs to, plus collected, created and
    /// modified dates. Unlike the summaries, it has no nullable member, and the factory requires
    /// every value-type member.
    /// </summary>
    public class SessionMetrics {
        /// <summary>
        /// _Id is a long that comes only from the factory argument or the setter. Nothing here
        /// generates or checks it, so two objects can share an Id.
        /// </summary>
        private long _Id;
        private System.DateTimeOffset _CollectedDate;
        /// <summary>
        /// _IcaRttMS is an int, so it holds whole numbers only. Any fractional reading must be
        /// converted by the caller before it is assigned.
        /// </summary>
        private int _IcaRttMS;
        /// <summary>
        /// _SessionId is a non-nullable Guid, so unlike the Guid? ids elsewhere in this namespace
        /// it cannot record the absence of a session.
        /// </summary>
        private System.Guid _SessionId;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// _Session is the object side of the relation that _SessionId names by key. The factory
        /// sets only the key, so Session is null until assigned.
        /// </summary>
        private Session _Session;
        /// <summary>
        /// Create a new SessionMetrics object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="collectedDate">Initial value of CollectedDate.</param>
        /// <param name="icaRttMS">Initial value of IcaRttMS.</param>
        /// <param name="sessionId">Initial value of SessionId.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static SessionMetrics CreateSessionMetrics(long ID, global::System.DateTimeOffset collectedDate, int icaRttMS, global::System.Guid sessionId, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateSessionMetrics(7, c, 45, s, c, c) yields Id 7, IcaRttMS 45 and
            // SessionId s, with CollectedDate, CreatedDate and ModifiedDate all c and Session
            // still null.
            SessionMetrics sessionMetrics = new SessionMetrics();
            sessionMetrics.Id = ID;
            sessionMetrics.CollectedDate = collectedDate;
            sessionMetrics.IcaRttMS = icaRttMS;
            sessionMetrics.SessionId = sessionId;
            sessionMetrics.CreatedDate = createdDate;
            sessionMetrics.ModifiedDate = modifiedDate;
            return sessionMetrics;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// CollectedDate is stored apart from CreatedDate and ModifiedDate. Nothing here moves
        /// ModifiedDate when another property changes.
        /// </summary>
        public System.DateTimeOffset CollectedDate {
            get {
                return this._CollectedDate;
            }
            set {
                this._CollectedDate = value;
            }
        }
        /// <summary>
        /// Accepts any int, including zero and negatives. No unit conversion or range check happens
        /// in the setter.
        /// </summary>
        public int IcaRttMS {
            get {
                return this._IcaRttMS;
            }
            set {
                this._IcaRttMS = value;
            }
        }
        public System.Guid SessionId {
            get {
                return this._SessionId;
            }
            set {
                this._SessionId = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
        /// <summary>
        /// Assigning Session does not copy its key into SessionId, so the two can disagree if only
        /// one is updated.
        /// </summary>
        public Session Session {
            get {
                return this._Session;
            }
            set {
                this._Session = value;
            }
        }
    }
    /// <summary>
    /// Identity record with Sid, Upn, UserName, FullName and Domain strings. The factory sets none
    /// of them, so a freshly created User has only Id and its two dates filled.
    /// </summary>
    public class User {
        private long _Id;
        private string _Sid;
        private string _Upn;
        private string _UserName;
        private string _FullName;
        private string _Domain;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// _Sessions starts null, not empty. Adding to Sessions on a new User without first
        /// assigning a list throws NullReferenceException.
        /// </summary>
        private System.Collections.Generic.List<Session> _Sessions;
        /// <summary>
        /// Create a new User object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static User CreateUser(long ID, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateUser(5, a, b) returns Id 5, CreatedDate a and ModifiedDate b, with
            // Sid, Upn, UserName, FullName, Domain and Sessions all null.
            User user = new User();
            user.Id = ID;
            user.CreatedDate = createdDate;
            user.ModifiedDate = modifiedDate;
            return user;
        }
        /// <summary>
        /// A long id supplied by the caller. No uniqueness or positive-value rule is enforced here.
        /// </summary>
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// Sid and the other string properties accept null, empty or any text. No format, case or
        /// length rule is applied, and no two of them are compared.
        /// </summary>
        public string Sid {
            get {
                return this._Sid;
            }
            set {
                this._Sid = value;
            }
        }
        /// <summary>
        /// Upn is stored separately from UserName and Domain, and nothing here builds one from the
        /// others.
        /// </summary>
        public string Upn {
            get {
                return this._Upn;
            }
            set {
                this._Upn = value;
            }
        }
        public string UserName {
            get {
                return this._UserName;
            }
            set {
                this._UserName = value;
            }
        }
        public string FullName {
            get {
                return this._FullName;
            }
            set {
                this._FullName = value;
            }
        }
        public string Domain {
            get {
                return this._Domain;
            }
            set {
                this._Domain = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
        /// <summary>
        /// The setter stores the caller's list reference itself. Later Add or Remove calls on that
        /// list show through Sessions, and one list can be shared by several User objects.
        /// </summary>
        public System.Collections.Generic.List<Session> Sessions {
            get {
                return this._Sessions;
            }
            set {
                this._Sessions = value;
            }
        }
    }
    /// <summary>
    /// Holds counts and a total usage figure for a summary period, linked to a DesktopGroup by the
    /// optional DesktopGroupId. The factory requires every count, the Granularity and both audit
    /// dates, but not the group id.
    /// </summary>
    public class DesktopOSDesktopSummary {
        private long _Id;
        private System.DateTimeOffset _SummaryDate;
        private System.Nullable<System.Guid> _DesktopGroupId;
        private int _PeakConcurrentInstanceCount;
        /// <summary>
        /// _TotalUsageDuration is a double while the counts are ints. This class fixes no unit for
        /// it and does not relate it to the launch or instance counts.
        /// </summary>
        private double _TotalUsageDuration;
        private int _TotalLaunchesCount;
        private int _StartingInstanceCount;
        /// <summary>
        /// _Granularity is a bare int. The class attaches no meaning to its values and accepts any
        /// int, including zero and negatives.
        /// </summary>
        private int _Granularity;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// _DesktopGroup and _DesktopGroupId are stored independently, so a summary can hold a
        /// group object whose id differs from DesktopGroupId.
        /// </summary>
        private DesktopGroup _DesktopGroup;
        /// <summary>
        /// Create a new DesktopOSDesktopSummary object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="summaryDate">Initial value of SummaryDate.</param>
        /// <param name="peakConcurrentInstanceCount">Initial value of PeakConcurrentInstanceCount.</param>
        /// <param name="totalUsageDuration">Initial value of TotalUsageDuration.</param>
        /// <param name="totalLaunchesCount">Initial value of TotalLaunchesCount.</param>
        /// <param name="startingInstanceCount">Initial value of StartingInstanceCount.</param>
        /// <param name="granularity">Initial value of Granularity.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static DesktopOSDesktopSummary CreateDesktopOSDesktopSummary(long ID, global::System.DateTimeOffset summaryDate, int peakConcurrentInstanceCount, double totalUsageDuration, int totalLaunchesCount, int startingInstanceCount, int granularity, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateDesktopOSDesktopSummary(1, d, 12, 250.5, 40, 2, 3, c, m) gives
            // PeakConcurrentInstanceCount 12, TotalUsageDuration 250.5, TotalLaunchesCount 40,
            // StartingInstanceCount 2 and Granularity 3, while DesktopGroupId.HasValue is false
            // and DesktopGroup is null.
            DesktopOSDesktopSummary desktopOSDesktopSummary = new DesktopOSDesktopSummary();
            desktopOSDesktopSummary.Id = ID;
            desktopOSDesktopSummary.SummaryDate = summaryDate;
            desktopOSDesktopSummary.PeakConcurrentInstanceCount = peakConcurrentInstanceCount;
            desktopOSDesktopSummary.TotalUsageDuration = totalUsageDuration;
            desktopOSDesktopSummary.TotalLaunchesCount = totalLaunchesCount;
            desktopOSDesktopSummary.StartingInstanceCount = startingInstanceCount;
            desktopOSDesktopSummary.Granularity = granularity;
            desktopOSDesktopSummary.CreatedDate = createdDate;
            desktopOSDesktopSummary.ModifiedDate = modifiedDate;
            return desktopOSDesktopSummary;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        public System.DateTimeOffset SummaryDate {
            get {
                return this._SummaryDate;
            }
            set {
                this._SummaryDate = value;
            }
        }
        /// <summary>
        /// Nullable so that a summary can exist without a group. The factory never sets it.
        /// </summary>
        public System.Nullable<System.Guid> DesktopGroupId {
            get {
                return this._DesktopGroupId;
            }
            set {
                this._DesktopGroupId = value;
            }
        }
        /// <summary>
        /// PeakConcurrentInstanceCount, TotalLaunchesCount and StartingInstanceCount are ints with
        /// no range checks, so negative counts or int.MaxValue are stored unchanged.
        /// </summary>
        public int PeakConcurrentInstanceCount {
            get {
                return this._PeakConcurrentInstanceCount;
            }
            set {
                this._PeakConcurrentInstanceCount = value;
            }
        }
        /// <summary>
        /// A double, so fractional totals keep their fraction here, unlike the int counts beside
        /// it.
        /// </summary>
        public double TotalUsageDuration {
            get {
                return this._TotalUsageDuration;
            }
            set {
                this._TotalUsageDuration = value;
            }
        }
        public int TotalLaunchesCount {
            get {
                return this._TotalLaunchesCount;
            }
            set {
                this._TotalLaunchesCount = value;
            }
        }
        public int StartingInstanceCount {
            get {
                return this._StartingInstanceCount;
            }
            set {
                this._StartingInstanceCount = value;
            }
        }
        /// <summary>
        /// Stored exactly as given. Two summaries with the same SummaryDate and different
        /// Granularity values can coexist, because nothing here compares them.
        /// </summary>
        public int Granularity {
            get {
                return this._Granularity;
            }
            set {
                this._Granularity = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
        /// <summary>
        /// Setting DesktopGroup leaves DesktopGroupId unchanged, and clearing the id leaves the
        /// object reference in place.
        /// </summary>
        public DesktopGroup DesktopGroup {
            get {
                return this._DesktopGroup;
            }
            set {
                this._DesktopGroup = value;
            }
        }
    }
    /// <summary>
    /// Records an error report with five strings (path, process name, version, description, browser
    /// names), a required SessionKey and ErrorReportedDate, and an optional MachineId. It matches
    /// ApplicationFault member for member except that the date is named ErrorReportedDate.
    /// </summary>
    public class ApplicationError {
        private long _Id;
        private string _FaultingApplicationPath;
        private string _ProcessName;
        /// <summary>
        /// _SessionKey is a non-nullable Guid that the factory requires, while the matching
        /// _Session object is left null until assigned.
        /// </summary>
        private System.Guid _SessionKey;
        private string _Version;
        private string _Description;
        private System.DateTimeOffset _ErrorReportedDate;
        /// <summary>
        /// _BrowserNames is one string that this class neither splits nor parses. Whatever format
        /// it carries is set by the caller.
        /// </summary>
        private string _BrowserNames;
        private System.Nullable<System.Guid> _MachineId;
        private Session _Session;
        private Machine _Machine;
        /// <summary>
        /// Create a new ApplicationError object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="sessionKey">Initial value of SessionKey.</param>
        /// <param name="errorReportedDate">Initial value of ErrorReportedDate.</param>
        public static ApplicationError CreateApplicationError(long ID, global::System.Guid sessionKey, global::System.DateTimeOffset errorReportedDate) {
            // Only Id, SessionKey and ErrorReportedDate come from the arguments. The five strings,
            // MachineId, Session and Machine remain null on return.
            ApplicationError applicationError = new ApplicationError();
            applicationError.Id = ID;
            applicationError.SessionKey = sessionKey;
            applicationError.ErrorReportedDate = errorReportedDate;
            return applicationError;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        public string FaultingApplicationPath {
            get {
                return this._FaultingApplicationPath;
            }
            set {
                this._FaultingApplicationPath = value;
            }
        }
        public string ProcessName {
            get {
                return this._ProcessName;
            }
            set {
                this._ProcessName = value;
            }
        }
        /// <summary>
        /// Setting this key does not load or replace Session, and assigning Session does not change
        /// this key.
        /// </summary>
        public System.Guid SessionKey {
            get {
                return this._SessionKey;
            }
            set {
                this._SessionKey = value;
            }
        }
        public string Version {
            get {
                return this._Version;
            }
            set {
                this._Version = value;
            }
        }
        public string Description {
            get {
                return this._Description;
            }
            set {
                this._Description = value;
            }
        }
        public System.DateTimeOffset ErrorReportedDate {
            get {
                return this._ErrorReportedDate;
            }
            set {
                this._ErrorReportedDate = value;
            }
        }
        public string BrowserNames {
            get {
                return this._BrowserNames;
            }
            set {
                this._BrowserNames = value;
            }
        }
        /// <summary>
        /// Guid? lets an error be recorded with no machine. Reading .Value while HasValue is false
        /// throws InvalidOperationException.
        /// </summary>
        public System.Nullable<System.Guid> MachineId {
            get {
                return this._MachineId;
            }
            set {
                this._MachineId = value;
            }
        }
        /// <summary>
        /// A plain reference store, so the same Session object can be attached to many error
        /// records at once.
        /// </summary>
        public Session Session {
            get {
                return this._Session;
            }
            set {
                this._Session = value;
            }
        }
        public Machine Machine {
            get {
                return this._Machine;
            }
            set {
                this._Machine = value;
            }
        }
    }
    /// <summary>
    /// Has the same shape as ApplicationError, with FaultReportedDate in place of
    /// ErrorReportedDate. The two share no base type or interface here, so code handling both must
    /// treat each separately.
    /// </summary>
    public class ApplicationFault {
        private long _Id;
        private string _FaultingApplicationPath;
        private string _ProcessName;
        private System.Guid _SessionKey;
        private string _Version;
        private string _Description;
        private System.DateTimeOffset _FaultReportedDate;
        private string _BrowserNames;
        private System.Nullable<System.Guid> _MachineId;
        private Session _Session;
        private Machine _Machine;
        
        /// <summary>
        /// Create a new ApplicationFault object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="sessionKey">Initial value of SessionKey.</param>
        /// <param name="faultReportedDate">Initial value of FaultReportedDate.</param>
        public static ApplicationFault CreateApplicationFault(long ID, global::System.Guid sessionKey, global::System.DateTimeOffset faultReportedDate) {
            // The fully qualified name refers to this same class and resolves exactly as the short
            // name used in the other factories.
            Cloud.Obrotro.Monitor.Model.ApplicationFault applicationFault = new Cloud.Obrotro.Monitor.Model.ApplicationFault();
            applicationFault.Id = ID;
            applicationFault.SessionKey = sessionKey;
            applicationFault.FaultReportedDate = faultReportedDate;
            return applicationFault;
        }
        /// <summary>
        /// A long id taken from the factory argument. Faults and errors keep separate Id values,
        /// with nothing here tying them together.
        /// </summary>
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        public string FaultingApplicationPath {
            get {
                return this._FaultingApplicationPath;
            }
            set {
                this._FaultingApplicationPath = value;
            }
        }
        public string ProcessName {
            get {
                return this._ProcessName;
            }
            set {
                this._ProcessName = value;
            }
        }
        /// <summary>
        /// Required by the factory, unlike MachineId. A fault always carries some session key even
        /// when Session is null.
        /// </summary>
        public System.Guid SessionKey {
            get {
                return this._SessionKey;
            }
            set {
                this._SessionKey = value;
            }
        }
        public string Version {
            get {
                return this._Version;
            }
            set {
                this._Version = value;
            }
        }
        public string Description {
            get {
                return this._Description;
            }
            set {
                this._Description = value;
            }
        }
        /// <summary>
        /// FaultReportedDate is the only DateTimeOffset on a fault. There is no CreatedDate or
        /// ModifiedDate, so it is the object's only time stamp.
        /// </summary>
        public System.DateTimeOffset FaultReportedDate {
            get {
                return this._FaultReportedDate;
            }
            set {
                this._FaultReportedDate = value;
            }
        }
        /// <summary>
        /// Stored as one string, exactly as assigned, with no splitting, trimming or validation.
        /// </summary>
        public string BrowserNames {
            get {
                return this._BrowserNames;
            }
            set {
                this._BrowserNames = value;
            }
        }
        /// <summary>
        /// Independent of Machine. Setting either leaves the other as it was.
        /// </summary>
        public System.Nullable<System.Guid> MachineId {
            get {
                return this._MachineId;
            }
            set {
                this._MachineId = value;
            }
        }
        public Session Session {
            get {
                return this._Session;
            }
            set {
                this._Session = value;
            }
        }
        public Machine Machine {
            get {
                return this._Machine;
            }
            set {
                this._Machine = value;
            }
        }
    }
    /// <summary>
    /// Holds ClientAddress, ClientName and Version strings, a required LastActivity, audit dates,
    /// and lists of ProbeRuleEndPoint links and ProbeLog entries. Its Id is an int, matching
    /// ProbeLog.EndPointId and ProbeRuleEndPoint.EndPointId.
    /// </summary>
    public class ProbeEndPoint {
        private int _Id;
        private string _ClientAddress;
        private string _ClientName;
        private string _Version;
        private System.DateTimeOffset _LastActivity;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// Both lists start null after the factory. A foreach over ProbeRuleEndpoints or ProbeLogs
        /// on a fresh object throws NullReferenceException unless a list is assigned first.
        /// </summary>
        private System.Collections.Generic.List<ProbeRuleEndPoint> _ProbeRuleEndpoints;
        private System.Collections.Generic.List<ProbeLog> _ProbeLogs;
        /// <summary>
        /// Create a new ProbeEndPoint object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="lastActivity">Initial value of LastActivity.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static ProbeEndPoint CreateProbeEndPoint(int ID, global::System.DateTimeOffset lastActivity, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateProbeEndPoint(4, t, c, m) gives Id 4 and LastActivity t, with
            // ClientAddress, ClientName, Version and both lists null.
            ProbeEndPoint probeEndPoint = new ProbeEndPoint();
            probeEndPoint.Id = ID;
            probeEndPoint.LastActivity = lastActivity;
            probeEndPoint.CreatedDate = createdDate;
            probeEndPoint.ModifiedDate = modifiedDate;
            return probeEndPoint;
        }
        /// <summary>
        /// An int id, so ProbeLog.EndPointId and ProbeRuleEndPoint.EndPointId must use the same int
        /// values to refer to this object.
        /// </summary>
        public int Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// ClientAddress is a free string. No address parsing or format check happens here.
        /// </summary>
        public string ClientAddress {
            get {
                return this._ClientAddress;
            }
            set {
                this._ClientAddress = value;
            }
        }
        public string ClientName {
            get {
                return this._ClientName;
            }
            set {
                this._ClientName = value;
            }
        }
        public string Version {
            get {
                return this._Version;
            }
            set {
                this._Version = value;
            }
        }
        /// <summary>
        /// LastActivity changes only through the factory or this setter. Nothing here updates it
        /// when logs are added to ProbeLogs.
        /// </summary>
        public System.DateTimeOffset LastActivity {
            get {
                return this._LastActivity;
            }
            set {
                this._LastActivity = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
        /// <summary>
        /// The setter keeps the given list reference, so links added to that list elsewhere appear
        /// here without a further assignment.
        /// </summary>
        public System.Collections.Generic.List<ProbeRuleEndPoint> ProbeRuleEndpoints {
            get {
                return this._ProbeRuleEndpoints;
            }
            set {
                this._ProbeRuleEndpoints = value;
            }
        }
        /// <summary>
        /// Adding a ProbeLog to this list does not set that log's EndPointId or ProbeEndPoint, so
        /// callers keep both sides in step.
        /// </summary>
        public System.Collections.Generic.List<ProbeLog> ProbeLogs {
            get {
                return this._ProbeLogs;
            }
            set {
                this._ProbeLogs = value;
            }
        }
    }
    /// <summary>
    /// One probe log entry. It points to its ProbeEndPoint by the required EndPointId and, through
    /// nullable ids, optionally to a ProbeRule, an Application and a Session. Its per-stage
    /// ProbeResults are held as a list.
    /// </summary>
    public class ProbeLog {
        private long _Id;
        private string _UserName;
        private System.DateTimeOffset _ProbeStartTime;
        private int _EndPointId;
        /// <summary>
        /// int? lets a log exist without a rule. Comparing RuleId with ProbeRule.Id is a lifted
        /// comparison that yields false when RuleId is null.
        /// </summary>
        private Nullable<int> _RuleId;
        private System.Nullable<System.Guid> _ApplicationId;
        /// <summary>
        /// One bool for the whole log, set by the factory. Nothing here derives it from the
        /// StageResult values in _ProbeResults.
        /// </summary>
        private bool _ProbeLogResult;
        /// <summary>
        /// A required bool stored apart from _SessionKey. The class neither clears it when
        /// SessionKey is set nor sets it when SessionKey is null, so the caller keeps the two
        /// consistent.
        /// </summary>
        private bool _PendingSessionMapping;
        /// <summary>
        /// Guid? here, whereas ApplicationError and ApplicationFault hold a non-nullable
        /// SessionKey.
        /// </summary>
        private System.Nullable<System.Guid> _SessionKey;
        private System.DateTimeOffset _CreatedDate;
        private ProbeEndPoint _ProbeEndPoint;
        private ProbeRule _ProbeRule;
        private Session _Session;
        private Application _Application;
        private System.Collections.Generic.List<ProbeResult> _ProbeResults;
        
        /// <summary>
        /// Create a new ProbeLog object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="probeStartTime">Initial value of ProbeStartTime.</param>
        /// <param name="endPointId">Initial value of EndPointId.</param>
        /// <param name="probeLogResult">Initial value of ProbeLogResult.</param>
        /// <param name="pendingSessionMapping">Initial value of PendingSessionMapping.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        public static ProbeLog CreateProbeLog(long ID, global::System.DateTimeOffset probeStartTime, int endPointId, bool probeLogResult, bool pendingSessionMapping, global::System.DateTimeOffset createdDate) {
            // Example: CreateProbeLog(9, t, 4, true, false, c) gives EndPointId 4 and
            // ProbeLogResult true. ProbeEndPoint, RuleId, ApplicationId, SessionKey, UserName and
            // ProbeResults are all null.
            ProbeLog probeLog = new ProbeLog();
            probeLog.Id = ID;
            probeLog.ProbeStartTime = probeStartTime;
            probeLog.EndPointId = endPointId;
            probeLog.ProbeLogResult = probeLogResult;
            probeLog.PendingSessionMapping = pendingSessionMapping;
            probeLog.CreatedDate = createdDate;
            return probeLog;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// UserName is a free string with no link to the User class here. No User object is looked
        /// up or attached from it.
        /// </summary>
        public string UserName {
            get {
                return this._UserName;
            }
            set {
                this._UserName = value;
            }
        }
        public System.DateTimeOffset ProbeStartTime {
            get {
                return this._ProbeStartTime;
            }
            set {
                this._ProbeStartTime = value;
            }
        }
        /// <summary>
        /// Required and non-nullable, so every log names some end point id even while the
        /// ProbeEndPoint reference is null.
        /// </summary>
        public int EndPointId {
            get {
                return this._EndPointId;
            }
            set {
                this._EndPointId = value;
            }
        }
        /// <summary>
        /// Nullable&lt;int&gt; is the same type as int?. Assigning null clears the rule id without
        /// touching ProbeRule.
        /// </summary>
        public Nullable<int> RuleId {
            get {
                return this._RuleId;
            }
            set {
                this._RuleId = value;
            }
        }
        /// <summary>
        /// Guid? that starts null. Setting it does not load Application, and setting Application
        /// does not fill it.
        /// </summary>
        public System.Nullable<System.Guid> ApplicationId {
            get {
                return this._ApplicationId;
            }
            set {
                this._ApplicationId = value;
            }
        }
        public bool ProbeLogResult {
            get {
                return this._ProbeLogResult;
            }
            set {
                this._ProbeLogResult = value;
            }
        }
        public bool PendingSessionMapping {
            get {
                return this._PendingSessionMapping;
            }
            set {
                this._PendingSessionMapping = value;
            }
        }
        public System.Nullable<System.Guid> SessionKey {
            get {
                return this._SessionKey;
            }
            set {
                this._SessionKey = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        /// <summary>
        /// Setting this reference does not copy its Id into EndPointId. Code that reads EndPointId
        /// after changing ProbeEndPoint must update both.
        /// </summary>
        public ProbeEndPoint ProbeEndPoint {
            get {
                return this._ProbeEndPoint;
            }
            set {
                this._ProbeEndPoint = value;
            }
        }
        /// <summary>
        /// Can be set while RuleId is null or holds a different id, because the two are independent
        /// stores.
        /// </summary>
        public ProbeRule ProbeRule {
            get {
                return this._ProbeRule;
            }
            set {
                this._ProbeRule = value;
            }
        }
        /// <summary>
        /// Independent of SessionKey and PendingSessionMapping. Assigning a Session leaves both of
        /// those as they were.
        /// </summary>
        public Session Session {
            get {
                return this._Session;
            }
            set {
                this._Session = value;
            }
        }
        public Application Application {
            get {
                return this._Application;
            }
            set {
                this._Application = value;
            }
        }
        /// <summary>
        /// Starts null. Each ProbeResult in it carries its own ProbeLogId and ProbeLog, and adding
        /// to this list sets neither.
        /// </summary>
        public System.Collections.Generic.List<ProbeResult> ProbeResults {
            get {
                return this._ProbeResults;
            }
            set {
                this._ProbeResults = value;
            }
        }
    }
    /// <summary>
    /// One stage outcome with StageId, StageResult, StageLog text and StageTimeTaken. It links back
    /// to a ProbeLog by the optional ProbeLogId and to a ProbeStage by StageId.
    /// </summary>
    public class ProbeResult {
        private long _Id;
        /// <summary>
        /// long? matches ProbeLog's long Id. A result can exist with no log id, and it is null
        /// after the factory.
        /// </summary>
        private Nullable<long> _ProbeLogId;
        private int _StageId;
        private bool _StageResult;
        private string _StageLog;
        /// <summary>
        /// An int whose unit this class does not state. Zero and negative values are stored as
        /// given.
        /// </summary>
        private int _StageTimeTaken;
        private System.DateTimeOffset _CreatedDate;
        private ProbeStage _ProbeStage;
        private ProbeLog _ProbeLog;
        
        /// <summary>
        /// Create a new ProbeResult object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="stageId">Initial value of StageId.</param>
        /// <param name="stageResult">Initial value of StageResult.</param>
        /// <param name="stageTimeTaken">Initial value of StageTimeTaken.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        public static ProbeResult CreateProbeResult(long ID, int stageId, bool stageResult, int stageTimeTaken, global::System.DateTimeOffset createdDate) {
            // Example: CreateProbeResult(11, 2, false, 350, c) gives StageId 2, StageResult false
            // and StageTimeTaken 350, with ProbeLogId, StageLog, ProbeStage and ProbeLog null.
            ProbeResult probeResult = new ProbeResult();
            probeResult.Id = ID;
            probeResult.StageId = stageId;
            probeResult.StageResult = stageResult;
            probeResult.StageTimeTaken = stageTimeTaken;
            probeResult.CreatedDate = createdDate;
            return probeResult;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// Assigning ProbeLog does not fill this id, so a result can reference a log object while
        /// ProbeLogId.HasValue is false.
        /// </summary>
        public Nullable<long> ProbeLogId {
            get {
                return this._ProbeLogId;
            }
            set {
                this._ProbeLogId = value;
            }
        }
        /// <summary>
        /// Must match a ProbeStage.Id to line up with a stage. Nothing here checks that such a
        /// stage exists.
        /// </summary>
        public int StageId {
            get {
                return this._StageId;
            }
            set {
                this._StageId = value;
            }
        }
        /// <summary>
        /// A per-stage bool that is stored independently of the owning log's ProbeLogResult.
        /// </summary>
        public bool StageResult {
            get {
                return this._StageResult;
            }
            set {
                this._StageResult = value;
            }
        }
        /// <summary>
        /// StageLog is a free string, null unless assigned, with no length limit applied here.
        /// </summary>
        public string StageLog {
            get {
                return this._StageLog;
            }
            set {
                this._StageLog = value;
            }
        }
        public int StageTimeTaken {
            get {
                return this._StageTimeTaken;
            }
            set {
                this._StageTimeTaken = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        /// <summary>
        /// Setting ProbeStage does not change StageId, and adding this result to a stage's
        /// ProbeResults list sets neither.
        /// </summary>
        public ProbeStage ProbeStage {
            get {
                return this._ProbeStage;
            }
            set {
                this._ProbeStage = value;
            }
        }
        public ProbeLog ProbeLog {
            get {
                return this._ProbeLog;
            }
            set {
                this._ProbeLog = value;
            }
        }
    }
    /// <summary>
    /// A named stage with an int Id that ProbeResult.StageId refers to, plus the results recorded
    /// against it. The factory sets only Id, so Name is null until assigned.
    /// </summary>
    public class ProbeStage {
        private int _Id;
        private string _Name;
        /// <summary>
        /// Starts null. Results link here only when the caller assigns a list and adds to it.
        /// </summary>
        private System.Collections.Generic.List<ProbeResult> _ProbeResults;
        
        /// <summary>
        /// Create a new ProbeStage object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        public static ProbeStage CreateProbeStage(int ID) {
            // Example: CreateProbeStage(2) returns Id 2 with Name and ProbeResults null.
            ProbeStage probeStage = new ProbeStage();
            probeStage.Id = ID;
            return probeStage;
        }
        public int Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        /// <summary>
        /// Keeps the caller's list reference, so the same list object can back more than one stage.
        /// </summary>
        public System.Collections.Generic.List<ProbeResult> ProbeResults {
            get {
                return this._ProbeResults;
            }
            set {
                this._ProbeResults = value;
            }
        }
    }
    /// <summary>
    /// Links one ProbeRule to one ProbeEndPoint, both as the two int ids the factory requires and
    /// as object references that start null. Nothing here stops two links from holding the same
    /// pair.
    /// </summary>
    public class ProbeRuleEndPoint {
        private int _RuleId;
        private int _EndPointId;
        private ProbeRule _ProbeRule;
        private ProbeEndPoint _ProbeEndPoint;
        
        /// <summary>
        /// Create a new ProbeRuleEndPoint object.
        /// </summary>
        /// <param name="ruleId">Initial value of RuleId.</param>
        /// <param name="endPointId">Initial value of EndPointId.</param>
        public static ProbeRuleEndPoint CreateProbeRuleEndPoint(int ruleId, int endPointId) {
            // Example: CreateProbeRuleEndPoint(3, 4) yields RuleId 3 and EndPointId 4 with
            // ProbeRule and ProbeEndPoint null. Placing it in a rule's ProbeRuleEndpoints list
            // does not fill those references.
            ProbeRuleEndPoint probeRuleEndPoint = new ProbeRuleEndPoint();
            probeRuleEndPoint.RuleId = ruleId;
            probeRuleEndPoint.EndPointId = endPointId;
            return probeRuleEndPoint;
        }
        /// <summary>
        /// Both ids are required ints with no existence check. A link can name a rule or end point
        /// that is never loaded.
        /// </summary>
        public int RuleId {
            get {
                return this._RuleId;
            }
            set {
                this._RuleId = value;
            }
        }
        public int EndPointId {
            get {
                return this._EndPointId;
            }
            set {
                this._EndPointId = value;
            }
        }
        /// <summary>
        /// Setting ProbeRule does not overwrite RuleId, so the id and the object can differ.
        /// </summary>
        public ProbeRule ProbeRule {
            get {
                return this._ProbeRule;
            }
            set {
                this._ProbeRule = value;
            }
        }
        public ProbeEndPoint ProbeEndPoint {
            get {
                return this._ProbeEndPoint;
            }
            set {
                this._ProbeEndPoint = value;
            }
        }
    }
    /// <summary>
    /// Links a ProbeRule to an Application. The rule id is required, but ApplicationId is Guid? and
    /// starts null, so a link can exist with no application id.
    /// </summary>
    public class ProbeRuleApplication {
        private int _RuleId;
        private System.Nullable<System.Guid> _ApplicationId;
        private ProbeRule _ProbeRule;
        private Application _Application;
        
        /// <summary>
        /// Create a new ProbeRuleApplication object.
        /// </summary>
        /// <param name="ruleId">Initial value of RuleId.</param>
        public static ProbeRuleApplication CreateProbeRuleApplication(int ruleId) {
            // Example: CreateProbeRuleApplication(3) gives RuleId 3, ApplicationId.HasValue false,
            // and ProbeRule and Application null.
            ProbeRuleApplication probeRuleApplication = new ProbeRuleApplication();
            probeRuleApplication.RuleId = ruleId;
            return probeRuleApplication;
        }
        public int RuleId {
            get {
                return this._RuleId;
            }
            set {
                this._RuleId = value;
            }
        }
        /// <summary>
        /// Reading .Value here while HasValue is false throws InvalidOperationException.
        /// </summary>
        public System.Nullable<System.Guid> ApplicationId {
            get {
                return this._ApplicationId;
            }
            set {
                this._ApplicationId = value;
            }
        }
        public ProbeRule ProbeRule {
            get {
                return this._ProbeRule;
            }
            set {
                this._ProbeRule = value;
            }
        }
        /// <summary>
        /// A plain reference store that does not set ApplicationId from the object it receives.
        /// </summary>
        public Application Application {
            get {
                return this._Application;
            }
            set {
                this._Application = value;
            }
        }
    }
    /// <summary>
    /// A probe rule with Name, Description and EmailAddress strings, a required ExecutionTime, an
    /// int LifecycleState and audit dates. It also holds three lists: end point links, application
    /// links and logs.
    /// </summary>
    public class ProbeRule {
        private int _Id;
        private string _Name;
        private string _Description;
        /// <summary>
        /// A full DateTimeOffset. This class does not schedule anything or compare it with the
        /// current time.
        /// </summary>
        private System.DateTimeOffset _ExecutionTime;
        private string _EmailAddress;
        /// <summary>
        /// A bare int. The class names no states and accepts any value, including zero and
        /// negatives.
        /// </summary>
        private int _LifecycleState;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        private System.Collections.Generic.List<ProbeRuleEndPoint> _ProbeRuleEndpoints;
        private System.Collections.Generic.List<ProbeRuleApplication> _ProbeRuleApplications;
        private System.Collections.Generic.List<ProbeLog> _ProbeLogs;
        /// <summary>
        /// Create a new ProbeRule object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="executionTime">Initial value of ExecutionTime.</param>
        /// <param name="lifecycleState">Initial value of LifecycleState.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static ProbeRule CreateProbeRule(int ID, global::System.DateTimeOffset executionTime, int lifecycleState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateProbeRule(3, e, 1, c, m) gives Id 3, ExecutionTime e and
            // LifecycleState 1, with Name, Description, EmailAddress and all three lists null.
            ProbeRule probeRule = new ProbeRule();
            probeRule.Id = ID;
            probeRule.ExecutionTime = executionTime;
            probeRule.LifecycleState = lifecycleState;
            probeRule.CreatedDate = createdDate;
            probeRule.ModifiedDate = modifiedDate;
            return probeRule;
        }
        public int Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        public string Name {
            get {
                return this._Name;
            }
            set {
                this._Name = value;
            }
        }
        public string Description {
            get {
                return this._Description;
            }
            set {
                this._Description = value;
            }
        }
        public System.DateTimeOffset ExecutionTime {
            get {
                return this._ExecutionTime;
            }
            set {
                this._ExecutionTime = value;
            }
        }
        /// <summary>
        /// EmailAddress is a free string. No address format check or splitting of several addresses
        /// happens here.
        /// </summary>
        public string EmailAddress {
            get {
                return this._EmailAddress;
            }
            set {
                this._EmailAddress = value;
            }
        }
        public int LifecycleState {
            get {
                return this._LifecycleState;
            }
            set {
                this._LifecycleState = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
        /// <summary>
        /// Spelled ProbeRuleEndpoints with a lowercase p, the same as on ProbeEndPoint, although
        /// the element type is ProbeRuleEndPoint.
        /// </summary>
        public System.Collections.Generic.List<ProbeRuleEndPoint> ProbeRuleEndpoints {
            get {
                return this._ProbeRuleEndpoints;
            }
            set {
                this._ProbeRuleEndpoints = value;
            }
        }
        /// <summary>
        /// Starts null. Adding a ProbeRuleApplication here does not set that link's RuleId or
        /// ProbeRule.
        /// </summary>
        public System.Collections.Generic.List<ProbeRuleApplication> ProbeRuleApplications {
            get {
                return this._ProbeRuleApplications;
            }
            set {
                this._ProbeRuleApplications = value;
            }
        }
        /// <summary>
        /// Adding a log to this list leaves the log's RuleId and ProbeRule unchanged, so both sides
        /// need separate updates.
        /// </summary>
        public System.Collections.Generic.List<ProbeLog> ProbeLogs {
            get {
                return this._ProbeLogs;
            }
            set {
                this._ProbeLogs = value;
            }
        }
    }
    /// <summary>
    /// Maps a ConnectionFailureEnumValue int to a Category int, with audit dates. No enum type is
    /// referenced here, so both are raw ints, and any pair can be stored, including several rows
    /// with the same enum value.
    /// </summary>
    public class ConnectionFailureCategory {
        private long _Id;
        private int _ConnectionFailureEnumValue;
        private int _Category;
        private System.DateTimeOffset _CreatedDate;
        private System.DateTimeOffset _ModifiedDate;
        /// <summary>
        /// Create a new ConnectionFailureCategory object.
        /// </summary>
        /// <param name="ID">Initial value of Id.</param>
        /// <param name="connectionFailureEnumValue">Initial value of ConnectionFailureEnumValue.</param>
        /// <param name="category">Initial value of Category.</param>
        /// <param name="createdDate">Initial value of CreatedDate.</param>
        /// <param name="modifiedDate">Initial value of ModifiedDate.</param>
        public static ConnectionFailureCategory CreateConnectionFailureCategory(long ID, int connectionFailureEnumValue, int category, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate) {
            // Example: CreateConnectionFailureCategory(1, 5, 2, c, m) gives
            // ConnectionFailureEnumValue 5 and Category 2. No member is left unset because every
            // field is a value type taken as an argument.
            ConnectionFailureCategory connectionFailureCategory = new ConnectionFailureCategory();
            connectionFailureCategory.Id = ID;
            connectionFailureCategory.ConnectionFailureEnumValue = connectionFailureEnumValue;
            connectionFailureCategory.Category = category;
            connectionFailureCategory.CreatedDate = createdDate;
            connectionFailureCategory.ModifiedDate = modifiedDate;
            return connectionFailureCategory;
        }
        public long Id {
            get {
                return this._Id;
            }
            set {
                this._Id = value;
            }
        }
        /// <summary>
        /// Stored as given. No lookup translates it, and no check keeps it within a defined set.
        /// </summary>
        public int ConnectionFailureEnumValue {
            get {
                return this._ConnectionFailureEnumValue;
            }
            set {
                this._ConnectionFailureEnumValue = value;
            }
        }
        /// <summary>
        /// Category is an int with no mapping in this class. Two rows can give the same enum value
        /// different categories.
        /// </summary>
        public int Category {
            get {
                return this._Category;
            }
            set {
                this._Category = value;
            }
        }
        public System.DateTimeOffset CreatedDate {
            get {
                return this._CreatedDate;
            }
            set {
                this._CreatedDate = value;
            }
        }
        /// <summary>
        /// ModifiedDate is not touched when other properties change. Callers update it themselves
        /// if they rely on it.
        /// </summary>
        public System.DateTimeOffset ModifiedDate {
            get {
                return this._ModifiedDate;
            }
            set {
                this._ModifiedDate = value;
            }
        }
    }
}
