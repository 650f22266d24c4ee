namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns an incident schedule's id into its name, for the audit log.
    /// </summary>
    public interface IScheduleTranslator : IAuditValTRanlator
    {
    }
}
