/*
 * Contract for a record that exposes its entity type and a settable Uuid.
 */
using System;

namespace NutanixDomain
{
    public interface IRecordidentifier
    {
        NutanixEnums.EntityType Type { get; }
        string Uuid { get; set; }
    }
}
