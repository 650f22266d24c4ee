using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// Marks the alerts factory member that gives incidents their record id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class IncidentsRecordUIDProviderrAttribute : Attribute
    {
    }
}
