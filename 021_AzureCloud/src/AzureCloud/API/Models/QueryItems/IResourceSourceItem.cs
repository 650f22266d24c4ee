/*
 * A source item that also names its resource group and gives its id.
 */
namespace AzureCloud.API.Models.QueryItems
{
    public interface IResourceSourceItem : IAzureSourceItem
    {
        string ResourceGroupName { get; }
        string ResourceGroupId { get; }
    }
}
