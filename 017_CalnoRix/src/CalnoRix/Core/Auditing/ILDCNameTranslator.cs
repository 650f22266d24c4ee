namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a Linux data collector connection's id into its name, for the audit log.
    /// </summary>
    public interface ILDCNameTranslator : IAuditValTRanlator
    {
    }
}
