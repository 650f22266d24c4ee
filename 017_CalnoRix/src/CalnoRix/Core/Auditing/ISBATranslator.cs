namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a script action's id into its name, for the audit log.
    /// </summary>
    public interface ISBATranslator : IAuditValTRanlator
    {
    }
}
