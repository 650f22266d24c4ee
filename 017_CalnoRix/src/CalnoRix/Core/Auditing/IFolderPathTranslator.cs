namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a folder's id into the folder's path in the tree, for the audit log.
    /// </summary>
    public interface IFolderPathTranslator : IAuditValTRanlator
    {
    }
}
