/*
 * Marker attribute that can be placed only on properties and carries no data.
 */
using System;
using CalnoRix.ZalriVio.Incidents.Schema;

namespace CalnoRix.ZalriVio.Incidents
{
    [AttributeUsage(AttributeTargets.Property )]
    public sealed class IncludeIntoTriggersExportAttribute : Attribute
    {
    }
}
