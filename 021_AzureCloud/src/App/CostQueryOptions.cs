using AzureCloud.API.Models.Costs.CostSourceItems;

namespace App
{
    /// <summary>
    /// A cost query: the item's path and the query body it built.
    /// </summary>
    public class CostQueryOptions : ListOptions
    {
        public CostQueryOptions(BaseCostSourceItem sourceItem) : base(sourceItem)
        {
            Body = sourceItem.RequestBody;
        }

        public string Body { get; }
    }
}
