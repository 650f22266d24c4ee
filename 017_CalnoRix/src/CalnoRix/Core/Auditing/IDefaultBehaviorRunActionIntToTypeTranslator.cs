namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns the virtual expert's stored default run action (a number) into its name, for the
    /// audit log.
    /// </summary>
    public interface IDefaultBehaviorRunActionIntToTypeTranslator : IAuditValTRanlator
    {
    }
}
