using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for SessionMetrics in the schema.
    /// </summary>
    public class SessionMetrics
    {
        /// <summary>
        /// Create a new SessionMetrics object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="collectedDate">Initial value of the CollectedDate property.</param>
        /// <param name="icaRttMS">Initial value of the IcaRttMS property.</param>
        /// <param name="sessionId">Initial value of the SessionId property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static SessionMetrics CreateSessionMetrics(long ID, global::System.DateTimeOffset collectedDate, int icaRttMS, global::System.Guid sessionId, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // SessionId here is a required Guid, not nullable, so every metric row belongs to a
            // session.
            SessionMetrics sessionMetrics = new SessionMetrics();
            sessionMetrics.Id = ID;
            sessionMetrics.CollectedDate = collectedDate;
            // IcaRttMS is a round trip in whole milliseconds, for example 120 for 0.12 seconds.
            sessionMetrics.IcaRttMS = icaRttMS;
            sessionMetrics.SessionId = sessionId;
            sessionMetrics.CreatedDate = createdDate;
            sessionMetrics.ModifiedDate = modifiedDate;
            return sessionMetrics;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property CollectedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CollectedDate { get; set; }
        /// <summary>
        /// There are no comments for Property IcaRttMS in the schema.
        /// </summary>
        public int IcaRttMS { get; set; }
        /// <summary>
        /// There are no comments for Property SessionId in the schema.
        /// </summary>
        public global::System.Guid SessionId { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Session is null unless expanded.
        /// </summary>
        public Session Session { get; set; }
    }
}
