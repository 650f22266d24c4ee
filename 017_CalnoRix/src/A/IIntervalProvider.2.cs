/*
 * Exposes a single read-only TimeSpan interval for whatever consumes it.
 */
using System;

namespace A
{
    internal interface IIntervalProvider
    {
        TimeSpan Interval { get; }
    }
}
