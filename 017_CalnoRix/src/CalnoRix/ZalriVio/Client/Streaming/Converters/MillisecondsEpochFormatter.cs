/*
 * Converts a DateTime into milliseconds since the Unix epoch and then into the requested target
 * type. ElapsedTimeStartTime2MillisecondsEpochFormatter derives from this class and reuses the
 * protected GetEpochInMilliseconds helper for its own conversion.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    public class MillisecondsEpochFormatter : SchemaFieldConverterBase
    {
        private static readonly DateTime _UTC_EPOCH_TIME = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public MillisecondsEpochFormatter(log4net.ILog logger = null) :
            base(log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Converters.MillisecondsEpochFormatter"))
        {
        }

        public override ConverterType ConverterType
        {
            get { return ConverterType.MillisecondsEpochTime; }
        }

        protected override bool DoConvert(object sourceObj, Type targetType, out object targetObj)
        {
            DateTime sourceDateTime;
            // Only a boxed DateTime is accepted; strings, DateTimeOffset values and null all
            // return false.
            if (sourceObj is DateTime)
            {
                sourceDateTime = (DateTime)sourceObj;
            }
            else
            {
                targetObj = null;
                return false;
            }

            long epochInMilliseconds = GetEpochInMilliseconds(sourceDateTime);

            targetObj = Convert.ChangeType(epochInMilliseconds, targetType);
            return true;
        }

        protected long GetEpochInMilliseconds(DateTime dt)
        {
            // ToUniversalTime treats a DateTime of Unspecified kind as local time, so the result
            // for such values depends on the machine's time zone.
            DateTime     utc     = dt.ToUniversalTime();
            // Times before the epoch are clamped to 0 so the result is never negative.
            if (utc < _UTC_EPOCH_TIME)
            {
                return 0;
            }

            // Fractional milliseconds are truncated, so a time 1000.7 ms after the epoch gives
            // 1000.
            return (long)(utc - _UTC_EPOCH_TIME).TotalMilliseconds;
        }
    }
}
