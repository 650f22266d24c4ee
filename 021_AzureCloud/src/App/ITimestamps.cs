/*
 * Read-only start and end instants, each carrying a UTC offset.
 */
using System;

namespace App
{
    internal interface ITimestamps
    {
        DateTimeOffset StartTime { get; }
        DateTimeOffset EndTime { get; }
    }
}
