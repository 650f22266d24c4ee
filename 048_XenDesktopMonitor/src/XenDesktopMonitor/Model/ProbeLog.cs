using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeLogs in the schema.
    /// </summary>
    public class ProbeLog
    {
        /// <summary>
        /// Create a new ProbeLog object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="probeStartTime">Initial value of the ProbeStartTime property.</param>
        /// <param name="endPointId">Initial value of the EndPointId property.</param>
        /// <param name="probeLogResult">Initial value of the ProbeLogResult property.</param>
        /// <param name="pendingSessionMapping">Initial value of the PendingSessionMapping property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        public static ProbeLog CreateProbeLog(long ID, global::System.DateTimeOffset probeStartTime, int endPointId, bool probeLogResult, bool pendingSessionMapping, global::System.DateTimeOffset createdDate)
        {
            // EndPointId is required, while RuleId, ApplicationId and SessionKey are nullable and
            // may be filled later.
            ProbeLog probeLog = new ProbeLog();
            probeLog.Id = ID;
            probeLog.ProbeStartTime = probeStartTime;
            probeLog.EndPointId = endPointId;
            // ProbeLogResult is the overall outcome; per stage outcomes live in ProbeResults.
            probeLog.ProbeLogResult = probeLogResult;
            // PendingSessionMapping marks a log whose SessionKey is still to be matched to a
            // session.
            probeLog.PendingSessionMapping = pendingSessionMapping;
            probeLog.CreatedDate = createdDate;
            return probeLog;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property UserName in the schema.
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// There are no comments for Property ProbeStartTime in the schema.
        /// </summary>
        public global::System.DateTimeOffset ProbeStartTime { get; set; }
        /// <summary>
        /// There are no comments for Property EndPointId in the schema.
        /// </summary>
        public int EndPointId { get; set; }
        /// <summary>
        /// There are no comments for Property RuleId in the schema.
        /// </summary>
        public global::System.Nullable<int> RuleId { get; set; }
        /// <summary>
        /// There are no comments for Property ApplicationId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> ApplicationId { get; set; }
        /// <summary>
        /// There are no comments for Property ProbeLogResult in the schema.
        /// </summary>
        public bool ProbeLogResult { get; set; }
        /// <summary>
        /// There are no comments for Property PendingSessionMapping in the schema.
        /// </summary>
        public bool PendingSessionMapping { get; set; }
        /// <summary>
        /// There are no comments for Property SessionKey in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> SessionKey { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// Navigation properties are null unless expanded.
        /// </summary>
        public ProbeEndPoint ProbeEndPoint { get; set; }
        public ProbeRule ProbeRule { get; set; }
        public Session Session { get; set; }
        public Application Application { get; set; }
        public List<ProbeResult> ProbeResults { get; set; }
    }
}
