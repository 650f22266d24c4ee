using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Interfaces;
using AzureCloud.API.Models;
using AzureCloud.API.Models.QueryItems;

namespace AzureCloud.API.Services
{
    /// <summary>
    /// Spreads the requests over the connection's clients: plain requests take the clients in
    /// turn, and a subscription's request goes to the client with the most reads left on that
    /// subscription, as the servers last reported them (a client not yet reported counts as
    /// having all its reads).
    /// </summary>
    public sealed class AuthServicePool : IAccessTokenBalancer
    {
        private readonly IReadOnlyList<IAuthService> _authServices;

        // client id -> subscription id -> reads left
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, int>> _remainingReads =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, int>>(StringComparer.OrdinalIgnoreCase);

        private int _next = -1;

        public AuthServicePool(IReadOnlyCollection<IAuthService> authServices)
        {
            if (authServices == null || authServices.Count == 0)
            {
                throw new ArgumentException("At least one auth service is required.", nameof(authServices));
            }

            _authServices = authServices.ToList();
        }

        public IReadOnlyCollection<ClientRequestLimitInfo> ClientsRequestLimits =>
            _authServices.Select(s => new ClientRequestLimitInfo(
                    s.ClientId,
                    _remainingReads.TryGetValue(s.ClientId, out var reads)
                        ? reads.Select(r => new SubscriptionRequestLimitInfo(r.Key, r.Value)).ToList()
                        : new List<SubscriptionRequestLimitInfo>()))
                .ToList();

        public async Task<IReadOnlyCollection<(string, AuthenticationHeaderValue)>> GetAccessTokens(CancellationToken cancellationToken)
        {
            var tokens = new List<(string, AuthenticationHeaderValue)>();
            foreach (var authService in _authServices)
            {
                tokens.Add((authService.ClientId, await authService.GetAccessToken(cancellationToken).ConfigureAwait(false)));
            }

            return tokens;
        }

        public async Task<(string, AuthenticationHeaderValue)> GetAccessToken(CancellationToken cancellationToken)
        {
            var index = (int)((uint)Interlocked.Increment(ref _next) % (uint)_authServices.Count);
            var authService = _authServices[index];
            return (authService.ClientId, await authService.GetAccessToken(cancellationToken).ConfigureAwait(false));
        }

        public async Task<(string, AuthenticationHeaderValue)> GetAccessToken(string subscriptionId, CancellationToken cancellationToken)
        {
            var authService = _authServices
                .OrderByDescending(s => RemainingReads(s.ClientId, subscriptionId))
                .First();
            return (authService.ClientId, await authService.GetAccessToken(cancellationToken).ConfigureAwait(false));
        }

        public void UpdateRemainingReads(string clientId, string subscriptionId, int remainingReads)
        {
            _remainingReads.GetOrAdd(clientId, _ => new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase))[subscriptionId] = remainingReads;
        }

        public IReadOnlyDictionary<string, RemainingRequestsInfo> GetSubscriptionsRequestLimits(int subscriptionReadsLimit)
        {
            return _remainingReads.Values
                .SelectMany(reads => reads.Keys)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToDictionary(
                    subscriptionId => subscriptionId,
                    subscriptionId => new RemainingRequestsInfo(
                        subscriptionReadsLimit,
                        _authServices.Select(s => new RemainingClientRequestsInfo(s.ClientId, RemainingReads(s.ClientId, subscriptionId, subscriptionReadsLimit))).ToList()),
                    StringComparer.OrdinalIgnoreCase);
        }

        private int RemainingReads(string clientId, string subscriptionId, int notReported = int.MaxValue)
        {
            return subscriptionId != null && _remainingReads.TryGetValue(clientId, out var reads) && reads.TryGetValue(subscriptionId, out var remaining)
                ? remaining
                : notReported;
        }
    }
}
