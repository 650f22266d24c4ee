/*
 * Holds a log-on metric row keyed by a long Id and tied to a session by SessionKey, with a factory
 * that sets only those two values.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class LogOnMetric
    {
        #region Model

        /// <summary>
        /// Creates an instance of LogOnMetric class.
        /// </summary>
        public static global::Cloud.Obrotro.Monitor.Model.LogOnMetric CreateLogOnMetric(long @ID, global::System.Guid @sessionKey)
        {
            global::Cloud.Obrotro.Monitor.Model.LogOnMetric logOnMetric = new global::Cloud.Obrotro.Monitor.Model.LogOnMetric();
            logOnMetric.Id = @ID;
            logOnMetric.SessionKey = @sessionKey;
            return logOnMetric;
        }

        public long Id { get; set; }

        public global::System.Guid SessionKey { get; set; }

        /// <summary>
        /// Both user-init dates stay null after the factory, and nothing here requires the end date
        /// to follow the start date.
        /// </summary>
        public global::System.DateTimeOffset? UserInitStartDate { get; set; }

        public global::System.DateTimeOffset? UserInitEndDate { get; set; }

        public global::Cloud.Obrotro.Monitor.Model.Session Session { get; set; }

        #endregion
    }
}
