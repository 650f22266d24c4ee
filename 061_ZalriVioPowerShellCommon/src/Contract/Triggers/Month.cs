/*
 * Names calendar months with the same numbers DateTime.Month uses, January 1 to December 12, and
 * adds All as 13. No member is 0, so an unset field holds an unnamed value. All must be handled
 * before a value is used as a month number, because 13 is not a calendar month.
 */
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum Month
    {
        [EnumMember]
        January = 1,

        [EnumMember]
        February = 2,

        [EnumMember]
        March = 3,

        [EnumMember]
        April = 4,

        [EnumMember]
        May = 5,

        [EnumMember]
        June = 6,

        [EnumMember]
        July = 7,

        [EnumMember]
        August = 8,

        [EnumMember]
        September = 9,

        [EnumMember]
        October = 10,

        [EnumMember]
        November = 11,

        [EnumMember]
        December = 12,

        [EnumMember]
        All = 13
    }
}
