using System;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    /// <summary>
    /// Saving the timestamp where the last session activity or state has being changed
    /// </summary>
    public interface ITimeStampGenerator
    {
       // Force to not use any descendant requiring an interface for this method in order to get the DateTime and enforce instead one place.
        DateTime GetTimeStamp();
        /// <summary>
        /// intervalInMin is in minutes, so 15 gives quarter-hour intervals.
        /// </summary>
        DateTime GetStartTime(DateTime dateTime, int intervalInMin);
        DateTime GetEndTime(DateTime dateTime, int intervalInMin);
    }
}
