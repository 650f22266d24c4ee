/*
 * Overrides the last-duration calculation so that it always returns a zero TimeSpan, ignoring both
 * timestamps.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
	public class DisconnectCalcLastDurationState : CalcLastDurationState
	{

		#region Methods

		public override TimeSpan GetLastDuration(DateTime updateTime, DateTime lastUpdateTime)
		{
			return TimeSpan.Zero;
		}		

		#endregion
	}
}
