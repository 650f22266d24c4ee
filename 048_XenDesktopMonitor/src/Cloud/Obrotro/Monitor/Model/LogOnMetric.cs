/*
 * Records the start and end times of user initialisation for one session. Each record is
 * identified by a numeric id and the session's Guid.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class LogOnMetric
    {
        public LogOnMetric()
        {
        }
        /// <summary>
        /// Sets only the two keys. Both dates and Session stay null, so either date may be missing
        /// on a returned instance.
        /// </summary>
        public static LogOnMetric CreateLogOnMetric(long ID, System.Guid sessionKey)
        {
            LogOnMetric logOnMetric = new LogOnMetric();
            logOnMetric.Id = ID;
            logOnMetric.SessionKey = sessionKey;
            return logOnMetric;
        }
        public long Id { get; set; }
        public System.Guid SessionKey { get; set; }
        public Nullable<System.DateTimeOffset> UserInitStartDate { get; set; }
        public Nullable<System.DateTimeOffset> UserInitEndDate { get; set; }
    
        public Session Session { get; set; }
    }
}
