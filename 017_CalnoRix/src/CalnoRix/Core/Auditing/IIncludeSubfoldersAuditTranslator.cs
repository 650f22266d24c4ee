namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a folder assignment's include-subfolders flag into the text the audit log shows.
    /// </summary>
    public interface IIncludeSubfoldersAuditTranslator : IAuditValTRanlator
    {
    }
}
