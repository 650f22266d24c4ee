/*
 * Day of the month for triggers. Each member's value is the day number, so (DayOfMonth)15 is
 * Fifteen, and Last takes 32, past every real day.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public enum DayOfMonth
    {
        /// <summary>
        /// There is no member for 0, so default(DayOfMonth) is unnamed and DataContractSerializer
        /// refuses to serialize it; assign a day explicitly.
        /// </summary>
        [EnumMember]
        One = 1,
        [EnumMember]
        Two = 2,
        [EnumMember]
        Three = 3,
        [EnumMember]
        Four = 4,
        [EnumMember]
        Five = 5,
        [EnumMember]
        Six = 6,
        [EnumMember]
        Seven = 7,
        [EnumMember]
        Eight = 8,
        [EnumMember]
        Nine = 9,
        [EnumMember]
        Ten = 10,
        [EnumMember]
        Eleven = 11,
        [EnumMember]
        Twelve = 12,
        [EnumMember]
        Thirteen = 13,
        [EnumMember]
        Fourteen = 14,
        [EnumMember]
        Fifteen = 15,
        [EnumMember]
        Sixteen = 16,
        [EnumMember]
        Seventeen = 17,
        [EnumMember]
        Eighteen = 18,
        [EnumMember]
        Nineteen = 19,
        [EnumMember]
        Twenty = 20,
        [EnumMember]
        TwentyOne = 21,
        [EnumMember]
        TwentyTwo = 22,
        [EnumMember]
        TwentyThree = 23,
        [EnumMember]
        TwentyFour = 24,
        [EnumMember]
        TwentyFive = 25,
        [EnumMember]
        TwentySix = 26,
        [EnumMember]
        TwentySeven = 27,
        [EnumMember]
        TwentyEight = 28,
        [EnumMember]
        TwentyNine = 29,
        [EnumMember]
        Thirty = 30,
        [EnumMember]
        ThirtyOne = 31,
        /// <summary>
        /// Last is its own value, not an alias for ThirtyOne, so code that converts to a day number
        /// has to treat 32 separately.
        /// </summary>
        [EnumMember]
        Last = 32
    }
}
