namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a proxy type into its name, for the audit log.
    /// </summary>
    public interface IProxyTypeToText : IAuditValTRanlator
    {
    }
}
