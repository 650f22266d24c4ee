/*
 * Hands out authorization headers, each paired with a string, either for any client or for a given
 * subscription. It keeps remaining-read counts per client and subscription, which callers report
 * through UpdateRemainingReads.
 */
using AzureCloud.API.Models.QueryItems;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace AzureCloud.API.Interfaces
{
    public interface IAccessTokenBalancer
    {
        IReadOnlyCollection<ClientRequestLimitInfo> ClientsRequestLimits { get; }
        
        Task<IReadOnlyCollection<(string, AuthenticationHeaderValue)>> GetAccessTokens(
            CancellationToken cancellationToken);

        Task<(string, AuthenticationHeaderValue)> GetAccessToken(CancellationToken cancellationToken);

        Task<(string, AuthenticationHeaderValue)> GetAccessToken(
            string subscriptionId,
            CancellationToken cancellationToken);

        void UpdateRemainingReads(
            string clientId,
            string subscriptionId,
            int remainingReads);

        /// <summary>
        /// The read limit is passed on each call rather than held by the balancer; the result is
        /// keyed by string.
        /// </summary>
        IReadOnlyDictionary<string, Models.RemainingRequestsInfo> GetSubscriptionsRequestLimits(
          int subscriptionReadsLimit);
    }
}
