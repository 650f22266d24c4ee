/*
 * Counts the whole gap between two updates as the last value's duration: 10:00:00 to 10:00:30
 * gives 30 s.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ConnectCalcLastDurationState : CalcLastDurationState
    {
        public override TimeSpan GetLastDuration(DateTime updateTime, DateTime lastUpdateTime)
        {
            return updateTime - lastUpdateTime;
        }
    }
}
