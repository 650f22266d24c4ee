/*
 * Carries the outcome of a flush to event handlers: the number of updates, whether all tables were
 * updated, and a start and end time from which the duration is worked out. The start time is
 * stamped when the object is built. The end time can only be set from inside the assembly, so the
 * flushing code has to set it once the work is done.
 */
using System;

namespace CalnoRix.ZalriVio.Components
{
    //-------------------------------------------------------------------------
    public class DBFlushEventArgs : EventArgs
    {
        private int m_nCount;
        private DateTime m_oStartTime;
        private DateTime m_oEndTime;
        private bool m_bAllTablesUpdated;

        //---------------------------------------------------------------------
        public DBFlushEventArgs()
        {
            // The clock starts at construction, so the args should be created just before the
            // flush begins.
            StartTime = DateTime.Now;
        }

        //---------------------------------------------------------------------
        public int Count
        {
            get { return m_nCount; }
            set { m_nCount = value; }
        }

        //---------------------------------------------------------------------
        public DateTime StartTime
        {
            get { return m_oStartTime; }
            private set { m_oStartTime = value; }
        }

        //---------------------------------------------------------------------
        public DateTime EndTime
        {
            get { return m_oEndTime; }
            internal set { m_oEndTime = value; }
        }

        //---------------------------------------------------------------------
        public double DurationTimeInMilliSec
        {
            // If EndTime was never set, it is DateTime.MinValue and this returns a large negative
            // number.
            get { return EndTime.Subtract(StartTime).TotalMilliseconds; }
        }

        //---------------------------------------------------------------------
        public override string ToString()
        {
            return string.Format("Total updates {0}, Time in milisec: {1}", Count, DurationTimeInMilliSec);
        }
        //---------------------------------------------------------------------
        public bool AllTablesUpdated
        {
            get
            {
                return m_bAllTablesUpdated;
            }
            set
            {
                m_bAllTablesUpdated = value;
            }
        }
    }
}
