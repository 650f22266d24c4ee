/*
 * Schedules a trigger that runs once. It stores a start time and a minimum duration from the
 * schedule settings, and measures how long remains until the point that lies the minimum duration
 * before the start. TryCalculateNextInvocationTime does the arithmetic. IsTriggerEnded repeats it
 * against the local clock to decide whether the single run is already behind.
 */
using log4net;
using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel
{
    public class OneTimeProperties : IScheduleTriggerProperties
    {
        private static readonly ILog _log = LogManager.GetLogger("ScheduledTriggersLogger");

        private DateTime _starTime;        
        private TimeSpan _minDurationTime;
        private string _triggerName;

        public DateTime StartTime { get => _starTime; set => _starTime = value; }       
        public TimeSpan MinimumDurationTime { get => _minDurationTime; set => _minDurationTime = value; }

        public string TriggerName { get => _triggerName; set => _triggerName = value; }

        public OneTimeProperties(ScheduleTriggerSettings scheduleSettings, string triggerName)
        {
            StartTime = scheduleSettings.StartTime;            
            MinimumDurationTime = scheduleSettings.TriggerStressMDT;
            TriggerName = triggerName;
        }

        /// <summary>
        /// Returns true or rethrows; it never returns false. The span turns negative once the stop
        /// point is behind currentTime.
        /// </summary>
        public bool TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime currentTime, CultureInfo culture, TimeSpan minIntervalThreshold = default(TimeSpan))
        {
            _log.Debug($"[{TriggerName}] One time - TryCalculateNextInvocationTime - culture = {culture.Name}");

            timeSpan = TimeSpan.MinValue;
            try
            {                
                    var timeToCheck = StartTime.Subtract(MinimumDurationTime);

                    // Example: a start of 10:00, a minimum duration of 15 minutes and a current
                    // time of 09:00 give a stop point of 09:45 and a span of 45 minutes.
                    timeSpan = timeToCheck.Subtract(currentTime);
                    _log.Debug($"[{TriggerName}] One time - TryCalculateNextInvocationTime - start time = {StartTime}, MinimumDurationTime = {MinimumDurationTime}, total timespan  = {timeSpan.TotalSeconds:0.###} seconds");                
            }
            catch (Exception ex)
            {
                _log.Error($"[{TriggerName}] Couldn't Calculate next invocation time for OneTime trigger: {ex}");                
                throw;
            }
            return true;
        }        

        public string GetScheduleDescription()
        {
            // The short time and date patterns come from the current culture.
            return "At " + StartTime.ToShortTimeString() + " on " + StartTime.ToShortDateString();
        }

        public bool IsTriggerEnded()
        {
            bool calculateFailed = false;
            //check if start time passed
            if (TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime.Now, CultureInfo.CurrentCulture))
            {
                DateTime nextCheckTime = DateTime.Now.Add(timeSpan);
                _log.Debug($"[{TriggerName}] One time - IsTriggerEnded - calculate succeeded, timespan = {timeSpan.TotalSeconds:0.###} seconds, nextDate = {nextCheckTime}");
                // The run counts as ended once the stop point is behind, shown by a negative span
                // or by DateTime.Now being past StartTime minus the minimum duration.
                calculateFailed = timeSpan == TimeSpan.MinValue || timeSpan < TimeSpan.Zero || DateTime.Now > StartTime.Subtract(MinimumDurationTime);
            }

            return calculateFailed;
        }
    }
}
