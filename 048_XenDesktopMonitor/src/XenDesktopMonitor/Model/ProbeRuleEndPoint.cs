namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeRuleEndpoints in the schema.
    /// </summary>
    public class ProbeRuleEndPoint
    {
        /// <summary>
        /// Create a new ProbeRuleEndPoint object.
        /// </summary>
        /// <param name="ruleId">Initial value of the RuleId property.</param>
        /// <param name="endPointId">Initial value of the EndPointId property.</param>
        public static ProbeRuleEndPoint CreateProbeRuleEndPoint(int ruleId, int endPointId)
        {
            // Link row between a rule and an endpoint; the pair of ids identifies it.
            ProbeRuleEndPoint probeRuleEndpoint = new ProbeRuleEndPoint();
            probeRuleEndpoint.RuleId = ruleId;
            probeRuleEndpoint.EndPointId = endPointId;
            return probeRuleEndpoint;
        }
        /// <summary>
        /// There are no comments for Property RuleId in the schema.
        /// </summary>
        public int RuleId { get; set; }
        /// <summary>
        /// There are no comments for Property EndPointId in the schema.
        /// </summary>
        public int EndPointId { get; set; }
        /// <summary>
        /// Both ends are null unless expanded.
        /// </summary>
        public ProbeRule ProbeRule { get; set; }
        public ProbeEndPoint ProbeEndPoint { get; set; }
    }
}
