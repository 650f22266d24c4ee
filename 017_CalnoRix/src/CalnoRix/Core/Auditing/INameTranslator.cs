namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a permission entry's name into the name of the script or folder it stands for, for the audit log.
    /// </summary>
    public interface INameTranslator : IAuditValTRanlator
    {
    }
}
