/*
 * Template kinds serialized by data contract with explicit values 0 to 11; each plain EnumMember
 * makes the member's name its wire text, so a rename changes serialized data while the number
 * stays.
 */
using System.Runtime.Serialization;

namespace ZalriVio.Common.Enums
{
    [DataContract]
    public enum TemplateType
    {
        [EnumMember]
        Stress = 0,
        [EnumMember]
        WindowsEvent = 1,
        [EnumMember]
        ComputerDown = 2,
        [EnumMember]
        ProcessStarted = 3,
        [EnumMember]
        ProcessEnded = 4,
        [EnumMember]
        UserLoggenOn = 5,
        [EnumMember]
        UserLoggedOff = 6,
        [EnumMember]
        SessionStateChanged = 7,
        [EnumMember]
        Advanced = 8,
        [EnumMember]
        RunAnAction = 9,
        [EnumMember]
        Scheduled = 10,
        [EnumMember]
        RunAnActionError = 11
    }
}
