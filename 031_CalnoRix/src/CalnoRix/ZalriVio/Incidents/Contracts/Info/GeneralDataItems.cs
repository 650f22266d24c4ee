/*
 * Defines two enums for data-contract serialization, so each member is sent and read by its name
 * rather than its number.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Incidents.Contracts.Info
{
    [DataContract]
    public enum TemplateType
    {
        /// <summary>
        /// With no Value on EnumMember, the serializer writes the member name, so renaming any
        /// member breaks existing serialized data.
        /// </summary>
        [EnumMember]
        Stress,

        [EnumMember]
        WindowsEvent,

        [EnumMember]
        ComputerDown,

        [EnumMember]
        ProcessStarted,

        [EnumMember]
        ProcessEnded,

        [EnumMember]
        UserLoggenOn,

        [EnumMember]
        UserLoggedOff,

        [EnumMember]
        SessionStateChanged,

        [EnumMember]
        Advanced,

        [EnumMember]
        RunAnAction,

        [EnumMember]
        Scheduled,

        [EnumMember]
        RunAnActionError

    }

    [DataContract]
    public enum TemplateFormatType
    {
        /// <summary>
        /// Enum members lacking EnumMember cannot be serialized, so any added member needs the
        /// attribute too.
        /// </summary>
        [EnumMember]
        General,

        [EnumMember]
        WebHook
    }

 
}
