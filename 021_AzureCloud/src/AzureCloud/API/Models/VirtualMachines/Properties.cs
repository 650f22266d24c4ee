using static AzureCloud.API.Models.AzureDataStructures;

namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// Properties class
    /// </summary>
    public class Properties {
        /// <summary>
        /// Constructor
        /// </summary>
        public Properties() { }
        #region Properties
        /// <summary>
        /// Gets or sets additional capabilites
        /// </summary>
        public AdditionalCapabilities AdditionalCapabilities { get { return _additionalCapabilities; } set { _additionalCapabilities = value; } }
        /// <summary>
        /// Gets or sets availability set
        /// </summary>
        public StringSubResource AvailabilitySet { get { return _availabilitySet; } set { _availabilitySet = value; } }
        /// <summary>
        /// Gets or sets billing profile
        /// </summary>
        public BillingProfile BillingProfile { get { return _billingProfile; } set { _billingProfile = value; } }
        /// <summary>
        /// Gets or sets diagnostics profile
        /// </summary>
        public DiagnosticsProfile DiagnosticsProfile { get { return _diagnosticsProfile; } set { _diagnosticsProfile = value; } }
        /// <summary>
        /// Gets or sets eviction policy
        /// </summary>
        public string EvictionPolicy { get { return _evictionPolicy; } set { _evictionPolicy = value; } }
        /// <summary>
        /// Gets or sets hardware profile
        /// </summary>
        public HardwareProfile HardwareProfile { get { return _hardwareProfile; } set { _hardwareProfile = value; } }
        /// <summary>
        /// Gets or sets Host
        /// </summary>
        public StringSubResource Host { get { return _host; } set { _host = value; } }
        /// <summary>
        /// Gets or sets extended data
        /// </summary>
        public VirtualMachineExtendedData Extended { get { return _extended; } set { _extended = value; } }
        /// <summary>
        /// Gets or sets license type
        /// </summary>
        public string LicenseType { get { return _licenseType; } set { _licenseType = value; } }
        /// <summary>
        /// Gets or sets network profile
        /// </summary>
        public NetworkProfile NetworkProfile { get { return _networkProfile; } set { _networkProfile = value; } }
        /// <summary>
        /// Gets or sets OS profile
        /// </summary>
        public OSProfile OsProfile { get { return _osProfile; } set { _osProfile = value; } }
        /// <summary>
        /// Gets or sets priority
        /// </summary>
        public string Priority { get { return _priority; } set { _priority = value; } }
        /// <summary>
        /// Gets or sets provisioning state
        /// </summary>
        public string ProvisioningState { get { return _provisioningState; } set { _provisioningState = value; } }
        /// <summary>
        /// Gets or sets proximity placement group
        /// </summary>
        public StringSubResource ProximityPlacementGroup { get { return _proximityPlacementGroup; } set { _proximityPlacementGroup = value; } }
        /// <summary>
        /// Gets or sets storage profile
        /// </summary>
        public StorageProfile StorageProfile { get { return _storageProfile; } set { _storageProfile = value; } }
        /// <summary>
        /// Gets or sets virtual machine scale set
        /// </summary>
        public StringSubResource VirtualMachineScaleSet { get { return _virtualMachineScaleSet; } set { _virtualMachineScaleSet = value; } }
        /// <summary>
        /// Gets or sets VM ID
        /// </summary>
        public string VmId { get { return _vmId; } set { _vmId = value; } }
        /// <summary>
        /// Gets or sets power status
        /// </summary>
        public PowerStatus Status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// Gets or sets latest model applied
        /// </summary>
        public bool? LatestModelApplied { get { return _latestModelApplied; } set { _latestModelApplied = value; } }
        #endregion
        #region Data
        /// <summary>
        /// Every member here is a reference type or a nullable type, and all start as null. Any
        /// path through nested profiles, such as StorageProfile, OsProfile or NetworkProfile, needs
        /// a null check at each step.
        /// </summary>
        private AdditionalCapabilities _additionalCapabilities;
        /// <summary>
        /// The availability set, host, proximity placement group and scale set are sub-resource
        /// references of the same type. Each one is independent and is null when the machine does
        /// not use it.
        /// </summary>
        private StringSubResource _availabilitySet;
        private BillingProfile _billingProfile;
        private DiagnosticsProfile _diagnosticsProfile;
        /// <summary>
        /// Eviction policy, license type, priority and provisioning state are free strings. This
        /// class does not check them against any fixed set of values.
        /// </summary>
        private string _evictionPolicy;
        private HardwareProfile _hardwareProfile;
        private StringSubResource _host;
        /// <summary>
        /// Extended holds additional data that is filled separately from the main properties. It
        /// can still be null when everything else is populated.
        /// </summary>
        private VirtualMachineExtendedData _extended;
        private string _licenseType;
        private NetworkProfile _networkProfile;
        private OSProfile _osProfile;
        private string _priority;
        private string _provisioningState;
        private StringSubResource _proximityPlacementGroup;
        private StorageProfile _storageProfile;
        private StringSubResource _virtualMachineScaleSet;
        private string _vmId;
        /// <summary>
        /// Status holds the power state and is separate from ProvisioningState. A machine can be
        /// fully provisioned and still have no power status filled in.
        /// </summary>
        private PowerStatus _status;
        /// <summary>
        /// LatestModelApplied is nullable, so it has three states. Null means unknown, which is not
        /// the same as false, and callers must not treat a missing value as "not applied".
        /// </summary>
        private bool? _latestModelApplied;
        #endregion
    }
}
