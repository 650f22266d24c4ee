/*
 * Declares a provider class with a parameterless constructor and no other members.
 */
namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    public class ConsoleLicenseRestrictionsOperationsProvider
    {
        public ConsoleLicenseRestrictionsOperationsProvider() { }
    }
}
