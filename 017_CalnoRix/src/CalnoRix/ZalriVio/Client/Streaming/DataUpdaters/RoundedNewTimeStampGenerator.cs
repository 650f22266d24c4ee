/*
 * Produces UTC timestamps by overriding the base generator's exact UtcNow and passing it through
 * RoundDown, which delegates to the StripMilliseconds extension.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public class RoundedNewTimeStampGenerator : TimeStampGenerator
    {
        public override DateTime GetTimeStamp()
        {
            var timeStamp = RoundDown(DateTime.UtcNow);
            return timeStamp;
        }

        public DateTime RoundDown(DateTime dateTime)
        {
            var roundedDateTime = dateTime.StripMilliseconds();
            return roundedDateTime;
        }
    }
}
