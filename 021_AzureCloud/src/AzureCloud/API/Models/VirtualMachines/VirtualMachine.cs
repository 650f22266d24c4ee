/*
 * Defines mutable data holders for parts of a virtual machine description: hardware size, disks,
 * images, diagnostics, encryption key references, extensions, status entries and Linux settings.
 * Each class keeps private fields behind get/set properties that store and return values
 * unchanged, with no validation, conversion or change notification. Each constructor takes no
 * arguments and does nothing, so a new instance has null references, false flags and zero numbers
 * until a caller assigns them. The classes link by reference: DiagnosticsProfile holds a
 * BootDiagnostics, DiskEncryptionSettings holds a secret reference and a key reference that each
 * carry a vault sub-resource, and DiskInstanceView and BootDiagnosticsInstanceView carry
 * InstanceViewStatus entries. No call order is required, and any property can be read or written
 * at any time.
 */
namespace AzureCloud.API.Models.VirtualMachines
{
    /// <summary>
    /// Holds a single flag that starts false, so a freshly built instance reads UltraSSDEnabled as
    /// false; "not specified" and "disabled" look the same here.
    /// </summary>
    public class AdditionalCapabilities
    {
        private bool ultraSSDEnabled;
        public AdditionalCapabilities()
        {
        }

        public bool UltraSSDEnabled
        {
            get
            {
                return ultraSSDEnabled;
            }
            set
            {
                ultraSSDEnabled = value;
            }
        }

    }

    /// <summary>
    /// Four free-form strings that are not checked against each other or against any format, so any
    /// combination is accepted, including all four left null.
    /// </summary>
    public class AdditionalUnattendContent
    {
        private string componentName;
        private string content;
        private string passName;
        private string settingName;
        public AdditionalUnattendContent()
        {
        }

        public string ComponentName
        {
            get
            {
                return componentName;
            }
            set
            {
                componentName = value;
            }
        }

        /// <summary>
        /// Content is stored exactly as given; no escaping, trimming or length limit is applied by
        /// this class.
        /// </summary>
        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }

        public string PassName
        {
            get
            {
                return passName;
            }
            set
            {
                passName = value;
            }
        }

        public string SettingName
        {
            get
            {
                return settingName;
            }
            set
            {
                settingName = value;
            }
        }

    }

    /// <summary>
    /// MaxPrice is a non-nullable decimal, so an unset profile reads 0; the only way to express "no
    /// price given" is to leave the whole BillingProfile reference null.
    /// </summary>
    public class BillingProfile
    {
        private decimal maxPrice;
        public BillingProfile()
        {
        }

        public decimal MaxPrice
        {
            get
            {
                return maxPrice;
            }
            set
            {
                maxPrice = value;
            }
        }

    }

    /// <summary>
    /// Enabled and StorageUri are independent: the class does not require a StorageUri when Enabled
    /// is true, and it keeps the URI as plain text without parsing it.
    /// </summary>
    public class BootDiagnostics
    {
        private bool enabled;
        private string storageUri;
        public BootDiagnostics()
        {
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public string StorageUri
        {
            get
            {
                return storageUri;
            }
            set
            {
                storageUri = value;
            }
        }

    }

    /// <summary>
    /// Carries two blob URI strings and one status entry; Status stays null until assigned, so
    /// reading Status.Code on a new instance throws NullReferenceException.
    /// </summary>
    public class BootDiagnosticsInstanceView
    {
        private string consoleScreenshotBlobUri;
        private string serialConsoleLogBlobUri;
        private InstanceViewStatus status;
        public BootDiagnosticsInstanceView()
        {
        }

        public string ConsoleScreenshotBlobUri
        {
            get
            {
                return consoleScreenshotBlobUri;
            }
            set
            {
                consoleScreenshotBlobUri = value;
            }
        }

        public string SerialConsoleLogBlobUri
        {
            get
            {
                return serialConsoleLogBlobUri;
            }
            set
            {
                serialConsoleLogBlobUri = value;
            }
        }

        public InstanceViewStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

    }

    /// <summary>
    /// Mixes reference-typed disk sources (Image, Vhd, ManagedDisk), which start null, with
    /// value-typed sizes, limits and flags that start at 0 or false. Nothing here enforces that
    /// only one source is set, or that Lun values differ across a set of disks.
    /// </summary>
    public class DataDisk
    {
        private string caching;
        private string createOption;
        /// <summary>
        /// DiskIopsReadWrite and DiskMBpsReadWrite accept any int, including zero and negatives;
        /// the class applies no range check.
        /// </summary>
        private int diskIopsReadWrite;
        private int diskMBpsReadWrite;
        /// <summary>
        /// DiskSizeGB is a long while the two throughput fields are int; 0 is also what an unset
        /// size reads as.
        /// </summary>
        private long diskSizeGB;
        private VirtualHardDisk image;
        private int lun;
        private ManagedDiskParameters managedDisk;
        private string name;
        /// <summary>
        /// Setting ToBeDetached only records the value; this class does not act on it.
        /// </summary>
        private bool toBeDetached;
        /// <summary>
        /// Vhd and Image share the VirtualHardDisk type but are separate fields, so assigning one
        /// leaves the other untouched.
        /// </summary>
        private VirtualHardDisk vhd;
        private bool writeAcceleratorEnabled;
        public DataDisk()
        {
        }

        public string Caching
        {
            get
            {
                return caching;
            }
            set
            {
                caching = value;
            }
        }

        public string CreateOption
        {
            get
            {
                return createOption;
            }
            set
            {
                createOption = value;
            }
        }

        public int DiskIopsReadWrite
        {
            get
            {
                return diskIopsReadWrite;
            }
            set
            {
                diskIopsReadWrite = value;
            }
        }

        public int DiskMBpsReadWrite
        {
            get
            {
                return diskMBpsReadWrite;
            }
            set
            {
                diskMBpsReadWrite = value;
            }
        }

        public long DiskSizeGB
        {
            get
            {
                return diskSizeGB;
            }
            set
            {
                diskSizeGB = value;
            }
        }

        public VirtualHardDisk Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        public int Lun
        {
            get
            {
                return lun;
            }
            set
            {
                lun = value;
            }
        }

        public ManagedDiskParameters ManagedDisk
        {
            get
            {
                return managedDisk;
            }
            set
            {
                managedDisk = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool ToBeDetached
        {
            get
            {
                return toBeDetached;
            }
            set
            {
                toBeDetached = value;
            }
        }

        public VirtualHardDisk Vhd
        {
            get
            {
                return vhd;
            }
            set
            {
                vhd = value;
            }
        }

        public bool WriteAcceleratorEnabled
        {
            get
            {
                return writeAcceleratorEnabled;
            }
            set
            {
                writeAcceleratorEnabled = value;
            }
        }

    }

    /// <summary>
    /// Only wraps BootDiagnostics, which starts null. For example, reading
    /// profile.BootDiagnostics.Enabled on a new DiagnosticsProfile throws NullReferenceException,
    /// while reading profile.BootDiagnostics returns null.
    /// </summary>
    public class DiagnosticsProfile
    {
        private BootDiagnostics bootDiagnostics;
        public DiagnosticsProfile()
        {
        }

        public BootDiagnostics BootDiagnostics
        {
            get
            {
                return bootDiagnostics;
            }
            set
            {
                bootDiagnostics = value;
            }
        }

    }

    /// <summary>
    /// Holds one string, Local, with no restriction on its value; it has no link to
    /// DiffDiskSettings in this code.
    /// </summary>
    public class DiffDiskOptions
    {
        private string local;
        public DiffDiskOptions()
        {
        }

        public string Local
        {
            get
            {
                return local;
            }
            set
            {
                local = value;
            }
        }

    }

    /// <summary>
    /// Holds one string, Placement, stored as given; it is independent of DiffDiskOptions in this
    /// code.
    /// </summary>
    public class DiffDiskSettings
    {
        private string placement;
        public DiffDiskSettings()
        {
        }

        public string Placement
        {
            get
            {
                return placement;
            }
            set
            {
                placement = value;
            }
        }

    }

    /// <summary>
    /// Enabled starts false, and both key references start null. The flag and the references are
    /// not tied together, so Enabled true with null keys, or keys set with Enabled false, can both
    /// be represented.
    /// </summary>
    public class DiskEncryptionSettings
    {
        private KeyVaultSecretReference diskEncryptionKey;
        private bool enabled;
        private KeyVaultKeyReference keyEncryptionKey;
        public DiskEncryptionSettings()
        {
        }

        /// <summary>
        /// The disk key is typed as a secret reference and the key-encryption key as a key
        /// reference; the two types have the same shape but differ in the URL property they expose.
        /// </summary>
        public KeyVaultSecretReference DiskEncryptionKey
        {
            get
            {
                return diskEncryptionKey;
            }
            set
            {
                diskEncryptionKey = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }

        public KeyVaultKeyReference KeyEncryptionKey
        {
            get
            {
                return keyEncryptionKey;
            }
            set
            {
                keyEncryptionKey = value;
            }
        }

    }

    /// <summary>
    /// Both lists start null rather than empty, so callers need a null check before iterating or
    /// calling Add.
    /// </summary>
    public class DiskInstanceView
    {
        private System.Collections.Generic.List<DiskEncryptionSettings> encryptionSettings;
        private string name;
        private System.Collections.Generic.List<InstanceViewStatus> statuses;
        public DiskInstanceView()
        {
        }

        public System.Collections.Generic.List<DiskEncryptionSettings> EncryptionSettings
        {
            get
            {
                return encryptionSettings;
            }
            // The setter stores the caller's List reference rather than a copy, so later changes
            // made through that list show up when reading EncryptionSettings, and the reverse.
            set
            {
                encryptionSettings = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public System.Collections.Generic.List<InstanceViewStatus> Statuses
        {
            get
            {
                return statuses;
            }
            // Statuses follows the same rule: the stored list is the one passed in, and assigning
            // null clears it.
            set
            {
                statuses = value;
            }
        }

    }

    /// <summary>
    /// Groups extension metadata strings, an update flag, a nested instance view and two untyped
    /// settings payloads.
    /// </summary>
    public class ExtensionProperties
    {
        private bool autoUpgradeMinorVersion;
        private string forceUpdateTag;
        private VirtualMachineExtensionInstanceView instanceView;
        /// <summary>
        /// Typed object, so any value is accepted; consumers have to inspect or cast its runtime
        /// type. It is stored and returned exactly like Settings, with no masking in this class.
        /// </summary>
        private object protectedSettings;
        private string provisioningState;
        private string publisher;
        /// <summary>
        /// Settings is also object and keeps whatever instance was assigned, so changes made to
        /// that instance elsewhere are visible here.
        /// </summary>
        private object settings;
        private string type;
        private string typeHandlerVersion;
        public ExtensionProperties()
        {
        }

        public bool AutoUpgradeMinorVersion
        {
            get
            {
                return autoUpgradeMinorVersion;
            }
            set
            {
                autoUpgradeMinorVersion = value;
            }
        }

        public string ForceUpdateTag
        {
            get
            {
                return forceUpdateTag;
            }
            set
            {
                forceUpdateTag = value;
            }
        }

        public VirtualMachineExtensionInstanceView InstanceView
        {
            get
            {
                return instanceView;
            }
            set
            {
                instanceView = value;
            }
        }

        public object ProtectedSettings
        {
            get
            {
                return protectedSettings;
            }
            set
            {
                protectedSettings = value;
            }
        }

        public string ProvisioningState
        {
            get
            {
                return provisioningState;
            }
            set
            {
                provisioningState = value;
            }
        }

        public string Publisher
        {
            get
            {
                return publisher;
            }
            set
            {
                publisher = value;
            }
        }

        public object Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string TypeHandlerVersion
        {
            get
            {
                return typeHandlerVersion;
            }
            set
            {
                typeHandlerVersion = value;
            }
        }

    }

    /// <summary>
    /// VmSize, SizeName, VmFamily, vCPUs and MemoryGB are independent fields, so nothing keeps the
    /// counts consistent with the size name. A caller that changes VmSize has to update vCPUs and
    /// MemoryGB itself, or they keep their old values.
    /// </summary>
    public class HardwareProfile
    {
        private string vmSize;
        private int vcpus;
        private double memoryGB;
        private string sizeName;
        private string vmFamily;
        public HardwareProfile()
        {
        }

        public string VmSize
        {
            get
            {
                return vmSize;
            }
            set
            {
                vmSize = value;
            }
        }

        /// <summary>
        /// The property name begins with a lower-case letter while its backing field is vcpus; code
        /// that refers to the member by name must use this exact casing.
        /// </summary>
        public int vCPUs
        {
            get
            {
                return vcpus;
            }
            set
            {
                vcpus = value;
            }
        }

        /// <summary>
        /// MemoryGB is a double, so fractional amounts such as 0.75 can be stored, and an unset
        /// value reads 0.
        /// </summary>
        public double MemoryGB
        {
            get
            {
                return memoryGB;
            }
            set
            {
                memoryGB = value;
            }
        }

        public string SizeName
        {
            get
            {
                return sizeName;
            }
            set
            {
                sizeName = value;
            }
        }

        public string VmFamily
        {
            get
            {
                return vmFamily;
            }
            set
            {
                vmFamily = value;
            }
        }

    }

    /// <summary>
    /// Id sits alongside the Publisher, Offer and Sku strings with no rule choosing between them,
    /// and ExactVersion is never derived from Version or the reverse; each keeps only what was
    /// assigned.
    /// </summary>
    public class ImageReference
    {
        private string exactVersion;
        private string id;
        private string offer;
        private string publisher;
        private string sku;
        private string version;
        public ImageReference()
        {
        }

        public string ExactVersion
        {
            get
            {
                return exactVersion;
            }
            set
            {
                exactVersion = value;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Offer
        {
            get
            {
                return offer;
            }
            set
            {
                offer = value;
            }
        }

        public string Publisher
        {
            get
            {
                return publisher;
            }
            set
            {
                publisher = value;
            }
        }

        public string Sku
        {
            get
            {
                return sku;
            }
            set
            {
                sku = value;
            }
        }

        public string Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

    }

    /// <summary>
    /// All five fields are strings, including Time and Level. Time is not parsed into a date, so
    /// ordering statuses by it compares text, and Level is free text rather than a fixed set of
    /// values.
    /// </summary>
    public class InstanceViewStatus
    {
        private string code;
        private string displayStatus;
        private string level;
        private string message;
        private string time;
        public InstanceViewStatus()
        {
        }

        public string Code
        {
            get
            {
                return code;
            }
            set
            {
                code = value;
            }
        }

        public string DisplayStatus
        {
            get
            {
                return displayStatus;
            }
            set
            {
                displayStatus = value;
            }
        }

        public string Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        public string Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

    }

    /// <summary>
    /// Pairs a key URL string with a vault sub-resource; the URL is kept as text and not validated,
    /// and SourceVault starts null.
    /// </summary>
    public class KeyVaultKeyReference
    {
        private string keyUrl;
        private AzureDataStructures.StringSubResource sourceVault;
        public KeyVaultKeyReference()
        {
        }

        public string KeyUrl
        {
            get
            {
                return keyUrl;
            }
            set
            {
                keyUrl = value;
            }
        }

        public AzureDataStructures.StringSubResource SourceVault
        {
            get
            {
                return sourceVault;
            }
            set
            {
                sourceVault = value;
            }
        }

    }

    /// <summary>
    /// Same shape as KeyVaultKeyReference except that the URL property is SecretUrl; both fields
    /// start null and are stored as assigned.
    /// </summary>
    public class KeyVaultSecretReference
    {
        private string secretUrl;
        private AzureDataStructures.StringSubResource sourceVault;
        public KeyVaultSecretReference()
        {
        }

        public string SecretUrl
        {
            get
            {
                return secretUrl;
            }
            set
            {
                secretUrl = value;
            }
        }

        public AzureDataStructures.StringSubResource SourceVault
        {
            get
            {
                return sourceVault;
            }
            set
            {
                sourceVault = value;
            }
        }

    }

    /// <summary>
    /// The two flags start false and Ssh starts null, so DisablePasswordAuthentication set to true
    /// with no Ssh configuration is representable; this class does not require one when the other
    /// is set.
    /// </summary>
    public class LinuxConfiguration
    {
        private bool disablePasswordAuthentication;
        private bool provisionVmAgent;
        private SshConfiguration ssh;
        public LinuxConfiguration()
        {
        }

        public bool DisablePasswordAuthentication
        {
            get
            {
                return disablePasswordAuthentication;
            }
            set
            {
                disablePasswordAuthentication = value;
            }
        }

        public bool ProvisionVmAgent
        {
            get
            {
                return provisionVmAgent;
            }
            set
            {
                provisionVmAgent = value;
            }
        }

        public SshConfiguration Ssh
        {
            get
            {
                return ssh;
            }
            set
            {
                ssh = value;
            }
        }

    }

}
