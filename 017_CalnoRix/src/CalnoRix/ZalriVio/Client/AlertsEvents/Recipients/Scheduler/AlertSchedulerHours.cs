/*
 * Flags enum with one bit per hour of the day. Hour n maps to bit 1<<n, so any set of hours fits
 * in a single uint.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.Scheduler
{
    [Flags]
    public enum AlertSchedulerHours : uint
    {
        None= 0,
        /// <summary>
        /// Hour zero takes bit 0, so Nine is 1&lt;&lt;9 = 512.
        /// </summary>
        Zero=1<<0,
        One=1<<1,
        Two=1<<2,
        Three=1<<3,
        Four=1<<4,
        Five=1<<5,
        Six=1<<6,
        Seven=1<<7,
        Eight=1<<8,
        Nine=1<<9,
        Ten=1<<10,
        Eleven=1<<11,
        Twelve=1<<12,
        Thirteen=1<<13,
        Fourteen=1<<14,
        Fifteen=1<<15,
        Sixteen=1<<16,
        Seventeen=1<<17,
        Eighteen=1<<18,
        Nineteen=1<<19,
        Twenty=1<<20,
        TwentyOne=1<<21,
        TwentyTwo=1<<22,
        TwentyThree=1<<23,
        /// <summary>
        /// (1&lt;&lt;24) - 1 sets bits 0 through 23 (value 16777215), so All equals the union of
        /// the 24 hour flags and the top 8 bits of the uint stay unused.
        /// </summary>
        All = (1<<24) - 1
    }
}
