/*
 * Azure identity kinds with implicit values 0 to 2.
 */
namespace ZalriVio.Common.Enums
{
    public enum AzureIdentityType
    {
        ServicePrincipal,
        UserAssignedMI,
        SystemAssignedMI
    }
}
