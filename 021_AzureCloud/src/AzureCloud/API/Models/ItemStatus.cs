/*
 * Item validity; Valid is zero and so the default status.
 */
namespace AzureCloud.API.Models
{
    public enum ItemStatus
    {
        Valid,
        Faulty
    }
}
