using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using AzureCloud.API.Interfaces;

namespace App
{
    /// <summary>
    /// Counts the management API's requests while started: successful and failed ones, and each
    /// by the source item type and client that the request names (see ResourceHttpService).
    /// Start begins a new count.
    /// </summary>
    internal sealed class RequestCounterMessageHandler : DelegatingHandler, IRequestCounter
    {
        internal const string SourceItemTypeProperty = "AzureSourceItemType";
        internal const string ClientIdProperty = "AzureClientId";

        private readonly ConcurrentDictionary<Type, long> _sourceItemRequests = new ConcurrentDictionary<Type, long>();
        private readonly ConcurrentDictionary<string, long> _clientRequests = new ConcurrentDictionary<string, long>();
        private long _successfulRequests;
        private long _failedRequests;
        private volatile bool _counting;

        public long SuccessfulRequests => Interlocked.Read(ref _successfulRequests);

        public long FailedRequests => Interlocked.Read(ref _failedRequests);

        public IReadOnlyCollection<KeyValuePair<Type, long>> AzureSourceItemRequests => _sourceItemRequests.ToList();

        public IReadOnlyCollection<KeyValuePair<string, long>> AzureClientsRequests => _clientRequests.ToList();

        public void Start()
        {
            Interlocked.Exchange(ref _successfulRequests, 0);
            Interlocked.Exchange(ref _failedRequests, 0);
            _sourceItemRequests.Clear();
            _clientRequests.Clear();
            _counting = true;
        }

        public void Stop() => _counting = false;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = null;
            try
            {
                response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
                return response;
            }
            finally
            {
                if (_counting)
                {
                    if (response?.IsSuccessStatusCode == true)
                    {
                        Interlocked.Increment(ref _successfulRequests);
                    }
                    else
                    {
                        Interlocked.Increment(ref _failedRequests);
                    }

                    if (request.Properties.TryGetValue(SourceItemTypeProperty, out var type) && type is Type sourceItemType)
                    {
                        _sourceItemRequests.AddOrUpdate(sourceItemType, 1, (_, n) => n + 1);
                    }

                    if (request.Properties.TryGetValue(ClientIdProperty, out var client) && client is string clientId)
                    {
                        _clientRequests.AddOrUpdate(clientId, 1, (_, n) => n + 1);
                    }
                }
            }
        }
    }
}
