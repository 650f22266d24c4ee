/*
 * Combines the field, value, clone, state and timing contracts for an aggregated value, makes the
 * start and last-update times writable, and adds a nullable last value.
 */
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public interface IAggregatedFieldData : IFieldData, IValueTypePair, ICloneable, IStateFull, ITimedData
    {
        DateTime LastUpdateTime { get; set; }
        float? LastValue { get; set; }
        DateTime StartTime { get; set; }
    }
}
