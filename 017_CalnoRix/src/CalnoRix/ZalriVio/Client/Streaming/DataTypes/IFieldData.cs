using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    // Represents the data of a single Schema column extracted from session/activity **record**
    public interface IFieldData : IValueTypePair, ICloneable
    {
        string Name { get; set; }
    }

    // Represents an aggregated data for a single Schema column
    // E.G for activity, EndTime needs to be divided by the number of cycles elapsed (last known value)
    public interface IStateFull
    {
        void TransitionState(CalcState state);

        /// <summary>
        /// Duration state is changed only through this call, since CurrentLastDurationState below
        /// has no setter.
        /// </summary>
        void TransitionLastDurationState(CalcLastDurationState calcLastDurationState);

        CalcLastDurationState CurrentLastDurationState { get; }
        /// <summary>
        /// Read-only here, so state changes go through TransitionState.
        /// </summary>
        CalcState CurrentState { get; }
    }


    // Represents an underline data used for the aggregation
    public interface ITimedData
    {
        DateTime StartTime { get; }
        DateTime LastUpdateTime { get; }
        /// <summary>
        /// Unlike StartTime and LastUpdateTime, this is settable through ITimedData itself.
        /// </summary>
        TimeSpan DisconnectionDuration { get; set; }
    }
}
