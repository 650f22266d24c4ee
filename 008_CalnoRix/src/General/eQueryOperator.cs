namespace CalnoRix.General
{
    /// <summary>
    /// The operator that opens an LDAP filter: &amp;, | or !; None for a plain condition.
    /// </summary>
    public enum eQueryOperator
    {
        None,
        And,
        Or,
        Not,
    }
}
