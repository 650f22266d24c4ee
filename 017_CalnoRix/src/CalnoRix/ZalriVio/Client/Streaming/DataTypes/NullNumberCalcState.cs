/*
 * A CalcState where the previous input is treated as known. An update first copies LastValue into
 * Value and then records the new input with its full duration. The field then moves to
 * NumberNumberCalcState or NumberNullCalcState depending on whether LastValue has a value. The
 * state summary reports LastValue, because Value may still be null here after Clear. ResetData
 * promotes the field to NumberNumberCalcState, and Clear stays in this state.
 */
#region Imports

using log4net;
using System;
using System.Reflection;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class NullNumberCalcState : CalcState
    {
        #region Constructors

        public NullNumberCalcState() : base(LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType))
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override void DoUpdate(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration)
        {
            // LastValue is read before UpdateProperties is called, so Value takes the last value
            // seen before this update.
            currField.Value = currField.LastValue;
            UpdateProperties(currField, newValue, updateTime, lastDuration);
        }

        /// <summary>
        /// For example, if LastValue is 5 the field moves to NumberNumberCalcState, and if it is
        /// null it moves to NumberNullCalcState.
        /// </summary>
        protected override void UpdateState(IAggregatedFieldData currField) =>
            currField.TransitionState(currField.LastValue.HasValue ? NumberNumberCalcState : NumberNullCalcState);

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// The clone carries LastValue instead of Value, since Clear leaves Value null in this
        /// state.
        /// </summary>
        public override IFieldData GetStateSummary(IAggregatedFieldData currField) =>
            CloneWithNewValue(currField, currField.LastValue);

        /// <summary>
        /// Sets Value from LastValue and moves to NumberNumberCalcState, whether or not LastValue
        /// has a value.
        /// </summary>
        public override void ResetData(IAggregatedFieldData currField)
        {
            currField.Value = currField.LastValue;
            currField.DisconnectionDuration = TimeSpan.Zero;
            currField.StartTime = currField.LastUpdateTime;
            currField.TransitionState(NumberNumberCalcState);
        }

        /// <summary>
        /// Empties Value and restarts timing at updateTime, but keeps this state rather than
        /// dropping to NullNullCalcState.
        /// </summary>
        public override void Clear(IAggregatedFieldData currField, DateTime updateTime)
        {
            currField.Value = null;
            currField.DisconnectionDuration = TimeSpan.Zero;
            currField.LastUpdateTime = updateTime;
            currField.StartTime = currField.LastUpdateTime;
            currField.TransitionState(NullNumberCalcState);
        }

        #endregion Public Methods
    }
}
