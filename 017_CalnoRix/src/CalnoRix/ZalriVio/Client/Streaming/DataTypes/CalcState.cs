/*
 * Base of a state pattern for aggregating a numeric field over time. Update applies a subclass's
 * DoUpdate and then lets UpdateState move the field to its next state. The protected helpers turn
 * time gaps into whole seconds, weight values by duration and track how long the field was
 * disconnected. Four shared instances are exposed through static properties. The running values
 * these helpers read and write live on the IAggregatedFieldData passed in.
 */
using log4net;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public abstract class CalcState
    {
        protected readonly ILog _log;

        protected CalcState(ILog logger)
        {
            _log = logger;
        }

        private static readonly CalcState _nullNullCalcState = new NullNullCalcState();

        private static readonly CalcState _nullNumberCalcState = new NullNumberCalcState();

        private static readonly CalcState _numberNumberCalcState = new NumberNumberCalcState();

        private static readonly CalcState _numberNullCalcState = new NumberNullCalcState();

        public static CalcState NullNullCalcState => _nullNullCalcState;

        public static CalcState NullNumberCalcState => _nullNumberCalcState;

        public static CalcState NumberNumberCalcState => _numberNumberCalcState;

        public static CalcState NumberNullCalcState => _numberNullCalcState;

        protected abstract void UpdateState(IAggregatedFieldData currField);

        protected abstract void DoUpdate(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration);

        /// <summary>
        /// Subtracts the time spent disconnected and truncates toward zero to whole seconds; 90.9 s
        /// with 30 s disconnected gives 60.
        /// </summary>
        protected static int GetDurationSeconds(TimeSpan duration, TimeSpan totalDisconnectionTime)
        {
            return (int)(duration - totalDisconnectionTime).TotalSeconds;
        }

        protected static int GetDurationSeconds(int totalSeconds, int totalDisconnectionTime)
        {
            return totalSeconds - totalDisconnectionTime;
        }

        protected static IFieldData CloneWithNewValue(IAggregatedFieldData currField, object avg)
        {
            IFieldData newField = (IFieldData)currField.Clone();
            newField.Value = avg;
            return newField;
        }

        /// <summary>
        /// Weights a value by whole seconds: 12.7 s at 2.5 gives 12 × 2.5 = 30.
        /// </summary>
        protected static float CalcSumByDurationSeconds(TimeSpan duration, float value)
        {
            return (float)(GetDurationSeconds(duration, TimeSpan.Zero) * value);
        }

        protected static float CalcSumByDurationSeconds(int totalSeconds, float value)
        {
            return GetDurationSeconds(totalSeconds, 0) * value;
        }

        /// <summary>
        /// Divides the duration-weighted sum by the connected seconds since startTime, using 1 when
        /// that is zero or negative. For example, 100 s elapsed with 20 s disconnected and a sum of
        /// 400 gives 5, and a null sum stays null.
        /// </summary>
        protected float? CalcAverage(DateTime startTime, TimeSpan fieldDisconnectionTime, DateTime updateTime, float? totalDurationSum)
        {
            int duration = GetDurationSeconds(updateTime - startTime, fieldDisconnectionTime);
            int denominator = duration > 0 ?
                                duration :
                                1;

            return totalDurationSum / denominator;
        }

        /// <summary>
        /// Returns the part of the gap since the last update that lastDuration does not cover; with
        /// ConnectCalcLastDurationState given the same two times, this is zero.
        /// </summary>
        protected static TimeSpan GetDisconnectionTime(DateTime lastUpdateTime, DateTime updateTime, TimeSpan lastDuration)
        {
            return updateTime - lastUpdateTime - lastDuration;
        }

        /// <summary>
        /// DoUpdate runs first, so UpdateState decides the next state from the already updated
        /// field.
        /// </summary>
        public void Update(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration)
        {
            DoUpdate(currField, newValue, updateTime, lastDuration);
            UpdateState(currField);
        }

        public virtual IFieldData GetStateSummary(IAggregatedFieldData currField)
        {
            return CloneWithNewValue(currField, currField.Value);
        }

        /// <summary>
        /// Adds the uncovered gap to the field's disconnection total before moving LastUpdateTime
        /// forward, because the gap is measured from the old time. newValue must be a boxed float
        /// or null, or the cast throws.
        /// </summary>
        protected static void UpdateProperties(IAggregatedFieldData currField, object newValue, DateTime updateTime,
            TimeSpan lastDuration)
        {
            currField.DisconnectionDuration += GetDisconnectionTime(currField.LastUpdateTime, updateTime, lastDuration);
            currField.LastValue = (float?)newValue;
            currField.LastUpdateTime = updateTime;
        }

        public override string ToString()
        {
            return GetType().FullName;
        }

        public abstract void ResetData(IAggregatedFieldData currField);

        public abstract void Clear(IAggregatedFieldData currField, DateTime updateTime);
    }
}
