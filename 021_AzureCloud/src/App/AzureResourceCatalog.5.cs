/*
 * Each nested context class holds a loader, an auth header, a source item and a cancellation
 * token, so that one parameterless method can ask the Azure API for one kind of resource scoped to
 * that source item. GetRequestedSourceItemAndProcessorAsync first awaits retryJitter for the
 * item's data type, then runs the fetcher registered for that data type and stamps the returned
 * response with the item's key and type name. GetCostAsync builds an annual-cost context and hands
 * its fetch method to AllocateItemsAsync. UserSessionFetchContext can also fill a session's email
 * from a shared cache, falling back to the Graph API and then storing the result in the cache.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Models;
using AzureCloud.API.Models.AzureApplications;
using AzureCloud.API.Models.AzureDesktops;
using AzureCloud.API.Models.Budgets;
using AzureCloud.API.Models.Costs;
using AzureCloud.API.Models.Costs.CostSourceItems;
using AzureCloud.API.Models.Locations;
using AzureCloud.API.Models.SessionHosts;
using AzureCloud.API.Models.UserSessions;
using AzureCloud.API.Models.Workspaces;

namespace App
{
    internal partial class AzureResourceCatalog : IAzureResourceFetcher
    {
        private sealed partial class PendingFetchContext
        {
            /// <summary>
            /// Builds ListOptions from SourceItem and requests workspaces with AuthHeader,
            /// returning the API task without awaiting it.
            /// </summary>
            internal Task<AzureBaseSimpleCollectionResponse<Workspace>> FetchWorkspaces()
            {
                return Loader.azureApi.GetWorkspaces(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        /// <summary>
        /// All four fields must be assigned before FetchSessionHosts runs; a null Loader fails when
        /// the method dereferences it.
        /// </summary>
        private sealed class SessionHostFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<SessionHost>> FetchSessionHosts()
            {
                return Loader.azureApi.GetSessionHosts(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        private sealed class UserSessionFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;
            /// <summary>
            /// This header is used only for the Graph lookup in ResolveUserEmailAsync, while
            /// AuthHeader goes to the Azure API listing.
            /// </summary>
            public AuthenticationHeaderValue UserAuthHeader;

            internal Task<AzureBaseSimpleCollectionResponse<UserSession>> FetchUserSessions()
            {
                return Loader.azureApi.GetUserSessions(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }

            /// <summary>
            /// Fills userEmail on the given session in place, keyed by its userPrincipalName.
            /// </summary>
            internal async Task ResolveUserEmailAsync(UserSession userSession)
            {
                // A cached value that is null, empty or whitespace does not count as a hit, so the
                // Graph call is made again for that name.
                if (Loader.cache.TryGetValue(userSession.properties.userPrincipalName, out var email))
                {
                    if (!string.IsNullOrWhiteSpace(email))
                    {
                        userSession.properties.userEmail = email;
                        return;
                    }
                }

                var properties = userSession.properties;

                // If this call throws, the exception propagates, userEmail keeps its old value and
                // the cache is left unchanged.
                properties.userEmail = await Loader.graphApi.RequestAccessToken(UserAuthHeader, userSession.properties.userPrincipalName, CancellationToken);

                // The update delegate ignores the existing value and writes the new email, so the
                // latest lookup wins; a blank result is stored but will be retried on the next
                // call.
                Loader.cache.AddOrUpdate(userSession.properties.userPrincipalName, userSession.properties.userEmail, (k, c) => userSession.properties.userEmail);
            }
        }

        /// <summary>
        /// Same shape as the other contexts; the fields must be set before the fetch method is
        /// used.
        /// </summary>
        private sealed class ApplicationFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<AzureApplication>> FetchApplications()
            {
                return Loader.azureApi.GetAzureApplications(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        private sealed class DesktopFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<AzureDesktop>> FetchDesktops()
            {
                return Loader.azureApi.GetAzureDesktops(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        private sealed class BudgetFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<Budget>> FetchBudgets()
            {
                return Loader.azureApi.GetBudgets(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        private sealed class LocationFetchContext
        {
            public AzureResourceCatalog Loader;
            public AuthenticationHeaderValue AuthHeader;
            public IAzureSourceItem SourceItem;
            public CancellationToken CancellationToken;

            internal Task<AzureBaseSimpleCollectionResponse<Location>> FetchLocations()
            {
                return Loader.azureApi.GetLocations(AuthHeader, new ListOptions(SourceItem), CancellationToken);
            }
        }

        public async Task<(AzureResponse, List<IAzureSourceItem>)> GetRequestedSourceItemAndProcessorAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue graphApiAuthHeader, AuthenticationHeaderValue azureApiAuthHeader, CancellationToken cancellationToken)
        {
            // Awaited before the fetch, so any delay or check that ProcessDataType applies for
            // this data type happens before the request is sent.
            await retryJitter.ProcessDataType(sourceItem.DataType, cancellationToken);

            // The fetcher is chosen by the item's DataType and receives both headers, leaving each
            // fetcher to decide which header it uses.
            var getAzureResponse = await fetchers[sourceItem.DataType](sourceItem, graphApiAuthHeader, azureApiAuthHeader, cancellationToken);
            // The key and type name are written after the fetch, so they replace anything the
            // fetcher set and let callers match the response to its source item.
            getAzureResponse.Item1.Key = sourceItem.GetKey();
            getAzureResponse.Item1.SourceTypeName = sourceItem.TypeName;

            return getAzureResponse;
        }

        public async Task<(AzureResponse, List<IAzureSourceItem>)> GetCostAsync(IAzureSourceItem sourceItem, AuthenticationHeaderValue authHeader, CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException if sourceItem is not an AnnualCostSourceItem.
            var costContext = new AnnualCostFetchContext
            {
                Loader = this,
                AuthHeader = authHeader,
                CancellationToken = cancellationToken,
                CostItem = (AnnualCostSourceItem)sourceItem
            };

            // The context's method is passed as a delegate, so AllocateItemsAsync decides when the
            // cost request is made.
            var costResponse = await AllocateItemsAsync<Costs>(sourceItem, costContext.FetchAnnualCosts);

            // CostType is set only on success, so error responses keep their existing value.
            if (!costResponse.IsError)
            {
                costResponse.CostType = CostType.Annual;
            }

            // The returned list is always empty.
            return (costResponse, new List<IAzureSourceItem>());
        }
    }
}
