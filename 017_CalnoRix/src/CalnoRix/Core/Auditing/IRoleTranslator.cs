namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a security role's id into the role's name, for the audit log.
    /// </summary>
    public interface IRoleTranslator : IAuditValTRanlator
    {
    }
}
