/*
 * Three credential options stored as int, with None as value 0, the enum's default.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum AlternativeCredentialsType : int
    {
        None,
        AlternativeCredentials,
        NetworkOnlyCredentials
    }
}
