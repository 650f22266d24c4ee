/*
 * Fetches one Azure REST collection per source item through AllocateItemsAsync and the shared HTTP
 * wrapper, then returns that response along with a list of follow-up source items built from it.
 * Desktops, forecast costs and health records return an empty list. Geo regions give one usages
 * item per region, and host pools give virtual desktop and session host items. Follow-ups are
 * built only when the response is not an error, and each one is added through AddIfAllowedType.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.AzureSPN;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.ExchangeOnlines;
using AzureCloud.API.Models.Groups;
using AzureCloud.API.Models.GroupsBulk;
using AzureCloud.API.Models.GroupsMembership;
using AzureCloud.API.Models.GroupsOwner;
using AzureCloud.API.Models.GroupsOwnerBulk;
using AzureCloud.API.Models.Health;
using AzureCloud.API.Models.Impacts;
using AzureCloud.API.Models.ITimeSeries;
using AzureCloud.API.Models.Licenses;
using AzureCloud.API.Models.ManagedDevices;
using AzureCloud.API.Models.PublicIps;
using AzureCloud.API.Models.ResourceRelationships;
using AzureCloud.API.Models.Resources;
using AzureCloud.API.Models.Roles;
using AzureCloud.API.Models.Subscriptions;
using AzureCloud.API.Models.Subscriptions.SubscriptionSourceItems;
using AzureCloud.API.Models.Users;
using AzureCloud.API.Models.UsersBulk;
using AzureCloud.API.Models.UsersManager;
using AzureCloud.API.Models.Usages;
using AzureCloud.API.Models.VirtualDesktops;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        internal async Task<(AzureResponse response, List<IAzureSourceItem> list)> ListAzureDesktops(AuthenticationHeaderValue accessToken, IAzureSourceItem sourceItem, CancellationToken cancellationToken)
        {
            // The request is handed to AllocateItemsAsync as a delegate, and its AzureResponse
            // becomes the first element of the returned tuple.
            var response = await AllocateItemsAsync(
                sourceItem,
                async () => await _getHttpWrapperActions.GetAzureRestCollection<AzureDesktop>(accessToken, sourceItem.RequestUri, cancellationToken));

            // Desktops have no child items to fetch, so the list is always empty.
            return (response, new List<IAzureSourceItem>() { });
        }

        internal async Task<(AzureResponse response, List<IAzureSourceItem> list)> ListForecastCosts(AuthenticationHeaderValue accessToken, IAzureSourceItem sourceItem, CancellationToken cancellationToken)
        {
            // The cast runs before any request, so a source item of the wrong type throws
            // InvalidCastException without calling the API.
            var forecastItem = (ForecastCostSourceItem)sourceItem;
            var response = await AllocateItemsAsync(
                sourceItem,
                async () => await _getHttpWrapperActions.GetAzureRestCollection<Costs>(accessToken, forecastItem.RequestUri, cancellationToken));

            // The cast to Costs and the Forecast tag happen only on success, so an error response
            // is returned unchanged. The tag marks these results as forecasts, since other cost
            // fetches can produce the same Costs type.
            if (!response.IsError)
            {
                ((Costs)response).CostType = CostType.Forecast;
            }

            return (response, new List<IAzureSourceItem>() { });
        }

        internal async Task<(AzureResponse response, List<IAzureSourceItem> list)> ListGeoRegions(AuthenticationHeaderValue accessToken, IAzureSourceItem sourceItem, CancellationToken cancellationToken)
        {
            // The subscription id is read from the source item, not the response, because each
            // region name must be paired with it.
            var subscriptionId = ((AzureCloud.API.Models.GeoRegions.GeoRegionsSourceItem)sourceItem).SubscriptionId;
            var response = await AllocateItemsAsync(
                sourceItem,
                async () => await _getHttpWrapperActions.GetAzureRestCollection<AzureCloud.API.Models.GeoRegions.GeoRegion>(accessToken, sourceItem.RequestUri, cancellationToken));

            var list = new List<IAzureSourceItem>();
            if (!response.IsError)
            {
                foreach (var item in response.value)
                {
                    // One usages item per region, for example subscription "s1" with regions
                    // "eastus" and "westus" gives two items.
                    AddIfAllowedType(list, new UsagesSourceItem(subscriptionId, item.name));
                }
            }

            return (response, list);
        }

        internal async Task<(AzureResponse response, List<IAzureSourceItem> list)> ListHealthRecords(AuthenticationHeaderValue accessToken, IAzureSourceItem sourceItem, CancellationToken cancellationToken)
        {
            var response = await AllocateItemsAsync(
                sourceItem,
                async () => await _getHttpWrapperActions.GetAzureRestCollection<HealthRecord>(accessToken, sourceItem.RequestUri, cancellationToken));

            // Health records have no follow-up items.
            return (response, new List<IAzureSourceItem>() { });
        }

        internal async Task<(AzureResponse response, List<IAzureSourceItem> list)> ListHostPools(AuthenticationHeaderValue accessToken, IAzureSourceItem sourceItem, CancellationToken cancellationToken)
        {
            // The subscription and resource group come from the source item, because the pool
            // names in the response are paired with them.
            var hostPool = ((AzureCloud.API.Models.HostPools.HostPoolsSourceItem)sourceItem);
            var subscriptionId = hostPool.SubscriptionId;
            var resourceGroup = hostPool.ResourceGroup;
            var response = await AllocateItemsAsync(
                sourceItem,
                async () => await _getHttpWrapperActions.GetAzureRestCollection<AzureCloud.API.Models.HostPools.HostPool>(accessToken, sourceItem.RequestUri, cancellationToken));

            var list = new List<IAzureSourceItem>();
            if (!response.IsError)
            {
                foreach (var item in response.value)
                {
                    // Only names with exactly one '/' produce follow-ups. For example, "a/b" gives
                    // vm[0]="a" and vm[1]="b", while "a" or "a/b/c" is skipped silently.
                    var vm = item.name.Split('/');
                    if (vm.Length == 2)
                    {
                        // Both items take the same four values, so each qualifying pool adds up to
                        // two entries.
                        AddIfAllowedType(list, new VirtualDesktopsFileItem(subscriptionId, resourceGroup, vm[0], vm[1]));
                        AddIfAllowedType(list, new SessionHostsSourceItem(subscriptionId, resourceGroup, vm[0], vm[1]));
                    }
                }
            }

            return (response, list);
        }
    }
}
