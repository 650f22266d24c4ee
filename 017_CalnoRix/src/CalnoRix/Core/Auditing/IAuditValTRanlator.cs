namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a stored configuration value into the text that the audit log shows for it.
    /// </summary>
    public interface IAuditValTRanlator
    {
        object GetVal(object val);

        object GetVal(object val, object instance);
    }
}
