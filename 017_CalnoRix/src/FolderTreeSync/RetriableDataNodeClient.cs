/*
 * Forwards data node service calls to a proxy and retries each forwarded call up to three more
 * times when it throws ObjectDisposedException, swapping in a newly obtained proxy before each
 * retry. Task-returning members go through the async policy and the rest through the synchronous
 * one; both policies overwrite the shared Client property.
 */
using ZalriVio.ClusterMonitor;
using static ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode;
using log4net;
using Polly;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System;
using System.IO;
using System.Threading.Tasks;

namespace FolderTreeSync
{
    internal class RetriableDataNodeClient : IDataNodeService, INodeQueryProvider, IKeepAlive
    {
        private static readonly ILog log = LogManager.GetLogger("DataNodeServiceRetriableClient");
        /// <summary>
        /// Replaced by either retry callback, so each call reads it at the moment of each attempt
        /// rather than capturing it once.
        /// </summary>
        private IDataNodeService Client { get; set; }
        private SafeClientGetter ClientGetter { get; }

        /// <summary>
        /// Built afresh on each access; Retry(3) allows four attempts in total, after which the
        /// exception propagates, as does any other exception type at once.
        /// </summary>
        private Polly.Retry.RetryPolicy RetryPolicy =>
            Policy.Handle<ObjectDisposedException>().Retry(3, (exception, counter) =>
            {
                log.Warn($"event_name=DataNodeServiceActionFault retry_attempt={counter}", exception);
                Client = ClientGetter.TryGetClient<IDataNodeService>(true).Proxy;
            });

        /// <summary>
        /// Same rules as the synchronous policy, applied to exceptions thrown by the call or by its
        /// Task.
        /// </summary>
        private Polly.Retry.AsyncRetryPolicy AsyncRetryPolicy =>
            Policy.Handle<ObjectDisposedException>().RetryAsync(3, (exception, counter) =>
            {
                log.Warn($"event_name=DataNodeServiceActionFault retry_attempt={counter}", exception);
                Client = ClientGetter.TryGetClient<IDataNodeService>(true).Proxy;
            });

        public RetriableDataNodeClient(SafeClientGetter getter)
        {
            ClientGetter = getter ?? throw new ArgumentNullException(nameof(getter));
            // The first proxy is requested with false, while the retry callbacks request theirs
            // with true.
            Client = getter.TryGetClient<IDataNodeService>(false).Proxy;
        }

        public Task<PartitionQueryResult> Query(QueryParams q)
        {
            // The lambda reads Client on every attempt, so a retry runs against the proxy set by
            // the callback.
            return AsyncRetryPolicy.ExecuteAsync(() => Client.Query(q));
        }

        public Task<GetPagesResponse> GetPages(GetPagesRequest request)
        {
            return AsyncRetryPolicy.ExecuteAsync(() => Client.GetPages(request));
        }

        public Task<CollectQueryDataResponse> CollectQueryData(CollectQueryDataRequest req)
        {
            return AsyncRetryPolicy.ExecuteAsync(() => Client.CollectQueryData(req));
        }

        public Task ClearPartition(string id)
        {
            return AsyncRetryPolicy.ExecuteAsync(() => Client.ClearPartition(id));
        }

        public void TryRefreshCache(PrincipleContext user)
        {
            RetryPolicy.Execute(() => Client.TryRefreshCache(user));
        }

        public Stream ReadQueryResults(string dataFilePath)
        {
            return RetryPolicy.Execute(() => Client.ReadQueryResults(dataFilePath));
        }

        public void ClearQueryResults(string dataFilePath)
        {
            RetryPolicy.Execute(() => Client.ClearQueryResults(dataFilePath));
        }

        public CreateObservableResponse CreateObservable(CreateObservableRequest req)
        {
            return RetryPolicy.Execute(() => Client.CreateObservable(req));
        }

        public GetObservableUpdatesResponse PullUpdates(GetObservableUpdatesRequest req)
        {
            return RetryPolicy.Execute(() => Client.PullUpdates(req));
        }

        public void RemoveObservable(RemoveObservableRequest req)
        {
            RetryPolicy.Execute(() => Client.RemoveObservable(req));
        }

        public RemoteQueryResponse RemoteQuery(RemoteQueryRequest req, bool isFromInspector = false)
        {
            return RetryPolicy.Execute(() => Client.RemoteQuery(req, isFromInspector));
        }

        /// <summary>
        /// Makes no remote call and bypasses the retry policy.
        /// </summary>
        public void SendAck()
        {
        }
    }
}
