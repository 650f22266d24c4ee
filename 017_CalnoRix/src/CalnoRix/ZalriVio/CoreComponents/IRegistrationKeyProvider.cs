/*
 * Declares one operation that produces a registration key string for a given organization
 * identifier.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public interface IRegistrationKeyProvider
    {
        string GenerateRegistrationKey(string organizationId);
    }
}
