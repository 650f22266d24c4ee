/*
 * Computes how long remains until the next run of a trigger that repeats every interval from a
 * start time. When a round-off threshold is given, a very short wait is replaced with the interval
 * minus a minimum duration.
 */
using CalnoRix.ZalriVio.Client.Automation.Triggers;
using CalnoRix.ZalriVio.Client.Monitors;
using CalnoRix.ZalriVio.IocContainer;
using CalnoRix.ZalriVio.Lib.EnumTypes.Automation;
using CalnoRix.General;
using System;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers
{
    public class ScheduleTriggersHelper
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("ScheduledTriggersLogger");
        /// <summary>
        /// Precision: Minutes accuracy.
        /// This function calculates the remaining time from the _now to next execution time (which is calcuated based on the startTime and interval cyclus)  
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="interval"></param>
        /// <param name="now"></param>
        /// <param name="roundOffThreshold"></param>
        /// <returns></returns>
        public static TimeSpan CalculateWithInterval(DateTime startTime, TimeSpan interval, DateTime now, TimeSpan minimumDurationTime, TimeSpan roundOffThreshold = default)
        {
            // Worked case: start 09:00, interval 60 minutes and now 10:25 give diff 85, remainder
            // 25 and a wait of 35 minutes. When now is an exact multiple, the wait is the full
            // interval. A zero interval makes the remainder NaN, and TimeSpan.FromMinutes rejects
            // it with an exception.
            double diff = Math.Abs(now.Subtract(startTime).TotalMinutes);
            double intervalDiv = interval.TotalMinutes;
            double modRemainder = diff % intervalDiv;
            TimeSpan remainderDiff = interval.Subtract(TimeSpan.FromMinutes(modRemainder));

            logger.VerboseFormat($"CalculateWithInterval: startTime = {startTime}, interval = {interval}, now = {now}, diff = {diff}, intervalDiv = {intervalDiv}, modRemainder = {modRemainder}, remainderDiff = {remainderDiff}, roundOffThreshold is zero = {roundOffThreshold == TimeSpan.Zero}");

            if (roundOffThreshold != TimeSpan.Zero)
            {

                // With threshold 2 minutes, a 1 minute wait, interval 60 and minimum 5, the result
                // becomes 55 minutes.
                if (remainderDiff < roundOffThreshold)
                {
                    remainderDiff = interval.Subtract(minimumDurationTime);
                }
            }

            logger.Debug($"CalculateWithInterval final remainderDiff = {remainderDiff}");
            return remainderDiff;
        }
    }
}
