/*
 * A CalcState where the latest input is missing. An update records the new input with zero
 * duration. The field moves to NumberNumberCalcState only once LastValue has a value again, and
 * otherwise stays here. ResetData empties Value and drops to NullNullCalcState. Clear reuses
 * ResetData and then restarts timing at the given time.
 */
#region Imports

using log4net;
using System;
using System.Reflection;

#endregion Imports

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class NumberNullCalcState : CalcState
    {
        #region Constructors

        public NumberNullCalcState() : base(LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType))
        {
        }

        #endregion Constructors

        #region Protected Methods

        protected override void DoUpdate(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration)
        {
            // Passes TimeSpan.Zero instead of lastDuration, as NullNullCalcState does.
            UpdateProperties(currField, newValue, updateTime, TimeSpan.Zero);
        }

        protected override void UpdateState(IAggregatedFieldData currField)
        {
            if (currField.LastValue.HasValue)
            {
                currField.TransitionState(NumberNumberCalcState);
            }
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// Unlike the other states' ResetData, this one clears Value and leaves for
        /// NullNullCalcState.
        /// </summary>
        public override void ResetData(IAggregatedFieldData currField)
        {
            currField.Value = null;
            currField.DisconnectionDuration = TimeSpan.Zero;
            currField.StartTime = currField.LastUpdateTime;
            currField.TransitionState(NullNullCalcState);
        }

        public override void Clear(IAggregatedFieldData currField, DateTime updateTime)
        {
            // ResetData sets StartTime from the old LastUpdateTime, so the next two lines must
            // come after it to move both times to updateTime. The field ends in NullNullCalcState.
            ResetData(currField);
            currField.LastUpdateTime = updateTime;
            currField.StartTime = currField.LastUpdateTime;
        }

        #endregion Public Methods
    }
}
