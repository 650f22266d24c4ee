namespace CalnoRix.Controls.Schedule
{
    #region sxDay
    /// <summary>
    /// A class created to select days of the week. Used by 
    /// the sxSchedWeekly class
    /// </summary>
    public class sxDay
    {
        private System.DayOfWeek m_eDay;
        private bool bSelected;
        private System.DateTime m_oTime;

        /// <summary>
        /// Constructor to initilaize the days of the weeks
        /// </summary>
        /// <param name="eDay">Day of the week</param>
        /// <param name="bSelected">Whether the day is selected</param>
        /// <param name="oTime">Time that is set for that day</param>
        public sxDay(System.DayOfWeek eDay, bool bSelected, System.DateTime oTime)
        {
            this.m_eDay = eDay;
            this.m_oTime = oTime;

            // An unset time (MinValue) forces the day to unselected whatever bSelected says, so
            // sxSchedWeekly will later drop that day.
            if (this.m_oTime == System.DateTime.MinValue)
            {
                this.bSelected = false;
            }
            else
            {
                this.bSelected = bSelected;
            }
        }

        /// <summary>
        /// Time in DateTime format
        /// </summary>
        public System.DateTime oTime
        {
            get
            {
                return this.m_oTime;
            }
        }

        /// <summary>
        /// Day of the week. Sunday = 0 --> Saturday = 6
        /// </summary>
        public System.DayOfWeek eDay
        {
            get
            {
                return this.m_eDay;
            }
        }

        /// <summary>
        /// Whether the day is selected
        /// </summary>
        internal bool Selected
        {
            get
            {
                return this.bSelected;
            }
        }

        /// <summary>
        /// Returns the time in string format
        /// </summary>
        public string sTime
        {
            get
            {
                // Only the time of day is kept, and the date part is ignored. For example, a time
                // of 14:30 gives "14:30:00".
                return this.m_oTime.TimeOfDay.ToString();
            }
        }
    }
    #endregion

    #region sxSchedDaily
    /// <summary>
    /// A class created to select from a
    /// daily schedule
    /// </summary>
    public class sxSchedDaily
    {
        private System.Collections.Generic.List<System.DateTime> m_lTimes;
        private int iInterval;

        /// <summary>
        /// Constructor to accept an array of DateTimes
        /// </summary>
        /// <param name="arrDates">Times; unset entries are skipped</param>
        public sxSchedDaily(System.DateTime[] arrDates, int Increment)
        {
            try
            {
                this.m_lTimes = new System.Collections.Generic.List<System.DateTime>();
                // A null array throws here and is rethrown below as a plain Exception that carries
                // only the original message. Order and duplicates are kept, and an all-unset array
                // leaves an empty list.
                foreach (System.DateTime oItem in arrDates)
                {
                    if (oItem != System.DateTime.MinValue)
                    {
                        this.m_lTimes.Add(oItem);
                    }
                }
                // The interval is stored as given, with no range check.
                iInterval = Increment;
            }
            catch (System.Exception oExp)
            {
                throw new System.Exception("An unexpected error occurred while trying to create sxSchedDaily object." + System.Environment.NewLine + oExp.Message);
            }
        }

        /// <summary>
        /// Constructor to accept up to 4 DateTime items,
        /// skipping those that are not set
        /// </summary>
        /// <param name="t1">Time 1</param>
        /// <param name="t2">Time 2</param>
        /// <param name="t3">Time 3</param>
        /// <param name="t4">Time 4</param>
        public sxSchedDaily(System.DateTime t1, System.DateTime t2, System.DateTime t3, System.DateTime t4,
                            int Increment)
        {
            try
            {
                // Slots are checked in order t1 to t4, so the list keeps that order even when
                // earlier slots are unset. If all four are unset, the list is empty.
                this.m_lTimes = new System.Collections.Generic.List<System.DateTime>();
                if (t1 != System.DateTime.MinValue)
                {
                    this.m_lTimes.Add(t1);
                }

                if (t2 != System.DateTime.MinValue)
                {
                    this.m_lTimes.Add(t2);
                }

                if (t3 != System.DateTime.MinValue)
                {
                    this.m_lTimes.Add(t3);
                }

                if (t4 != System.DateTime.MinValue)
                {
                    this.m_lTimes.Add(t4);
                }
                iInterval = Increment;
            }
            catch (System.Exception oExp)
            {
                throw new System.Exception("An unexpected error occurred while trying to create sxSchedDaily object." + System.Environment.NewLine + oExp.Message);
            }
        }

        /// <summary>
        /// An access method to get the DateTime list
        /// </summary>
        public System.Collections.Generic.List<System.DateTime> lTimes
        {
            get
            {
                // This is the live list, so changes made by callers alter this schedule.
                return this.m_lTimes;
            }
        }

        /// <summary>
        /// Returns Interval
        /// </summary>
        public int iIncrement
        {
            get
            {
                return this.iInterval;
            }
        }
    }
    #endregion

    #region sxSchedMonthly
    /// <summary>
    /// A class used to hold value for monthly schedules
    /// </summary>
    public class sxSchedMonthly
    {
        private System.Collections.Generic.List<int> m_lDays;
        private System.DateTime m_oTime;
        private int iInterval;

        /// <summary>
        /// Constructor to accept a list of values, a start time and an interval
        /// </summary>
        /// <param name="Days">List of days</param>
        /// <param name="oTime">Start time</param>
        /// <param name="Increment">Interval</param>
        public sxSchedMonthly(System.Collections.Generic.List<int> Days,
                              System.DateTime oTime, int Increment)
        {
            this.m_lDays = new System.Collections.Generic.List<int>();
            // Unlike the other schedules, an unset (MinValue) start time is kept here, and sTime
            // then gives "00:00:00".
            this.m_oTime = oTime;
            // The caller's list is kept by reference, so later edits by the caller show up here.
            // Null and out-of-range day numbers are stored unchecked.
            this.m_lDays = Days;
            this.iInterval = Increment;
        }

        /// <summary>
        /// Accesses time in string format
        /// </summary>
        public string sTime
        {
            get
            {
                return this.m_oTime.TimeOfDay.ToString();
            }
        }

        /// <summary>
        /// Accesses list of days
        /// </summary>
        public System.Collections.Generic.List<int> lDays
        {
            get
            {
                return this.m_lDays;
            }
        }

        /// <summary>
        /// Accesses the time in DateTime format
        /// </summary>
        public System.DateTime oTime
        {
            get
            {
                return this.m_oTime;
            }
        }

        /// <summary>
        /// Returns Interval
        /// </summary>
        public int iIncrement
        {
            get
            {
                return this.iInterval;
            }
        }
    }
    #endregion

    #region sxSchedWeekly
    /// <summary>
    /// A class created to hold a list of Shdule Weekly items
    /// </summary>
    public class sxSchedWeekly
    {
        private System.Collections.Generic.List<sxDay> m_lDays;
        private int iInterval;

        /// <summary>
        /// Constructor to accept a list of sxDay objects which
        /// contains information about each day
        /// </summary>
        /// <param name="Days">List of days and times</param>
        public sxSchedWeekly(int Increment, params sxDay[] Days)
        {
            this.m_lDays = new System.Collections.Generic.List<sxDay>();
            // Only selected days are kept, in the order given. Repeated weekdays are not merged. A
            // null array or a null element throws, and the exception is not wrapped.
            foreach (sxDay oItem in Days)
            {
                if (oItem.Selected)
                {
                    // This adds through the property, which returns the same list as m_lDays.
                    this.lDays.Add(oItem);
                }
            }
            iInterval = Increment;
        }

        /// <summary>
        /// Accesses the list of selected days
        /// </summary>
        public System.Collections.Generic.List<sxDay> lDays
        {
            get
            {
                return this.m_lDays;
            }
        }

        /// <summary>
        /// Returns Interval
        /// </summary>
        public int iIncrement
        {
            get
            {
                return this.iInterval;
            }
        }
    }
    #endregion
}
