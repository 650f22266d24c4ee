namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a monitor cluster site's id into the site's name, for the audit log.
    /// </summary>
    public interface ISiteNameTranslator : IAuditValTRanlator
    {
    }
}
