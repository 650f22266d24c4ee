using System;
using System.Linq;

namespace HorizonCommon.HorizonObjects
{
    /// <summary>
    /// A horizon desktop pool object, generic for pod federation and standalone connection
    /// </summary>
    public class HorizonPool : HorizonRecord
    {
        private bool _isRDS;
        private bool _enabled;
        private string _type;
        private string _machineSource;
        private string _userAssignment;
        private string _accessGroupId;
        private string _accessGroupName;
        private string _globalEntitlementId;
        /// <summary>
        /// Nullable so that "not reported" stays distinct from false; the plain bool fields below
        /// default to false when unset.
        /// </summary>
        private bool? _provisioningEnabled;
        /// <summary>
        /// The machine counts are plain ints and default to zero, so an unset count reads the same
        /// as a reported zero.
        /// </summary>
        private int _numMachines;
        private int _availableMachines;
        private int _availableRdsDesktopPoolMachines;
        private int _availableDesktopPoolMachines;
        private int _availableMachinesInUse;
        private int _problematicMachines;
        private int _hzPreparingMachines;
        private int _disconnectedSessions;
        private string _farmId;
        private string _powerLogoffPolicy;
        private string _automaticLogoffPolicy;
        /// <summary>
        /// Null means no minute value is set, as opposed to zero minutes.
        /// </summary>
        private int? _automaticLogoffMinutes;
        private string _defaultDisplayProtocol;
        private bool _allowUsersToChooseProtocol;
        /// <summary>
        /// Null keeps the monitor count unknown instead of reading as zero monitors.
        /// </summary>
        private int? _maxNumberOfMonitors;
        /// <summary>
        /// Null keeps the memory size unknown instead of reading as zero megabytes.
        /// </summary>
        private int? _vRamSizeMB;
        private string _imageQuality;
        private string _lastProvisioningError;
        private string _instantClonePendingImageState;
        private string _instantCloneCurrentImageState;
        private string _pendingImageParentVmId;
        private string _pendingImageParentVmPath;
        private string _pendingImageSnapshotPath;
        private string _operatingSystem;
        /// <summary>
        /// Held as the array that was assigned, without copying; SupportedDomainsList derives its
        /// display text from it on every read.
        /// </summary>
        private string[] _supportedDomains;
        private string _vCenterUrl;
        private string _primaryConnectionServer;
        /// <summary>
        /// Nullable so a pool without a reported modification time is not given DateTime.MinValue.
        /// </summary>
        private DateTime? _lastModifiedTime;
        private string _supportedSessionTypes;
        private string _desktopPoolName;
        /// <summary>
        /// Counts published applications; it defaults to zero until a value is assigned.
        /// </summary>
        private int _appsCount;

        /// <summary>
        /// Leaves every field at its default: null for strings, arrays and nullable values, false
        /// for bools and zero for counts. Values are filled in through the setters or UpdateRecord.
        /// </summary>
        public HorizonPool()
        {
        }

        /// <summary>
        /// Denotes if the pool is a published desktops resource pool
        /// </summary>
        public bool IsRDS {
            // IsRDS does not change HorizonType, which is always Pool for this class.
            get { return this._isRDS; }
            set { this._isRDS = value; }
        }

        /// <summary>
        /// Denotes if the inventory object is enabled - Applicable for apps inventories
        /// </summary>
        public bool Enabled {
            // Enabled and IsRDS are independent flags; neither setter touches the other.
            get { return this._enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// The type of the pool
        /// </summary>
        public string Type {
            get { return this._type; }
            set { this._type = value; }
        }

        /// <summary>
        /// The source of the machines in the pool
        /// </summary>
        public string MachineSource {
            get { return this._machineSource; }
            set { this._machineSource = value; }
        }

        /// <summary>
        /// The user assignment type of machines in the pool
        /// </summary>
        public string UserAssignment {
            get { return this._userAssignment; }
            set { this._userAssignment = value; }
        }

        /// <summary>
        /// Id of the access group this object is a member of
        /// </summary>
        public string AccessGroupId {
            get { return this._accessGroupId; }
            set { this._accessGroupId = value; }
        }

        /// <summary>
        /// Name of the access group this object is a member of
        /// </summary>
        public string AccessGroupName {
            get { return this._accessGroupName; }
            set { this._accessGroupName = value; }
        }

        /// <summary>
        /// Id of the global entitlement this object is a member of
        /// </summary>
        public string GlobalEntitlementId {
            get { return this._globalEntitlementId; }
            set { this._globalEntitlementId = value; }
        }

        /// <summary>
        /// Denotes if provisioning is enabled on the machines in the pool
        /// </summary>
        public bool? ProvisioningEnabled {
            get { return this._provisioningEnabled; }
            set { this._provisioningEnabled = value; }
        }

        /// <summary>
        /// Number of machines in the pool
        /// </summary>
        public int NumMachines {
            // Nothing here checks that the available, problematic or preparing counts stay within
            // NumMachines; the values are stored as given.
            get { return this._numMachines; }
            set { this._numMachines = value; }
        }

        /// <summary>
        /// Number of available machines in the pool
        /// </summary>
        public int AvailableMachines {
            get { return this._availableMachines; }
            set { this._availableMachines = value; }
        }

        /// <summary>
        /// Number of available RDS desktop pool machines
        /// </summary>
        public int AvailableRdsDesktopPoolMachines
        {
            get { return this._availableRdsDesktopPoolMachines; }
            set { this._availableRdsDesktopPoolMachines = value; }
        }

        /// <summary>
        /// Number of available Desktop pool machines
        /// </summary>
        public int AvailableDesktopPoolMachines
        {
            get { return this._availableDesktopPoolMachines; }
            set { this._availableDesktopPoolMachines = value; }
        }

        /// <summary>
        /// Number of available machines in use
        /// </summary>
        public int AvailableMachinesInUse
        {
            get { return this._availableMachinesInUse; }
            set { this._availableMachinesInUse = value; }
        }

        /// <summary>
        /// Number of problematic machines
        /// </summary>
        public int ProblematicMachines {
            get { return this._problematicMachines; }
            set { this._problematicMachines = value; }
        }

        /// <summary>
        /// Number of HZ preparing machines
        /// </summary>
        public int HZPreparingMachines {
            get { return this._hzPreparingMachines; }
            set { this._hzPreparingMachines = value; }
        }
        
        /// <summary>
        /// Number of disconnected sessions
        /// </summary>
        public int DisconnectedSessions {
            get { return this._disconnectedSessions; }
            set { this._disconnectedSessions = value; }
        }

        /// <summary>
        /// The id of the farm used by the pool
        /// </summary>
        public string FarmId {
            get { return this._farmId; }
            set { this._farmId = value; }
        }

        /// <summary>
        /// The poweroff policy of the machines in the pool
        /// </summary>
        public string PowerLogoffPolicy {
            get { return this._powerLogoffPolicy; }
            set { this._powerLogoffPolicy = value; }
        }

        /// <summary>
        /// Policy for automatic logoff after disconnect
        /// </summary>
        public string AutomaticLogoffPolicy {
            get { return this._automaticLogoffPolicy; }
            set { this._automaticLogoffPolicy = value; }
        }

        /// <summary>
        /// Amount of minutes to elapse before logoff after disconnect
        /// </summary>
        public int? AutomaticLogoffMinutes {
            get { return this._automaticLogoffMinutes; }
            set { this._automaticLogoffMinutes = value; }
        }

        /// <summary>
        /// The default display protocol of the pool
        /// </summary>
        public string DefaultDisplayProtocol {
            get { return this._defaultDisplayProtocol; }
            set { this._defaultDisplayProtocol = value; }
        }

        /// <summary>
        /// Denotes if users are allowed to choose their display protocol
        /// </summary>
        public bool AllowUsersToChooseProtocol {
            get { return this._allowUsersToChooseProtocol; }
            set { this._allowUsersToChooseProtocol = value; }
        }

        /// <summary>
        /// The maximum number of monitors in the machines of the pool
        /// </summary>
        public int? MaxNumberOfMonitors {
            get { return this._maxNumberOfMonitors; }
            set { this._maxNumberOfMonitors = value; }
        }

        /// <summary>
        /// Amount of VRam per machine in the pool
        /// </summary>
        public int? VRamSizeMB {
            get { return this._vRamSizeMB; }
            set { this._vRamSizeMB = value; }
        }

        /// <summary>
        /// The image quality of the machines in the pool
        /// </summary>
        public string ImageQuality {
            get { return this._imageQuality; }
            set { this._imageQuality = value; }
        }

        /// <summary>
        /// Error on provision, reported by VC
        /// </summary>
        public string LastProvisioningError {
            get { return this._lastProvisioningError; }
            set { this._lastProvisioningError = value; }
        }

        /// <summary>
        /// Instant clone pending image state
        /// </summary>
        public string InstantClonePendingImageState {
            get { return this._instantClonePendingImageState; }
            set { this._instantClonePendingImageState = value; }
        }

        /// <summary>
        /// Instant clone current image state
        /// </summary>
        public string InstantCloneCurrentImageState {
            get { return this._instantCloneCurrentImageState; }
            set { this._instantCloneCurrentImageState = value; }
        }

        /// <summary>
        /// Full path of parent VM id
        /// </summary>
        public string PendingImageParentVmId {
            get { return this._pendingImageParentVmId; }
            set { this._pendingImageParentVmId = value; }
        }

        /// <summary>
        /// Full path of parent VM
        /// </summary>
        public string PendingImageParentVmPath {
            get { return this._pendingImageParentVmPath; }
            set { this._pendingImageParentVmPath = value; }
        }

        /// <summary>
        /// Full path of base snapshot
        /// </summary>
        public string PendingImageSnapshotPath {
            get { return this._pendingImageSnapshotPath; }
            set { this._pendingImageSnapshotPath = value; }
        }

        /// <summary>
        /// The OS of the template vm
        /// </summary>
        public string OperatingSystem {
            get { return this._operatingSystem; }
            set { this._operatingSystem = value; }
        }
        
        /// <summary>
        /// Domains that the pool supports
        /// </summary>
        public string[] SupportedDomains {
            // The getter hands out the stored array itself, so a caller can change its elements in
            // place without going through this setter.
            get { return this._supportedDomains; }
            set { this._supportedDomains = value; }
        }

        /// <summary>
        /// Same list of supported domains, but joined together for easy display.
        /// </summary>
        public string SupportedDomainsList
        {
            get
            {
                // A null array maps to null instead of throwing in the loop below.
                if (SupportedDomains == null)
                    return null;
                // Starts as null rather than empty, so an empty array also yields null: callers
                // cannot tell "no domains" apart from "domains never set".
                string supportedDomainsList = null;
                // Builds the string by repeated concatenation, one new string per domain. That is
                // fine for the short lists a pool holds.
                foreach (var domainName in SupportedDomains)
                {
                    // Each name is followed by "; ", so the result keeps a trailing separator. For
                    // {"a.local", "b.local"} it gives "a.local; b.local; ". A null entry adds
                    // nothing but its "; ", because concatenating null with a string contributes
                    // no characters.
                    supportedDomainsList += domainName + "; ";
                }
                // This is recomputed on every read and never cached, so it always reflects the
                // current SupportedDomains array, including one replaced by UpdateRecord.
                return supportedDomainsList;
            }
        }
        
        /// <summary>
        /// URL of Virtual center
        /// </summary>
        public string VCenterUrl {
            get { return this._vCenterUrl; }
            set { this._vCenterUrl = value; }
        }

        /// <summary>
        /// Primary connection server
        /// </summary>
        public string PrimaryConnectionServer {
            get { return this._primaryConnectionServer; }
            set { this._primaryConnectionServer = value; }
        }

        /// <summary>
        /// Last modified time
        /// </summary>
        public DateTime? LastModifiedTime {
            get { return this._lastModifiedTime; }
            set { this._lastModifiedTime = value; }
        }

        /// <summary>
        /// Sessions allowed
        /// </summary>
        public string SupportedSessionTypes {
            get { return this._supportedSessionTypes; }
            set { this._supportedSessionTypes = value; }
        }

        /// <summary>
        /// Desktop pool name
        /// </summary>
        public string DesktopPoolName {
            get { return this._desktopPoolName; }
            set { this._desktopPoolName = value; }
        }

        /// <summary>
        /// Number of published applications
        /// </summary>
        public int AppsCount {
            get { return this._appsCount; }
            set { this._appsCount = value; }
        }

        /// <summary>
        /// Horizon type - Desktop pool
        /// </summary>
        public override HorizonType HorizonType {
            // Fixed for this class, so every HorizonPool reports as a pool whether IsRDS is true
            // or false.
            get {return HorizonType.Pool; }
        }

        /// <summary>
        /// Updates the current horizon pool with the values from a pool with the same name
        /// </summary>
        public override void UpdateRecord(HorizonRecord record)
        {
            // A record of any other type makes the cast yield null and the method returns without
            // changing anything. Callers get no signal that the update was skipped.
            var pool = record as HorizonPool;
            if (pool == null) return;

            // Name is the only inherited member set here; every other value copied below is
            // declared in this class. Adding a field to HorizonPool means adding a matching line
            // here, or updates will keep the stale value.
            this.Name = pool.Name;
            this.IsRDS = pool.IsRDS;
            this.Enabled = pool.Enabled;
            this.AllowUsersToChooseProtocol = pool.AllowUsersToChooseProtocol;
            this.Type = pool.Type;
            this.MachineSource = pool.MachineSource;
            this.UserAssignment = pool.UserAssignment;
            this.AccessGroupId = pool.AccessGroupId;
            this.AccessGroupName = pool.AccessGroupName;
            this.GlobalEntitlementId = pool.GlobalEntitlementId;
            // Nullable values are copied as they are, so a null from the incoming record clears a
            // value this pool already had.
            this.ProvisioningEnabled = pool.ProvisioningEnabled;
            this.NumMachines = pool.NumMachines;
            this.AvailableMachines = pool.AvailableMachines;
            this.AvailableDesktopPoolMachines = pool.AvailableDesktopPoolMachines;
            this.AvailableMachinesInUse = pool.AvailableMachinesInUse;
            // The order of these assignments does not matter: each setter only stores its value
            // and none reads another property.
            this.AvailableRdsDesktopPoolMachines = pool.AvailableRdsDesktopPoolMachines;
            this.ProblematicMachines = pool.ProblematicMachines;
            this.HZPreparingMachines = pool.HZPreparingMachines;
            this.DisconnectedSessions = pool.DisconnectedSessions;
            this.FarmId = pool.FarmId;
            this.PowerLogoffPolicy = pool.PowerLogoffPolicy;
            this.AutomaticLogoffPolicy = pool.AutomaticLogoffPolicy;
            this.AutomaticLogoffMinutes = pool.AutomaticLogoffMinutes;
            this.DefaultDisplayProtocol = pool.DefaultDisplayProtocol;
            this.MaxNumberOfMonitors = pool.MaxNumberOfMonitors;
            this.VRamSizeMB = pool.VRamSizeMB;
            this.ImageQuality = pool.ImageQuality;
            this.LastProvisioningError = pool.LastProvisioningError;
            this.InstantClonePendingImageState = pool.InstantClonePendingImageState;
            this.InstantCloneCurrentImageState = pool.InstantCloneCurrentImageState;
            this.PendingImageParentVmId = pool.PendingImageParentVmId;
            this.PendingImageParentVmPath = pool.PendingImageParentVmPath;
            this.PendingImageSnapshotPath = pool.PendingImageSnapshotPath;
            this.OperatingSystem = pool.OperatingSystem;
            // Assigns the array reference, so after this call both pools share one array instance.
            // Changing an element through either pool is visible in both, while assigning a new
            // array to one pool is not.
            this.SupportedDomains = pool.SupportedDomains;
            this.VCenterUrl = pool.VCenterUrl;
            // LastModifiedTime is overwritten unconditionally, even with null or an older value
            // from the incoming record. Nothing here compares timestamps before copying.
            this.LastModifiedTime = pool.LastModifiedTime;
            this.PrimaryConnectionServer = pool.PrimaryConnectionServer;
            this.SupportedSessionTypes = pool.SupportedSessionTypes;
            this.DesktopPoolName = pool.DesktopPoolName;
            this.AppsCount = pool.AppsCount;
        }
    }
}
