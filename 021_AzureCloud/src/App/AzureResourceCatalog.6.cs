/*
 * Fetches application groups, applications, budgets and costs from the Azure API and returns each
 * result with a list of follow-up source items to query next. Each fetcher casts the incoming
 * source item to its concrete type, runs its API call through AllocateItemsAsync, and on success
 * copies context such as subscription and resource group names onto the returned models.
 * Application groups yield child ApplicationsSourceItem and DesktopsSourceItem entries, filtered
 * by AddIfAllowedType, while the other fetchers return an empty list. AllocateItemsAsync stamps
 * the source item with options.EndTime on every execution, and as the last valid result only when
 * the response is not an error.
 */
using AzureCloud.API.Models;
using AzureCloud.API.Models.ApplicationGroups;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.Budgets;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace App
{
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {

        private async Task<(AzureResponse, List<IAzureSourceItem>)> GetApplicationGroups(AuthenticationHeaderValue authenticationHeaderValue, IAzureSourceItem azureSourceItem, CancellationToken cancellationToken)
        {

            // The cast throws InvalidCastException for any other source item type, so the caller
            // must only route ApplicationGroupsSourceItem instances here.
            ApplicationGroupsSourceItem applicationGroupsSourceItem = (ApplicationGroupsSourceItem)azureSourceItem;
            string subscriptionId = applicationGroupsSourceItem.SubscriptionId;
            string resourceGroupName = applicationGroupsSourceItem.ResourceGroupName;

            AzureBaseSimpleCollectionResponse<ApplicationGroup> applicationGroups = await AllocateItemsAsync(azureSourceItem, () => azureApi.GetApplicationGroups(authenticationHeaderValue, new ListOptions(azureSourceItem), cancellationToken));

            List<IAzureSourceItem> applications = new List<IAzureSourceItem>();

            if (applicationGroups.IsError == false)
            {
                string subscriptionName = applicationGroupsSourceItem.SubscriptionName;
                foreach (ApplicationGroup applicationGroup in applicationGroups.value)
                {
                    applicationGroup.ResourceGroupName = resourceGroupName;
                    applicationGroup.SubscriptionName = subscriptionName;
                    // Keeps the last segment of the ARM path as the name, so a path ending in
                    // "/hostPools/pool1" gives "pool1"; a null path gives null through the ?.
                    // operator.
                    string hostPoolName = applicationGroup.properties.hostPoolArmPath?.Split('/').Last();
                    string workspaceName = applicationGroup.properties.workspaceArmPath?.Split('/').Last();
                    // Each group can produce two child items, one to list its applications and one
                    // for its desktops; AddIfAllowedType decides whether each is kept.
                    AddIfAllowedType(applications, new ApplicationsSourceItem(subscriptionId, subscriptionName, resourceGroupName, applicationGroup.Id, applicationGroup.name, hostPoolName, workspaceName, applicationGroup.location));
                    AddIfAllowedType(applications, new DesktopsSourceItem(subscriptionId, resourceGroupName, applicationGroup.name));
                }
            }

            // On an error response the child list is still empty, so no follow-up queries are
            // queued for a failed group listing.
            return (applicationGroups, applications);
        }

        private async Task<(AzureResponse, List<IAzureSourceItem>)> GetApplications(AuthenticationHeaderValue authenticationHeaderValue, IAzureSourceItem azureSourceItem, CancellationToken cancellationToken)
        {

            ApplicationsSourceItem applicationsSourceItem = (ApplicationsSourceItem)azureSourceItem;
            string resourceGroupName = applicationsSourceItem.ResourceGroupName;
            string applicationGroupName = applicationsSourceItem.ApplicationGroupName;

            AzureBaseSimpleCollectionResponse<AzureApplication> applications = await AllocateItemsAsync(azureSourceItem, () => azureApi.GetAzureApplications(authenticationHeaderValue, new ListOptions(azureSourceItem), cancellationToken));
            if (applications.IsError == false)
            {
                string subscriptionName = applicationsSourceItem.SubscriptionName;
                string applicationGroupId = applicationsSourceItem.ApplicationGroupId;
                // The API's application records lack this context, so it is copied from the parent
                // source item that GetApplicationGroups built, including the host pool and
                // workspace names taken from the ARM paths.
                foreach (AzureApplication application in applications.value)
                {
                    application.HostPoolName = applicationsSourceItem.HostPoolName;
                    application.Location = applicationsSourceItem.Location;
                    application.ResourceGroupName = resourceGroupName;
                    application.SubscriptionName = subscriptionName;
                    application.WorkspaceName = applicationsSourceItem.WorkspaceName;
                    application.ApplicationGroupId = applicationGroupId;
                    application.ApplicationGroupName = applicationGroupName;
                }
            }
            // Applications are leaf items and queue no further source items.
            return (applications, new List<IAzureSourceItem>());
        }

        private async Task<(AzureResponse, List<IAzureSourceItem>)> GetBudgets(AuthenticationHeaderValue authenticationHeaderValue, IAzureSourceItem azureSourceItem, CancellationToken cancellationToken)
        {
            AzureBaseSimpleCollectionResponse<Budget> budgets = await AllocateItemsAsync(azureSourceItem, () => azureApi.GetBudgets(authenticationHeaderValue, new ListOptions(azureSourceItem), cancellationToken));

            // The budget response is returned as is, with no extra fields set and no follow-up
            // items.
            return (budgets, new List<IAzureSourceItem>());
        }

        private async Task<(AzureResponse, List<IAzureSourceItem>)> GetCosts(AuthenticationHeaderValue authenticationHeaderValue, IAzureSourceItem azureSourceItem, CancellationToken cancellationToken)
        {
            BaseCostSourceItem costSourceItem = (BaseCostSourceItem)azureSourceItem;
            // Unlike the list fetchers, costs are queried with CostQueryOptions built from the
            // cost source item rather than ListOptions.
            Costs costs = await AllocateItemsAsync(azureSourceItem, () => azureApi.GetCosts(authenticationHeaderValue, new CostQueryOptions(costSourceItem), cancellationToken));
            if (costs.IsError == false)
            {
                // CostType is set only on success; an error response keeps whatever value it
                // already had.
                costs.CostType = CostType.Default;
            }
            return (costs, new List<IAzureSourceItem>());
        }

        /// <summary>
        /// Wraps one API call so timestamps are recorded the same way for every fetcher; the call
        /// is passed as a lambda so it runs inside the try block. The result is returned unchanged,
        /// and any exception propagates after the finally block runs.
        /// </summary>
        private async Task<T> AllocateItemsAsync<T>(IAzureSourceItem azureSourceItem, Func<Task<T>> execute) where T : AzureResponse
        {
            try
            {
                T data = await execute();
                if (data.IsError == false)
                {
                    // The valid-result stamp advances only on success, so after a failure it keeps
                    // its earlier value while the execution stamp moves forward.
                    azureSourceItem.LastValidResultTimeStamp = options.EndTime.DateTime;
                }
                return data;
            }
            finally
            {
                // Runs in finally, so the execution stamp is set even when the query throws or
                // returns an error. It shares options.EndTime with the valid stamp, so a
                // successful run leaves both stamps equal.
                azureSourceItem.LastExecutionTimeStamp = options.EndTime.DateTime;
            }
        }
    }
}
