/*
 * Hour-of-day flags where hour n is bit n, so Zero is 1 and TwentyThree is 1 << 23; composite
 * members group the working day, the rest of the day and the whole day.
 */
using System;

namespace ZalriVio.Common.Enums
{
    [Flags]
    public enum IncidentScheduleHour
    {
        None = 0,
        Zero = 1 << 0,
        One = 1 << 1,
        Two = 1 << 2,
        Three = 1 << 3,
        Four = 1 << 4,
        Five = 1 << 5,
        Six = 1 << 6,
        Seven = 1 << 7,
        Eight = 1 << 8,
        Nine = 1 << 9,
        Ten = 1 << 10,
        Eleven = 1 << 11,
        Twelve = 1 << 12,
        Thirteen = 1 << 13,
        Fourteen = 1 << 14,
        Fifteen = 1 << 15,
        Sixteen = 1 << 16,
        Seventeen = 1 << 17,
        Eighteen = 1 << 18,
        Nineteen = 1 << 19,
        Twenty = 1 << 20,
        TwentyOne = 1 << 21,
        TwentyTwo = 1 << 22,
        TwentyThree = 1 << 23,
        /// <summary>
        /// Hours 8 through 18, eleven bits, which as a value is 0x7FF00.
        /// </summary>
        RegularWorkingHours = Eight | Nine | Ten | Eleven | Twelve | Thirteen | Fourteen | Fifteen | Sixteen | Seventeen | Eighteen,
        /// <summary>
        /// The other thirteen hours, 0 to 7 and 19 to 23; it shares no bit with
        /// RegularWorkingHours, and together the two make All.
        /// </summary>
        RegularNonWorkingHours = Zero | One | Two | Three | Four | Five | Six | Seven | Nineteen | Twenty | TwentyOne | TwentyTwo | TwentyThree,
        /// <summary>
        /// All 24 low bits, 0xFFFFFF or 16777215; bits 24 and above belong to no member.
        /// </summary>
        All = Zero | One | Two | Three | Four | Five | Six | Seven | Eight | Nine | Ten | Eleven | Twelve | Thirteen | Fourteen | Fifteen | Sixteen | Seventeen | Eighteen | Nineteen | Twenty | TwentyOne | TwentyTwo | TwentyThree,
        /// <summary>
        /// The whole day: the name the incident schedules use for All.
        /// </summary>
        ScheduleAll = All,
    }
}
