/*
 * Two-value mode separating offline from online configuration.
 */
namespace UserManagement.DataContracts.Organization
{
    public enum ConfigurationMode
    {
        Offline,
        Online
    }
}
