/*
 * Flags enum for choosing a set of weekdays. Each day owns one bit, so days combine with bitwise
 * OR: Monday | Friday = 0x2 | 0x20 = 0x22, and None (0) is the empty set.
 */
using System;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.ADConnections
{
    [DataContract()]
    [Serializable, Flags()]
    public enum DayOfWeekSelection
    {
        [EnumMember()]
        None = 0x0,
        [EnumMember()]
        Sunday = 0x1,
        [EnumMember()]
        Monday = 0x2,
        [EnumMember()]
        Tuesday = 0x4,
        [EnumMember()]
        Wednesday = 0x8,
        [EnumMember()]
        Thursday = 0x10,
        [EnumMember()]
        Friday = 0x20,
        [EnumMember()]
        Saturday = 0x40,
    }
}
