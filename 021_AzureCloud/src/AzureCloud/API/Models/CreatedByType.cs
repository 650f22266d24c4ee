/*
 * Creator kinds; Application is zero and so the default value.
 */
namespace AzureCloud.API.Models
{
    public enum CreatedByType
    {
        Application,
        Key,
        ManagedIdentity,
        User
    }
}
