/*
 * Defines the application record and its helpers. Application carries one application's identity,
 * configuration and averaged metrics as settable fields, and reports itself as
 * RecordType.Application. Its UpdateRecord overwrites the fields in place from another
 * Application, so an existing instance can be refreshed rather than replaced. AntiAffinity groups
 * three string settings and is deep-copied during that refresh. ApplicationAggregatedData is a
 * running tally: callers add session counts and machine ids to it, and it derives the session
 * total and the distinct machine count rather than storing them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using log4net;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Three anti-affinity settings, all kept as strings (Count included), so values pass through
    /// unparsed and nothing checks their contents.
    /// </summary>
    public class AntiAffinity
    {
        private string patterns;
        private string count;
        /// <summary>
        /// Status starts as the string "FALSE" for instances made with the parameterless
        /// constructor. The three-argument constructor overwrites it, even with null.
        /// </summary>
        private string status = "FALSE";

        public AntiAffinity() { }
        public AntiAffinity(string status, string patterns, string count)
        {
            this.Status = status;
            this.Patterns = patterns;
            this.Count = count;
        }

        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public string Patterns
        {
            get { return this.patterns; }
            set { this.patterns = value; }
        }

        public string Count
        {
            get { return this.count; }
            set { this.count = value; }
        }
    }
    
    
    /// <summary>
    /// One application record. Its fields match the values UpdateRecord copies, so a field added
    /// here must also be copied there, or a refresh will leave it stale.
    /// </summary>
    public class Application : Record
    {
        private string interId;
        private string displayName;
        private string status;
        private AntiAffinity antiAffinity;
        private string preLaunchEnabled;
        private string connectionServerRestrictions;
        private string version;
        private string publisher;
        private string farmId;
        private string farmName;
        private string poolId;
        /// <summary>
        /// Session and user counts are stored as given. Unlike
        /// ApplicationAggregatedData.SessionTotal, this total is not derived from active plus
        /// disconnected and can disagree with them.
        /// </summary>
        private int sessionTotal;
        private int sessionActive;
        private int sessionDisconnected;
        private int usersTotal;
        /// <summary>
        /// The averages are single-precision floats set by callers; nothing here computes or
        /// range-checks them.
        /// </summary>
        private float avgLogonDuration;
        private float avgCPU;
        private float avgMemory;
        private float avgBandwidth;
        private float avgLatency;
        private float avgDiskOperations;
        private float avgNetwork;
        private int amountOfMachinesApplicationRunningOn;
        private int availableOnCount;
        private int publishedOnCount;
        private float availability;
        /// <summary>
        /// Machine ids and session keys are each held as a single string, whereas
        /// ApplicationAggregatedData keeps them as a set and a list; this class neither joins nor
        /// splits them.
        /// </summary>
        private string machineIdsApplicationRunningOn;
        private string sessionKeys;
        private bool isRDS;
        public Application()
        {
        }
      
        public string InterId
        {
            get { return this.interId; }
            set { this.interId = value; }
        }

        public string DisplayName
        {
            get { return this.displayName; }
            set { this.displayName = value; }
        }

        public string Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        public AntiAffinity AntiAffinity
        {
            get { return this.antiAffinity; }
            set { this.antiAffinity = value; }
        }

        public string PreLaunchEnabled
        {
            get { return this.preLaunchEnabled; }
            set { this.preLaunchEnabled = value; }
        }

        public string ConnectionServerRestrictions
        {
            get { return this.connectionServerRestrictions; }
            set { this.connectionServerRestrictions = value; }
        }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        public string Publisher
        {
            get { return this.publisher; }
            set { this.publisher = value; }
        }

        public string FarmId
        {
            get { return this.farmId; }
            set { this.farmId = value; }
        }

        public string FarmName
        {
            get { return this.farmName; }
            set { this.farmName = value; }
        }

        public string PoolId
        {
            get { return this.poolId; }
            set { this.poolId = value; }
        }

        public int SessionTotal
        {
            get { return this.sessionTotal; }
            set { this.sessionTotal = value; }
        }

        public int SessionActive
        {
            get { return this.sessionActive; }
            set { this.sessionActive = value; }
        }

        public int SessionDisconnected
        {
            get { return this.sessionDisconnected; }
            set { this.sessionDisconnected = value; }
        }

        public int UsersTotal
        {
            get { return this.usersTotal; }
            set { this.usersTotal = value; }
        }

        /// <summary>
        /// The record type is fixed for this class and has no setter, so UpdateRecord does not copy
        /// it and it cannot change after construction.
        /// </summary>
        public override RecordType RecordType
        {
            get { return RecordType.Application;}
        }

        public float AvgLogonDuration
        {
            get { return this.avgLogonDuration; }
            set { this.avgLogonDuration = value; }
        }

        public float AvgCPU
        {
            get { return this.avgCPU; }
            set { this.avgCPU = value; }
        }

        public float AvgMemory
        {
            get { return this.avgMemory; }
            set { this.avgMemory = value; }
        }

        public float AvgBandwidth
        {
            get { return this.avgBandwidth; }
            set { this.avgBandwidth = value; }
        }

        public float AvgLatency
        {
            get { return this.avgLatency; }
            set { this.avgLatency = value; }
        }

        public float AvgDiskOperations
        {
            get { return this.avgDiskOperations; }
            set { this.avgDiskOperations = value; }
        }

        public float AvgNetwork
        {
            get { return this.avgNetwork; }
            set { this.avgNetwork = value; }
        }

        public int AmountOfMachinesApplicationRunningOn
        {
            get { return this.amountOfMachinesApplicationRunningOn; }
            set { this.amountOfMachinesApplicationRunningOn = value; }
        }

        public int AvailableOnCount
        {
            get { return this.availableOnCount; }
            set { this.availableOnCount = value; }
        }

        public int PublishedOnCount
        {
            get { return this.publishedOnCount; }
            set { this.publishedOnCount = value; }
        }

        public float Availability
        {
            get { return this.availability; }
            set { this.availability = value; }
        }

        public string MachineIdsApplicationRunningOn
        {
            get { return this.machineIdsApplicationRunningOn; }
            set { this.machineIdsApplicationRunningOn = value; }
        }

        public string SessionKeys
        {
            get { return this.sessionKeys; }
            set { this.sessionKeys = value; }
        }

        public bool IsRDS
        {
            get { return this.isRDS; }
            set { this.isRDS = value; }
        }

        /// <summary>
        /// Refreshes this instance in place from another record. If record is null or not an
        /// Application, the cast yields null and the method returns without changing anything.
        /// Otherwise each property is overwritten, including with null or zero values. The source
        /// fully replaces the current values; non-empty values are not merged.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            Application app = record as Application;
            if (app == null) return;

            Name                                  = app.Name;
            Id                                    = app.Id;
            InterId                               = app.InterId;
            Name                                  = app.Name;
            DisplayName                           = app.DisplayName;
            Status                                = app.Status;
            // AntiAffinity is copied into a new object instead of sharing the reference, so later
            // edits to the source's AntiAffinity do not reach this record.
            AntiAffinity                          = copyAntiAffinity(app.AntiAffinity);
            PreLaunchEnabled                      = app.PreLaunchEnabled;
            ConnectionServerRestrictions          = app.ConnectionServerRestrictions;
            Version                               = app.Version;
            Publisher                             = app.Publisher;
            FarmId                                = app.FarmId;
            FarmName                              = app.FarmName;
            PoolId                                = app.PoolId;
            SessionActive                         = app.SessionActive;
            SessionDisconnected                   = app.SessionDisconnected;
            SessionTotal                          = app.SessionTotal;
            UsersTotal                            = app.UsersTotal;
            AvgBandwidth                          = app.AvgBandwidth;
            AvgCPU                                = app.AvgCPU;
            AvgDiskOperations                     = app.AvgDiskOperations;
            AvgLatency                            = app.AvgLatency;
            AvgLogonDuration                      = app.AvgLogonDuration;
            AvgMemory                             = app.AvgMemory;
            AvgNetwork                            = app.AvgNetwork;
            Availability                          = app.Availability;
            AmountOfMachinesApplicationRunningOn  = app.AmountOfMachinesApplicationRunningOn;
            AvailableOnCount                      = app.AvailableOnCount;
            PublishedOnCount                      = app.PublishedOnCount;
            MachineIdsApplicationRunningOn        = app.MachineIdsApplicationRunningOn;
            SessionKeys                           = app.SessionKeys;
            IsRDS                                 = app.IsRDS;
        }

        /// <summary>
        /// Makes a field-by-field copy of an AntiAffinity, and null stays null. Strings are
        /// immutable, so copying the three of them by reference is enough.
        /// </summary>
        private AntiAffinity copyAntiAffinity(AntiAffinity subject)
        {
            if (subject == null) return null;
            return new AntiAffinity()
                   {
                       Status = subject.Status,
                       Patterns = subject.Patterns,
                       Count = subject.Count
                   };
        }
    }

    /// <summary>
    /// Accumulator for one application's totals. Counts start from the constructor arguments, which
    /// default to zero. The set and the list start empty, so CountOnRunningMachines and
    /// SessionKeys.Add work without null checks.
    /// </summary>
    public class ApplicationAggregatedData
    {
        public ApplicationAggregatedData(int sessionActive = 0, int sessionDisconnected = 0, int usersTotal = 0)
        {
            this.SessionActive = sessionActive;
            this.SessionDisconnected = sessionDisconnected;
            this.UsersTotal = usersTotal;
            this.RunningOnMachinesIds = new HashSet<string>();
            this.SessionKeys = new List<string>();
        }
        

        /// <summary>
        /// The total is derived, never stored: 3 active and 2 disconnected sessions give 5. There
        /// is no setter, so change SessionActive or SessionDisconnected instead.
        /// </summary>
        public int SessionTotal
        {
            get { return SessionActive + SessionDisconnected; }
        }

        public int SessionActive { get; set; }

        public int SessionDisconnected { get; set; }

        public int UsersTotal { get; set; }

        /// <summary>
        /// Counts distinct machine ids, because RunningOnMachinesIds is a HashSet: adding "m1",
        /// "m1" and "m2" gives 2.
        /// </summary>
        public int AmountOfMachinesApplicationRunningOn
        {
            get
            {
                return RunningOnMachinesIds.Count;
            }
        }

        /// <summary>
        /// This property is publicly settable, so assigning a different set replaces the tally that
        /// AmountOfMachinesApplicationRunningOn reports.
        /// </summary>
        public HashSet<string> RunningOnMachinesIds { get; set; }

        /// <summary>
        /// Session keys are kept in a List, so unlike machine ids, a key added twice is kept twice.
        /// </summary>
        public List<string> SessionKeys { get; set; }

        /// <summary>
        /// Null or empty ids are ignored, so they never count as a machine. A repeated id leaves
        /// the set and the count unchanged.
        /// </summary>
        public void CountOnRunningMachines(string id)
        {
            if (!String.IsNullOrEmpty(id)) {
                this.RunningOnMachinesIds.Add(id);
            }
        }
    }
}
