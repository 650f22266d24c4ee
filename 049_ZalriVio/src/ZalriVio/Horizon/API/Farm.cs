/*
 * Describes one farm or pool as a Record: its type, state, access group, logoff and session
 * policies, image states, pod and machine and session counts. UpdateRecord refreshes an existing
 * Farm in place from a newer Farm, so references to it keep working and see the new values. Two
 * internal fields sit outside that refresh and keep whatever they held before.
 */
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Inherits Name and the rest of the shared record behaviour from Record; UpdateRecord writes
    /// Name through that base.
    /// </summary>
    public class Farm : Record
    {
        /// <summary>
        /// Esta definido que esta farm es una farm para servidores remotos
        /// </summary>
        public bool IsRDS { get; set; }
        public bool Enabled { get; set; }
        public string Type { get; set; }
        public string MachineSource { get; set; }
        public string AccessGroupId { get; set; }
        public string AccessGroupName { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays null instead of reading as false; UpdateRecord copies
        /// the null across unchanged.
        /// </summary>
        public bool? ProvisioningEnabled { get; set; }
        public string FarmId { get; set; }
        public string PoolId { get; set; }
        public string AutomaticLogoffPolicy { get; set; }
        /// <summary>
        /// Nullable for the same reason: null is kept apart from zero minutes and is copied as is.
        /// </summary>
        public int? AutomaticLogoffMinutes { get; set; }
        public string DefaultDisplayProtocol { get; set; }
        public string LastProvisioningError { get; set; }
        public string InstantClonePendingImageState { get; set; }
        public string InstantCloneCurrentImageState { get; set; }
        public string PendingImageParentVmId { get; set; }
        public string PendingImageParentVmPath { get; set; }
        public string PendingImageSnapshotPath { get; set; }
        public string PrimaryConnectionServer { get; set; }
        public string HealthStatus { get; set; }
        public string EmptySessionPolicy { get; set; }
        public int EmptySessionTimeout { get; set; }
        public int AppsCount { get; set; }
        public string SupportedSessionTypes { get; set; }
        public string PodName { get; set; }
        public int DisconnectedSessions { get; set; }
        public int AvailableMachines { get; set; }
        public int AvailableMachinesInUse { get; set; }
        public int ProblematicMachines { get; set; }
        public int HZPreparingMachines { get; set; }
        public int RDSServerCount { get; set; }
        public int TotalMachines { get; set; }
        #region Internal properties
        /// <summary>
        /// Internal, so only this assembly can set it. UpdateRecord does not copy this field or the
        /// snapshot id below, so both keep their earlier values after a refresh.
        /// </summary>
        internal System.Guid VCenterId { get; set; }
        internal string InstantClonePendingImageSnapshotId { get; set; }
        #endregion

        #region Constructor
        public Farm() : base()
        {
        }
        #endregion

        #region Props
        /// <summary>
        /// Fixed tag for every Farm instance, so a caller holding a plain Record can read its kind
        /// without a type check.
        /// </summary>
        public override RecordType RecordType => RecordType.Farm;
        #endregion

        #region Public Functions
        /// <summary>
        /// Overwrites this object's fields with the given record's values rather than swapping in
        /// the new object.
        /// </summary>
        public override void UpdateRecord(Record record)
        {
            // The pattern test checks the type and binds target in one step. A null or non-Farm
            // record matches nothing, so the method returns and leaves this object untouched.
            if (!(record is Farm target))
            {
                return;
            }

            // Each field is assigned directly, with nulls, empty strings and zeros included. A
            // value missing from the source therefore clears the one held here; partial data is
            // not merged.
            IsRDS = target.IsRDS;
            Name = target.Name;
            Enabled = target.Enabled;
            Type = target.Type;
            MachineSource = target.MachineSource;
            HealthStatus = target.HealthStatus;
            AccessGroupId = target.AccessGroupId;
            AccessGroupName = target.AccessGroupName;
            ProvisioningEnabled = target.ProvisioningEnabled;
            EmptySessionPolicy = target.EmptySessionPolicy;
            EmptySessionTimeout = target.EmptySessionTimeout;
            FarmId = target.FarmId;
            PoolId = target.PoolId;
            AutomaticLogoffPolicy = target.AutomaticLogoffPolicy;
            AutomaticLogoffMinutes = target.AutomaticLogoffMinutes;
            DefaultDisplayProtocol = target.DefaultDisplayProtocol;
            LastProvisioningError = target.LastProvisioningError;
            InstantClonePendingImageState = target.InstantClonePendingImageState;
            InstantCloneCurrentImageState = target.InstantCloneCurrentImageState;
            PendingImageParentVmId = target.PendingImageParentVmId;
            PendingImageParentVmPath = target.PendingImageParentVmPath;
            PendingImageSnapshotPath = target.PendingImageSnapshotPath;
            SupportedSessionTypes = target.SupportedSessionTypes;
            PrimaryConnectionServer = target.PrimaryConnectionServer;
            AppsCount = target.AppsCount;
            PodName = target.PodName;
            DisconnectedSessions = target.DisconnectedSessions;
            AvailableMachines = target.AvailableMachines;
            AvailableMachinesInUse = target.AvailableMachinesInUse;
            ProblematicMachines = target.ProblematicMachines;
            HZPreparingMachines = target.HZPreparingMachines;
            RDSServerCount = target.RDSServerCount;
            TotalMachines = target.TotalMachines;
        }
        #endregion
    }
}
