/*
 * Turns an ElapsedTime's duration into a whole number of milliseconds and then into the requested
 * target type. The number is the span's total milliseconds, not an offset from the Unix epoch. For
 * example, an elapsed span of 2 minutes becomes 120000.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class ElapsedTime2MillisecondsEpochFormatter : SchemaFieldConverterBase
    {
        public ElapsedTime2MillisecondsEpochFormatter()
            : base(LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.ElapsedTime2MillisecondsEpochFormatter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.ElapsedTime2MillisecondsEpochTime; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            // Any source that is not an ElapsedTime, null included, returns false.
            var    elapsed       = sourceObj as ElapsedTime;

            if (null == elapsed)
            {
                targetObj = null;            
                return false;
            }

            var epochInMilliseconds = GetEpochInMilliseconds(elapsed);

            targetObj = Convert.ChangeType(epochInMilliseconds, targetType);
            return true;
        }

        private static long GetEpochInMilliseconds(ElapsedTime elapsed)
        {
            // TimeSpan.MinValue counts as no value and maps to 0, so it does not produce a large
            // negative count.
            if (elapsed.Elapsed.Equals(TimeSpan.MinValue))
            {
                return 0;
            }

            // The cast truncates fractional milliseconds toward zero, so 1234.9 ms becomes 1234.
            return (long)elapsed.Elapsed.TotalMilliseconds;
        }
    }
}
