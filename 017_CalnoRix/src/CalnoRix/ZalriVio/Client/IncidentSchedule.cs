using log4net;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.ScheduleElements;
using CalnoRix.Collections;
using CalnoRix.Core.CalnoRix.Schedule;

namespace CalnoRix.ZalriVio.Client
{
    public class IncidentSchedule : ISchedule
    {
        #region Private members

        SynchronizedDictionary<DayOfWeek, IncidentScheduleHour> _Schedule;
        string _friendlyName;
        string _id;

        static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        //Save some memory - create the enums once.
        //
        static IncidentSchedule _AllDays;
        static IncidentSchedule _Weekdays;
        static IncidentSchedule _Weekends;
        static IncidentSchedule _NonWorkingHours;

        #endregion Private members

        public IncidentSchedule()
        {
            _Schedule = new SynchronizedDictionary<DayOfWeek, IncidentScheduleHour>();
            ID = Guid.NewGuid().ToString();
        }


        /// <summary>
        /// Build schedule from configuration propagated from server
        /// </summary>
        /// <param name="configItem">configuration item</param>
        public IncidentSchedule(IncidentScheduleConfig configItem)
        {

            _Schedule = new SynchronizedDictionary<DayOfWeek, IncidentScheduleHour>();
            // Later items with the same day overwrite earlier ones; no ID is generated here, so
            // the ID is whatever the configuration carries.
            foreach (var Item in configItem.IncidentSchedules.Values)
            {
                _Schedule[(DayOfWeek)Item.Day] = (IncidentScheduleHour)Item.Hour;
            }
            FriendlyName = configItem.FriendlyName;
            ID = configItem.ID;
        }


        #region Public properties

        public string FriendlyName
        {
            get { return _friendlyName; }
            set { _friendlyName = value; }
        }

        public string ScheduleString
        {
            get
            {
                try
                {
                    // An empty schedule produces an empty string instead of a header with no
                    // lines.
                    if (_Schedule == null || _Schedule.Count <= 0)
                    {
                        return string.Empty;
                    }

                    var retVal = new System.Text.StringBuilder();
                    //convert from numeric to the user friendly form (ex: Wednesday at 14:00)
                    foreach (var entry in _Schedule)
                    {
                        var tmp = retVal.AppendFormat("{0} : {1}.\r\n", entry.Key.ToString(),
                                                                    entry.Value.ToString());
                    }
                    return retVal.ToString();
                }
                catch
                {
                    return string.Empty;
                }
            }

        }

        /// <summary>
        /// Gets the schedule as an enumerable collection.
        /// </summary>
        /// <value>
        /// The schedule.
        /// </value>
        public IEnumerable<Tuple<DayOfWeek, IncidentScheduleHour>> Schedule
        {
            // The projection is lazy, so the dictionary is read when the caller enumerates, not
            // when the property is read.
            get { return _Schedule.Select(entry => new Tuple<DayOfWeek, IncidentScheduleHour>(entry.Key, entry.Value)); }
        }

        public string ID
        {
            get { return _id; }
            private set { _id = value; }
        }

        /// <summary>
        /// A static instance of a schedule object which represents all days.
        /// </summary>
        /// <value>
        /// All days.
        /// </value>
        public static IncidentSchedule AllDays
        {
            get
            {
                // Lazy creation is not locked, so two threads may each build an instance and one
                // of them is kept.
                if (_AllDays == null)
                {
                    _AllDays = new IncidentSchedule();
                    // This static instance of a schedule object which represents all days.
                    //

                    //Add the entry to the dictionary.
                    //
                    foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
                    {
                        _AllDays.AddSchedule(day, IncidentScheduleHour.ScheduleAll);
                    }

                    // Giving the ID and the friendly name the same constant lets the ready-made
                    // schedules be found by name.
                    _AllDays.ID = _AllDays.FriendlyName = CONST_AllDaysId;
                }

                return _AllDays;
            }
        }

        /// <summary>
        /// A static instance of a schedule object which represents Weekdays.
        /// </summary>
        /// <value>
        /// Weekdays.
        /// </value>
        public static IncidentSchedule Weekdays
        {
            get
            {
                if (_Weekdays == null)
                {
                    DayOfWeek day;
                    DayOfWeek[] weekdays = null;

                    // Detect the first day of week according to _locale_ regional settings
                    // and set 'weekdays' array accoringly (Sunday or Monday)
                    //
                    day = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    // Only Sunday and Monday are handled; for any other first day the array stays
                    // null and the loop below throws.
                    switch (day)
                    {
                        case DayOfWeek.Sunday:
                            // With a Sunday start the working days are Sunday to Thursday.
                            weekdays = new DayOfWeek[] { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday };
                            break;

                        case DayOfWeek.Monday:
                            weekdays = new DayOfWeek[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday };
                            break;

                    }

                    _Weekdays = new IncidentSchedule();

                    foreach (DayOfWeek weekday in weekdays)
                    {
                        _Weekdays.AddSchedule(weekday, IncidentScheduleHour.RegularWorkingHours);
                    }

                    _Weekdays.ID = _Weekdays.FriendlyName = CONST_WeekdaysId;
                }
                
                return _Weekdays;
            }
        }

        /// <summary>
        /// A static instance of a schedule object which represents Weekends.
        /// </summary>
        /// <value>
        /// Weekends.
        /// </value>
        public static IncidentSchedule Weekends
        {
            get
            {
                if (_Weekends == null)
                {
                    DayOfWeek day;
                    DayOfWeek[] weekends = null;

                    // Detect the first day of week according to _locale_ regional settings
                    // and set 'weekends' array accoringly (Friday-Saturday or Saturday-Sunday)
                    //
                    day = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    switch (day)
                    {
                        case DayOfWeek.Sunday:
                            // With a Sunday start the weekend is Friday and Saturday, matching the
                            // Weekdays choice.
                            weekends = new DayOfWeek[] { DayOfWeek.Friday, DayOfWeek.Saturday };
                            break;

                        case DayOfWeek.Monday:
                            weekends = new DayOfWeek[] { DayOfWeek.Saturday, DayOfWeek.Sunday };
                            break;
                    }

                    _Weekends = new IncidentSchedule();

                    foreach (DayOfWeek weekend in weekends)
                    {
                        _Weekends.AddSchedule(weekend, IncidentScheduleHour.ScheduleAll);
                    }
                    _Weekends.ID = _Weekends.FriendlyName = CONST_WeekendsId;
                }

                return _Weekends;
            }
        }

        /// <summary>
        /// A static instance of a schedule object which represents Hours but Weekdays.
        /// </summary>
        /// <value>
        /// Non working hours.
        /// </value>
        public static IncidentSchedule NonWorkingHours
        {
            get
            {
                if (_NonWorkingHours == null)
                {
                    DayOfWeek day;
                    DayOfWeek[] days = null;

                    // Detect the first day of week according to _locale_ regional settings
                    // and set 'days' array accoringly (Sunday or Monday)
                    //
                    day = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    switch (day)
                    {
                        case DayOfWeek.Sunday:
                            days = new DayOfWeek[] { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday };
                            break;

                        case DayOfWeek.Monday:
                            days = new DayOfWeek[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };
                            break;
                    }

                    _NonWorkingHours = new IncidentSchedule();

                    // The list starts at the first day of the week, so the first five entries are
                    // working days and the last two are whole days off.
                    for (int nIndex = 0; nIndex < days.Length; nIndex++)
                    {
                        DayOfWeek CurrentDay = days[nIndex];

                        // Different settings for weekday vs. weekend
                        //
                        if (nIndex < 5)
                        {
                            // On working days only the non-working hours are set.
                            _NonWorkingHours.AddSchedule(CurrentDay, IncidentScheduleHour.RegularNonWorkingHours);
                        }
                        else
                        {
                            _NonWorkingHours.AddSchedule(CurrentDay, IncidentScheduleHour.ScheduleAll);
                        }

                    }
                    _NonWorkingHours.ID = _NonWorkingHours.FriendlyName = CONST_NonWorkingHoursId;
                }

                return _NonWorkingHours;
            }
        }

        /// <summary>
        /// A static instance of an empty schedule object. Meaning the item that will be returned when user is choosing a new schedule for himself
        /// </summary>
        /// <value>
        /// Custom schedule.
        /// </value>
        public static IncidentSchedule CustomSchedule
        {
            // A new object on every read, with the empty GUID as ID, so each caller edits its own
            // copy.
            get { return new IncidentSchedule() { ID = Guid.Empty.ToString(), FriendlyName = CONST_CustomScheduleId }; }
        }


        /// <summary>
        /// A static instance of an empty schedule object. Meaning the item that will be returned when user is opting to manage his schedules
        /// </summary>
        /// <value>
        /// Custom schedule.
        /// </value>
        public static IncidentSchedule Manage
        {
            get
            {
                // Also a new object on every read; its ID matches its friendly name.
                var retVal = new IncidentSchedule();
                retVal.ID = retVal.FriendlyName = CONST_ManageSchedulesId;
                return retVal;
            }
        }

        #endregion Public properties

        const string CONST_CustomScheduleId = "< Add new schedule >";
        const string CONST_ManageSchedulesId = "< Manage schedules >";

        public const string CONST_AllDaysId = "All days";
        public const string CONST_WeekdaysId = "Weekdays";
        public const string CONST_WeekendsId = "Weekends";
        public const string CONST_NonWorkingHoursId = "Non working hours";

        #region Public methods

        ///<summary>
        /// Add a new day to the schedule.
        /// </summary>
        /// <param name="eDay">
        /// A DayOfWeek value.
        /// </param>
        /// <param name="eHours">
        /// A IncidentScheduleHours value.
        /// </param>
        public void AddSchedule(DayOfWeek eDay, IncidentScheduleHour eHours)
        {
            _Schedule[eDay] = eHours;
        }

        public void ClearSchedule()
        {
            _Schedule.Clear();
        }

        /// <summary>
        /// Check whether the schedule is set for the day and hour supplied as parameters.
        /// </summary>
        /// <param name="eDay">
        /// A DayOfWeek value.
        /// </param>
        /// <param name="eHour">
        /// A IncidentScheduleHours value.
        /// </param>
        /// <returns>
        /// Is the schedule set for the given parameter?
        /// </returns>
        public bool InSchedule(DayOfWeek eDay, IncidentScheduleHour eHour)
        {
            IncidentScheduleHour dwHours;
            // A day with no entry is never in schedule.
            if (_Schedule.TryGetValue(eDay, out dwHours))
            {
                // Any overlap of bits counts as a match, so a mask holding several hours is in
                // schedule if just one of them is set for that day.
                if ((dwHours & eHour) != 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool InSchedule(DateTime time)
        {
            
            var day = time.DayOfWeek;
            // Hours outside 0 to 23 map to 0, which overlaps no bit and so always reads as out of
            // schedule.
            var hour = GetHours(time);

            return InSchedule(day, hour);
        }

        /// <summary>
        /// Returns the smallest number of set hours on any scheduled day; with no days it stays at
        /// 24, and days missing from the schedule are not counted as zero.
        /// </summary>
        internal int GetMinimumSetHourCount()
        {
            int hoursChecksPerDay = 24; 
            foreach(var scheduleValue in _Schedule.Values)
            {
                var currDayhoursChecksPerDay = GetScheduleHoursPerDay((int)scheduleValue);
                if(currDayhoursChecksPerDay < hoursChecksPerDay)
                {
                    hoursChecksPerDay = currDayhoursChecksPerDay;
                }
            }
            return hoursChecksPerDay;
        }

        /// <summary>
        /// Counts set bits by clearing the lowest one each pass, so the loop runs once per set
        /// hour; 0x0F gives 4 and 0 gives 0.
        /// </summary>
        private int GetScheduleHoursPerDay(int byte_arr)
        {
            int sum = 0;
            for (; byte_arr != 0; byte_arr = byte_arr & (byte_arr - 1))
            {
                sum++;
            }
            return sum;
        }

        private IncidentScheduleHour GetHours(DateTime time)
        {
            switch(time.Hour)
            {
                case 0: { return IncidentScheduleHour.Zero; }
                case 1: { return IncidentScheduleHour.One; }
                case 2: { return IncidentScheduleHour.Two; }
                case 3: { return IncidentScheduleHour.Three; }
                case 4: { return IncidentScheduleHour.Four; }
                case 5: { return IncidentScheduleHour.Five; }
                case 6: { return IncidentScheduleHour.Six; }
                case 7: { return IncidentScheduleHour.Seven; }
                case 8: { return IncidentScheduleHour.Eight; }
                case 9: { return IncidentScheduleHour.Nine; }
                case 10: { return IncidentScheduleHour.Ten; }
                case 11: { return IncidentScheduleHour.Eleven; }
                case 12: { return IncidentScheduleHour.Twelve; }
                case 13: { return IncidentScheduleHour.Thirteen; }
                case 14: { return IncidentScheduleHour.Fourteen; }
                case 15: { return IncidentScheduleHour.Fifteen; }
                case 16: { return IncidentScheduleHour.Sixteen; }
                case 17: { return IncidentScheduleHour.Seventeen; }
                case 18: { return IncidentScheduleHour.Eighteen; }
                case 19: { return IncidentScheduleHour.Nineteen; }
                case 20: { return IncidentScheduleHour.Twenty; }
                case 21: { return IncidentScheduleHour.TwentyOne; }
                case 22: { return IncidentScheduleHour.TwentyTwo; }
                case 23: { return IncidentScheduleHour.TwentyThree; }
                default: { return 0; }
            }
        }

        public IncidentScheduleConfig GetConfigItem()
        {
            //Build our config item
            IncidentScheduleConfig retVal = new IncidentScheduleConfig();
            retVal.ID = ID;
            foreach (var key in _Schedule.Keys)
            {
                // Keys are the numeric day value as text, the same form the config constructor
                // casts back with (DayOfWeek)Item.Day.
                retVal.IncidentSchedules[((int)key).ToString()] = new IncidentScheduleItemConfig((int)key, Convert.ToUInt32(_Schedule[key]));
            }
            retVal.FriendlyName = FriendlyName;
            return retVal;
        }

        /// <summary>
        /// Check whether every day of this schedule has the same hours in another schedule.
        /// </summary>
        /// <param name="other">
        /// Another IncidentSchedule object
        /// </param>
        /// <returns>
        /// Are the schedules the same?
        /// </returns>
        public bool IsSameSchedule(IncidentSchedule other)
        {
            // Only the days of this schedule are compared, so extra days in the other schedule are
            // ignored and the check is not symmetric; an empty schedule matches any other.
            foreach (DayOfWeek day in _Schedule.Keys)
            {
                IncidentScheduleHour scheduleHourLocal = _Schedule[day];
                IncidentScheduleHour scheduleHourRemote;
                if (other._Schedule.TryGetValue(day, out scheduleHourRemote))
                {
                    if (scheduleHourLocal == scheduleHourRemote)
                    {
                        continue;
                    }
                }
                return false;
            }
            return true;
        }

        public void SetNewSchedule(IReadOnlyDictionary<DayOfWeek,global::ZalriVio.ConfigurationModels.Models.IncidentScheduleConfigs.IncidentScheduleItemModel> schedules,
                                   string friendlyName)
        {
            // Clearing first removes days that are absent from the new map instead of keeping
            // their old hours; the ID is left unchanged.
            _Schedule.Clear();
            foreach (var entry in schedules)
            {
                _Schedule[entry.Key] = entry.Value.Hour;
            }

            FriendlyName = friendlyName;
        }

        #endregion Public methods

        /// <summary>
        /// Identify the schedule object by its FriendlyName property.
        /// </summary>
        /// <returns>
        /// Friendly name.
        /// </returns>
        public override string ToString()
        {
            return FriendlyName;
        }
    }
}
