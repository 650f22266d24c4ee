/*
 * Maps usage records to names keyed by Guid under NamedRule values, or to summaries limited to
 * retrievable ids under MatchRule values.
 */
using AzureCloud.API.Models;
using System.Collections.Generic;

namespace App
{
    internal interface IResourceLookup
    {
        Dictionary<System.Guid, string> GetNamesById(IEnumerable<UsageRecord> items, params NamedRule[] dataTypes);
        List<ResourceSummaries.Summary> GetItemsByIds(IEnumerable<UsageRecord> items, IEnumerable<System.Guid> azureRetrievableItemsIds, params MatchRule[] dataTypes);
    }
}
