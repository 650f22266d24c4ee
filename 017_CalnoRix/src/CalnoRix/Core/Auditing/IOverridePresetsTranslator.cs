namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a folder's override-presets flag into the audit log's inherit text.
    /// </summary>
    public interface IOverridePresetsTranslator : IAuditValTRanlator
    {
    }
}
