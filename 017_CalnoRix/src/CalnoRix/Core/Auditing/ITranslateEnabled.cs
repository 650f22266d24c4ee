namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns an audited enabled flag (a number) into "Yes" or "No", for the audit log.
    /// </summary>
    public interface ITranslateEnabled : IAuditValTRanlator
    {
    }
}
