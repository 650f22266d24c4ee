/*
 * Holds Horizon application data in two shapes: HorizonApplicationAggregatedData accumulates
 * session and user counts and the distinct machines an application runs on, while
 * HorizonApplication is a flat record of settings, counts and averaged metrics. The aggregate
 * keeps machine ids as a set and session keys as a list. The record keeps both as single strings
 * and stores its machine count as a plain number. HorizonApplication.UpdateRecord overwrites one
 * record in place from another of the same type, so an existing instance can be refreshed without
 * being replaced.
 */
using ZalriVio.Horizon.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HorizonCommon.HorizonObjects
{
    /// <summary>
    /// Counts here are plain settable values with no validation, so negative values or overflow are
    /// left to callers.
    /// </summary>
    public class HorizonApplicationAggregatedData
    {
        /// <summary>
        /// All counts default to zero, and both collections are created empty rather than left
        /// null, so CountOnRunningMachines and AmountOfMachinesApplicationRunningOn work straight
        /// after construction.
        /// </summary>
        public HorizonApplicationAggregatedData(int sessionActive = 0, int sessionDisconnected = 0, int usersTotal = 0)
        {
            SessionActive = sessionActive;
            SessionDisconnected = sessionDisconnected;
            UsersTotal = usersTotal;
            RunningOnMachinesIds = new HashSet<string>();
            SessionKeys = new List<string>();
        }

        private int _sessionActive = 0;
        private int _sessionDisconnected = 0;
        private int _usersTotal = 0;

        private HashSet<string> _runningOnMachinesIds;
        private List<string> _sessionKeys;

        /// <summary>
        /// Derived on every read rather than stored, so it always equals SessionActive plus
        /// SessionDisconnected; with 3 active and 2 disconnected it returns 5, and it has no
        /// setter.
        /// </summary>
        public int SessionTotal
        {
            get
            {
                return this.SessionActive + this.SessionDisconnected;
            }
        }
        public int SessionActive
        {
            get { return this._sessionActive; }
            set { this._sessionActive = value; }
        }
        public int SessionDisconnected
        {
            get { return this._sessionDisconnected; }
            set { this._sessionDisconnected = value; }
        }
        public int UsersTotal
        {
            get { return this._usersTotal; }
            set { this._usersTotal = value; }
        }

        /// <summary>
        /// Returns the number of machines the current application we aggregating data for runs on.
        /// </summary>
        public int AmountOfMachinesApplicationRunningOn
        {
            // Counts distinct ids, because the set holds each id once; it reads whatever set is
            // current, so replacing RunningOnMachinesIds through its setter changes this value
            // too.
            get { return this.RunningOnMachinesIds.Count; }
        }
        public HashSet<string> RunningOnMachinesIds
        {
            get { return this._runningOnMachinesIds; }
            set { this._runningOnMachinesIds = value; }
        }
        public List<string> SessionKeys
        {
            get { return this._sessionKeys; }
            set { this._sessionKeys = value; }
        }

        /// <summary>
        /// Call this method to count on the application running statisitc for all the machines found.
        /// </summary>
        /// <param name="id">Id of a machine the application is currently running on based on sessions.</param>
        public void CountOnRunningMachines(string id)
        {
            // Null or empty ids are ignored, so sessions without a machine id add no blank entry
            // to the count.
            if (string.IsNullOrEmpty(id)) { return; }
            // Duplicates are dropped: calling with m1, m1 and then m2 leaves two ids, so
            // AmountOfMachinesApplicationRunningOn becomes 2.
            if (!this.RunningOnMachinesIds.Contains(id)) { this.RunningOnMachinesIds.Add(id); }
        }

    }
    /// <summary>
    /// Flat snapshot of one application in which every value is a settable field with no
    /// cross-checks; unlike the aggregate class, its SessionTotal is stored separately and is not
    /// recomputed from the active and disconnected counts.
    /// </summary>
    public class HorizonApplication : HorizonRecord
    {
        #region Members

        private string _interID = null;
        private string _displayName = null;
        private string _status = null;
        private AntiAffinity _antiAffinity = null;
        private string _preLaunchEnabled = null;
        private string _connectionServerRestrictions = null;
        private string _version = null;
        private string _publisher = null;
        private string _farmID = null;
        private string _farmName = null;
        private string _poolID = null;
        private int _sessionTotal = 0;
        private int _sessionActive = 0;
        private int _sessionDisconnected = 0;
        private int _usersTotal = 0;
        float _avgLogonDuration = 0.0f;
        float _avgCPU = 0.0f;
        float _avgMemory = 0.0f;
        float _avgBandwidth = 0.0f;
        float _avgLatency = 0.0f;
        float _avgDiskOperations = 0.0f;
        float _avgNetwork = 0.0f;
        /// <summary>
        /// A stored machine count, kept independently of MachineIdsApplicationRunningOn, so nothing
        /// in this class keeps the number and the id string in step.
        /// </summary>
        private int _amountOfMachinesApplicationRunningOn = 0;

        private int _availableOnCount = 0;
        private int _publishedOnCount = 0;
        private float _availability = 0.0f;
        string _machineIdsApplicationRunningOn = null;
        string _sessionKeys = null;

        bool _isRDS = false;

        #endregion
        #region Ctor & misc functions
        public HorizonApplication()
        {
        }
        #endregion
        #region Properties
         
        public string InterId { get => _interID; set => _interID = value; }
        public string DisplayName { get => _displayName; set => _displayName = value; }
        public string Status { get => _status; set => _status = value; }
        public AntiAffinity AntiAffinity { get => _antiAffinity; set => _antiAffinity = value; }
        public string PreLaunchEnabled { get => _preLaunchEnabled; set => _preLaunchEnabled = value; }
        public string ConnectionServerRestrictions { get => _connectionServerRestrictions; set => _connectionServerRestrictions = value; }
        public string Version { get => _version; set => _version = value; }
        public string Publisher { get => _publisher; set => _publisher = value; }
        public string FarmId { get => _farmID; set => _farmID = value; }
        public string FarmName { get => _farmName; set => _farmName = value; }
        public string PoolId { get => _poolID; set => _poolID = value; }
        public int SessionTotal { get => _sessionTotal; set => _sessionTotal = value; }
        public int SessionActive { get => _sessionActive; set => _sessionActive = value; }
        public int SessionDisconnected { get => _sessionDisconnected; set => _sessionDisconnected = value; }
        public int UsersTotal { get => _usersTotal; set => _usersTotal = value; }
        /// <summary>
        /// Fixed tag marking this record kind as an application, whatever its field values.
        /// </summary>
        public override HorizonType HorizonType
        {
            get
            {
                return HorizonType.Application;
            }
        }
        public float AvgLogonDuration { get => _avgLogonDuration; set => _avgLogonDuration = value; }
        public float AvgCPU { get => _avgCPU; set => _avgCPU = value; }
        public float AvgMemory { get => _avgMemory; set => _avgMemory = value; }
        public float AvgBandwidth { get => _avgBandwidth; set => _avgBandwidth = value; }
        public float AvgLatency { get => _avgLatency; set => _avgLatency = value; }
        public float AvgDiskOperations { get => _avgDiskOperations; set => _avgDiskOperations = value; }
        public float AvgNetwork { get => _avgNetwork; set => _avgNetwork = value; }

        /// <summary>
        /// Returns the number of machines the current application we aggregating data for runs on.
        /// </summary>
        public int AmountOfMachinesApplicationRunningOn { get => _amountOfMachinesApplicationRunningOn; set => _amountOfMachinesApplicationRunningOn = value; }

        /// <summary>
        /// The amount of machines on which the application is found and it status is ready to launch.
        /// </summary>
        public int AvailableOnCount { get => _availableOnCount; set => _availableOnCount = value; }

        /// <summary>
        /// The number of machines the app has been seen on.
        /// </summary>
        public int PublishedOnCount { get => _publishedOnCount; set => _publishedOnCount = value; }

        /// <summary>
        /// The application's availability.
        /// </summary>
        public float Availability { get => _availability; set => _availability = value; }

        /// <summary>
        /// Will contain ids of the machines separated with the ';' dilimeter.
        /// </summary>
        public string MachineIdsApplicationRunningOn { get => _machineIdsApplicationRunningOn; set => _machineIdsApplicationRunningOn = value; }

        /// <summary>
        /// Will contain session keys separated with the ';' dilimeter.
        /// </summary>
        public string SessionKeys { get => _sessionKeys; set => _sessionKeys = value; }

        public bool IsRDS { get => _isRDS; set => _isRDS = value; }

        #endregion Properties

        public override void UpdateRecord(HorizonRecord record)
        {
            // Only another HorizonApplication can supply values; any other record type, or null,
            // leaves this instance unchanged.
            var _record = record as HorizonApplication;
            if (_record == null) { return; }
            Name = _record.Name;
            Id = _record.Id;
            InterId = _record.InterId;
            Name = _record.Name;
            DisplayName = _record.DisplayName;
            Status = _record.Status;
            // A fresh AntiAffinity is built so this record does not hold the source's AntiAffinity
            // object itself; its three members are read straight from the source, so the source
            // must have a non-null AntiAffinity or a NullReferenceException is thrown.
            AntiAffinity = new AntiAffinity ()
            {
                Status = _record.AntiAffinity.Status,
                Patterns = _record.AntiAffinity.Patterns,
                Count = _record.AntiAffinity.Count,
            };
            PreLaunchEnabled = _record.PreLaunchEnabled;
            ConnectionServerRestrictions = _record.ConnectionServerRestrictions;
            Version = _record.Version;
            Publisher = _record.Publisher;
            FarmId = _record.FarmId;
            FarmName = _record.FarmName;
            PoolId = _record.PoolId;
            SessionActive = _record.SessionActive;
            SessionDisconnected = _record.SessionDisconnected;
            // SessionTotal is copied rather than recomputed, so it keeps whatever the source
            // stored even if that differs from active plus disconnected.
            SessionTotal = _record.SessionTotal;
            UsersTotal = _record.UsersTotal;
            AvgBandwidth = _record.AvgBandwidth;
            AvgCPU = _record.AvgCPU;
            AvgDiskOperations = _record.AvgDiskOperations;
            AvgLatency = _record.AvgLatency;
            AvgLogonDuration = _record.AvgLogonDuration;
            AvgMemory = _record.AvgMemory;
            AvgNetwork = _record.AvgNetwork;
            Availability = _record.Availability;
            AmountOfMachinesApplicationRunningOn = _record.AmountOfMachinesApplicationRunningOn;
            AvailableOnCount = _record.AvailableOnCount;
            PublishedOnCount = _record.PublishedOnCount;
            // The delimited id and key strings are copied whole, not parsed, so their format
            // carries over unchanged.
            MachineIdsApplicationRunningOn = _record.MachineIdsApplicationRunningOn;
            SessionKeys = _record.SessionKeys;
            IsRDS = _record.IsRDS;
        }
    }
}
