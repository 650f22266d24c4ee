/*
 * Holds a named value together with the timing and calculation state used while it is aggregated:
 * start and last-update times, accumulated disconnection time, the last numeric value, and two
 * state values that callers replace through the Transition methods.
 */
using System;
using Newtonsoft.Json;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class AggregatedFieldData : FieldData, IAggregatedFieldData
    {
        public AggregatedFieldData(
            string name,
            object value,
            DateTime updateTime,
            CalcState state,
            CalcLastDurationState calcLastDurationState,
            float? lastValue)
            : base(name, value)
        {
            LastValue = lastValue;
            // Both times start at the same instant, so a new instance covers a zero-length span
            // until LastUpdateTime is moved.
            StartTime = LastUpdateTime = updateTime;
            CurrentState = state;
            CurrentLastDurationState = calcLastDurationState;
        }

        public CalcLastDurationState CurrentLastDurationState { get; private set; }

        public CalcState CurrentState { get; private set; }
        
        public float? LastValue { get; set; }

        public DateTime StartTime { get; set; }

        public TimeSpan DisconnectionDuration { get; set; } = TimeSpan.Zero;

        public DateTime LastUpdateTime { get; set; }

        public void TransitionState(CalcState state)
        {
            CurrentState = state;
        }

        public void TransitionLastDurationState(CalcLastDurationState calcLastDurationState)
        {
            CurrentLastDurationState = calcLastDurationState;
        }

        /// <summary>
        /// Serializes every public property to JSON, including the inherited Name and Value.
        /// </summary>
        public override string ToString() => JsonConvert.SerializeObject(this);
    }
}
