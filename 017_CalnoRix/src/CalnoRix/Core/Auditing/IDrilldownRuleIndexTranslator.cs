namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a drill-down rule's stored priority into its rank among the rules of its table and
    /// card type, for the audit log.
    /// </summary>
    public interface IDrilldownRuleIndexTranslator : IAuditValTRanlator
    {
    }
}
