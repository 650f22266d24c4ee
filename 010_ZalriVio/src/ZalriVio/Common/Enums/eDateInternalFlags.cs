/*
 * Day-of-month flags in UInt32: day n is bit n − 1, so One is 1 and ThirtyOne is 1 << 30, while
 * Last uses the top bit 0x80000000.
 */
using System;

namespace ZalriVio.Common.Enums
{
    [Flags]
    public enum eDateInternalFlags : UInt32
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 4,
        Four = 8,
        Five = 16,
        Six = 32,
        Seven = 64,
        Eight = 128,
        Nine = 256,
        Ten = 512,
        Eleven = 1024,
        Twelve = 2048,
        Thirteen = 4096,
        Fourteen = 8192,
        Fifteen = 16384,
        Sixteen = 32768,
        Seventeen = 65536,
        Eighteen = 131072,
        Nineteen = 262144,
        Twenty = 524288,
        TwentyOne = 1048576,
        TwentyTwo = 2097152,
        TwentyThree = 4194304,
        TwentyFour = 8388608,
        TwentyFive = 16777216,
        TwentySix = 33554432,
        TwentySeven = 67108864,
        TwentyEight = 134217728,
        TwentyNine = 268435456,
        Thirty = 536870912,
        ThirtyOne = 1073741824,
        Last = 0x80000000,
        /// <summary>
        /// UInt32.MaxValue sets all 32 bits, covering every day and Last; for example, days 1 and 3
        /// together with Last give 0x80000005.
        /// </summary>
        All = UInt32.MaxValue
    }
}
