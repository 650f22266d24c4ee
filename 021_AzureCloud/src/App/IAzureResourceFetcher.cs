/*
 * Declares the fetches that take a caller-supplied authorization header and return Azure
 * subscriptions, resource groups, locations, or the items found under one source item. The first
 * three return read-only collections. FetchSourceItems also takes a secondary header and returns
 * the AzureResponse together with a mutable list of source items. ClearCache takes no arguments
 * and returns nothing, so its whole effect lies in the implementation.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Services;

namespace App
{
    internal interface IAzureResourceFetcher
    {
        Task<IReadOnlyCollection<Subscription>> FetchSubscriptions(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<ResourceGroup>> FetchResourceGroups(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken);
        Task<IReadOnlyCollection<Location>> FetchLocations(AuthenticationHeaderValue authHeader, CancellationToken cancellationToken);
        Task<(AzureResponse, List<IAzureSourceItem>)> FetchSourceItems(IAzureSourceItem sourceItem, AuthenticationHeaderValue authHeader, AuthenticationHeaderValue secondaryAuthHeader, CancellationToken cancellationToken);

        void ClearCache();
    }
}
