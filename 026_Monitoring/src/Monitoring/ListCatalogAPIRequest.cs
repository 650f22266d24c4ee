/*
 * Defines timestamped request marker types and Quartz jobs that route each scheduled firing to a
 * monitor, plus plain data classes that describe a catalog listing. When Quartz fires one of the
 * concrete jobs, TaskJob.Execute takes the object stored under JobKeys.TaskProcessor in the job's
 * data map. If that object is an IDataMonitor, it calls Collect with the job's request type, so
 * the job class alone decides which kind of collection runs. The catalog classes hold no logic:
 * each property reads and writes its own private field, and ListCatalogApiResponse wraps an array
 * of CatalogApiContract.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Win32;
using Newtonsoft.Json;
using ObviNex.API.Messages;


namespace Monitoring
{
    /// <summary>
    /// Carries no members of its own; the type itself is the information, passed as the type
    /// argument to Collect so the monitor can tell a schedule request from the other kinds.
    /// </summary>
    internal class ScheduleRequest : RequestBase
    {
    }
    internal class ProcessRequest : RequestBase
    {
    }
    internal class MonitorRequest : RequestBase
    {
    }
    /// <summary>
    /// Shared base for every request kind; the new() constraint on TaskJob requires each subclass
    /// to keep a public parameterless constructor.
    /// </summary>
    internal abstract class RequestBase
    {
        private readonly DateTime _requestDateTime;
        public DateTime RequestDateTime { get { return this._requestDateTime; } }
        protected RequestBase()
        {
            // Uses local time, not UTC, and is taken once at construction; the readonly field
            // means the stamp cannot change afterwards.
            this._requestDateTime = DateTime.Now;
        }
    }
    internal class UpdateRequest : RequestBase
    {
    }
    /// <summary>
    /// Closes TaskJob over one request type, so Quartz can be given a concrete, non-generic job
    /// class for each kind of request.
    /// </summary>
    internal class ScheduleRequestJob : TaskJob<ScheduleRequest>
    {
    }
    internal class MonitorRequestJob : TaskJob<MonitorRequest>
    {
    }
    internal class ProcessRequestJob : TaskJob<ProcessRequest>
    {
    }
    /// <summary>
    /// Quartz creates an instance of the job class for each firing, so the job keeps no state;
    /// everything it needs comes from the execution context.
    /// </summary>
    internal class TaskJob<TRequest> : Quartz.IJob    where TRequest: RequestBase, new()
    {
        public System.Threading.Tasks.Task Execute(Quartz.IJobExecutionContext context)
        {
            IDataMonitor monitor;
            // Reads the entry by the shared key and casts it with as. If the entry is null or is
            // not an IDataMonitor, the condition fails and the job does nothing, without throwing
            // or logging.
            if ((monitor = context.JobDetail.JobDataMap[JobKeys.TaskProcessor] as IDataMonitor) != null)
            {
                // The generic argument is the only thing that varies between the concrete job
                // classes; for example, MonitorRequestJob reaches this line as
                // Collect<MonitorRequest>().
                monitor.Collect<TRequest>();
            }
            // All work above runs synchronously, so the method returns an already completed task
            // instead of awaiting anything.
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
    internal class UpdateRequestJob : TaskJob<UpdateRequest>
    {
    }
    /// <summary>
    /// Holds shared string keys. The fields are static, so the instance constructor sets nothing up
    /// and creating an instance has no use.
    /// </summary>
    internal class JobKeys
    {
        public JobKeys()
        {
        }
        /// <summary>
        /// Execute reads the monitor under exactly this string, so whatever code schedules the jobs
        /// must store the IDataMonitor in the JobDataMap under the same key.
        /// </summary>
        public static string TaskProcessor = "taskProcessor";
        public static string MonitorDataUpdate = "MonitorDataUpdate";
        public static string BySchedule = "BySchedule";
    }
}
namespace ObviNex.API.Messages
{
    /// <summary>
    /// Contract representing a catalog.
    /// </summary>
    public class CatalogApiContract
    {
        /// <summary>
        /// Each property below is a plain pass-through to one of these fields. No field is
        /// initialised, so every reference and nullable value starts as null until it is assigned.
        /// </summary>
        private string _id;
        private string _name;
        private Nullable<int> _uid;
        private string _allocationType;
        /// <summary>
        /// Counts are Nullable&lt;int&gt;, so a count that was never set stays null instead of
        /// reading as 0; callers must handle HasValue before doing arithmetic with them.
        /// </summary>
        private Nullable<int> _assignedCount;
        private Nullable<int> _availableAssignedCount;
        private Nullable<int> _availableCount;
        private Nullable<int> _availableUnassignedCount;
        private string _description;
        private Nullable<bool> _isPowerManaged;
        private Nullable<bool> _isRemotePC;
        /// <summary>
        /// Typed as object, so these fields accept any value, and callers must check the runtime
        /// type before using one.
        /// </summary>
        private object _jobsInProgress;
        private string _machineType;
        private string _minimumFunctionalLevel;
        private Nullable<bool> _hasBeenPromoted;
        private string _hasBeenPromotedFrom;
        private Nullable<bool> _canRollbackVMImage;
        private string _persistChanges;
        private object _provisioningScheme;
        private string _provisioningType;
        private ProvisioningProgressItem _provisioningProgress;
        private string _pvsAddress;
        private string _pvsDomain;
        private object _remotePCEnrollmentScopes;
        /// <summary>
        /// The lists are not created here; Scopes, Tenants, Errors and Warnings are null until
        /// assigned, so iterating one without a null check throws.
        /// </summary>
        private List<ScopeItem> _scopes;
        private List<TenantItem> _tenants;
        private string _sessionSupport;
        private string _sharingKind;
        private Nullable<int> _totalCount;
        private Nullable<bool> _isBroken;
        private List<string> _errors;
        private List<CatalogWarningItem> _warnings;
        private Nullable<int> _unassignedCount;
        private Nullable<int> _usedCount;
        private ZoneItem _zone;
        /// <summary>
        /// Zone is a nested ZoneItem reference and, like the other members, is null unless set.
        /// </summary>
        public ZoneItem Zone
        {
            get { return this._zone; }
            set { this._zone = value; }
        }
        public string Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        /// <summary>
        /// Catalog display name.
        /// </summary>
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
        public Nullable<int> Uid
        {
            get { return this._uid; }
            set { this._uid = value; }
        }
        public string AllocationType
        {
            get { return this._allocationType; }
            set { this._allocationType = value; }
        }
        public Nullable<int> AssignedCount
        {
            get { return this._assignedCount; }
            set { this._assignedCount = value; }
        }
        public Nullable<int> AvailableAssignedCount
        {
            get { return this._availableAssignedCount; }
            set { this._availableAssignedCount = value; }
        }
        public Nullable<int> AvailableCount
        {
            get { return this._availableCount; }
            set { this._availableCount = value; }
        }
        public Nullable<int> AvailableUnassignedCount
        {
            get { return this._availableUnassignedCount; }
            set { this._availableUnassignedCount = value; }
        }
        /// <summary>
        /// Catalog description.
        /// </summary>
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        public Nullable<bool> IsPowerManaged
        {
            get { return this._isPowerManaged; }
            set { this._isPowerManaged = value; }
        }
        public Nullable<bool> IsRemotePC
        {
            get { return this._isRemotePC; }
            set { this._isRemotePC = value; }
        }
        public object JobsInProgress
        {
            get { return this._jobsInProgress; }
            set { this._jobsInProgress = value; }
        }
        public string MachineType
        {
            get { return this._machineType; }
            set { this._machineType = value; }
        }
        public string MinimumFunctionalLevel
        {
            get { return this._minimumFunctionalLevel; }
            set { this._minimumFunctionalLevel = value; }
        }
        public Nullable<bool> HasBeenPromoted
        {
            get { return this._hasBeenPromoted; }
            set { this._hasBeenPromoted = value; }
        }
        public string HasBeenPromotedFrom
        {
            get { return this._hasBeenPromotedFrom; }
            set { this._hasBeenPromotedFrom = value; }
        }
        public Nullable<bool> CanRollbackVMImage
        {
            get { return this._canRollbackVMImage; }
            set { this._canRollbackVMImage = value; }
        }
        public string PersistChanges
        {
            get { return this._persistChanges; }
            set { this._persistChanges = value; }
        }
        public object ProvisioningScheme
        {
            get { return this._provisioningScheme; }
            set { this._provisioningScheme = value; }
        }
        public string ProvisioningType
        {
            get { return this._provisioningType; }
            set { this._provisioningType = value; }
        }
        public ProvisioningProgressItem ProvisioningProgress
        {
            get { return this._provisioningProgress; }
            set { this._provisioningProgress = value; }
        }
        public string PvsAddress
        {
            get { return this._pvsAddress; }
            set { this._pvsAddress = value; }
        }
        public string PvsDomain
        {
            get { return this._pvsDomain; }
            set { this._pvsDomain = value; }
        }
        public object RemotePCEnrollmentScopes
        {
            get { return this._remotePCEnrollmentScopes; }
            set { this._remotePCEnrollmentScopes = value; }
        }
        public List<ScopeItem> Scopes
        {
            get { return this._scopes; }
            set { this._scopes = value; }
        }
        public List<TenantItem> Tenants
        {
            get { return this._tenants; }
            set { this._tenants = value; }
        }
        public string SessionSupport
        {
            get { return this._sessionSupport; }
            set { this._sessionSupport = value; }
        }
        public string SharingKind
        {
            get { return this._sharingKind; }
            set { this._sharingKind = value; }
        }
        public Nullable<int> TotalCount
        {
            get { return this._totalCount; }
            set { this._totalCount = value; }
        }
        public Nullable<bool> IsBroken
        {
            get { return this._isBroken; }
            set { this._isBroken = value; }
        }
        public List<string> Errors
        {
            get { return this._errors; }
            set { this._errors = value; }
        }
        public List<CatalogWarningItem> Warnings
        {
            get { return this._warnings; }
            set { this._warnings = value; }
        }
        public Nullable<int> UnassignedCount
        {
            get { return this._unassignedCount; }
            set { this._unassignedCount = value; }
        }
        public Nullable<int> UsedCount
        {
            get { return this._usedCount; }
            set { this._usedCount = value; }
        }
    }
    /// <summary>
    /// Provisioning progress item within a catalog.
    /// </summary>
    public class ProvisioningProgressItem
    {
        /// <summary>
        /// All three members are nullable or reference types, so an item that was never filled in
        /// reports null for IsRunning and Progress rather than false and 0.
        /// </summary>
        private Nullable<bool> _isRunning;
        private Nullable<int> _progress;
        private string _progressMessage;
        public Nullable<bool> IsRunning
        {
            get { return this._isRunning; }
            set { this._isRunning = value; }
        }
        public Nullable<int> Progress
        {
            get { return this._progress; }
            set { this._progress = value; }
        }
        public string ProgressMessage
        {
            get { return this._progressMessage; }
            set { this._progressMessage = value; }
        }
    }
    /// <summary>
    /// Zone summary associated with a catalog.
    /// </summary>
    public class ZoneItem
    {
        /// <summary>
        /// Mirrors the Id, Uid and Name members of CatalogApiContract, with Uid also nullable.
        /// </summary>
        private string _id;
        private Nullable<int> _uid;
        private string _name;
        public string Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        public Nullable<int> Uid
        {
            get { return this._uid; }
            set { this._uid = value; }
        }
        public string Name
        {
            get { return this._name; }
            set { this._name = value; }
        }
    }
    /// <summary>
    /// A warning entry associated with a catalog.
    /// </summary>
    public class CatalogWarningItem
    {
        /// <summary>
        /// Pairs a Type string with a Message string; neither value is checked or restricted here.
        /// </summary>
        private string _type;
        private string _message;
        public string Type
        {
            get { return this._type; }
            set { this._type = value; }
        }
        public string Message
        {
            get { return this._message; }
            set { this._message = value; }
        }
    }
    /// <summary>
    /// Wraps the catalog array. Items is null, not an empty array, until it is assigned, so callers
    /// should check it before reading Length or enumerating it.
    /// </summary>
    public class ListCatalogApiResponse
    {
        private CatalogApiContract[] _items;
        public CatalogApiContract[] Items
        {
            get { return this._items; }
            set { this._items = value; }
        }
    }
}
