/*
 * Defines eEntityType, a 64-bit unsigned data-contract code for each kind of entity, and
 * eFolderType, a plain, implicitly numbered list of folder kinds. In eEntityType, None is 0 and 64
 * members each hold one bit, 2^0 through 2^63, so every bit of the ulong is taken. The members
 * after those are larger codes built as multiples of 2^48.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio
{
  /// <summary>
  /// The ulong base type is what lets CitrixConnectionFailureLog hold 2^63 and
  /// XDApplicationInstance hold 2^31, both beyond the range of the default int base. Casting these
  /// values to a signed or 32-bit type changes the high ones.
  /// </summary>
  [DataContract]
  public enum eEntityType : ulong
  {
    [EnumMember]
    None = 0,
    [EnumMember]
    RDPCnnection = 1,
    [EnumMember]
    Hosts = 2,
    [EnumMember]
    HFolder = 4,
    [EnumMember]
    Hypervisor = 8,
    [EnumMember]
    Folder = 16,
    [EnumMember]
    MachineExtention = 32,
    [EnumMember]
    HRFolder = 64, // Host resources folder
    [EnumMember]
    Organization = 128,
    [EnumMember]
    Machine = 256,
    [EnumMember]
    ManagedHost = 512,
    [EnumMember]
    XDFolder = 1024, // Folder for the whole Citrix Xendesktop Infastructure
    [EnumMember]
    XDSite = 2048, // Folder for a Citrix Xendesktop Site 
    [EnumMember]
    Session = 4096,
    [EnumMember]
    XDRFolder = 8192, // XenDeskop resources folder
    [EnumMember]
    XDVDA = 16384, // XenDeskop
    [EnumMember]
    XDSession = 32768, // XenDeskop
    [EnumMember]
    Process = 65536,
    [EnumMember]
    XDBroker = 131072, // XenDeskop
    [EnumMember]
    AWSFolder = 262144, // AWS Static folder
    [EnumMember]
    AWSConnection = 524288, // AWS Account 
    [EnumMember]
    Account = 1048576,
    [EnumMember]
    Datastore = 2097152,
    [EnumMember]
    DSHA = 4194304,
    [EnumMember]
    VDisk = 8388608,
    [EnumMember]
    ProcessGroup = 16777216,
    [EnumMember]
    LogicalDisk = 33554432,
    [EnumMember]
    EventLogEntry = 67108864,
    [EnumMember]
    CitrixLicensing = 134217728,
    [EnumMember]
    AWSComputer = 268435456,
    [EnumMember]
    BrowserURL = 536870912,
    [EnumMember]
    XDUser = 1073741824,
    [EnumMember]
    XDApplicationInstance = 2147483648,
    [EnumMember]
    XDPublishedApplications = 4294967296,
    [EnumMember]
    XDSiteUser = 8589934592,
    [EnumMember]
    NetScaler = 17179869184,
    [EnumMember]
    LoadBalancer = 34359738368,
    [EnumMember]
    LBServiceGroup = 68719476736,
    [EnumMember]
    LBService = 137438953472,
    [EnumMember]
    HDXSession = 274877906944,
    [EnumMember]
    Gateway = 549755813888,
    [EnumMember]
    STA = 1099511627776,
    [EnumMember]
    NIC = 2199023255552,
    [EnumMember]
    NetScalerFolder = 4398046511104,
    [EnumMember]
    LinuxDCFolder = 8796093022208,
    [EnumMember]
    LinuxDC = 17592186044416,
    [EnumMember]
    vSan = 35184372088832,
    [EnumMember]
    Association = 70368744177664,
    [EnumMember]
    CloudConnector = 140737488355328,
    [EnumMember]
    AzureConnection = 281474976710656,
    [EnumMember]
    AzureResourceGroup = 562949953421312,
    [EnumMember]
    AzureComputer = 1125899906842624,
    [EnumMember]
    AzureDisk = 2251799813685248,
    [EnumMember]
    AvdHostPool = 4503599627370496,
    [EnumMember]
    AvdUserSession = 9007199254740992,
    [EnumMember]
    AvdWorkspace = 18014398509481984,
    [EnumMember]
    AvdApplicationGroup = 36028797018963968,
    [EnumMember]
    AvdRemoteApp = 72057594037927936,
    [EnumMember]
    FsLogixDisk = 144115188075855872,
    [EnumMember]
    Service = 288230376151711744,
    [EnumMember]
    Monitor = 576460752303423488,
    [EnumMember]
    Site = 1152921504606846976,
    [EnumMember]
    NetworkDrives = 2305843009213693952,
    [EnumMember]
    AwsWorkspace = 4611686018427387904,
    [EnumMember]
    CitrixConnectionFailureLog = 9223372036854775808,  // 0x8000000000000000
    /// <summary>
    /// From here on, values are 9 through 19 times 2^48 (281474976710656), skipping 16 times, which
    /// is AvdHostPool's 2^52. Each is thus a sum of single-bit members; for example, 9 × 2^48 =
    /// AzureDisk (2^51) + AzureConnection (2^48). So a bitwise test such as (value &amp;
    /// AzureConnection) != 0 is also true for RegistrationFailureEvents.
    /// </summary>
    [EnumMember]
    RegistrationFailureEvents = 2533274790395904,
    [EnumMember]
    GlobalRegistrationFailureEvents = 2814749767106560,
    [EnumMember]
    RegistrationFailureIncident = 3096224743817216,
    [EnumMember]
    CitrixConnections = 3377699720527872,
    [EnumMember]
    EventsForCorrelation = 3659174697238528,
    [EnumMember]
    Gpu = 3940649673949184,
    [EnumMember]
    VGpu = 4222124650659840,
    /// <summary>
    /// Uag is 17 × 2^48, which is AvdHostPool's bit (2^52) plus AzureConnection's bit (2^48),
    /// though the value as a whole matches no other member.
    /// </summary>
    [EnumMember]
    Uag = 4785074604081152,
    [EnumMember]
    UagNic = 5066549580791808,
    /// <summary>
    /// A hypervisor's virtual machine, apart from the computer (Machine) that runs in it. The
    /// value is the next step of the sequence above and matches no member before it.
    /// </summary>
    [EnumMember]
    VirtualMachine = 5348024557502464,
  }

  /// <summary>
  /// Not a data contract and not bit-based: members count up from 0 (Folder) to 16 (Site). Their
  /// numbers therefore do not match the eEntityType values of like-named members; HFolder, for
  /// example, is 1 here and 4 there.
  /// </summary>
  public enum eFolderType
  {
    Folder,
    HFolder,
    HypervisorConnection,
    HRFolder,
    RootFolder,
    XDFolder,
    XDSite,
    XDRFolder,
    AwsContainer,
    AwsConnection,
    NetScalerContainer,
    AzureConnection,
    AzureResourceGroup,
    AvdHostPool,
    AvdWorkspace,
    AvdApplicationGroup,
    Site,
  }
}
