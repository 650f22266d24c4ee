using System;
using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeRules in the schema.
    /// </summary>
    public class ProbeRule
    {
        /// <summary>
        /// Create a new ProbeRule object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="executionTime">Initial value of the ExecutionTime property.</param>
        /// <param name="lifecycleState">Initial value of the LifecycleState property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        /// <param name="modifiedDate">Initial value of the ModifiedDate property.</param>
        public static ProbeRule CreateProbeRule(int ID, global::System.DateTimeOffset executionTime, int lifecycleState, global::System.DateTimeOffset createdDate, global::System.DateTimeOffset modifiedDate)
        {
            // ExecutionTime and LifecycleState are required; Name, Description and EmailAddress
            // may be null.
            ProbeRule probeRule = new ProbeRule();
            probeRule.Id = ID;
            probeRule.ExecutionTime = executionTime;
            probeRule.LifecycleState = lifecycleState;
            probeRule.CreatedDate = createdDate;
            probeRule.ModifiedDate = modifiedDate;
            return probeRule;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// There are no comments for Property Description in the schema.
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// There are no comments for Property ExecutionTime in the schema.
        /// </summary>
        public global::System.DateTimeOffset ExecutionTime { get; set; }
        /// <summary>
        /// There are no comments for Property EmailAddress in the schema.
        /// </summary>
        public string EmailAddress { get; set; }
        /// <summary>
        /// There are no comments for Property LifecycleState in the schema.
        /// </summary>
        public int LifecycleState { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// There are no comments for Property ModifiedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// The three lists are null when not loaded.
        /// </summary>
        public List<ProbeRuleEndPoint> ProbeRuleEndpoints { get; set; }
        public List<ProbeRuleApplication> ProbeRuleApplications { get; set; }
        public List<ProbeLog> ProbeLogs { get; set; }
    }
}
