namespace UserManagement.DataContracts.cuAttributes
{
    /// <summary>
    /// The same mark as global::cuAttributes.LDAPQueryTextAttribute, under the name the contracts of the
    /// store, incidents and private-cloud parts import.
    /// </summary>
    public class LDAPQueryTextAttribute : global::cuAttributes.LDAPQueryTextAttribute
    {
    }
}
