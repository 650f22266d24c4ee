/*
 * Store kinds stored as ushort, with None as the zero default.
 */
namespace CalnoRix.ZalriVio.Store
{
    public enum RepositoryType : ushort
    {
        None = 0,
        CloudStore = 1,
        OrganizationStore = 2,
        PersonalStore = 3
    }
}
