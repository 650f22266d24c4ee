/*
 * Defines the codes that classify an incident, the task types named by eIncidentTaskType, and bit
 * values recording why a machine counts as down. eIncidentType is a data contract whose members
 * carry Description text for display. The other two enums are plain integer enums with no
 * serialization attributes.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.Concurrent;

namespace CalnoRix.ZalriVio.Incidents
{
  /// <summary>
  /// Members are consecutive codes from 0x00 to 0x27, each used once, so a stored incident type is
  /// read as a single code. FolderStress is 0x00 and is also the default value. The Description
  /// text differs from the member name in places; for example, ComputerStress displays as Machine
  /// Stress.
  /// </summary>
  [DataContract]
  [Flags]
  public enum eIncidentType
  {
    [EnumMember, Description("Folder Stress")]
    FolderStress = 0x00000000,
    [EnumMember, Description("Machine Stress")]
    ComputerStress = 0x00000001,
    [EnumMember, Description("Session Stress")]
    SessionStress = 0x00000002,
    [EnumMember, Description("Process Stress")]
    ProcessStress = 0x00000003,
    [EnumMember, Description("Account Stress")]
    AccountStress = 0x00000004,
    [EnumMember, Description("Application Stress")]
    ExecutableStress = 0x00000005,
    [EnumMember, Description("Windows Event")]
    EventEntryRecieved = 0x00000006,
    [EnumMember, Description("Process Started")]
    ProcessStarted = 0x00000007,
    [EnumMember, Description("Process Ended")]
    ProcessExited = 0x00000008,
    [EnumMember, Description("User Logged On")]
    UserLoggedOn = 0x00000009,
    [EnumMember, Description("User Logged Off")]
    UserLoggedOff = 0x0000000A,
    [EnumMember, Description("Session State Changed")]
    SessionStateChanged = 0x0000000B,
    [EnumMember, Description("Machine Down")]
    ComputerDown = 0x0000000C,
    [EnumMember, Description("Scheduled")]
    ScheduledSnapshot = 0x0000000D,
    [EnumMember, Description("Host Stress")]
    HostStress = 0x0000000E,
    [EnumMember, Description("Datastore Stress")]
    DatastoreStress = 0x0000000F,
    [EnumMember, Description("Datastores on Host Stress")]
    DSHAStress = 0x00000010,
    [EnumMember, Description("Virtual Disks Stress")]
    VDiskStress = 0x00000011,
    [EnumMember, Description("Logical Disk Stress")]
    LogicalDiskStress = 0x00000012,
    [EnumMember, Description("NetScaler Stress")]
    NetScalerStress = 0x00000013,
    [EnumMember, Description("Load Balancer Stress")]
    LoadBalancerStress = 0x00000014,
    [EnumMember, Description("LB Service Group Stress")]
    LBServiceGroupStress = 0x00000015,
    [EnumMember, Description("LB Service Stress")]
    LBServiceStress = 0x00000016,
    [EnumMember, Description("Gateway Stress")]
    GatewayStress = 0x00000017,
    [EnumMember, Description("NIC Stress")]
    NICStress = 0x00000018,
    /// <summary>
    /// Advanced takes the next implicit value, 0x19, after NICStress's 0x18. It and Scheduled lack
    /// EnumMember, so DataContractSerializer handles only the other members of this contract.
    /// </summary>
    [Description("Advanced")]
    Advanced,
    /// <summary>
    /// Shares the Description text Scheduled with ScheduledSnapshot (0x0D), so mapping that text
    /// back to a value cannot tell the two apart.
    /// </summary>
    [Description("Scheduled")]
    Scheduled = 0x0000001A,
    [EnumMember, Description("AVD Host Pool Stress")]
    AvdHostPoolStress = 0x0000001B,
    [EnumMember, Description("AVD Workspace Stress")]
    AvdWorkspaceStress = 0x0000001C,
    [EnumMember, Description("AVD Application Group Stress")]
    AvdApplicationGroupStress = 0x0000001D,
    [EnumMember, Description("FSLogix Disk Stress")]
    FsLogixDiskStress = 0x0000001E,
    [EnumMember, Description("STA Stress")]
    NetScalerSTAStress = 0x0000001F,
    [EnumMember, Description("Citrix Licensing Stress")]
    CitrixLicensingStress = 0x00000020,
    [EnumMember, Description("Citrix Connection Failure Log Stress")]
    CitrixConnectionFailureLogStress = 0x00000021,
    [EnumMember, Description("CVAD Registration Failure Event")]
    RegistrationFailureEvent = 0x00000022,
    [EnumMember, Description("CVAD Registration Failure Incident")]
    RegistrationFailureIncident = 0x00000023,
    [EnumMember, Description("UAG")]
    Uag = 0x00000024,
    [EnumMember, Description("GPU Stress")]
    GpuStress = 0x00000025,
    [EnumMember, Description("vGPU Stress")]
    VGpuStress = 0x00000026,
    [EnumMember, Description("Trigger Output Arrived")]
    TriggerOutputArrived = 0x00000027,
  }

  /// <summary>
  /// Implicitly numbered from 0, so Email is 0 and WebHook is 8; inserting a member renumbers every
  /// member after it.
  /// </summary>
  public enum eIncidentTaskType
  {
    Email,
    SendPushNotification,
    RecordSnapshot,
    DumpToDisk,
    EventLogEntry,
    AudibleAlerts,
    SendSMTP,
    RunAction,
    WebHook
  }

  /// <summary>
  /// Each reason is a separate bit (0x08, 0x10, 0x20, 0x40), so several can be held at once:
  /// AgentGoingDown | MachineShutingDown gives 0x18. None is 0, and bits 0x01 to 0x04 are not used.
  /// </summary>
  [Flags]
  public enum eComputerDownFlags
  {
    [Description("None")]
    None = 0x00,
    [Description("Agent Stopped")]
    AgentGoingDown = 0x08,
    [Description("Graceful Shutdown")]
    MachineShutingDown = 0x10,
    [Description("Agent Unreachable")]
    ConnectionDissmised = 0x20,
    [Description("Managed Machine Unreachable")]
    LinuxConnectionDissmised = 0x40,
  }
}
