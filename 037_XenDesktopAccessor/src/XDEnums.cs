/*
 * Declares value enumerations only, with no logic, shared state or call order. Most carry
 * [Serializable] and [DataContract] with every member tagged [EnumMember], so data-contract
 * serialization writes them by member name. LicensingServerState has only [DataContract], and
 * XDSiteVersions and XDVersionMismatch have no attributes. Members without explicit numbers count
 * up from zero in declaration order, so the first member is the value of any unset field. Several
 * enums jump to fixed numbers part way through. Renaming a member changes its serialized name, and
 * inserting one in the middle shifts the numeric value of every later member.
 */
using System;
using System.Runtime.Serialization;
using CommonLibrary.CommonClass;

namespace XenDesktopAccessor
{
    /// <summary>
    /// Unknown is 0, so a field never assigned reads as Unknown; the rest run MCS 1, PVS 2, Manual
    /// 3.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdProvisioningType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        MCS,
     
        [EnumMember]
        PVS,

        [EnumMember]
        Manual
    };
    /// <summary>
    /// There is no Unknown member here, so the default value 0 is VDA; DDC is 1 and Both is 2.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdRole
    {
        [EnumMember]
        VDA,
        [EnumMember]
        DDC,
        [EnumMember]
        Both};

    [Serializable]
    [DataContract]
    public enum e_xdRegStates
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Registered,
        [EnumMember]
        Unregistered
    }

    [Serializable]
    [DataContract]
    public enum e_XdFailureCategory
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Connection,
        [EnumMember]
        Machine
    }

    /// <summary>
    /// Members from Unknown to ConfigurationSetFailure take 0 through 20 by position. Unknown (0)
    /// and None (1) are distinct, so the default value is not None. Values 21 to 99 name no member,
    /// and casting such an integer yields an unnamed value rather than an error.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_XdFailureReason
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        None,
        [EnumMember]
        SessionPreparation,
        [EnumMember]
        RegisterationTimeout,
        [EnumMember]
        ConnectionTimeout,
        [EnumMember]
        Licensing,
        [EnumMember]
        Ticketing,
        [EnumMember]
        Other,
        [EnumMember]
        GeneralFail,
        [EnumMember]
        MaintenanceMode,
        [EnumMember]
        ApplicationDisabled,
        [EnumMember]
        LicenseFeatureRefused,
        [EnumMember]
        NoDesktopAvailable,
        [EnumMember]
        SessionLimitReached,
        [EnumMember]
        DisallowedProtocol,
        [EnumMember]
        ResourceUnavailable,
        [EnumMember]
        ActiveSessionReconnectDisabled,
        [EnumMember]
        NoSessionToReconnect,
        [EnumMember]
        SpinUpFailed,
        [EnumMember]
        Refused,
        [EnumMember]
        ConfigurationSetFailure,
        /// <summary>
        /// Pinned to 100 and 101, so adding members above them leaves these two values unchanged.
        /// </summary>
        [EnumMember]
        NoMachineAvailable = 100,
        [EnumMember]
        MachineNotFunctional = 101
    }

    [Serializable]
    [DataContract]
    public enum e_xdAllocationType
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Static,
        [EnumMember]
        Random,
        [EnumMember]
        Permanent
    }

    [Serializable]
    [DataContract]
    public enum e_xdDeliveryType
    {
        [EnumMember]
        DesktopOnly,
        [EnumMember]
        AppsOnly,
        [EnumMember]
        DesktopsNApps
    }

    [Serializable]
    [DataContract]
    public enum e_xdDesktopKind
    {
        [EnumMember]
        Private,
        [EnumMember]
        Shared
    }


    /// <summary>
    /// There is no Unknown member, so the default value 0 is Desktop.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_XdSessionType
    {
        [EnumMember]
        Desktop,
        [EnumMember]
        Application
    }


    /// <summary>
    /// Unknown is 0, SingleSession 1, MultiSession 2; SessionSupport below uses the same names with
    /// different numbers.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdSessionSupport
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        SingleSession,
        [EnumMember]
        MultiSession
    }


    /// <summary>
    /// Here SingleSession is 0, MultiSession 1 and None 2. Converting from e_xdSessionSupport must
    /// therefore go by name. An integer cast of e_xdSessionSupport.SingleSession (1) gives
    /// SessionSupport.MultiSession, and a cast of SessionSupport.SingleSession (0) gives
    /// e_xdSessionSupport.Unknown.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum SessionSupport
    {
        [EnumMember]
        SingleSession,
        [EnumMember]
        MultiSession,
        [EnumMember]
        None
    }


    [Serializable]
    [DataContract]
    public enum e_XdState
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Connected,
        [EnumMember]
        Disconnected,
        [EnumMember]
        Terminated,
        [EnumMember]
        PreparingSession,
        [EnumMember]
        Active,
        [EnumMember]
        Reconnecting,
        [EnumMember]
        NonBrokeredSession,
        [EnumMember]
        Other,	
        [EnumMember]
        Pending
    }

    /// <summary>
    /// Unknown (0) and None (1) are separate values, so an unset field is Unknown, not None.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdFaultReason
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        None,
        [EnumMember]
        FailedToStart,
        [EnumMember]
        StuckOnBoot,
        [EnumMember]
        Unregistered,
        [EnumMember]
        MaxCapacity,
        [EnumMember]
        VirtualMachineNotFound,
        [EnumMember]
        MaxCapacityVerticalLoadBalancing
    }

    /// <summary>
    /// Values follow declaration order from Unknown 0 to VirtualMachineNotFound 11, so new members
    /// belong at the end to keep stored values valid.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdVmPowerState
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Unavailable,
        [EnumMember]
        Off,
        [EnumMember]
        On,
        [EnumMember]
        Suspended,
        [EnumMember]
        TurningOn,
        [EnumMember]
        TurningOff,
        [EnumMember]
        Suspending,
        [EnumMember]
        Resuming,
        [EnumMember]
        Unmanaged,
        [EnumMember]
        NotSupported,
        [EnumMember]
        VirtualMachineNotFound
    }

    /// <summary>
    /// Numbered in bands: the first three are 0 to 2, then bands start at 100, 200, 300, 400 and
    /// 1000, each counting on from its explicit start. Because AgentShutDown comes first, the
    /// default value 0 is AgentShutDown, while None is 400 and Unknown is 1002.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdLastRegFail
    {
        [EnumMember]
        AgentShutDown,
        [EnumMember]
        AgenstSuspended,
        [EnumMember]
        AgentRequested,
        /// <summary>
        /// Starts the 100 band, so the following members run 101 to 113, ending with
        /// FunctionalLevelTooLowForDesktopGroup.
        /// </summary>
        [EnumMember]
        IncompatibleVersion=100,
        [EnumMember]
        AgentAddressResolutionFailed,
        [EnumMember]
        AgentNotContactable,
        [EnumMember]
        AgentWrongActiveDirectoryOU,
        [EnumMember]
        EmptyRegistrationRequest,
        [EnumMember]
        MissingRegistrationCapabilities,
        [EnumMember]
        MissingAgentVersion,
        [EnumMember]
        InconsistentRegistrationCapabilities,
        [EnumMember]
        NotLicensedForFeature,
        [EnumMember]
        UnsupportedCredentialSecurityVersion,
        [EnumMember]
        InvalidRegistrationRequest,
        [EnumMember]
        SingleMultiSessionMismatch,
        [EnumMember]
        FunctionalLevelTooLowForCatalog,
        [EnumMember]
        FunctionalLevelTooLowForDesktopGroup,
        /// <summary>
        /// Starts the 200 band, which runs to SettingsCreationFailure at 208.
        /// </summary>
        [EnumMember]
        PowerOff=200,
        [EnumMember]
        DesktopRestart,
        [EnumMember]
        DesktopRemoved,
        [EnumMember]
        AgentRejectedSettingsUpdate,
        [EnumMember]
        SendSettingsFailure,
        [EnumMember]
        SessionAuditFailure,
        [EnumMember]
        SessionPrepareFailure,
        [EnumMember]
        ContactLost,
        [EnumMember]
        SettingsCreationFailure,
        [EnumMember]
        UnknownError=300,
        [EnumMember]
        BrokerRegistrationLimitReached,
        [EnumMember]
        None=400,
        [EnumMember]
        HypervisorReportedFailure,
        [EnumMember]
        HypervisorRateLimitExceeded,
        /// <summary>
        /// HardRegistrationPending is 1000, SoftRegistered 1001 and Unknown 1002.
        /// </summary>
        [EnumMember]
        HardRegistrationPending=1000,
        [EnumMember]
        SoftRegistered,
        [EnumMember]
        Unknown

    }

    [Serializable]
    [DataContract]
    public enum e_xdPersistentUserChange
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Discard,
        [EnumMember]
        OnLocal,
        [EnumMember]
        OnPvD
    }

    /// <summary>
    /// Unknown is the default 0; Enabled is 1 and Disabled is 4.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_xdServerLogOnMode
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Enabled,
        [EnumMember]
        Draining,
        [EnumMember]
        DrainUntilRestart,
        [EnumMember]
        Disabled
    }


    /// <summary>
    /// Explicit numbers match the names, and None (0) is the default.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum MonitorVersion
    {
        [EnumMember]
        None=0,
        [EnumMember]
        One=1,
        [EnumMember]
        Two = 2
    }

    /// <summary>
    /// Unknown is the default 0, and UserInitiated is 1.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum e_XdDisconnectCode
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        UserInitiated
    }
    /// <summary>
    /// There are no explicit values, so Stopped is 0 and the default. OK is 10, Unknown 13 and None
    /// 17.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum ServiceStatus
    {
        [EnumMember]
        Stopped,
        [EnumMember]
        DBUnconfigured,
        [EnumMember]
        DBRejectedConnection,
        [EnumMember]
        InvalidDBConfigured,
        [EnumMember]
        DBNotFound,
        [EnumMember]
        DBMissingOptionalFeature,
        [EnumMember]
        DBMissingMandatoryFeature,
        [EnumMember]
        DBNewerVersionThanService,
        [EnumMember]
        DBOlderVersionThanService,
        [EnumMember]
        DBVersionChangeInProgress,
        [EnumMember]
        OK,
        [EnumMember]
        PendingFailure,
        [EnumMember]
        Failed,
        [EnumMember]
        Unknown,
        [EnumMember]
        ServiceNotInSiteDB,
        [EnumMember]
        InvalidDBConnectionString,
        [EnumMember]
        DisabledByRegistry,
        [EnumMember]
        None
    }
    /// <summary>
    /// Has [DataContract] without [Serializable]. The default value 0 is IncompleteConfiguration,
    /// and OK is 2.
    /// </summary>
    [DataContract]
    public enum LicensingServerState
    {
        [EnumMember]
        IncompleteConfiguration,
        [EnumMember]
        NotConnected,
        [EnumMember]
        OK ,
        [EnumMember]
        StartupLicenseNotInstalled,
        [EnumMember]
        Incompatible,
        [EnumMember]
        Failed,
        [EnumMember]
        None
    }

    /// <summary>
    /// Has no serialization attributes. The values are fixed explicitly, with SevenSix as the
    /// default 0 and Unknown at 2.
    /// </summary>
    public enum XDSiteVersions
    {
        SevenSix=0,
        SevenNine=1,
        Unknown=2
    }


    /// <summary>
    /// Unknown is 0, so an unset field reads Unknown rather than Yes or No.
    /// </summary>
    public enum XDVersionMismatch
    {
        Unknown = 0,
        Yes = 1,
        No = 2
    }

    /// <summary>
    /// Values follow declaration order from Machines 0 to Connections 9, so inserting a member
    /// shifts every later value.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum XDRepositoryTables
    {
        [EnumMember]
        Machines,
        [EnumMember]
        Sessions,
        [EnumMember]
        Sites,
        [EnumMember]
        Controllers,
        [EnumMember]
        DesktopGroups,
        [EnumMember]
        Users,
        [EnumMember]
        AppInstances,
        [EnumMember]
        PublishedApplications,
        [EnumMember]
        ConnectionFailureLogs,
        [EnumMember]
        Connections

    }

    /// <summary>
    /// Add is 0 and so the default; Update is 1 and Delete is 2.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum XDChangesType
    {
        [EnumMember]
        Add,
        [EnumMember]
        Update,
        [EnumMember]
        Delete
    }
}
