/*
 * Exposes a refresh interval together with a Reset operation for the schedule.
 */
using System;

namespace A
{
    internal interface IRefreshSchedule
    {
        TimeSpan Interval { get; }

        void Reset();
    }
}
