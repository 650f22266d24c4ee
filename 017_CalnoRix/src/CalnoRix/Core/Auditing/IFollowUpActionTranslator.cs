namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a trigger action's follow-up action into its name, for the audit log.
    /// </summary>
    public interface IFollowUpActionTranslator : IAuditValTRanlator
    {
    }
}
