/*
 * Supplies the current UTC time and interval bounds for a minute length, with virtual methods that
 * subclasses can override.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public class TimeStampGenerator: ITimeStampGenerator
    {
        // GetTimeStamp for a normal exact dateTime.
        public virtual DateTime GetTimeStamp()
        {
            return DateTime.UtcNow;
        }

        public virtual DateTime GetStartTime(DateTime dateTime, int intervalInMin)
        {
            // The minute count becomes a TimeSpan for the RoundDown and RoundUp extensions.
            return dateTime.RoundDown(TimeSpan.FromMinutes(intervalInMin));
        }

        public virtual DateTime GetEndTime(DateTime dateTime, int intervalInMin)
        {
            return dateTime.RoundUp(TimeSpan.FromMinutes(intervalInMin));
        }
    }
}
