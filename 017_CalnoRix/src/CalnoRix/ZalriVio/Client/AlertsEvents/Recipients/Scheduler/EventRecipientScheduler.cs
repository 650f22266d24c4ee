/*
 * Runtime weekly schedule for a recipient, mapping a day-name string to an AlertSchedulerHours
 * value. The two static properties build ready-made schedules for the local work week or weekend
 * from the current culture's first day of the week, setting each day to AlertSchedulerHours.All.
 * ToSchedulerConfig turns the map into the numeric EventRecipientSchedulerConfig, whose
 * ToScheduler builds it back. IsSameSchedule compares two maps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.Scheduler
{
    public class EventRecipientScheduler
    {
        /// <summary>
        /// Keyed by day name. The static builders use AlertSchedulerDays strings, but AddSchedule
        /// accepts any string.
        /// </summary>
        private Dictionary<string, AlertSchedulerHours> _Schedule;

        public EventRecipientScheduler()
        {
            this._Schedule = new Dictionary<string, AlertSchedulerHours>();
        }

        /// <summary>
        /// Object's state represents recipient schedule for local work week
        /// </summary>
        public static EventRecipientScheduler DaysOfTheWeek
        {
            get
            {
                // Each read builds a new instance from the current culture, so the result follows
                // CultureInfo.CurrentCulture at the time of the call. A Sunday-first culture such
                // as en-US gives SUNDAY to THURSDAY; a Monday-first culture gives MONDAY to
                // FRIDAY.
                DayOfWeek c = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                string[] allowedDays = new string[5];
                // Only Sunday and Monday as first day select a day list here.
                switch (c)
                {
                    case DayOfWeek.Sunday:
                        allowedDays = new string[]
                    {
                        AlertSchedulerDays.SUNDAY,
                        AlertSchedulerDays.MONDAY,
                        AlertSchedulerDays.TUESDAY,
                        AlertSchedulerDays.WEDNESDAY,
                        AlertSchedulerDays.THURSDAY
                    };
                        break;
                    case DayOfWeek.Monday:
                        allowedDays = new string[]
                    {
                        AlertSchedulerDays.MONDAY,
                        AlertSchedulerDays.TUESDAY,
                        AlertSchedulerDays.WEDNESDAY,
                        AlertSchedulerDays.THURSDAY,
                        AlertSchedulerDays.FRIDAY
                    };
                        break;
                }
                EventRecipientScheduler s = new EventRecipientScheduler();
                foreach (string d in allowedDays)
                {
                    s.AddSchedule(d, AlertSchedulerHours.All);
                }
                return s;
            }
        }

        /// <summary>
        /// Object's state represents recipient schedule for local week ends
        /// </summary>
        public static EventRecipientScheduler WeekEnds
        {
            get
            {
                // Sunday-first cultures get FRIDAY and SATURDAY, and Monday-first cultures get
                // SATURDAY and SUNDAY. Like DaysOfTheWeek, each read returns a new instance.
                DayOfWeek c = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                string[] allowedDays = new string[2];
                switch (c)
                {
                    case DayOfWeek.Sunday:
                        allowedDays = new string[]
                    {
                        AlertSchedulerDays.FRIDAY,
                        AlertSchedulerDays.SATURDAY,
                    };
                        break;
                    case DayOfWeek.Monday:
                        allowedDays = new string[]
                    {
                        AlertSchedulerDays.SATURDAY,
                        AlertSchedulerDays.SUNDAY,
                    };
                        break;
                }
                EventRecipientScheduler s = new EventRecipientScheduler();
                foreach (string d in allowedDays)
                {
                    s.AddSchedule(d, AlertSchedulerHours.All);
                }
                return s;
            }
        }

        /// <summary>
        /// Sets or replaces the hours for one day, so a second call for the same day keeps only the
        /// last value.
        /// </summary>
        public void AddSchedule(string sDay, AlertSchedulerHours eHours)
        {
            this._Schedule[sDay] = eHours;
        }

        /// <summary>
        /// Removing a day that is not present does nothing.
        /// </summary>
        public void RemoveSchedule(string sDay)
        {
            if (this._Schedule.ContainsKey(sDay))
                this._Schedule.Remove(sDay);
        }

        /// <summary>
        /// Each day becomes an AlertSchedulerConfig keyed by the same day string, with the hours
        /// enum stored as its underlying number. Convert throws OverflowException if that number is
        /// negative.
        /// </summary>
        public EventRecipientSchedulerConfig ToSchedulerConfig()
        {
            EventRecipientSchedulerConfig sc = new EventRecipientSchedulerConfig();
            foreach (string day in this._Schedule.Keys)
            {
                sc.AlertSchedule[day] = new AlertSchedulerConfig(day, Convert.ToUInt32(this._Schedule[day]));
            }
            return sc;
        }

        /// <summary>
        /// Checks only the days in this schedule, each of which must exist in other with equal
        /// hours. Days present only in other are not checked, so this {MONDAY: All} against other
        /// {MONDAY: All, SUNDAY: All} returns true, while the reverse call returns false. An empty
        /// schedule returns true against any other.
        /// </summary>
        public bool IsSameSchedule(EventRecipientScheduler other)
        {
            foreach (string day in this._Schedule.Keys)
            {
                AlertSchedulerHours hours = this._Schedule[day];
                AlertSchedulerHours otherHours;
                if (!other._Schedule.TryGetValue(day, out otherHours) ||
                    hours != otherHours)
                {
                    return false; ;
                }
            }

            return true;
        }
    }
}
