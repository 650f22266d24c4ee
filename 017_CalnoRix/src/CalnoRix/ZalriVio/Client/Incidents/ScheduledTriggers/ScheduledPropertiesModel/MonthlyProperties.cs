/*
 * Computes when a monthly scheduled trigger should fire next and describes its schedule in text.
 * The constructor turns the flag values from ScheduleTriggerSettings into ordered lists: months,
 * plus either days of the month or week indices with weekdays, depending on MonthlyBy.
 * TryCalculateNextInvocationTime picks a search start, then GetMonthlyDate walks month by month.
 * GetNextMonthDate skips months that are not configured. Configured months are checked either by
 * day number or by week-of-month and weekday, using the supplied culture's calendar and first day
 * of week. The found date becomes a span from the current time, and IsTriggerEnded reuses that
 * span against the local clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using static CalnoRix.ZalriVio.Client.ScheduleTriggerSettings;

namespace CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel
{
    /// <summary>
    /// Implements IScheduleTriggerProperties for the monthly schedule; the constructor fills the
    /// lists once and the other members only read them.
    /// </summary>
    public class MonthlyProperties : IScheduleTriggerProperties
    {
        /// <summary>
        /// Shared by every instance; each message carries TriggerName in brackets so lines from
        /// different triggers can be told apart in the shared log.
        /// </summary>
        private static readonly ILog s_logger = LogManager.GetLogger("ScheduledTriggersLogger");

        public DateTime StartTime { get; set; }
        /// <summary>
        /// Subtracted from StartTime in TryCalculateNextInvocationTime, so before the trigger
        /// starts the search begins this much earlier than StartTime.
        /// </summary>
        public TimeSpan MinimumDurationTime { get; set; }
        /// <summary>
        /// Filled by the constructor only in weeks mode, sorted by DayOfWeek value so Sunday comes
        /// first.
        /// </summary>
        public List<DayOfWeek> WeekDays { get; set; }
        /// <summary>
        /// Filled by the constructor only in Days mode, in ascending day order; GetEligibleDay
        /// relies on that order when it picks the first day later than today.
        /// </summary>
        public List<eDateInternalEnum> MonthlyDays { get; set; }
        /// <summary>
        /// Always filled by the constructor in calendar order; elsewhere the class casts month
        /// numbers directly to and from these enum values.
        /// </summary>
        public List<eMonthsEnum> Months { get; set; }
        /// <summary>
        /// Filled only in weeks mode; enum values are compared against 1-based week-of-month
        /// indices.
        /// </summary>
        public List<eWeeksEnum> Weeks { get; set; }
        public MonthlyBy MonthlyBy { get; set; }
        public string TriggerName { get; set; }

        /// <summary>
        /// Months are always built; the other lists depend on MonthlyBy, so the constructor builds
        /// only the chosen mode's lists.
        /// </summary>
        public MonthlyProperties(ScheduleTriggerSettings scheduleSettings, string triggerName)
        {
            StartTime = scheduleSettings.StartTime;
            MinimumDurationTime = scheduleSettings.TriggerStressMDT;
            TriggerName = triggerName;

            SetMonths((eMonthsFlags)scheduleSettings.Months);

            MonthlyBy = scheduleSettings.monthlyBy;

            if (MonthlyBy.Equals(MonthlyBy.Days))
            {
                SetMonthlyDays((eDateInternalFlags)scheduleSettings.MonthlyDays);
            }
            else
            {
                SetWeeks((eWeeksFlags)scheduleSettings.Weeks);
                SetWeekDay(scheduleSettings.WeeklyDays);
            }
        }

        /// <summary>
        /// Returns true with the span from currentTime to the next matching date. Returns false
        /// with TimeSpan.MinValue when GetMonthlyDate rejects the result. Any exception is logged
        /// and rethrown.
        /// </summary>
        public bool TryCalculateNextInvocationTime(out TimeSpan timeSpan, DateTime currentTime, CultureInfo culture,
            TimeSpan minIntervalThreshold = new TimeSpan())
        {
            s_logger.Info($"[{TriggerName}] Monthly trigger - TryCalculateNextInvocationTime - " +
                          $"culture = {culture.Name}, calender type = {culture.DateTimeFormat.NativeCalendarName}, " +
                          $"first day of week = {culture.DateTimeFormat.FirstDayOfWeek}");
            // Stays MinValue when no date is accepted, which is the value callers receive
            // alongside a false return.
            timeSpan = TimeSpan.MinValue;
            bool ret = false;
            try
            {
                DateTime correctDate = DateTime.MinValue;
                // Before the trigger has started, the search begins at StartTime minus
                // MinimumDurationTime. For example, StartTime 10:00 with a 15-minute duration
                // searches from 09:45 that day. After that point, the search begins at
                // currentTime.
                DateTime actualStartTime = StartTime.Subtract(MinimumDurationTime);
                correctDate = currentTime <= actualStartTime ?
                    GetMonthlyDate(actualStartTime, culture) :
                    GetMonthlyDate(currentTime, culture);

                // GetMonthlyDate signals a rejected day or month with DateTime.MinValue.
                if (correctDate != DateTime.MinValue)
                {
                    timeSpan = correctDate.Subtract(currentTime);
                    ret = true;

                    string strHoursMinutes =
                        $"Hours: {timeSpan.Hours}, Minutes: {timeSpan.Minutes}, Seconds: {timeSpan.Seconds}, Milli-seconds: {timeSpan.Milliseconds}";

                    // The Days part is shown only when the span reaches at least one whole day.
                    string totalTimespan = timeSpan.Days > 0
                        ? $"Days: {timeSpan.Days}, {strHoursMinutes}"
                        : strHoursMinutes;

                    s_logger.Debug($"[{TriggerName}] Monthly - TryCalculateNextInvocationTime - start time = {StartTime}, " +
                                   $"MinimumDurationTime = {MinimumDurationTime}, total timespan = {totalTimespan}");
                }
            }
            catch (Exception e)
            {
                s_logger.Error($"[{TriggerName}] Couldn't Calculate next invocation time for Monthly trigger: {e}");
                // Rethrown after logging, so callers such as IsTriggerEnded see the exception
                // rather than a false return.
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Walks forward month by month from dateTime until a configured month yields a matching
        /// day, then builds that date with dateTime's hour, minute and second in the culture's
        /// calendar. The loop ends only on a match; each miss moves to the first day of the next
        /// configured month via GetNextMonthDate. Returns DateTime.MinValue when the matched day or
        /// month fails validation, and logs then rethrows ArgumentOutOfRangeException from date
        /// construction.
        /// </summary>
        private DateTime GetMonthlyDate(DateTime dateTime, CultureInfo culture)
        {
            DateTime result = DateTime.MinValue;
            try
            {
                Calendar calendar = culture.Calendar;
                int currentYear, currentMonth, numOfDaysInMonth, weekNumberMonth, numOfWeeksMonth, correctMonth, correctDay;
                do
                {
                    currentYear = dateTime.Year;
                    currentMonth = dateTime.Month;
                    int currentDay = dateTime.Day;
                    // DaysInMonth takes the Gregorian year and month read from the DateTime, not
                    // values from the culture calendar.
                    numOfDaysInMonth = DateTime.DaysInMonth(currentYear, currentMonth);
                    // Gives the 1-based week of dateTime within its month and the month's total
                    // week count, both under the culture's week rule and first weekday.
                    weekNumberMonth = GetWeekOfMonth(dateTime, numOfDaysInMonth, out numOfWeeksMonth, culture);
                    // These defaults hold for a skipped month; CheckByDaysOrWeeks overwrites them
                    // when the month is configured.
                    correctDay = currentDay;
                    correctMonth = currentMonth;

                    bool needToCheckNextMonth = false;

                    // The month number is cast straight to eMonthsEnum, so the enum values must
                    // equal month numbers for this check to match.
                    if (Months.Contains((eMonthsEnum)currentMonth))
                    {
                        needToCheckNextMonth =
                            !CheckByDaysOrWeeks(dateTime, numOfDaysInMonth, weekNumberMonth, numOfWeeksMonth,
                                out correctDay, out correctMonth, culture);
                    }
                    else
                    {
                        needToCheckNextMonth = true;
                    }


                    if (!needToCheckNextMonth)
                    {
                        break;
                    }


                    // After the first miss, dateTime is the 1st of a month, so every later pass
                    // searches that month from its start.
                    dateTime = GetNextMonthDate(dateTime, culture);
                } while (true);


                // Validation
                if (correctDay > numOfDaysInMonth)
                {
                    // Reached when a listed day exceeds this month's length, for example day 31
                    // found for a 30-day month. The search then stops with MinValue instead of
                    // moving to the next month.
                    s_logger.Error($"[{TriggerName}] Monthly trigger - Invalid day = {correctDay}, month contains {numOfDaysInMonth} days");
                    return DateTime.MinValue;
                }

                // In weeks mode the weekday scan can run past the month's last day, for example
                // when the final week starts on the 29th and the only listed weekday falls on the
                // 2nd of the next month. Such a match carries another month number and is rejected
                // here with MinValue.
                if (!correctMonth.Equals(currentMonth))
                {
                    s_logger.Error($"[{TriggerName}] Monthly trigger - Invalid month = {result.Month}");
                    return DateTime.MinValue;
                }

                // Since current day/month might be different from the configured day/month(in case there's not
                // configured day/month that is equal to or later than today's day/month),
                // we're creating a new date with the  first matched parameters from the configured day int he month
                // and month, and current year. This way, we'll get the first closest date in the current year
                result = new DateTime(currentYear, correctMonth, correctDay, dateTime.Hour, dateTime.Minute, dateTime.Second, calendar);
                return result;

            }
            catch (ArgumentOutOfRangeException e)
            {
                string error =
                    $"[{TriggerName}] Monthly trigger - Invalid date, error in parameter = {e.ParamName}, value = {e.ActualValue}";
                s_logger.Error(error);
                throw;
            }
        }

        /// <summary>
        /// Moves to the 1st of the next configured month after dateTime's month, keeping its time
        /// of day, and wraps to the first listed month of the next year when no later one exists.
        /// For example, with Months {March, September}, May goes to September 1 and October goes to
        /// March 1 of the following year. Day 1 is valid in every month, so the target month's
        /// length cannot break the new date. An empty Months list makes First throw
        /// InvalidOperationException.
        /// </summary>
        private DateTime GetNextMonthDate(DateTime dateTime, CultureInfo culture)
        {
            int dateTimeMovement = 0;

            int newYear = dateTime.Year;
            int newMonth = dateTime.Month;
            var calendar = culture.Calendar;

            if (GetEligibleMonth(newMonth, out int eligibleMonth) && eligibleMonth > 0)
            {
                dateTimeMovement = eligibleMonth;
            }
            else
            {
                newYear++;
                dateTimeMovement = (int)Months.First();
            }

            return new DateTime(newYear, dateTimeMovement, 1, dateTime.Hour, dateTime.Minute, dateTime.Second, calendar);
        }

        /// <summary>
        /// Dispatches to the days or weeks check by MonthlyBy and reports the matched day and month
        /// through the out values. In Days mode the month is always dateTime's month. In weeks mode
        /// both come from the matched date, which may lie in the next month.
        /// </summary>
        private bool CheckByDaysOrWeeks(
            DateTime dateTime,
            int numOfDaysInMonth,
            int weekNumberMonth,
            int numOfWeeksMonth,
            out int day,
            out int month,
            CultureInfo culture)
        {
            day = dateTime.Day;
            month = dateTime.Month;
            switch (MonthlyBy)
            {
                case MonthlyBy.Days:
                    return GetDateByDays(dateTime, numOfDaysInMonth, out day);
                default:
                    {

                        // GetDate returns a whole date rather than a day number, so the caller can
                        // see a match that spilled into another month.
                        bool checkDate = GetDate(dateTime, weekNumberMonth, numOfWeeksMonth, out DateTime validDateTime, culture);
                        day = validDateTime.Day;
                        month = validDateTime.Month;
                        return checkDate;
                    }
            }
        }


        /// <summary>
        /// Weeks-mode search within one month. It first tries the remainder of dateTime's own
        /// calendar week, if that week is configured. Otherwise it tries the start of the next
        /// configured week, scanning each for a listed weekday. Returns false when neither yields a
        /// weekday, which makes the caller move on to the next month.
        /// </summary>
        private bool GetDate(DateTime dateTime, int weekNumberMonth, int numOfWeeksMonth, out DateTime result, CultureInfo culture)
        {
            s_logger.Debug($"[{TriggerName}] Monthly trigger - GetDate - by weeks");
            result = dateTime;

            // Weeks are bounded by the culture's first weekday, the same boundary GetWeekOfMonth
            // uses for numbering.
            DayOfWeek firstWeekDay = culture.DateTimeFormat.FirstDayOfWeek;
            if (WeeksConfigurationContains(weekNumberMonth, numOfWeeksMonth))
            {
                if (CheckEligibleDateByWeekDays(dateTime, out result, firstWeekDay))
                {
                    return true;
                }
            }

            int weekNumber;
            // Only the first later configured week is tried; if it holds no listed weekday, the
            // whole month counts as a miss.
            if (GetEligibleWeekNumberMonth(weekNumberMonth, numOfWeeksMonth, out weekNumber))
            {
                s_logger.Debug($"[{TriggerName}] Monthly trigger - GetEligibleWeekNumberMonth = true, " +
                              $"original week number = {weekNumberMonth}, month = {dateTime.Month}, number of weeks = {numOfWeeksMonth}");

                // The week index within the month is what is passed here as the week number.
                DateTime date = GetFirstDateByWeekNumber(weekNumber, dateTime.Month, dateTime.Year, culture);
                if (CheckEligibleDateByWeekDays(date, out result, firstWeekDay))
                {
                    return true;
                }

                s_logger.Debug($"[{TriggerName}] Monthly trigger - no eligible weekday found in week, " +
                              $"original date = {date}, week number = {weekNumber}");
                return false;
            }

            s_logger.Debug($"[{TriggerName}] Monthly trigger - no eligible date found, original date = {dateTime}");

            return false;
        }

        /// <summary>
        /// Checks the current week index against the configured weeks, with Last resolved for this
        /// month's week count.
        /// </summary>
        private bool WeeksConfigurationContains(int weekNumberMonth, int numOfWeeksMonth)
        {
            List<eWeeksEnum> weeksEnums = GetWeeksEnumFromConfig(numOfWeeksMonth);
            return weeksEnums.Contains((eWeeksEnum)weekNumberMonth);
        }

        /// <summary>
        /// Returns the configured weeks with Last replaced by the index of this month's final week.
        /// For example, a month spanning five calendar weeks turns {First, Last} into {First,
        /// Fifth}. Week counts other than 4, 5 or 6 add nothing for Last. Without Last, the Weeks
        /// list itself is returned rather than a copy.
        /// </summary>
        private List<eWeeksEnum> GetWeeksEnumFromConfig(int numOfWeeksMonth)
        {
            List<eWeeksEnum> weeksEnums = new List<eWeeksEnum>();
            if (Weeks.Contains(eWeeksEnum.Last))
            {
                // FindAll builds a new list, so adding the resolved last week never changes Weeks
                // itself.
                weeksEnums = Weeks.FindAll(m => !m.Equals(eWeeksEnum.Last));
                // The cases assume eWeeksEnum values equal week indices, matching the cast in
                // WeeksConfigurationContains.
                switch (numOfWeeksMonth)
                {
                    case 4:
                        if (!weeksEnums.Contains(eWeeksEnum.Fourth))
                        {
                            weeksEnums.Add(eWeeksEnum.Fourth);
                        }
                        break;
                    case 5:
                        if (!weeksEnums.Contains(eWeeksEnum.Fifth))
                        {
                            weeksEnums.Add(eWeeksEnum.Fifth);
                        }
                        break;
                    case 6:
                        if (!weeksEnums.Contains(eWeeksEnum.Sixth))
                        {
                            weeksEnums.Add(eWeeksEnum.Sixth);
                        }

                        break;
                }
            }
            else
            {
                weeksEnums = Weeks;
            }

            return weeksEnums;
        }

        /// <summary>
        /// Days-mode search within one month: today's day is kept when it is listed, otherwise the
        /// first listed day after it. For example, days {5, 20, Last} in a 30-day month resolve to
        /// {5, 20, 30}. From the 21st the result is 30; from the 20th it is 20 itself.
        /// </summary>
        private bool GetDateByDays(DateTime dateTime, int numOfDaysInMonth, out int day)
        {
            s_logger.Debug($"[{TriggerName}] Monthly trigger - GetDateByDays");

            int currentDay = dateTime.Day;
            day = currentDay;

            List<eDateInternalEnum> correctDaysEnums = GetDaysEnumFromConfig(numOfDaysInMonth);

            if (correctDaysEnums.Contains((eDateInternalEnum)day))
            {
                return true;
            }

            // On failure day is 0, which the caller discards as it moves on to the next month.
            if (!GetEligibleDay(currentDay, out day, numOfDaysInMonth, correctDaysEnums))
            {
                s_logger.Debug($"[{TriggerName}] Monthly trigger - no eligible day found in month, " +
                              $"original day = {currentDay}, month = {dateTime.Month}, number of days = {numOfDaysInMonth}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first entry, in list order, that is greater than originalDay. It gives the
        /// nearest later day only while the list is ascending, as SetMonthlyDays builds it.
        /// </summary>
        private bool GetEligibleDay(int originalDay, out int day, int numOfDaysInMonth, List<eDateInternalEnum> correctDaysEnums)
        {
            day = 0;
            foreach (eDateInternalEnum monthlyDay in correctDaysEnums)
            {
                int monthlyDayInt = (int)monthlyDay;
                if (monthlyDayInt > originalDay)
                {
                    day = monthlyDayInt;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies the same first-greater rule to Months, whose construction order is ascending, to
        /// find the next configured month after originalMonth.
        /// </summary>
        private bool GetEligibleMonth(int originalMonth, out int month)
        {
            month = 0;
            foreach (eMonthsEnum monthlyDay in Months)
            {
                int monthlyDayInt = (int)monthlyDay;
                if (monthlyDayInt > originalMonth)
                {
                    month = monthlyDayInt;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first configured week index after originalWeekNumber, with Last resolved for
        /// this month. For example, at week 2 with {First, Third, Last} in a 5-week month the list
        /// is {First, Third, Fifth}, so it returns 3.
        /// </summary>
        private bool GetEligibleWeekNumberMonth(int originalWeekNumber, int numOfWeeksInMonth, out int weekNumber)
        {
            weekNumber = 0;
            foreach (eWeeksEnum week in GetWeeksEnumFromConfig(numOfWeeksInMonth))
            {
                int monthlyDayInt = (int)week;
                if (monthlyDayInt > originalWeekNumber)
                {
                    weekNumber = monthlyDayInt;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans forward from dateTime for a day whose weekday is in WeekDays. It stops once the
        /// next day would start a new culture week, so at most the rest of the current week is
        /// checked. For example, with Sunday as first weekday and a Thursday start, only Thursday,
        /// Friday and Saturday are checked. On failure, result is left on the day that begins the
        /// next week.
        /// </summary>
        private bool CheckEligibleDateByWeekDays(DateTime dateTime, out DateTime result, DayOfWeek firstWeekDay)
        {
            result = dateTime;
            for (int i = 0; i < 7; i++)
            {
                if (WeekDays.Contains(result.DayOfWeek))
                {
                    return true;
                }

                result = result.AddDays(1);
                if (result.DayOfWeek.Equals(firstWeekDay))
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Week numbers come from Calendar.GetWeekOfYear under the culture's rule and first
        /// weekday: the week of dateTime minus the week of the 1st, plus one. For example, with
        /// Sunday first and a 31-day month beginning on Saturday within one year, the 1st is week 1
        /// and the 2nd starts week 2. The 31st, a Monday, falls in week 6, so numOfWeeksMonth is 6.
        /// </summary>
        private int GetWeekOfMonth(DateTime dateTime, int numOfDaysInMonth, out int numOfWeeksMonth, CultureInfo culture)
        {
            CalendarWeekRule weekRule = culture.DateTimeFormat.CalendarWeekRule;
            Calendar calendar = culture.Calendar;
            DayOfWeek firstWeekDay = culture.DateTimeFormat.FirstDayOfWeek;
            var monthFirstDate = new DateTime(dateTime.Year, dateTime.Month, 1, calendar);
            var monthLastDate = new DateTime(dateTime.Year, dateTime.Month, numOfDaysInMonth, calendar);
            int weekNumberMonth = calendar.GetWeekOfYear(dateTime, weekRule, firstWeekDay) -
                                  calendar.GetWeekOfYear(monthFirstDate, weekRule, firstWeekDay) + 1;
            numOfWeeksMonth = calendar.GetWeekOfYear(monthLastDate, weekRule, firstWeekDay) -
                              calendar.GetWeekOfYear(monthFirstDate, weekRule, firstWeekDay) + 1;
            return weekNumberMonth;
        }

        /// <summary>
        /// Goes to the 1st of the month, adds weekNumberOfTheYear minus one weeks, then steps back
        /// day by day to the culture's first weekday to reach the start of that week. For example,
        /// with Sunday first, a month beginning on Wednesday and week 3: the 1st plus 14 days is
        /// Wednesday the 15th, and stepping back reaches Sunday the 12th.
        /// </summary>
        private DateTime GetFirstDateByWeekNumber(int weekNumberOfTheYear, int month, int year, CultureInfo culture)
        {
            s_logger.Debug(
                $"[{TriggerName}] Monthly trigger - GetFirstDateByWeekNumber, original week number = {weekNumberOfTheYear}, month = {month}, year = {year}");
            Calendar calendar = culture.Calendar;
            DayOfWeek firstWeekDay = culture.DateTimeFormat.FirstDayOfWeek;
            var monthFirstDate = new DateTime(year, month, 1, calendar);
            DateTime date = calendar.AddWeeks(monthFirstDate, weekNumberOfTheYear - 1);

            while (date.DayOfWeek != firstWeekDay)
            {
                date = date.AddDays(-1);
            }

            return date;
        }

        /// <summary>
        /// Resolves MonthlyDays into concrete day numbers for a month of numOfDaysInMonth days.
        /// Last becomes 28, 29, 30 or 31 and is appended after the other listed days, unless that
        /// day is already present. With neither All nor Last, the MonthlyDays list itself is
        /// returned.
        /// </summary>
        private List<eDateInternalEnum> GetDaysEnumFromConfig(int numOfDaysInMonth)
        {
            List<eDateInternalEnum> correctDaysEnums = new List<eDateInternalEnum>();
            if (MonthlyDays.Contains(eDateInternalEnum.All))
            {
                foreach (var day in Enum.GetValues(typeof(eDateInternalEnum)))
                {
                    if (!day.Equals(eDateInternalEnum.All) || !day.Equals(eDateInternalEnum.Last))
                    {
                        correctDaysEnums.Add((eDateInternalEnum)day);
                    }
                }
            }
            else
            {
                if (MonthlyDays.Contains(eDateInternalEnum.Last))
                {
                    // FindAll copies the list, so resolving Last never alters MonthlyDays.
                    correctDaysEnums = MonthlyDays.FindAll(m => !m.Equals(eDateInternalEnum.Last));
                    switch (numOfDaysInMonth)
                    {
                        case 28:
                            if (!correctDaysEnums.Contains(eDateInternalEnum.TwentyEight))
                            {
                                correctDaysEnums.Add(eDateInternalEnum.TwentyEight);
                            }
                            break;
                        case 29:
                            if (!correctDaysEnums.Contains(eDateInternalEnum.TwentyNine))
                            {
                                correctDaysEnums.Add(eDateInternalEnum.TwentyNine);
                            }

                            break;
                        case 30:
                            if (!correctDaysEnums.Contains(eDateInternalEnum.Thirty))
                            {
                                correctDaysEnums.Add(eDateInternalEnum.Thirty);
                            }

                            break;
                        case 31:
                            if (!correctDaysEnums.Contains(eDateInternalEnum.ThirtyOne))
                            {
                                correctDaysEnums.Add(eDateInternalEnum.ThirtyOne);
                            }

                            break;
                    }
                }
                else
                {
                    correctDaysEnums = MonthlyDays;
                }
            }

            return correctDaysEnums;
        }

        /// <summary>
        /// Builds an English summary from StartTime and the lists of the active mode, formatting
        /// time and date with the current culture. Any exception is logged and an empty string is
        /// returned instead.
        /// </summary>
        public string GetScheduleDescription()
        {
            string generateText = string.Empty;

            try
            {
                string monthsText = GetMonths();

                if (MonthlyBy.Equals(MonthlyBy.Days))
                {
                    string daysText = GetDays();
                    generateText = "At " + StartTime.ToShortTimeString() + " on day/s: " + daysText +
                                   ", each " + monthsText + ", starting " + StartTime.ToShortDateString();
                }
                else
                {
                    string weeksText = GetWeeks();
                    string weekDayText = GetWeekDays();
                    generateText = "At " + StartTime.ToShortTimeString() + " runs on the " + weeksText +
                                   " week/s, on " + weekDayText + ", each " + monthsText + ", starting " +
                                   StartTime.ToShortDateString();
                }
            }
            catch (Exception e)
            {
                s_logger.Error($"[{TriggerName}] Couldn't get trigger schedule description for Monthly trigger: {e}");
            }

            return generateText;
        }

        /// <summary>
        /// Runs TryCalculateNextInvocationTime against the local clock and current culture. Reports
        /// ended when the resulting span is negative, meaning the next date lies before now. A
        /// false return from the calculation counts as not ended, while its exceptions propagate to
        /// the caller.
        /// </summary>
        public bool IsTriggerEnded()
        {
            bool ret = false;
            var currentTime = DateTime.Now;
            if (this.TryCalculateNextInvocationTime(out TimeSpan timespan, currentTime, CultureInfo.CurrentCulture))
            {
                DateTime nextDate = currentTime.Add(timespan);
                s_logger.Debug($"[{TriggerName}] Monthly - IsTriggerEnded - calculate succeeded, timespan = {timespan.TotalDays} days, nextDate = {nextDate}");
                ret = timespan == TimeSpan.MinValue || timespan < TimeSpan.Zero;
            }

            return ret;
        }

        /// <summary>
        /// Joins the weekdays in their sorted order with commas. TrimEnd drops the trailing
        /// separator, and an empty list yields an empty string.
        /// </summary>
        private string GetWeekDays()
        {
            string weekDayText = string.Empty;
            foreach (DayOfWeek weekDay in WeekDays)
            {
                weekDayText = weekDayText + weekDay + ", ";
            }

            weekDayText = weekDayText.TrimEnd(',', ' ');
            return weekDayText;
        }

        /// <summary>
        /// Joins the configured week names, including Last as written, in list order.
        /// </summary>
        private string GetWeeks()
        {
            string weeksText = string.Empty;
            foreach (eWeeksEnum week in Weeks)
            {
                weeksText = weeksText + week + ", ";
            }

            weeksText = weeksText.TrimEnd(',', ' ');
            return weeksText;
        }

        /// <summary>
        /// Maps each configured day value to its number, or to the words Last and All, in
        /// MonthlyDays order.
        /// </summary>
        private string GetDays()
        {
            string daysText = string.Empty;
            foreach (eDateInternalEnum day in MonthlyDays)
            {
                string currentDay = string.Empty;
                switch (day)
                {
                    case eDateInternalEnum.one:
                        currentDay = "1";
                        break;
                    case eDateInternalEnum.Two:
                        currentDay = "2";
                        break;
                    case eDateInternalEnum.Three:
                        currentDay = "3";
                        break;
                    case eDateInternalEnum.Four:
                        currentDay = "4";
                        break;
                    case eDateInternalEnum.Five:
                        currentDay = "5";
                        break;
                    case eDateInternalEnum.Six:
                        currentDay = "6";
                        break;
                    case eDateInternalEnum.Seven:
                        currentDay = "7";
                        break;
                    case eDateInternalEnum.Eight:
                        currentDay = "8";
                        break;
                    case eDateInternalEnum.Nine:
                        currentDay = "9";
                        break;
                    case eDateInternalEnum.Ten:
                        currentDay = "10";
                        break;
                    case eDateInternalEnum.Eleven:
                        currentDay = "11";
                        break;
                    case eDateInternalEnum.Twelve:
                        currentDay = "12";
                        break;
                    case eDateInternalEnum.Thirteen:
                        currentDay = "13";
                        break;
                    case eDateInternalEnum.Fourteen:
                        currentDay = "14";
                        break;
                    case eDateInternalEnum.Fifteen:
                        currentDay = "15";
                        break;
                    case eDateInternalEnum.Sixteen:
                        currentDay = "16";
                        break;
                    case eDateInternalEnum.Seventeen:
                        currentDay = "17";
                        break;
                    case eDateInternalEnum.Eighteen:
                        currentDay = "18";
                        break;
                    case eDateInternalEnum.Nineteen:
                        currentDay = "19";
                        break;
                    case eDateInternalEnum.Twenty:
                        currentDay = "20";
                        break;
                    case eDateInternalEnum.TwentyOne:
                        currentDay = "21";
                        break;
                    case eDateInternalEnum.TwentyTwo:
                        currentDay = "22";
                        break;
                    case eDateInternalEnum.TwentyThree:
                        currentDay = "23";
                        break;
                    case eDateInternalEnum.TwentyFour:
                        currentDay = "24";
                        break;
                    case eDateInternalEnum.TwentyFive:
                        currentDay = "25";
                        break;
                    case eDateInternalEnum.TwentySix:
                        currentDay = "26";
                        break;
                    case eDateInternalEnum.TwentySeven:
                        currentDay = "27";
                        break;
                    case eDateInternalEnum.TwentyEight:
                        currentDay = "28";
                        break;
                    case eDateInternalEnum.TwentyNine:
                        currentDay = "29";
                        break;
                    case eDateInternalEnum.Thirty:
                        currentDay = "30";
                        break;
                    case eDateInternalEnum.ThirtyOne:
                        currentDay = "31";
                        break;
                    case eDateInternalEnum.Last:
                        currentDay = "Last";
                        break;
                    case eDateInternalEnum.All:
                        currentDay = "All";
                        break;
                }

                daysText = daysText + currentDay + ", ";
            }

            daysText = daysText.TrimEnd(',', ' ');
            return daysText;
        }

        /// <summary>
        /// Joins month names in the ascending order SetMonths built them.
        /// </summary>
        private string GetMonths()
        {
            string monthsText = string.Empty;

            foreach (eMonthsEnum month in Months)
            {
                monthsText = monthsText + month + ", ";
            }

            monthsText = monthsText.TrimEnd(',', ' ');
            return monthsText;
        }

        /// <summary>
        /// Expands the month flags into enum values in calendar order, which GetEligibleMonth
        /// depends on. A flags value equal to All takes the Enum.GetValues branch, which lists
        /// values in ascending order.
        /// </summary>
        private void SetMonths(eMonthsFlags months)
        {
            this.Months = new List<eMonthsEnum>();
            if (months == eMonthsFlags.All)
            {
                foreach (eMonthsEnum month in Enum.GetValues(typeof(eMonthsEnum)))
                {
                    Months.Add(month);
                }
            }
            else
            {
                if ((months & eMonthsFlags.January) != 0)
                {
                    Months.Add(eMonthsEnum.January);
                }

                if ((months & eMonthsFlags.February) != 0)
                {
                    Months.Add(eMonthsEnum.February);
                }

                if ((months & eMonthsFlags.March) != 0)
                {
                    Months.Add(eMonthsEnum.March);
                }

                if ((months & eMonthsFlags.April) != 0)
                {
                    Months.Add(eMonthsEnum.April);
                }

                if ((months & eMonthsFlags.May) != 0)
                {
                    Months.Add(eMonthsEnum.May);
                }

                if ((months & eMonthsFlags.June) != 0)
                {
                    Months.Add(eMonthsEnum.June);
                }

                if ((months & eMonthsFlags.July) != 0)
                {
                    Months.Add(eMonthsEnum.July);
                }
                
                if ((months & eMonthsFlags.August) != 0)
                {
                    Months.Add(eMonthsEnum.August);
                }

                if ((months & eMonthsFlags.September) != 0)
                {
                    Months.Add(eMonthsEnum.September);
                }

                if ((months & eMonthsFlags.October) != 0)
                {
                    Months.Add(eMonthsEnum.October);
                }

                if ((months & eMonthsFlags.November) != 0)
                {
                    Months.Add(eMonthsEnum.November);
                }

                if ((months & eMonthsFlags.December) != 0)
                {
                    Months.Add(eMonthsEnum.December);
                }
            }
        }


        /// <summary>
        /// Expands the day flags into enum values in ascending day order, which the first-greater
        /// search in GetEligibleDay depends on.
        /// </summary>
        private void SetMonthlyDays(eDateInternalFlags monthlyDays)
        {
            this.MonthlyDays = new List<eDateInternalEnum>();
            if (monthlyDays == eDateInternalFlags.All)
            {
                foreach (eDateInternalEnum day in Enum.GetValues(typeof(eDateInternalEnum)))
                {
                    MonthlyDays.Add(day);
                }
            }
            else
            {
                if ((monthlyDays & eDateInternalFlags.one) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.one);
                }

                if ((monthlyDays & eDateInternalFlags.Two) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Two);
                }

                if ((monthlyDays & eDateInternalFlags.Three) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Three);
                }

                if ((monthlyDays & eDateInternalFlags.Four) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Four);
                }

                if ((monthlyDays & eDateInternalFlags.Five) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Five);
                }

                if ((monthlyDays & eDateInternalFlags.Six) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Six);
                }

                if ((monthlyDays & eDateInternalFlags.Seven) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Seven);
                }

                if ((monthlyDays & eDateInternalFlags.Eight) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Eight);
                }

                if ((monthlyDays & eDateInternalFlags.Nine) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Nine);
                }

                if ((monthlyDays & eDateInternalFlags.Ten) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Ten);
                }

                if ((monthlyDays & eDateInternalFlags.Eleven) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Eleven);
                }

                if ((monthlyDays & eDateInternalFlags.Twelve) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Twelve);
                }

                if ((monthlyDays & eDateInternalFlags.Thirteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Thirteen);
                }

                if ((monthlyDays & eDateInternalFlags.Fourteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Fourteen);
                }

                if ((monthlyDays & eDateInternalFlags.Fifteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Fifteen);
                }

                if ((monthlyDays & eDateInternalFlags.Sixteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Sixteen);
                }

                if ((monthlyDays & eDateInternalFlags.Seventeen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Seventeen);
                }

                if ((monthlyDays & eDateInternalFlags.Eighteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Eighteen);
                }

                if ((monthlyDays & eDateInternalFlags.Nineteen) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Nineteen);
                }

                if ((monthlyDays & eDateInternalFlags.Twenty) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Twenty);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyOne) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyOne);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyTwo) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyTwo);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyThree) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyThree);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyFour) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyFour);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyFive) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyFive);
                }

                if ((monthlyDays & eDateInternalFlags.TwentySix) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentySix);
                }

                if ((monthlyDays & eDateInternalFlags.TwentySeven) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentySeven);
                }
                
                if ((monthlyDays & eDateInternalFlags.TwentyEight) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyEight);
                }

                if ((monthlyDays & eDateInternalFlags.TwentyNine) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.TwentyNine);
                }

                if ((monthlyDays & eDateInternalFlags.Thirty) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.Thirty);
                }

                if ((monthlyDays & eDateInternalFlags.ThirtyOne) != 0)
                {
                    MonthlyDays.Add(eDateInternalEnum.ThirtyOne);
                }
            }
        }

        /// <summary>
        /// Only First through Fourth and Last are read here, so Fifth and Sixth enter the week list
        /// only when GetWeeksEnumFromConfig resolves Last.
        /// </summary>
        private void SetWeeks(eWeeksFlags weeks)
        {
            this.Weeks = new List<eWeeksEnum>();
            if ((weeks & eWeeksFlags.First) != 0)
            {
                Weeks.Add(eWeeksEnum.First);
            }

            if ((weeks & eWeeksFlags.Second) != 0)
            {
                Weeks.Add(eWeeksEnum.Second);
            }

            if ((weeks & eWeeksFlags.Third) != 0)
            {
                Weeks.Add(eWeeksEnum.Third);
            }

            if ((weeks & eWeeksFlags.Fourth) != 0)
            {
                Weeks.Add(eWeeksEnum.Fourth);
            }

            if ((weeks & eWeeksFlags.Last) != 0)
            {
                Weeks.Add(eWeeksEnum.Last);
            }
        }

        /// <summary>
        /// Collects the Day of each configured entry, keeping duplicates. Sorting by DayOfWeek
        /// value puts Sunday first; this changes only the description text, since matching uses
        /// Contains.
        /// </summary>
        private void SetWeekDay(KeyedConfigurationCollection<ScheduledDay> configurationCollection)
        {
            WeekDays = new List<DayOfWeek>();
            foreach (var keyValuePair in configurationCollection)
            {
                var key = keyValuePair.Value.Day;
                WeekDays.Add(key);
            }

            this.WeekDays.Sort();
        }
    }
}
