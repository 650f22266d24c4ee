/*
 * Declares an empty tenant category class that has no members or behavior.
 */
namespace AzureCloud.API.Models.Tenant
{
    public class TenantCategory
    {
    }
}
