/*
 * Exposes a single read-only time interval.
 */
using System;

namespace A
{
    internal interface IIntervalProvider
    {
        TimeSpan Interval { get; }
    }
}
