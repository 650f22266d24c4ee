namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a template's id into the template's name, for the audit log.
    /// </summary>
    public interface ITemplateIdTranslator : IAuditValTRanlator
    {
    }
}
