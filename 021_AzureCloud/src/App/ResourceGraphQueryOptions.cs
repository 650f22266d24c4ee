using System.Linq;
using AzureCloud.API.Models.VirtualMachines;
using AzureCloud.API.Services.Dto;

namespace App
{
    /// <summary>
    /// A Resource Graph query for one item: the item's table limited to its namespaces (resource
    /// types) and, when it names any, its resource groups, over the item's subscription.
    /// </summary>
    public class ResourceGraphQueryOptions : ListOptions
    {
        public ResourceGraphQueryOptions(IResourceGraphSourceItem sourceItem) : base(sourceItem)
        {
            var query = $"{sourceItem.Tablename} | where type in~ ({Quote(sourceItem.Namespaces)})";
            if (sourceItem.ResourceGroups != null && sourceItem.ResourceGroups.Length > 0)
            {
                query += $" | where resourceGroup in~ ({Quote(sourceItem.ResourceGroups)})";
            }

            Body = new ResourceGraphRequestBody
            {
                Query = query,
                Subscriptions = new[] { sourceItem.SubscriptionId },
                Options = new QueryRequestOptions { ResultFormat = "objectArray" },
            };
        }

        public ResourceGraphRequestBody Body { get; }

        private static string Quote(string[] values) => string.Join(", ", values.Select(v => "'" + v.Replace("'", "''") + "'"));
    }
}
