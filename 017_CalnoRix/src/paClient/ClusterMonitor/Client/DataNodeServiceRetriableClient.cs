/*
 * Wraps a remote data node service proxy so that each call is retried when it fails with
 * ObjectDisposedException. Before each retry, the proxy is replaced with a new one from the client
 * getter. The synchronous members use RetryPolicy and the task-returning members use
 * AsyncRetryPolicy. Both share one mutable Client property, so a proxy swapped during one call is
 * also used by all later calls on this instance.
 */
using ZalriVio.ClusterMonitor;
using static ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode;
using log4net;
using Polly;
using Polly.Retry;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using System;
using System.IO;
using System.Threading.Tasks;

namespace paClient.ClusterMonitor.Client
{
	internal class DataNodeServiceRetriableClient : IDataNodeService, INodeQueryProvider, IKeepAlive
	{
		public DataNodeServiceRetriableClient(SafeClientGetter getter)
		{
			this.ClientGetter = (getter ?? throw new ArgumentNullException("getter"));
			// The first proxy is fetched with false; the retry handlers later pass true when they
			// fetch a replacement.
			this.Client = getter.TryGetClient<IDataNodeService>(false).Proxy;
		}

		/// <summary>
		/// Each call lambda reads this property when it runs, not when it is created, so a retry
		/// picks up the proxy assigned by OnRetry or OnRetryAsync.
		/// </summary>
		private IDataNodeService Client
		{
			get;
			set;
		}

		private SafeClientGetter ClientGetter
		{
			get;
		}

		/// <summary>
		/// Each read builds a new policy. The policy handles only ObjectDisposedException and
		/// allows 3 retries, so there are at most 4 attempts. Other exceptions, and the fourth
		/// failure, reach the caller.
		/// </summary>
		private RetryPolicy RetryPolicy
		{
			get
			{
				return Policy.Handle<ObjectDisposedException>().Retry(3, new Action<Exception, int>(this.OnRetry));
			}
		}

		/// <summary>
		/// The async twin of RetryPolicy. It retries both when the call throws and when the
		/// returned task faults with ObjectDisposedException, and it uses the same limit of 3
		/// retries.
		/// </summary>
		private AsyncRetryPolicy AsyncRetryPolicy
		{
			get
			{
				return Policy.Handle<ObjectDisposedException>().RetryAsync(3, new Action<Exception, int>(this.OnRetryAsync));
			}
		}

		public Task<PartitionQueryResult> Query(QueryParams q)
		{
			Func<Task<PartitionQueryResult>> action = () => this.Client.Query(q);
			// The action is passed as a factory so that every attempt calls Query again on the
			// current proxy instead of re-awaiting a task that has already failed.
			return this.AsyncRetryPolicy.ExecuteAsync<PartitionQueryResult>(action);
		}

		public Task<GetPagesResponse> GetPages(GetPagesRequest request)
		{
			Func<Task<GetPagesResponse>> action = () => this.Client.GetPages(request);
			return this.AsyncRetryPolicy.ExecuteAsync<GetPagesResponse>(action);
		}

		public Task<CollectQueryDataResponse> CollectQueryData(CollectQueryDataRequest req)
		{
			Func<Task<CollectQueryDataResponse>> action = () => this.Client.CollectQueryData(req);
			return this.AsyncRetryPolicy.ExecuteAsync<CollectQueryDataResponse>(action);
		}

		public Task ClearPartition(string id)
		{
			Func<Task> action = () => this.Client.ClearPartition(id);
			return this.AsyncRetryPolicy.ExecuteAsync(action);
		}

		public void TryRefreshCache(PrincipleContext user)
		{
			Action action = delegate()
			{
				this.Client.TryRefreshCache(user);
			};
			// The synchronous members follow the same pattern as the async ones, but they block
			// the calling thread while retrying.
			this.RetryPolicy.Execute(action);
		}

		public Stream ReadQueryResults(string dataFilePath)
		{
			Func<Stream> action = () => this.Client.ReadQueryResults(dataFilePath);
			// Only a failure while the stream is being opened is retried; errors while the caller
			// reads the returned stream are not covered.
			return this.RetryPolicy.Execute<Stream>(action);
		}

		public void ClearQueryResults(string dataFilePath)
		{
			Action action = delegate()
			{
				this.Client.ClearQueryResults(dataFilePath);
			};
			this.RetryPolicy.Execute(action);
		}

		public CreateObservableResponse CreateObservable(CreateObservableRequest req)
		{
			Func<CreateObservableResponse> action = () => this.Client.CreateObservable(req);
			return this.RetryPolicy.Execute<CreateObservableResponse>(action);
		}

		public GetObservableUpdatesResponse PullUpdates(GetObservableUpdatesRequest req)
		{
			Func<GetObservableUpdatesResponse> action = () => this.Client.PullUpdates(req);
			return this.RetryPolicy.Execute<GetObservableUpdatesResponse>(action);
		}

		public void RemoveObservable(RemoveObservableRequest req)
		{
			Action action = delegate()
			{
				this.Client.RemoveObservable(req);
			};
			this.RetryPolicy.Execute(action);
		}

		public RemoteQueryResponse RemoteQuery(RemoteQueryRequest req, bool isFromInspector = false)
		{
			Func<RemoteQueryResponse> action = () => this.Client.RemoteQuery(req, isFromInspector);
			return this.RetryPolicy.Execute<RemoteQueryResponse>(action);
		}

		public void SendAck()
		{
		}

		/// <summary>
		/// Runs before each synchronous retry. It logs the attempt number (1 to 3) with the
		/// exception, then swaps in a new proxy for the next attempt.
		/// </summary>
		private void OnRetry(Exception ex, int retryAttempt)
		{
			DataNodeServiceRetriableClient.Log.Warn(string.Format("event_name=DataNodeServiceActionFault retry_attempt={0}", retryAttempt), ex);
			this.Client = this.ClientGetter.TryGetClient<IDataNodeService>(true).Proxy;
		}

		/// <summary>
		/// Same work as OnRetry, but for the async policy; it also runs before the retried call
		/// starts.
		/// </summary>
		private void OnRetryAsync(Exception ex, int retryAttempt)
		{
			DataNodeServiceRetriableClient.Log.Warn(string.Format("event_name=DataNodeServiceActionFault retry_attempt={0}", retryAttempt), ex);
			this.Client = this.ClientGetter.TryGetClient<IDataNodeService>(true).Proxy;
		}

		private static readonly ILog Log = LogManager.GetLogger("DataNodeServiceRetriableClient");
	}
}
