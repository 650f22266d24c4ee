/*
 * Cloud credential kinds; ServicePrincipal is 0, the default value.
 */
namespace ZalriVio.Common.Enums
{
    public enum CloudCredentialType
    {
        ServicePrincipal,
        UserAssignedMI
    }
}
