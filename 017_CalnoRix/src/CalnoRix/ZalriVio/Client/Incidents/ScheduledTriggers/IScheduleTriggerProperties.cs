/*
 * Schedule contract: start time, minimum duration, the wait until the next invocation, a
 * description and an ended check.
 */
using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public interface IScheduleTriggerProperties
    {
        DateTime StartTime { get; set; }

        TimeSpan MinimumDurationTime { get; set; }

        /// <summary>
        /// minIntervalThreshold defaults to TimeSpan.Zero when omitted.
        /// </summary>
        bool TryCalculateNextInvocationTime(
            out TimeSpan timeSpan,
            DateTime currentTime,
            CultureInfo culture,
            TimeSpan minIntervalThreshold = default);

        string GetScheduleDescription();

        bool IsTriggerEnded();
    }
}
