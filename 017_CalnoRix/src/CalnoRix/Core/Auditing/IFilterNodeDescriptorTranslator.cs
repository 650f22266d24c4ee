namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a trigger's filter (its filter node descriptor) into readable text, for the audit log.
    /// </summary>
    public interface IFilterNodeDescriptorTranslator : IAuditValTRanlator
    {
    }
}
