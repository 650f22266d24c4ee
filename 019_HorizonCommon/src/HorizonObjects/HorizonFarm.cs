/*
 * Holds the settings, image state and machine and session counts for one farm or pool entry in a
 * Horizon pod. It derives from HorizonRecord and always reports HorizonType.Farm. UpdateRecord
 * refreshes an existing instance in place: it accepts any HorizonRecord but acts only when that
 * record is a HorizonFarm.
 */
namespace HorizonCommon.HorizonObjects
{
    public class HorizonFarm : HorizonRecord
    {
        public bool IsRDS { get; set; }
        public bool Enabled { get; set; }
        public string Type { get; set; }
        public string MachineSource { get; set; }
        public string AccessGroupId { get; set; }
        public string AccessGroupName { get; set; }
        /// <summary>
        /// Nullable, unlike Enabled, so an unknown provisioning state can stay null instead of
        /// reading as false.
        /// </summary>
        public bool? ProvisioningEnabled { get; set; }
        public string FarmId { get; set; }
        public string PoolId { get; set; }
        public string AutomaticLogoffPolicy { get; set; }
        /// <summary>
        /// Nullable, so this can be null when no minutes value was set. EmptySessionTimeout and the
        /// counts below are plain ints and default to 0.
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

        /// <summary>
        /// Fixed for this type. The base class declares it abstract, so each record kind reports
        /// its own HorizonType.
        /// </summary>
        public override HorizonType HorizonType { get { return HorizonType.Farm; } }

        /// <summary>
        /// The as cast yields null both for a null argument and for a record of another
        /// HorizonRecord subtype, so either case returns without changing anything.
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            var hzFarm = record as HorizonFarm;
            if (hzFarm == null)
                return;

            // Name is taken from the source, but the inherited Id, GeneratedGuid and ParentGuid
            // are not assigned here, so this instance keeps its own values for them. A property
            // added to the class needs its own assignment below, or UpdateRecord will not refresh
            // it.
            this.IsRDS = hzFarm.IsRDS;
            this.Name = hzFarm.Name;
            this.Enabled = hzFarm.Enabled;
            this.Type = hzFarm.Type;
            this.MachineSource = hzFarm.MachineSource;
            this.HealthStatus = hzFarm.HealthStatus;
            this.AccessGroupId = hzFarm.AccessGroupId;
            this.AccessGroupName = hzFarm.AccessGroupName;
            this.ProvisioningEnabled = hzFarm.ProvisioningEnabled;
            this.EmptySessionPolicy = hzFarm.EmptySessionPolicy;
            this.EmptySessionTimeout = hzFarm.EmptySessionTimeout;
            this.FarmId = hzFarm.FarmId;
            this.PoolId = hzFarm.PoolId;
            this.AutomaticLogoffPolicy = hzFarm.AutomaticLogoffPolicy;
            this.AutomaticLogoffMinutes = hzFarm.AutomaticLogoffMinutes;
            this.DefaultDisplayProtocol = hzFarm.DefaultDisplayProtocol;
            this.LastProvisioningError = hzFarm.LastProvisioningError;
            this.InstantClonePendingImageState = hzFarm.InstantClonePendingImageState;
            this.InstantCloneCurrentImageState = hzFarm.InstantCloneCurrentImageState;
            this.PendingImageParentVmId = hzFarm.PendingImageParentVmId;
            this.PendingImageParentVmPath = hzFarm.PendingImageParentVmPath;
            this.PendingImageSnapshotPath = hzFarm.PendingImageSnapshotPath;
            this.SupportedSessionTypes = hzFarm.SupportedSessionTypes;
            this.PrimaryConnectionServer = hzFarm.PrimaryConnectionServer;
            this.AppsCount = hzFarm.AppsCount;
            this.PodName = hzFarm.PodName;
            this.DisconnectedSessions = hzFarm.DisconnectedSessions;
            this.AvailableMachines = hzFarm.AvailableMachines;
            this.AvailableMachinesInUse = hzFarm.AvailableMachinesInUse;
            this.ProblematicMachines = hzFarm.ProblematicMachines;
            this.HZPreparingMachines = hzFarm.HZPreparingMachines;
            this.RDSServerCount = hzFarm.RDSServerCount;
            this.TotalMachines = hzFarm.TotalMachines;
        }
    }
}
