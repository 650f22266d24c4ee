namespace AzureCloud.API.Models.VirtualMachines {
    /// <summary>
    /// OSDisk class
    /// </summary>
    public class OSDisk {
        /// <summary>
        /// Constructor
        /// </summary>
        public OSDisk() { }
        #region Properties
        /// <summary>
        /// Gets or sets caching
        /// </summary>
        public string Caching {  get { return _caching; } set { _caching = value; } }
        /// <summary>
        /// Gets or sets create option
        /// </summary>
        public string CreateOption { get { return _createOption; } set { _createOption = value; } }
        /// <summary>
        /// Gets or sets diff disk settings
        /// </summary>
        public DiffDiskSettings DiffDiskSettings { get { return _diffDiskSettings; } set { _diffDiskSettings = value; } }
        /// <summary>
        /// Gets or sets disk size in GB
        /// </summary>
        public long DiskSizeGB { get { return _diskSizeGB; } set { _diskSizeGB = value; } }
        /// <summary>
        /// Gets or sets encryption settings
        /// </summary>
        public DiskEncryptionSettings EncryptionSettings { get { return _encryptionSettings; } set { _encryptionSettings = value; } }
        /// <summary>
        /// Gets or sets image
        /// </summary>
        public VirtualHardDisk Image { get { return _image; } set { _image = value; } }
        /// <summary>
        /// Gets or sets managed disk
        /// </summary>
        public ManagedDiskParameters ManagedDisk { get { return _managedDisk; } set { _managedDisk = value; } }
        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Gets or sets OS type
        /// </summary>
        public string OsType { get { return _osType; } set { _osType = value; } }
        /// <summary>
        /// Gets or sets VHD
        /// </summary>
        public VirtualHardDisk Vhd { get { return _vhd; } set { _vhd = value; } }
        /// <summary>
        /// Gets or sets WriteAccelerator
        /// </summary>
        public bool WriteAcceleratorEnabled{  get { return _writeAcceleratorEnabled; } set { _writeAcceleratorEnabled = value; } }
        #endregion
        #region Data
        /// <summary>
        /// Caching, create option and OS type are held as free strings, so this class does not
        /// check their values.
        /// </summary>
        private string _caching;
        private string _createOption;
        private DiffDiskSettings _diffDiskSettings;
        /// <summary>
        /// DiskSizeGB is a long that defaults to 0 when no size was supplied. Treat 0 as "unknown"
        /// rather than as a real disk size, for example when adding sizes together or working out
        /// costs.
        /// </summary>
        private long _diskSizeGB;
        private DiskEncryptionSettings _encryptionSettings;
        /// <summary>
        /// Image and Vhd are the same VirtualHardDisk type but two separate fields. Setting one
        /// does not change the other.
        /// </summary>
        private VirtualHardDisk _image;
        /// <summary>
        /// ManagedDisk stays null for a disk that has no managed-disk parameters. Cost lookups
        /// through ManagedDisk.CostData must check for null at both levels.
        /// </summary>
        private ManagedDiskParameters _managedDisk;
        private string _name;
        private string _osType;
        private VirtualHardDisk _vhd;
        /// <summary>
        /// The flag defaults to false when it is not supplied.
        /// </summary>
        private bool _writeAcceleratorEnabled;
        #endregion
    }
}
