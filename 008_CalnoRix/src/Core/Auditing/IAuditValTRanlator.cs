namespace CalnoRix.Core.Auditing
{
    /// <summary>
    /// Turns a stored value into the text an audit entry shows for it.
    /// </summary>
    public interface IAuditValTRanlator
    {
        object GetVal(object val);

        /// <summary>
        /// The same, for a value read from the given object.
        /// </summary>
        object GetVal(object val, object instance);
    }
}
