using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeEndPoints in the schema.
    /// </summary>
    public class ProbeEndPoint
    {
        /// <summary>
        /// Create a new ProbeEndPoint object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="lastActivity">Initial value of the LastActivity property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static ProbeEndPoint CreateProbeEndPoint(int ID, global::System.DateTimeOffset lastActivity, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // Id is an int here, while probe logs and results use long ids.
            ProbeEndPoint probeEndPoint = new ProbeEndPoint();
            probeEndPoint.Id = ID;
            // LastActivity is required and records the most recent time the endpoint was seen.
            probeEndPoint.LastActivity = lastActivity;
            probeEndPoint.CreatedDate = createdDate;
            probeEndPoint.ModifiedDate = modifiedDate;
            return probeEndPoint;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// There are no comments for Property ClientAddress in the schema.
        /// </summary>
        public string ClientAddress { get; set; }
        /// <summary>
        /// There are no comments for Property ClientName in the schema.
        /// </summary>
        public string ClientName { get; set; }
        /// <summary>
        /// There are no comments for Property Version in the schema.
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// There are no comments for Property LastActivity in the schema.
        /// </summary>
        public global::System.DateTimeOffset LastActivity { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// Both lists are null when not loaded; ProbeLogs refer back by EndPointId.
        /// </summary>
        public List<ProbeRuleEndPoint> ProbeRuleEndpoints { get; set; }
        public List<ProbeLog> ProbeLogs { get; set; }
    }
}
