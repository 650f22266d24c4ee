namespace CalnoRix.General
{
    /// <summary>
    /// The comparison of an LDAP filter condition: =, /// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.lt;/// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.gt;, /// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.lt;, /// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.lt;=, /// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.gt; or /// The comparison of an LDAP filter condition: =, ~=, &lt;, &lt;=, &gt; or &gt;=.gt;=.
    /// </summary>
    public enum eComparationEnum
    {
        None,
        Equals,
        NotEquals,
        Smaller,
        SmallerOrEquals,
        Grater,
        GraterOrEquals,
    }
}
