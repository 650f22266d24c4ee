/*
 * Schedules a trigger on chosen weekdays that repeats every few weeks, and computes how long
 * remains until its next run. The run point is the start time minus the minimum duration, and
 * FindNearestCorrectDay moves it onto the first selected weekday. Once the clock has passed that
 * point, FindClosestFutureDay uses ScheduleTriggersHelper.CalculateWithInterval and the culture's
 * first day of week to choose a week, then scans that week for a selected day. Because weeks are
 * bounded by that first day, the same settings can give different dates under different cultures.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel
{
    public class WeeklyProperties : IScheduleTriggerProperties
    {
        private static readonly ILog _log = LogManager.GetLogger("ScheduledTriggersLogger");

        private DateTime _starTime;
        private TimeSpan _minDurationTime;
        private TimeSpan _evaluationInterval;
        private List<DayOfWeek> _weekDays;
        private string _triggerName;

        public DateTime StartTime { get => _starTime; set => _starTime = value; }

        public TimeSpan MinimumDurationTime { get => _minDurationTime; set => _minDurationTime = value; }
        public TimeSpan Interval { get => _evaluationInterval; set => _evaluationInterval = value; }
        public List<DayOfWeek> WeekDays { get => _weekDays; set => _weekDays = value; }

        public string TriggerName { get => _triggerName; set => _triggerName = value; }


        /// <summary>
        /// Only the Day of each WeeklyDays entry is kept. Sorting puts the days in DayOfWeek order,
        /// Sunday first, and this also sets their order in the description.
        /// </summary>
        public WeeklyProperties(ScheduleTriggerSettings scheduleSettings, string triggerName)
        {
            StartTime = scheduleSettings.StartTime;
            MinimumDurationTime = scheduleSettings.TriggerStressMDT;
            Interval = scheduleSettings.Interval;
            TriggerName = triggerName;

            WeekDays = new List<DayOfWeek>();
            foreach (var item in scheduleSettings.WeeklyDays)
            {
                var day = item.Value.Day;
                WeekDays.Add(day);
            }
            WeekDays.Sort();
        }

        public bool TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime currentTime, CultureInfo culture, TimeSpan minIntervalThreshold = default(TimeSpan))
        {
            _log.Debug($"[{TriggerName}] Weekly - TryCalculateNextInvocationTime - culture = {culture.Name}, calender type = {culture.DateTimeFormat.NativeCalendarName}, first day of week = {culture.DateTimeFormat.FirstDayOfWeek}");

            timeSpan = TimeSpan.MinValue;
            bool isSuccess = false;

            try
            {
                DateTime nextInvocationTime = DateTime.MinValue;                               
                // Example: a start of 10:00 with a 15-minute minimum duration gives 09:45 on the
                // start date.
                DateTime stopTime = StartTime.Subtract(MinimumDurationTime);
                var goalDay = FindNearestCorrectDay(stopTime);

                // Before the first run, the first selected day is used as it is; after that, the
                // search moves on to a later date.
                var timeToCheck = currentTime <= goalDay ? goalDay : FindClosestFutureDay(currentTime, goalDay, culture.DateTimeFormat.FirstDayOfWeek);

                nextInvocationTime = timeToCheck;

                if (nextInvocationTime != DateTime.MinValue)
                {
                    timeSpan = nextInvocationTime.Subtract(currentTime);
                    string timeUnitesStr = $"Hours: {timeSpan.Hours}, Minutes: {timeSpan.Minutes}, Seconds: {timeSpan.Seconds}, Milli-seconds: {timeSpan.Milliseconds}";
                    var totalTimeString = timeSpan.Days > 0 ? $"Days: {timeSpan.Days}, {timeUnitesStr}" : timeUnitesStr;
                    _log.Debug($"[{TriggerName}] Weekly - TryCalculateNextInvocationTime - start time = {StartTime}, MinimumDurationTime = {MinimumDurationTime}, total timespan = {totalTimeString}");

                    isSuccess = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error($"[{TriggerName}] Couldn't Calculate next invocation time for Weekly trigger: {ex}");
                throw;
            }

            return isSuccess;
        }

        public string GetScheduleDescription()
        {
            string description = string.Empty;
            try
            {
                string daysToActivate = CreateSelectedDaysString();
                // For the text the interval is counted in weeks, so 14 days reads as 2, while 10
                // days gives a fraction.
                var weekInterval = Interval.TotalDays / 7;
                description = "At " + StartTime.ToShortTimeString() + " every " + daysToActivate + " every " + weekInterval.ToString(CultureInfo.InvariantCulture) + " week/s, starting " + StartTime.ToShortDateString();

            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty description is returned instead of
                // throwing.
                _log.Error($"[{TriggerName}] Couldn't get trigger schedule description for Weekly trigger: {ex}");
            }
            return description;
        }

        public bool IsTriggerEnded()
        {
            bool calculateFailed = false;
            DateTime nextDate = DateTime.Now;
            if (TryCalculateNextInvocationTime(out TimeSpan timeSpan, nextDate, CultureInfo.CurrentCulture))
            {
                DateTime nextCheckTime = nextDate.Add(timeSpan);
                _log.Debug($"[{TriggerName}] Weekly - IsTriggerEnded - calculate succeeded, timespan = {timeSpan.TotalDays} days, nextDate = {nextCheckTime}");
                // Only a negative or MinValue span counts as ended. When the calculation returns
                // false, the trigger is reported as not ended.
                calculateFailed = timeSpan == TimeSpan.MinValue || timeSpan < TimeSpan.Zero;
            }

            return calculateFailed;
        }      

        /// <summary>
        /// Walks forward day by day for up to seven dates, keeping the time of day, and returns the
        /// first date whose weekday is selected. Example: a Wednesday with Monday and Friday
        /// selected gives Friday. With no days selected it returns the date seven days later.
        /// </summary>
        private DateTime FindNearestCorrectDay(DateTime dateTimeToCheck)
        {
            DateTime toreturn = dateTimeToCheck;
            for (int i = 0; i < 7; i++)
            {
                if (WeekDays.Contains(toreturn.DayOfWeek))
                {
                    return toreturn;
                }
                toreturn = toreturn.AddDays(1);
            }

            return toreturn;
        }

        /// <summary>
        /// Works like FindNearestCorrectDay but stays within one week: it returns false as soon as
        /// a step lands on endDay, leaving newCorrectDateTime on that date. Example: starting
        /// Thursday, with weeks beginning Sunday and only Monday selected, Friday and Saturday fail
        /// and Sunday stops the search.
        /// </summary>
        private bool TryFindCorrectDay(DateTime dateTimeToCheck, out DateTime newCorrectDateTime, DayOfWeek endDay)
        {
            newCorrectDateTime = dateTimeToCheck;
            for (int i = 0; i < 7; i++)
            {
                if (WeekDays.Contains(newCorrectDateTime.DayOfWeek))
                {
                    return true;
                }
                newCorrectDateTime = newCorrectDateTime.AddDays(1);

                if (newCorrectDateTime.DayOfWeek.Equals(endDay))
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps back to the latest date, on or before the given one, that falls on the given
        /// weekday, taking at most six steps. Example: a Wednesday with Sunday gives the Sunday
        /// before it.
        /// </summary>
        private DateTime GetNearestLastDay(DateTime dateTimeToCheck, DayOfWeek newCorrectDateTime)
        {
            while (dateTimeToCheck.DayOfWeek != newCorrectDateTime)
            {
                dateTimeToCheck = dateTimeToCheck.AddDays(-1);
            }
            return dateTimeToCheck;
        }

        private DateTime FindClosestFutureDay(DateTime currentTime, DateTime stopTime, DayOfWeek firstDayOfWeek)
        {
            DateTime toreturn = DateTime.MinValue;
            var futureDateStopTime = GetNearestLastDay(stopTime, firstDayOfWeek);

            // Today's date at the stop point's time of day, to whole seconds.
            DateTime goalDate = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, stopTime.TimeOfDay.Hours, stopTime.TimeOfDay.Minutes, stopTime.TimeOfDay.Seconds);

            // Calculate next invocation time if the usual interval will be the next goaldate
            var nextInvocationCheckTime = ScheduleTriggersHelper.CalculateWithInterval(futureDateStopTime, Interval, goalDate, MinimumDurationTime);

            // Interval.Days counts whole days only. A 14-day interval gives 7 days here and a
            // 7-day interval gives zero, so the window below covers the last week of each
            // interval.
            var extendedinterval = TimeSpan.FromDays(Interval.Days - 7);

            // True when today is the last day of the culture's week, so no days of this week
            // remain.
            bool correctDay = goalDate.AddDays(1).DayOfWeek == firstDayOfWeek;

            // Inside the window the run is searched from today within the current week. Otherwise
            // the date is found from goalDate plus the helper's span.
            if (extendedinterval < nextInvocationCheckTime && nextInvocationCheckTime <= Interval && !correctDay)
            {
                toreturn = CalculateNextInvocationInDiffWeek(currentTime, firstDayOfWeek, goalDate, nextInvocationCheckTime);
            }
            else
            {
                toreturn = CalculateNextCorrectDate(firstDayOfWeek, goalDate, nextInvocationCheckTime);
            }

            return toreturn;
        }

        private DateTime CalculateNextInvocationInDiffWeek(DateTime currentTime, DayOfWeek firstDayOfWeek, DateTime goalDate, TimeSpan timespanToAdd)
        {
            // Edge case - if today's goal time already passed, start checking from the next day
            if (goalDate < currentTime)
            {
                // Moving goalDate forward one day and shortening the span by one day keeps
                // goalDate plus timespanToAdd at the same point for the fallback below.
                goalDate = goalDate.AddDays(1);
                timespanToAdd = timespanToAdd.Add(-TimeSpan.FromDays(1));
            }


            // When no selected day is left before the next week starts, the fallback jumps by the
            // span and searches that week instead.
            if (!TryFindCorrectDay(goalDate, out DateTime newCorrectDateTime, firstDayOfWeek))
            {
                newCorrectDateTime = CalculateNextCorrectDate(firstDayOfWeek, goalDate, timespanToAdd);
            }
            return newCorrectDateTime;
        }

        private DateTime CalculateNextCorrectDate(DayOfWeek firstDayOfWeek, DateTime newCorrectDateTime, TimeSpan timespanToAdd)
        {
            // Jumps by the span, rewinds to the start of that week, then takes its first selected
            // day. The time of day of newCorrectDateTime is kept through each step.
            var timeToCheck = newCorrectDateTime.Add(timespanToAdd);
            var lastDay = GetNearestLastDay(timeToCheck, firstDayOfWeek);
            bool result = TryFindCorrectDay(lastDay, out DateTime finalResult, firstDayOfWeek);

            return finalResult;
        }

        private string CreateSelectedDaysString()
        {
            StringBuilder _selectedDaysStr = new StringBuilder();
            foreach (var item in WeekDays)
            {
                // Names appear in WeekDays order, each followed by a comma and a space.
                _selectedDaysStr.AppendFormat(Enum.GetName(typeof(DayOfWeek), item) + ", ");
            }

            return _selectedDaysStr.ToString();
        }
    }
}
