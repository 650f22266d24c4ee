/*
 * Defines the kinds of incident, the reasons a computer is reported down and the kinds of task an
 * incident can trigger, all as enums. Each incident kind and down reason carries display text in a
 * Description attribute, and the incident kinds also take part in WCF data contracts.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents
{
    /// <summary>
    /// No member sets a value, so they count up from zero in declared order: FolderStress is 0,
    /// ComputerStress 1, and so on to NICStress 24 and Advanced 25. Inserting or moving a member
    /// changes the number of every member after it.
    /// </summary>
    [DataContract]
    [Flags]
    public enum eIncidentType : int
    {
        [Description("Folder Stress")]
        [EnumMember]
        FolderStress,
        [Description("Computer Stress")]
        [EnumMember]
        ComputerStress,
        [Description("Session Stress")]
        [EnumMember]
        SessionStress,
        [Description("Process Stress")]
        [EnumMember]
        ProcessStress,
        [Description("Account Stress")]
        [EnumMember]
        AccountStress,
        [Description("Application Stress")]
        [EnumMember]
        ExecutableStress,
        [Description("Windows Event")]
        [EnumMember]
        EventEntryRecieved,
        [Description("Process Started")]
        [EnumMember]
        ProcessStarted,
        [Description("Process Ended")]
        [EnumMember]
        ProcessExited,
        [Description("User Logged On")]
        [EnumMember]
        UserLoggedOn,
        [Description("User Logged Off")]
        [EnumMember]
        UserLoggedOff,
        [Description("Session State Changed")]
        [EnumMember]
        SessionStateChanged,
        [Description("Computer Down")]
        [EnumMember]
        ComputerDown,
        [Description("Scheduled")]
        [EnumMember]
        ScheduledSnapshot,
        [Description("Host Stress")]
        [EnumMember]
        HostStress,
        [Description("Datastore Stress")]
        [EnumMember]
        DatastoreStress,
        [Description("Datastores on Host Stress")]
        [EnumMember]
        DSHAStress,
        [Description("Virtual Disks Stress")]
        [EnumMember]
        VDiskStress,
        [Description("Logical Disk Stress")]
        [EnumMember]
        LogicalDiskStress,
        [Description("NetScaler Stress")]
        [EnumMember]
        NetScalerStress,
        [Description("Load Balancer Stress")]
        [EnumMember]
        LoadBalancerStress,
        [Description("LB Service Group Stress")]
        [EnumMember]
        LBServiceGroupStress,
        [Description("LB Service Stress")]
        [EnumMember]
        LBServiceStress,
        [Description("Gateway Stress")]
        [EnumMember]
        GatewayStress,
        [Description("NIC Stress")]
        [EnumMember]
        NICStress,
        /// <summary>
        /// Advanced has no EnumMember attribute, so it is not part of the data contract, and
        /// DataContractSerializer will not serialize this value.
        /// </summary>
        [Description("Advanced")]
        Advanced
    }

    /// <summary>
    /// Each reason is its own bit, so reasons combine: AgentGoingDown | MachineShutingDown is 0x18,
    /// and None (0) means no bit is set.
    /// </summary>
    [Flags]
    public enum eComputerDownFlags
    {
        [Description("None")]
        None = 0x0,
        [Description("Agent Stopped")]
        AgentGoingDown = 8,
        [Description("Graceful Shutdown")]
        MachineShutingDown = 0x10,
        [Description("Agent Unreachable")]
        ConnectionDissmised = 0x20,
    }

    /// <summary>
    /// Members count up from zero in declared order, Email 0 to SendSMTP 6, and with no Flags
    /// attribute each value names one task.
    /// </summary>
    public enum eIncidentTaskType
    {
        Email,
        SendPushNotification,
        RecordSnapshot,
        DumpToDisk,
        EventLogEntry,
        AudibleAlerts,
        SendSMTP
    }
}
