/*
 * Holds a single scheduled moment as separate date and time values plus an increment count, and
 * merges the date of one with the time of day of the other when read.
 */
using System;

namespace CalnoRix.Controls.Schedule
{
    public class sxSchedOnce
    {
        DateTime _dtDate;
        DateTime _dtTime;
        int _iIncrement;

        public sxSchedOnce(DateTime Date,DateTime Time,int Increments)
        {
            _dtDate=Date;
            _dtTime=Time;
            _iIncrement=Increments;
        }

        public DateTime dtTime
        {
            // Each read builds a new value: fractional seconds of the time part are dropped.
            get { return new DateTime(_dtDate.Year,_dtDate.Month,_dtDate.Day,_dtTime.TimeOfDay.Hours,_dtTime.TimeOfDay.Minutes,_dtTime.TimeOfDay.Seconds); }
        }
        public int iIncrement
        {
            get { return _iIncrement; }
        }
    }
}
