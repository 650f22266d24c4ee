namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns an entity type (a record type) into its name, for the audit log.
    /// </summary>
    public interface IEntityTypeTranslator : IAuditValTRanlator
    {
    }
}
