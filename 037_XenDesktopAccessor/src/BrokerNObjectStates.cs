/*
 * Declares the state and reason codes that broker readers fill in, as enums marked for data
 * contract serialization with every member tagged as an enum member. Each member has an explicit
 * number, and most enums end with a None member. Failure states such as Failed, Unavailable,
 * PingFailed and Unknown take negative numbers, apart from the zero-based normal range.
 */
using System.Runtime.Serialization;

namespace XenDesktopAccessor
{
    /// <summary>
    /// Failed takes -1 so it stays outside the 0 to 3 run of normal states. A value outside these
    /// members, such as (ControllerState)7, cannot be written by the data contract serializer.
    /// </summary>
    [DataContract]
    public enum ControllerState
    {
        [EnumMember]
        Failed                     = -1,
        [EnumMember]
        Off                        = 0,
        [EnumMember]
        Transitioning              = 1,
        [EnumMember]
        Active                     = 2,
        [EnumMember]
        None                       = 3
    }

    /// <summary>
    /// Zero is NotActive, so an unassigned field of this type reads as NotActive, not None.
    /// </summary>
    [DataContract]
    public enum LicensingGraceState
    {
        [EnumMember]
        NotActive  =    0,

        [EnumMember]
        Active     =    1,

        [EnumMember]
        Expired    =    2,
        
        [EnumMember]
        None       =    3
    }


    /// <summary>
    /// A DesktopGroupData that never sets this reads as DesktopsOnly (0).
    /// </summary>
    [DataContract]
    public enum DeliveryType
    {
        [EnumMember]
        DesktopsOnly   =   0,
        [EnumMember]
        AppsOnly      =   1,
        [EnumMember]
        DesktopsAndApps = 2,
        [EnumMember]
        None            = 3
    }

    /// <summary>
    /// Private is 0 and becomes the default for an unset property of this type.
    /// </summary>
    [DataContract]
    public enum DesktopKind
    {
        [EnumMember]
        Private         = 0,
        [EnumMember]
        Shared          = 1,
        [EnumMember]
        None            = 2
    }
    
    /// <summary>
    /// This enum has no None member; InMaintenanceMode is the zero default.
    /// </summary>
    [DataContract]
    public enum HypervisorConnectionState
    {
        [EnumMember]
        InMaintenanceMode =    0,
        [EnumMember]
        On                  =    1,
        [EnumMember]
        Unavailable         =   -1,
        /// <summary>
        /// A failure like Unavailable. This enum is carried by no contract member; the
        /// health readers compare the broker's answer with it.
        /// </summary>
        [EnumMember]
        PingFailed          =   -2
    }

    /// <summary>
    /// The members are declared out of numeric order, but each value comes from its explicit
    /// number. LicensesExhausted is 2 wherever it is listed.
    /// </summary>
    [DataContract]
    public enum LicensingGracePeriodReason
    {
        [EnumMember]
        LicensesExhausted   =   2,

        [EnumMember]
        OutOfBox            =   0,

        [EnumMember]
        ServerUnavailable   =   1,

        [EnumMember]
        Unknown             =   -1
    }

    /// <summary>
    /// The numbers run without gaps from 0 to 21, with None last. An unset field of this type reads
    /// as ServerOK (0).
    /// </summary>
    [DataContract]
    public enum LicensingServerEvent
    {
        [EnumMember]
        ServerOK                         =  0,
        [EnumMember]
        IncompleteConfiguration           =  1,
        [EnumMember]
        ServerIncompatible                =  2,
        [EnumMember]
        StartupLicenseNotInstalled        =  3,
        [EnumMember]
        ProductLicenseNotInstalled        =  4,
        [EnumMember]
        OverdraftGranted                  =  5,
        [EnumMember]
        LicenseExpired                    =  6,
        [EnumMember]
        OutOfBoxGracePeriodEntered        =  7,
        [EnumMember]
        SupplementalGracePeriodEntered    =  8,
        [EnumMember]
        EmergencyGracePeriodEntered       =  9,
        [EnumMember]
        OutOfBoxGracePeriodExpired        =  10,
        [EnumMember]
        SupplementalGracePeriodExpired    =  11,
        [EnumMember]
        EmergencyGracePeriodExpired       =  12,
        [EnumMember]
        InitializationError               =  13,
        [EnumMember]
        ReinitializationError             =  14,
        [EnumMember]
        ShutdownError                     =  15,
        [EnumMember]
        LicenseAvailabilityCheckError     =  16,
        [EnumMember]
        NotificationProfileReadError      =  17,
        [EnumMember]
        NoLicenseAvailable                =  18,
        [EnumMember]
        CheckoutFailed                    =  19,
        [EnumMember]
        CheckinFailed                     =  20,
        [EnumMember]
        None                              =  21
        
    }
}
