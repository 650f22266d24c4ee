/*
 * Lists a subscription's resource groups and locations from the Azure management API. Each public
 * fetch method resolves the subscription id, lists the items under a subscription path with
 * GetAllResources, then walks that list in batches of five. Each batch's items are fetched at the
 * same time through getResource, and the batch waits for all of them. AzureResponse.FromJson then
 * turns each response into typed models. HttpRequestException is logged and rethrown, while
 * KeyNotFoundException is logged and replaced by a new one whose message is the method name.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.ResourceGroups;
using AzureCloud.API.Models.Locations;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using log4net.Core;

namespace App;

internal partial class AzureResourceCatalog : IAzureResourceFetcher
{
    /// <summary>
    /// Returns a list of resource groups for a specified subscription
    /// </summary>
    /// <param name="authorization">Access token used to authentication</param>
    /// <param name="cancellationToken">Token to cancel operation</param>
    /// <returns>List of ResourceGroups</returns>
    public async Task<IReadOnlyCollection<ResourceGroup>> FetchResourceGroups(AuthenticationHeaderValue authorization, CancellationToken cancellationToken)
    {
        string method = nameof( FetchResourceGroups );
        logger.Info( MethodBeginMessage( method ), MyLoggerName );
        List< ResourceGroup > allGroups;

        try {
            // The subscription id is awaited inline, so the GetSubscriptionId call finishes before
            // the resource group list is requested.
            string path = $"subscriptions/{await GetSubscriptionId(authorization, cancellationToken)}/resourcegroups";
            IReadOnlyCollection<AzureSourceItem> azureGroups = await GetAllResources(path, authorization, cancellationToken);

            allGroups = new List<ResourceGroup>();
            // remainder counts the items not yet sent. If the list is empty, the loop never runs
            // and an empty list is returned.
            int remainder = azureGroups.Count;
            int step = 5;
            int from = 0;

            // Only one batch of at most five requests is in flight at a time. For 12 groups the
            // batches are items 0–4, 5–9 and 10–11, and remainder goes 12, 7, 2, then -3, which
            // ends the loop.
            while ( remainder > 0 )
            {
                IReadOnlyCollection<ResourceGroup> temp = await GetListOfGroups( authorization, azureGroups.Skip( from ).Take( step ), cancellationToken );
                allGroups.AddRange( temp );

                from = from + step;
                remainder = azureGroups.Count - from;
            }

            return allGroups;
        } finally {
            logger.Trace( "Exiting method: `{0}`", MyLoggerName );
        }
    }

    /// <summary>
    /// Sends one request per item in the batch, all at the same time, and flattens the results into
    /// a single list of ResourceGroup.
    /// </summary>
    private async Task<IReadOnlyCollection<ResourceGroup>> GetListOfGroups(AuthenticationHeaderValue authorization, IEnumerable<AzureSourceItem> azureGroups, CancellationToken cancellationToken)
    {
        List<Task<(AzureResponse response, List<IAzureSourceItem> groups)>>? tasks = null;

        string method = nameof(GetListOfGroups);
            try {
                logger.Debug(string.Format("Number of Azure `{0}` Objects: `{1}`", "azureGroups", azureGroups.Count()), MyLoggerName);
                // ToList starts every getResource call now, before WhenAll, so the requests
                // overlap instead of running one after another.
                tasks = azureGroups.Select(x => getResource(x, authorization, cancellationToken)).ToList();
                // WhenAll returns results in the same order as the input items. If any request
                // fails, the whole batch fails here.
                IReadOnlyCollection<(AzureResponse response, List<IAzureSourceItem> groups)> temp = await Task.WhenAll(tasks);

                // Each response is converted together with the one item it was fetched for, and
                // the result is cast to List<ResourceGroup>. That cast depends on FromJson
                // returning that type for resource group responses.
                List<ResourceGroup> groups = temp.Select(x => x.response.FromJson(x.groups)).SelectMany(x => (List<ResourceGroup>)x).ToList();
                return groups.ToList()!;
            } catch ( HttpRequestException ) {
                logger.Warn(FailureToGatherMessage("list of Resource Groups" ), MyLoggerName);
                throw;
            } catch ( KeyNotFoundException ) {
                logger.Warn(_criticError, MyLoggerName);
                _exceptionLogger.LogException("Critical:  ", new KeyNotFoundException(method));

                throw new KeyNotFoundException(method);
            }
            finally{
                logger.Trace("Exiting method: `{0}`", MyLoggerName);
            }
    }

    /// <summary>
    /// Returns a list of resource locations for a specified subscription
    /// </summary>
    /// <param name="authorization">Access token used to authentication</param>
    /// <param name="cancellationToken">Token to cancel operation</param>
    /// <returns>List of Locations</returns>
    public async Task<IReadOnlyCollection<Location>> FetchLocations( AuthenticationHeaderValue authorization, CancellationToken cancellationToken ) {
        string method = nameof( FetchLocations );
        logger.Info( MethodBeginMessage( method ), MyLoggerName );
        List< Location > allLocations;

        try {
            string path = $"subscriptions/{await GetSubscriptionId( authorization, cancellationToken )}/locations";
            IReadOnlyCollection< AzureSourceItem > azureGroups = await GetAllResources( path, authorization, cancellationToken );

            int remainder = azureGroups.Count;
            int step = 5;
            int from = 0;

            allLocations = new List< Location >();
            // This loop uses the same five-item batching as FetchResourceGroups, so requests for
            // locations are limited in the same way.
            while ( remainder > 0 ) {
                IReadOnlyCollection< Location > temp = await GetListOfLocations( authorization, azureGroups.Skip( from ).Take( step ), cancellationToken );
                allLocations.AddRange( temp );

                from    = from + step;

                remainder = azureGroups.Count - from;
            };

            return allLocations;
        } finally {
            logger.Trace( "Exiting method: `{0}`", MyLoggerName );
        }
    }

    /// <summary>
    /// Works like GetListOfGroups, but casts each converted response to List&lt;Location&gt;.
    /// </summary>
    private async Task<IReadOnlyCollection<Location>> GetListOfLocations(AuthenticationHeaderValue authorization, IEnumerable<AzureSourceItem> azureGroups, CancellationToken cancellationToken)
    {
        List<Task<(AzureResponse response, List<IAzureSourceItem> groups)>>? tasks = null;

        string method = nameof(GetListOfLocations);

            try {
                logger.Debug(string.Format("Number of Azure `{0}` Objects: `{1}`", "azureGroups", azureGroups.Count()), MyLoggerName);
                tasks = azureGroups.Select(x => getResource(x, authorization, cancellationToken)).ToList();
                IReadOnlyCollection<(AzureResponse response, List<IAzureSourceItem> groups)> temp = await Task.WhenAll(tasks);

                // Each FromJson result must be a List<Location>, or this cast throws.
                List<Location> groups = temp.Select(x => x.response.FromJson(x.groups)).SelectMany(x => (List<Location>)x).ToList();

                return groups.ToList()!;
            } catch ( HttpRequestException ) {
                logger.Warn( FailureToGatherMessage( "list of Locations" ), MyLoggerName );
                throw;
            } catch ( KeyNotFoundException ) {
                logger.Warn( _criticError, MyLoggerName );
                _exceptionLogger.LogException( $"Critical:  ", new KeyNotFoundException( method ) );

                throw new KeyNotFoundException( method );
            } finally {
                logger.Trace( "Exiting method: `{0}`", MyLoggerName );
            }
        }


        /// <summary>
        /// Empties the collection held in this field. This affects only what the class keeps in
        /// that field and sends no request.
        /// </summary>
        public void ClearCache()
            => c03a5b705f35a26354d4eeaa29e719a58.Clear();

        private async Task<(AzureResponse response, List<IAzureSourceItem> groups)> getResource(IAzureSourceItem azureResource, AuthenticationHeaderValue authorization, CancellationToken cancellationToken)
        {
            // The item's Id is appended directly to the management host. This assumes the Id is a
            // path beginning with a slash.
            string response = await getResourceData($"https://management.azure.com{azureResource.Id}", authorization);
            // The raw JSON for the single resource is deserialized into AzureResponse.
            AzureResponse? azureGroup = JsonConvert.DeserializeObject<AzureResponse>(response);

            // The response is paired with a one-element list holding the source item, which is
            // what FromJson receives later.
            return (azureGroup, new List<IAzureSourceItem> { azureResource })!;
        }
}
