/*
 * Stores one pool's settings, machine and session counts, logoff and display options, and
 * instant-clone image state as a Record of type Pool. The second part of the partial class adds
 * UpdateRecord, which copies a fresh Pool's public values onto this existing instance field by
 * field. That lets an object that is already held be refreshed in place. Callers that need the
 * Pool-specific members can tell a Pool apart from other records by its RecordType.
 */
using System;

namespace ZalriVio.Horizon.API
{
    public partial class Pool : Record
    {
        #region Properties

        public bool IsRDS { get; set; }

        public bool Enabled { get; set; }

        public string Type { get; set; }

        public string MachineSource { get; set; }

        public string UserAssignment { get; set; }

        public string AccessGroupId { get; set; }

        public string AccessGroupName { get; set; }

        public string GlobalEntitlementId { get; set; }

        public bool? ProvisioningEnabled { get; set; }

        public int NumMachines { get; set; }

        public int AvailableMachines { get; set; }

        public int AvailableRdsDesktopPoolMachines { get; set; }

        public int AvailableDesktopPoolMachines { get; set; }

        public int AvailableMachinesInUse { get; set; }

        public int ProblematicMachines { get; set; }

        public int HZPreparingMachines { get; set; }

        public int DisconnectedSessions { get; set; }

        public string FarmId { get; set; }

        public string PowerLogoffPolicy { get; set; }

        public string AutomaticLogoffPolicy { get; set; }

        public int? AutomaticLogoffMinutes { get; set; }

        public string DefaultDisplayProtocol { get; set; }

        public bool AllowUsersToChooseProtocol { get; set; }

        public int? MaxNumberOfMonitors { get; set; }

        public int? VRamSizeMB { get; set; }

        public string ImageQuality { get; set; }

        public string LastProvisioningError { get; set; }

        public string InstantClonePendingImageState { get; set; }

        public string InstantCloneCurrentImageState { get; set; }

        public string PendingImageParentVmId { get; set; }

        public string PendingImageParentVmPath { get; set; }

        public string PendingImageSnapshotPath { get; set; }

        public string OperatingSystem { get; set; }

        public string[] SupportedDomains { get; set; }

        /// <summary>
        /// Read-only view that joins SupportedDomains into one display string, rebuilt on every
        /// read. It returns null when the array is null, and also when the array is empty.
        /// </summary>
        public string SupportedDomainsList
        {
            get
            {
                if (SupportedDomains == null)
                {
                    return null;
                }

                // Starting from null rather than an empty string is why an empty array yields
                // null: the loop never runs, so nothing is appended.
                string Output = null;

                foreach (string Domain in SupportedDomains)
                {
                    // Every domain, the last one included, is followed by "; ". For example, {"a",
                    // "b"} becomes "a; b; ". A null element adds just "; ".
                    Output += Domain + "; ";
                }

                return Output;
            }
        }

        public string VCenterUrl { get; set; }

        public string PrimaryConnectionServer { get; set; }

        public DateTime? LastModifiedTime { get; set; }

        public string SupportedSessionTypes { get; set; }

        public string DesktopPoolName { get; set; }

        public int AppsCount { get; set; }


        #region Record Implementation

        /// <summary>
        /// Fixed per type, so code holding a plain Record can identify this as a pool without a
        /// type test.
        /// </summary>
        public override RecordType RecordType => RecordType.Pool;


        #endregion // Record Implementation


        #endregion // Properties

        #region Other Properties

        /// <summary>
        /// These internal values are never touched by UpdateRecord. After a refresh they keep
        /// whatever was set on this instance before.
        /// </summary>
        internal string InstantClonePendingImageSnapshotId { get; set; }

        internal string VcenterId { get; set; }

        internal string DisplayName { get; set; }

        internal string ParentVmId { get; set; }

        internal string BaseSnapshotId { get; set; }

        internal string TemplateVmId { get; set; }

        #endregion // Other Properties
    }

    public partial class Pool
    {
        #region Methods

        /// <summary>
        /// Overwrites this pool's public state with the values of another Pool. Id and the internal
        /// Other Properties are left as they were, so the instance keeps its identity.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            // A null record or one of another subtype fails the pattern match, and the method
            // returns without changing anything.
            if (!(record is Pool Pool))
            {
                return;
            }

            // Name is copied from the base class, but Id is not. The incoming record is assumed to
            // describe the same pool.
            Name = Pool.Name;
            IsRDS = Pool.IsRDS;
            Enabled = Pool.Enabled;
            AllowUsersToChooseProtocol = Pool.AllowUsersToChooseProtocol;

            Type = Pool.Type;
            MachineSource = Pool.MachineSource;
            UserAssignment = Pool.UserAssignment;
            AccessGroupId = Pool.AccessGroupId;
            AccessGroupName = Pool.AccessGroupName;
            GlobalEntitlementId = Pool.GlobalEntitlementId;
            ProvisioningEnabled = Pool.ProvisioningEnabled;
            NumMachines = Pool.NumMachines;
            AvailableMachines = Pool.AvailableMachines;
            AvailableDesktopPoolMachines = Pool.AvailableDesktopPoolMachines;
            AvailableMachinesInUse = Pool.AvailableMachinesInUse;
            AvailableRdsDesktopPoolMachines = Pool.AvailableRdsDesktopPoolMachines;
            ProblematicMachines = Pool.ProblematicMachines;
            HZPreparingMachines = Pool.HZPreparingMachines;
            DisconnectedSessions = Pool.DisconnectedSessions;
            FarmId = Pool.FarmId;

            // Logoff
            PowerLogoffPolicy = Pool.PowerLogoffPolicy;
            AutomaticLogoffPolicy = Pool.AutomaticLogoffPolicy;
            AutomaticLogoffMinutes = Pool.AutomaticLogoffMinutes;

            // Session
            DefaultDisplayProtocol = Pool.DefaultDisplayProtocol;
            MaxNumberOfMonitors = Pool.MaxNumberOfMonitors;
            VRamSizeMB = Pool.VRamSizeMB;
            ImageQuality = Pool.ImageQuality;

            // Instant clone
            LastProvisioningError = Pool.LastProvisioningError;
            InstantClonePendingImageState = Pool.InstantClonePendingImageState;
            InstantCloneCurrentImageState = Pool.InstantCloneCurrentImageState;
            PendingImageParentVmId = Pool.PendingImageParentVmId;
            PendingImageParentVmPath = Pool.PendingImageParentVmPath;
            PendingImageSnapshotPath = Pool.PendingImageSnapshotPath;

            OperatingSystem = Pool.OperatingSystem;
            // Arrays are reference types, so both Pool objects now share one array. Changing an
            // element through either object is visible through the other.
            SupportedDomains = Pool.SupportedDomains;
            VCenterUrl = Pool.VCenterUrl;
            LastModifiedTime = Pool.LastModifiedTime;
            PrimaryConnectionServer = Pool.PrimaryConnectionServer;
            SupportedSessionTypes = Pool.SupportedSessionTypes;
            DesktopPoolName = Pool.DesktopPoolName;
            AppsCount = Pool.AppsCount;
        }

        #endregion // Methods
    }
}
