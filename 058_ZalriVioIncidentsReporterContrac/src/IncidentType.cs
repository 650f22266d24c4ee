/*
 * Defines the kinds of incident that the reporter contracts exchange, as an enum that DataContract
 * serializers can carry. Every member has an EnumMember attribute with no Value, so on the wire
 * each one is written by its member name. The Description attribute holds separate display text
 * that code reading System.ComponentModel descriptions can show. Members have explicit values
 * running from 0 to 39 with no gaps.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ZalriVio.IncidentsReporter.Contracts
{
    /// <summary>
    /// Because EnumMember writes names, renaming a member breaks data already serialized by name. A
    /// new member also needs EnumMember, or DataContract serialization of that value fails.
    /// </summary>
    [DataContract]
    public enum IncidentType
    {
        [Description("Folder Stress")]
        [EnumMember]
        FolderStress = 0,

        /// <summary>
        /// The display text says "Machine" while the member name says "Computer", so lookups by
        /// text and lookups by name need different strings.
        /// </summary>
        [Description("Machine Stress")]
        [EnumMember]
        ComputerStress = 1,

        [EnumMember]
        [Description("Session Stress")]
        SessionStress = 2,

        [Description("Process Stress")]
        [EnumMember]
        ProcessStress = 3,

        [Description("Account Stress")]
        [EnumMember]
        AccountStress = 4,

        /// <summary>
        /// Shown as "Application Stress" even though the member is named ExecutableStress.
        /// </summary>
        [EnumMember]
        [Description("Application Stress")]
        ExecutableStress = 5,

        [Description("Windows Event")]
        [EnumMember]
        EventEntryRecieved = 6,

        [EnumMember]
        [Description("Process Started")]
        ProcessStarted = 7,

        [Description("Process Ended")]
        [EnumMember]
        ProcessExited = 8,

        [EnumMember]
        [Description("User Logged On")]
        UserLoggedOn = 9,

        [Description("User Logged Off")]
        [EnumMember]
        UserLoggedOff = 10,

        [Description("Session State Changed")]
        [EnumMember]
        SessionStateChanged = 11,

        [Description("Machine Down")]
        [EnumMember]
        ComputerDown = 12,

        /// <summary>
        /// This member and Scheduled (26) share the description "Scheduled", so a lookup from
        /// display text back to a value cannot tell the two apart.
        /// </summary>
        [EnumMember]
        [Description("Scheduled")]
        ScheduledSnapshot = 13,

        [Description("Host Stress")]
        [EnumMember]
        HostStress = 14,

        [Description("Datastore Stress")]
        [EnumMember]
        DatastoreStress = 15,

        [EnumMember]
        [Description("Datastores on Host Stress")]
        DSHAStress = 16,

        [Description("Virtual Disks Stress")]
        [EnumMember]
        VDiskStress = 17,

        [Description("Logical Disk Stress")]
        [EnumMember]
        LogicalDiskStress = 18,

        [Description("NetScaler Stress")]
        [EnumMember]
        NetScalerStress = 19,

        [EnumMember]
        [Description("Load Balancer Stress")]
        LoadBalancerStress = 20,

        [EnumMember]
        [Description("LB Service Group Stress")]
        LBServiceGroupStress = 21,

        [Description("LB Service Stress")]
        [EnumMember]
        LBServiceStress = 22,

        [Description("Gateway Stress")]
        [EnumMember]
        GatewayStress = 23,

        [Description("NIC Stress")]
        [EnumMember]
        NICStress = 24,

        [EnumMember]
        [Description("Advanced")]
        Advanced = 25,

        [EnumMember]
        [Description("Scheduled")]
        Scheduled = 26,

        [Description("AVD Host Pool Stress")]
        [EnumMember]
        AvdHostPoolStress = 27,

        [EnumMember]
        [Description("AVD Workspace Stress")]
        AvdWorkspaceStress = 28,

        [EnumMember]
        [Description("AVD Application Group Stress")]
        AvdApplicationGroupStress = 29,

        [Description("FSLogix Disk Stress")]
        [EnumMember]
        FsLogixDiskStress = 30,

        [EnumMember]
        [Description("STA Stress")]
        NetScalerSTAStress = 31,

        [EnumMember]
        [Description("Citrix Licensing Stress")]
        CitrixLicensingStress = 32,

        [EnumMember]
        [Description("Citrix Connection Failure Log Stress")]
        CitrixConnectionFailureLogStress = 33,

        /// <summary>
        /// Unknown has the value 34, not 0, so it appears only where code sets it explicitly.
        /// </summary>
        [Description("Unknown")]
        [EnumMember]
        Unknown = 34,

        [Description("CVAD Registration Failure Event")]
        [EnumMember]
        RegistrationFailureEvent = 35,

        [EnumMember]
        [Description("CVAD Registration Failure Incident")]
        RegistrationFailureIncident = 36,

        [Description("UAG")]
        [EnumMember]
        Uag = 37,

        [EnumMember]
        [Description("GPU Stress")]
        GpuStress = 38,

        /// <summary>
        /// A new member should take the next value, 40, so that existing numeric values stay the
        /// same for anything stored by number.
        /// </summary>
        [EnumMember]
        [Description("vGPU Stress")]
        VGpuStress = 39
    }
}
