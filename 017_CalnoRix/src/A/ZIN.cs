/*
 * Contract with one read-only TimeSpan property.
 */
using System;
using Polly;
using Polly.Retry;

namespace A
{
    internal interface ZIN
    {
        TimeSpan K { get; }
    }
}
