/*
 * Anything that exposes a read-only string Id.
 */
namespace AzureCloud.API.Models
{
    public interface IIdentifiable
    {
        string Id { get; }
    }
}
