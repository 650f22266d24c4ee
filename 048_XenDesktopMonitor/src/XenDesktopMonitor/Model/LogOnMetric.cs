/*
 * Stores the user-initialization start and end times for one session logon, linked to its Session
 * by SessionKey; CreateLogOnMetric sets only the Id and the key, so both dates start as null.
 */
using System;

namespace XenDesktopMonitor.Model
{

    public class LogOnMetric
    {
        public LogOnMetric()
        {
        }

        public static LogOnMetric CreateLogOnMetric(long ID, Guid sessionKey)
        {
            LogOnMetric logOnMetric = new LogOnMetric()
            {
                Id = ID,
                SessionKey = sessionKey
            };
            return logOnMetric;
        }

        public long Id { get; set; }


        public Guid SessionKey { get; set; }


        public Nullable<DateTimeOffset> UserInitStartDate { get; set; }


        public Nullable<DateTimeOffset> UserInitEndDate { get; set; }

        public Session Session { get; set; }
    }
}
