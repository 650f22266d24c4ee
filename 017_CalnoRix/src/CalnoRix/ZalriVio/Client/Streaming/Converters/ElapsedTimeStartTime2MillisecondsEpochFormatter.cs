/*
 * Turns the StartTime carried by an ElapsedTime into Unix epoch milliseconds and then into the
 * requested target type. The calculation comes from the GetEpochInMilliseconds helper inherited
 * from MillisecondsEpochFormatter, which converts to UTC and clamps times before the epoch to 0;
 * the duration itself is ignored.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class ElapsedTimeStartTime2MillisecondsEpochFormatter : MillisecondsEpochFormatter
    {
        public ElapsedTimeStartTime2MillisecondsEpochFormatter()
            : base(LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.ElapsedTimeStartTime2MillisecondsEpochFormatter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.ElapsedTimeStartTime2MillisecondsEpochTime; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            var    elapsed = sourceObj as ElapsedTime;

            // A null or non-ElapsedTime source, or a StartTime of DateTime.MinValue, returns false
            // rather than an epoch of 0.
            if (null == elapsed   ||
                elapsed.StartTime == DateTime.MinValue)
            {
                targetObj = null;            
                return false;
            }

            var epochInMilliseconds = GetEpochInMilliseconds(elapsed.StartTime);

            targetObj = Convert.ChangeType(epochInMilliseconds, targetType);

            return true;
        }
    }
}
