/*
 * Marker attribute with no members, allowed only on properties and repeatable.
 */
using System;

namespace AwsCollector.DataUnits
{
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = true)]
    public sealed class NonCriticalCloudWatchMetricAttribute : Attribute
    {
    }
}
