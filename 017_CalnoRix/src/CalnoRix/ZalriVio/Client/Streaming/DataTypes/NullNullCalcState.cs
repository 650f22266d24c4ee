/*
 * One state in the CalcState family that an aggregated field passes through by calling
 * TransitionState. In this state an update records the new value with zero duration. The field
 * then moves to NullNumberCalcState as soon as LastValue has a value. ResetData only restarts the
 * timing window. Clear empties Value, restarts timing at the given time and stays in this same
 * state.
 */
#region Imports

using log4net;
using System;
using System.Reflection;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class NullNullCalcState : CalcState
    {
        #region Constructors

        /// <summary>
        /// Passes the base constructor a log4net logger named after the declaring type, which is
        /// found through reflection.
        /// </summary>
        public NullNullCalcState() : base(LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType))
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override void DoUpdate(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration)
        {
            // Ignores lastDuration and passes TimeSpan.Zero, while NullNumberCalcState and
            // NumberNumberCalcState pass it through.
            UpdateProperties(currField, newValue, updateTime, TimeSpan.Zero);
        }


        protected override void UpdateState(IAggregatedFieldData currField)
        {
            if (currField.LastValue.HasValue)
            {
                currField.TransitionState(NullNumberCalcState);
            }
        }

        #endregion Protected Methods

        #region Public Methods
        /// <summary>
        /// Leaves Value and the current state unchanged and only restarts the window at the last
        /// update time, with no disconnection time.
        /// </summary>
        public override void ResetData(IAggregatedFieldData currField)
        {
            currField.DisconnectionDuration = TimeSpan.Zero;
            currField.StartTime = currField.LastUpdateTime;
        }

        public override void Clear(IAggregatedFieldData currField, DateTime updateTime)
        {
            currField.Value = null;
            currField.DisconnectionDuration = TimeSpan.Zero;
            currField.LastUpdateTime = updateTime;
            currField.StartTime = currField.LastUpdateTime;
            // Enters the same state the field is already in.
            currField.TransitionState(NullNullCalcState);
        }

        #endregion Public Methods
    }
}
