using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeRuleApplications in the schema.
    /// </summary>
    public class ProbeRuleApplication
    {
        /// <summary>
        /// Create a new ProbeRuleApplication object.
        /// </summary>
        /// <param name="ruleId">Initial value of the RuleId property.</param>
        public static ProbeRuleApplication CreateProbeRuleApplication(int ruleId)
        {
            // Link row between a rule and an application; ApplicationId is nullable and stays
            // unset here.
            ProbeRuleApplication probeRuleApplication = new ProbeRuleApplication();
            probeRuleApplication.RuleId = ruleId;
            return probeRuleApplication;
        }
        /// <summary>
        /// There are no comments for Property RuleId in the schema.
        /// </summary>
        public int RuleId { get; set; }
        /// <summary>
        /// There are no comments for Property ApplicationId in the schema.
        /// </summary>
        public global::System.Nullable<global::System.Guid> ApplicationId { get; set; }
        /// <summary>
        /// Both ends are null unless expanded.
        /// </summary>
        public ProbeRule ProbeRule { get; set; }
        public Application Application { get; set; }
    }
}
