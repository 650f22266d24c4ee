namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a stored credentials id into the credentials' name, for the audit log.
    /// </summary>
    public interface ICredentialsTranslator : IAuditValTRanlator
    {
    }
}
