/*
 * Holds a trigger's schedule, whose description gives the interval in days, and works out how long
 * until it next fires. The constructor copies the start time, minimum duration and interval from
 * ScheduleTriggerSettings. TryCalculateNextInvocationTime moves the start earlier by the minimum
 * duration, then either counts down to that point or passes the work to
 * ScheduleTriggersHelper.CalculateWithInterval. IsTriggerEnded runs that same calculation against
 * the current local time.
 */
using log4net;
using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel
{
    public class DailyProperties : IScheduleTriggerProperties
    {
        private static readonly ILog logger = LogManager.GetLogger("ScheduledTriggersLogger");

        private DateTime _startTime;
        private TimeSpan _minimumDurationTime;
        private TimeSpan _interval;
        private string _triggerName;

        public DailyProperties(ScheduleTriggerSettings scheduleSettings, string triggerName)
        {
            StartTime = scheduleSettings.StartTime;
            MinimumDurationTime = scheduleSettings.TriggerStressMDT;
            Interval = scheduleSettings.Interval;
            TriggerName = triggerName;
        }

        public DateTime StartTime { get => _startTime; set => _startTime = value; }

        public TimeSpan MinimumDurationTime { get => _minimumDurationTime; set => _minimumDurationTime = value; }

        public TimeSpan Interval { get => _interval; set => _interval = value; }

        public string TriggerName { get => _triggerName; set => _triggerName = value; }

        public bool TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime currentTime, CultureInfo culture, TimeSpan minIntervalThreshold = default)
        {
            // Set before the try so the out parameter is assigned on every path, and MinValue is
            // one of the values IsTriggerEnded reads as ended.
            timeSpan = TimeSpan.MinValue;

            // With StartTime 10:00 and a 15-minute minimum duration, a current time of 9:00 gives
            // 45 minutes; from 9:45 on, CalculateWithInterval decides the result.
            try
            {
                //Calc next occurrence
                var startTime = StartTime.Subtract(MinimumDurationTime);
                //If current date is before the start date - we can return the difference
                timeSpan = currentTime < startTime ? startTime.Subtract(currentTime) : ScheduleTriggersHelper.CalculateWithInterval(startTime, Interval, currentTime, MinimumDurationTime, minIntervalThreshold);

                var timespanString = $"Hours: {timeSpan.Hours}, Minutes: {timeSpan.Minutes}, Seconds: {timeSpan.Seconds}, Milli-seconds: {timeSpan.Milliseconds}";

                // Days are shown only when at least one whole day remains, because the Hours
                // component stops at 23.
                var totalTimeString = timeSpan.Days > 0 ? $"Days: {timeSpan.Days}, {timespanString}" : timespanString;
                logger.Debug($"[{TriggerName}] Daily - TryCalculateNextInvocationTime - start time = {StartTime}, MinimumDurationTime = {MinimumDurationTime}, total timespan = {totalTimeString}");

                return true;
            }
            catch (Exception ex)
            {
                logger.Error($"[{TriggerName}] Couldn't Calculate next invocation time for Daily trigger: {ex}");
                // Rethrown after logging, so a failure reaches the caller instead of becoming a
                // false result.
                throw;
            }
        }

        public string GetScheduleDescription()
        {
            // Interval is printed in days with the invariant culture, so 2 days gives "every 2
            // days" and 12 hours gives "every 0.5 days"; the time and date follow the current
            // culture.
            return ("At " + StartTime.ToShortTimeString() + " every "
                    + this.Interval.TotalDays.ToString(CultureInfo.InvariantCulture) + " days, starting " + StartTime.ToShortDateString());
        }

        public bool IsTriggerEnded()
        {
            var retVal = false;
            var currentDateTime = DateTime.Now;
            if (TryCalculateNextInvocationTime(out TimeSpan timespan, currentDateTime, CultureInfo.CurrentCulture))
            {
                var nextDate = currentDateTime.Add(timespan);
                logger.Debug($"[{TriggerName}] Daily - IsTriggerEnded - calculate succeeded, timespan =  {timespan.TotalDays} days, nextDate =  {nextDate}");
                // The calculation returns true whenever it returns at all, so this check alone
                // decides the result: a MinValue or negative wait means the trigger has ended.
                retVal = timespan == TimeSpan.MinValue || timespan < TimeSpan.Zero;
            }

            return retVal;
        }
    }
}
