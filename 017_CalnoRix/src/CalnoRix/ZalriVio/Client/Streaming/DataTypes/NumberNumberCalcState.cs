/*
 * The CalcState that averages values over time. DoUpdate weights the current Value by its window,
 * from StartTime to LastUpdateTime adjusted by DisconnectionDuration, and weights LastValue by
 * lastDuration. It then calls UpdateProperties and replaces Value with the CalcAverage of the
 * combined sum from StartTime to updateTime. The field drops to NumberNullCalcState when LastValue
 * becomes null. ResetData restarts the window from LastValue, and Clear falls back to
 * NullNumberCalcState.
 */
using log4net;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class NumberNumberCalcState : CalcState
	{
		public NumberNumberCalcState() : base(LogManager.GetLogger(MethodInfo.GetCurrentMethod()?.DeclaringType))
		{ }

		#region Protected Methods

		protected override void DoUpdate(IAggregatedFieldData currField, object newValue, DateTime updateTime, TimeSpan lastDuration)
		{
			// Value must hold a float here. Entering from NullNumberCalcState copies LastValue
			// into it first.
			var cumSumOfCurrValue = CalcSumByDurationSeconds(GetDurationSeconds(currField.LastUpdateTime - currField.StartTime, currField.DisconnectionDuration), (float)currField.Value);
			// Read before UpdateProperties, so this is the value that held over lastDuration and
			// not the new input.
			var lastNewValue = (float)currField.LastValue.Value;
			var cumSumOfLastValue = CalcSumByDurationSeconds(lastDuration, lastNewValue);
			// Runs after both sums are taken and before CalcAverage, so the average uses StartTime
			// and DisconnectionDuration as they stand after this call.
			UpdateProperties(currField, newValue, updateTime, lastDuration);

			//calc NUMBER NUMBER value
			var newAVG = CalcAverage(currField.StartTime, currField.DisconnectionDuration, updateTime,
				cumSumOfCurrValue + cumSumOfLastValue);

			currField.Value = newAVG;
		}

		/// <summary>
		/// Stays in this state while LastValue has a value.
		/// </summary>
		protected override void UpdateState(IAggregatedFieldData currField)
		{
			if (!currField.LastValue.HasValue)
			{
				currField.TransitionState(NumberNullCalcState);
			}
		}

		#endregion Protected Methods

		#region Public Methods

		/// <summary>
		/// Stays in this state, restarting the window with the last value as the current average.
		/// </summary>
		public override void ResetData(IAggregatedFieldData currField)
		{
			currField.Value = currField.LastValue;
			currField.DisconnectionDuration = TimeSpan.Zero;
			currField.StartTime = currField.LastUpdateTime;
		}

		/// <summary>
		/// Goes to NullNumberCalcState rather than NullNullCalcState.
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
