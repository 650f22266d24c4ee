/*
 * Gives typed access to a record's property bag. Each getter reads a fixed key from
 * RecordData.Properties and casts its value on every access; nothing is cached.
 */
using System;
using CalnoRix.ZalriVio.Schema;

namespace A;

internal partial class VdaEventRecord
{
    private readonly ZalriVioRecordData J;

    public VdaEventRecord(ZalriVioRecordData recordData)
    {
        // Null record data is rejected here, so the getters can use J without checks.
        J = recordData ?? throw new ArgumentNullException("recordData");
    }

    public ZalriVioRecordData RecordData
    {
        get
        {
            return J;
        }
    }

    public string RecordId
    {
        get
        {
            return RecordData.RecordId;
        }
    }

    public int EventId
    {
        get
        {
            // A direct cast like this throws if the stored value is not a boxed int. The other
            // direct casts below behave the same way for their types.
            return (int)RecordData.Properties["EventID"].Value;
        }
    }

    public ZalriVioSchema.MachineType MachineType
    {
        get
        {
            return (ZalriVioSchema.MachineType)RecordData.Properties["MachineType"].Value;
        }
    }

    public DateTime? EventRecordingTimeUtc
    {
        get
        {
            return (DateTime?)RecordData.Properties["EventRecordingTimeUTC"].Value;
        }
    }

    public string VdaName
    {
        get
        {
            return (string)RecordData.Properties["VDAName"].Value;
        }
    }

    public string VdaHostId
    {
        get
        {
            return (string)RecordData.Properties["VDAHostId"].Value;
        }
    }

    public bool IsEnrichedFromVda
    {
        get
        {
            // A missing value defaults to false, and any non-bool value also reads as false. This
            // is the flag VdaRecordEnricher sets.
            return RecordData.GetPropertyValueOrDefault("EnrichedFromVDA", false) is bool enriched && enriched;
        }
    }
}
