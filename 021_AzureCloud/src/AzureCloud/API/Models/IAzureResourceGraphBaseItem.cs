/*
 * A resource graph item: a base data item plus a settable location.
 */
namespace AzureCloud.API.Models
{
    public interface IAzureResourceGraphBaseItem : AzureBaseDataItem, IIdentifiable
    {
        string Location { get; set; }
    }
}
