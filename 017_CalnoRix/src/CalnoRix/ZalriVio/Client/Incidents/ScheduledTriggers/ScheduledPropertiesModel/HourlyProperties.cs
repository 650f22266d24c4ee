/*
 * Holds the schedule of a trigger that repeats by a minute-based interval until an end time, and
 * works out how long until it next fires. The constructor copies the settings.
 * TryCalculateNextInvocationTime returns false once the current time reaches EndTime. Otherwise it
 * shifts the start earlier by the minimum duration, then counts down to that point or defers to
 * ScheduleTriggersHelper.CalculateWithInterval. IsTriggerEnded checks EndTime first and then
 * reuses the calculation. It also treats a next firing that falls past EndTime as ended.
 */
using log4net;
using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel
{
    public class HourlyProperties : IScheduleTriggerProperties
    {
        private static readonly ILog logger = LogManager.GetLogger("ScheduledTriggersLogger");

        private DateTime _startTime;
        private TimeSpan _minimumDurationTime;
        /// <summary>
        /// From this moment on, no invocation time is calculated.
        /// </summary>
        private DateTime _endTime;
        private TimeSpan _interval;
        private string _triggerName;

        public HourlyProperties(ScheduleTriggerSettings scheduleSettings, string triggerName)
        {
            StartTime = scheduleSettings.StartTime;
            MinimumDurationTime = scheduleSettings.TriggerStressMDT;
            EndTime = scheduleSettings.EndTime;
            Interval = scheduleSettings.Interval;
            TriggerName = triggerName;
        }
        
        public DateTime StartTime { get => _startTime; set => _startTime = value; }

        public TimeSpan MinimumDurationTime { get => _minimumDurationTime; set => _minimumDurationTime = value; }

        public DateTime EndTime { get => _endTime; set => _endTime = value; }

        public TimeSpan Interval { get => _interval; set => _interval = value; }

        public string TriggerName { get => _triggerName; set => _triggerName = value; }

        public bool TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime currentTime, CultureInfo culture, TimeSpan minIntervalThreshold = default)
        {
            // Stays MinValue when the end time has been reached, and in that case the method
            // returns false.
            timeSpan = TimeSpan.MinValue;
            var retVal = false;

            // With StartTime 08:00, a 10-minute minimum duration and EndTime 18:00, a current time
            // of 07:00 gives 50 minutes; 18:00 or later gives false.
            try
            {
                // if current time is greater than the end time - trigger is ended and we don't need to run it. 
                if (currentTime < EndTime) 
                {
                    //Calc next occurrence
                    var startTime = StartTime.Subtract(MinimumDurationTime);
                    //If current date is before the start date - we can return the difference
                    timeSpan = currentTime < startTime ? startTime.Subtract(currentTime) : ScheduleTriggersHelper.CalculateWithInterval(startTime, Interval, currentTime, MinimumDurationTime, minIntervalThreshold);
                    retVal = true;
                    var timespanString = $"Hours: {timeSpan.Hours}, Minutes: {timeSpan.Minutes}, Seconds: {timeSpan.Seconds}, Milli-seconds: {timeSpan.Milliseconds}";

                    logger.Debug($"[{TriggerName}] Hourly/Per minute - TryCalculateNextInvocationTime - start time = {StartTime}, MinimumDurationTime = {MinimumDurationTime}, total timespan = {timespanString}");
                }
                else
                {
                    logger.Debug($"[{TriggerName}] - TryCalculateNextInvocationTime - trigger has ended, end time = {EndTime}");
                }

                return retVal;
            }
            catch (Exception ex)
            {
                retVal = false;
                logger.Error($"[{TriggerName}] Couldn't Calculate next invocation time for Hourly trigger: {ex}");
                // Rethrown after logging, so callers see the exception rather than a false result.
                throw;
            }
        }

        public string GetScheduleDescription()
        {
            // Interval is printed in minutes with the invariant culture, so 90 minutes gives
            // "every 90 minutes" and 30 seconds gives "every 0.5 minutes".
            return ("At " + StartTime.ToShortTimeString() + " every " 
                + this.Interval.TotalMinutes.ToString(CultureInfo.InvariantCulture) + " minutes, starting " + StartTime.ToShortDateString());
        }        
        
        public bool IsTriggerEnded()
        {
            var retVal = false;
            // Read once, so the end check, the calculation and the final comparison all use the
            // same moment.
            var currentDateTime = DateTime.Now;
            //check end date and start date -
           if (currentDateTime > EndTime)
            {
                return true;
            }
            // Reached only when now is at or before EndTime. Exactly at EndTime, the calculation
            // returns false, so this method reports not ended.
            if (TryCalculateNextInvocationTime(out TimeSpan timespan, currentDateTime, CultureInfo.CurrentCulture))
            {
                logger.Debug($"[{TriggerName}] Hourly/Per minute - IsTriggerEnded - calculate succeeded, timespan = {timespan.TotalSeconds:0.###} seconds");
                // Ended also when the next firing would land past EndTime: with EndTime 18:00, now
                // 17:50 and a 15-minute wait, the next firing is 18:05, so the trigger counts as
                // ended.
                retVal = timespan == TimeSpan.MinValue || timespan < TimeSpan.Zero || currentDateTime.Add(timespan) > EndTime;
            }

            return retVal;
        }

    }
}
