using System;

namespace cuAttributes
{
    /// <summary>
    /// Marks a string member that is put into LDAP queries, so its value must not carry filter syntax.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class LDAPQueryTextAttribute : Attribute
    {
    }
}
