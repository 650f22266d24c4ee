using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using ClusterGateway;
using ClusterGateway.Model;
using ClusterGateway.ResultCache;
using ClusterGateway.Search;
using ProtosMessages;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	/// <summary>
	/// Represents a continual query instance that is currently running.
	/// </summary>
	public partial class ContinualQuery<TQuery, TRecord> : IContinualQuery<TRecord>, IRunner, IContinualQueryInfo, IDisposable
	{
		#region Protected data members
		private readonly ILogger _query_logger;
		private readonly IDriverIDResolver<string> _driverIdProvider;
		
		private string _ownerDriverId;

		private readonly ContinualQueryData<TQuery, TRecord> _data;

		private readonly IDynamicNodeScaler _dynamicNodeScaler;

		/// <summary>
		/// Used to stop query execution on nodes that are removed from the cluster.
		/// </summary>
		private readonly IContinualPartitionFactory<TQuery, TRecord> _continualPartitionFactory;

		private readonly Func<Task<QueryResult<TRecord>>> _query;

		/// <summary>
		/// Used to monitor node changes in cluster.
		/// </summary>
		private readonly IClusterStateMonitor _clusterStateMonitor;

		/// <summary>
		/// This class monitors TTL expiration and update the status accordingly.
		/// </summary>
		private readonly IExpirationTimer _expirationTimer;

		/// <summary>
		/// Invoked on query expiration.
		/// </summary>
		private readonly Action _onExpiration;

		/// <summary>
		/// Indicates whether query was started.
		/// </summary>
		private bool _started;

		/// <summary>
		/// Protect the start of a query execution
		/// </summary>
		private readonly object _startLocker = new object();

		/// <summary>
		/// Protect the access to the expiration timer and stopwatch
		/// </summary>
		private readonly object _timerStopwatchLocker = new object();

		/// <summary>
		/// The starting point of the query
		/// Used for diagnostics only
		/// </summary>
		private readonly Stopwatch _durationStopwatch = new Stopwatch();

		/// <summary>
		/// Handle query result building.
		/// </summary>
		private readonly IResultBuilder<TRecord> _resultBuilder;

		/// <summary>
		/// Protect the access to the owner driver id
		/// </summary>
		private readonly object _ownerDriverIdLocker = new object();
		
		/// <summary>
		/// The query results are online limit the Full query state to commit once.
		/// It is needed after the UpdateQueryResultInfo was executed, but the GetResult ask for before UpdateQueryResultInfo finished.
		/// </summary>
		private volatile bool _processQueryResultInfoFinished;

		/// <summary>
		/// The TaskCompletionSource is used to set the tcs Task completed when all nodes in the driver node storage are updated.
		/// </summary>
		private readonly TaskCompletionSource<object> _fullResultTcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

		#endregion
		
		#region Constructor

		/// <summary>
		/// C'tor
		/// </summary>
		/// <param name="data"></param>
		/// <param name="dynamicNodeScaler"></param>
		/// <param name="continualPartitionFactory"></param>
		/// <param name="query"></param>
		/// <param name="expirationTimer"></param>
		/// <param name="onExpiration"></param>
		/// <param name="clusterStateMonitor"></param>
		/// <param name="resultBuilder"></param>
		/// <param name="driverIdProvider"></param>
		/// <param name="queryLogger"></param>
		public ContinualQuery(ContinualQueryData<TQuery, TRecord> data,
			IDynamicNodeScaler dynamicNodeScaler,
			IContinualPartitionFactory<TQuery, TRecord> continualPartitionFactory,
			Func<Task<QueryResult<TRecord>>> query,
			IExpirationTimer expirationTimer,
			Action onExpiration,
			IClusterStateMonitor clusterStateMonitor,
			IResultBuilder<TRecord> resultBuilder,
			IDriverIDResolver<string> driverIdProvider,
			ILogger queryLogger = null)
		{
			// Without an injected logger, a default QueryLogger named "ContinualQuery" is used.
			_query_logger = queryLogger ?? new QueryLogger(LogManager.GetLogger("ContinualQuery"), false);
			_data = data;
			_dynamicNodeScaler = dynamicNodeScaler;
			_continualPartitionFactory = continualPartitionFactory;
			// Only query and onExpiration are checked for null. The other dependencies are used
			// directly, and RegisterToNodesEvents will throw if the node scaler or the cluster
			// monitor is missing.
			_query = query ?? throw new ArgumentNullException(nameof(query));
			_expirationTimer = expirationTimer;
			_onExpiration = onExpiration ?? throw new ArgumentNullException(nameof(onExpiration));
			_clusterStateMonitor = clusterStateMonitor;
			_resultBuilder = resultBuilder;
			_driverIdProvider = driverIdProvider;


			// Register continual node management to node events.
			RegisterToNodesEvents();


			_query_logger.Debug($"function=ctor id={ID} query_id={LogicalQueryID} " +
								$"_data.NodesCount={_data.NodesCount} _data.TotalNodesIDs.Count={_data.TotalNodesIDs.Count}");
		}

		#endregion

		#region Public properties

		/// <summary>
		/// The request query id
		/// </summary>
		public string ID => _data.QueryID;

		/// <summary>
		/// The total nodes count (number of nodes that will executed the query)
		/// </summary>
		public ConcurrentDictionary<string, byte> TotalNodesIDs => _data.TotalNodesIDs;
		
		/// <summary>
		/// The nodes on which the query failed to initialize
		/// </summary>
		public ConcurrentDictionary<string, byte> FailedNodes => _data.FailedNodesIDs;

		/// <summary>
		/// The query logical ID
		/// </summary>
		public string LogicalQueryID => _data.LogicalQueryID;

		/// <summary>
		/// The time query started to run
		/// </summary>
		public DateTime? StartTime
		{
			get => _data.StartTime;
			set => _data.StartTime = value;
		}

		/// <summary>
		/// The expected time timeout should occur
		/// </summary>
		public DateTime? ExpectedEndTime
		{
			get
			{
				lock (_timerStopwatchLocker)
				{
					return _expirationTimer.NextElapsedTime;
				}
			}
		}

		/// <summary>
		/// The Driver ID the query is created in
		/// </summary>
		public string DriverID => _data.DriverID;

		/// <summary>
		/// The query partition ID
		/// </summary>
		public string PartitionID => _data.PartitionID;

		/// <summary>
		/// The driver that owns the query and runs it.
		/// Is based on the Driver Id that got the GetResults request from the management console (MC)
		/// In a case it was changed by the Driver service discovery load balancing, explicitly.
		/// Access is thread-safe
		/// </summary>
		public string OwnerDriverID
		{
			get
			{
				lock (_ownerDriverIdLocker)
				{
					return _ownerDriverId;
				}
			}
			private set
			{
				lock (_ownerDriverIdLocker)
				{
					_ownerDriverId = value;
				}
			}
		}

		/// <summary>
		/// The query TTL
		/// </summary>
		public TimeSpan QueryTtl
		{
			get
			{
				lock (_timerStopwatchLocker)
				{
					return TimeSpan.FromMilliseconds(_expirationTimer.Interval);
				}
			}
		}

		/// <summary>
		/// Gets the query stopwatch
		/// </summary>
		public TimeSpan Duration => _durationStopwatch.Elapsed;

		/// <summary>
		/// Gets the query state
		/// </summary>
		public StateEnum State
		{
			get
			{
				if (!_started)
				{
					return StateEnum.Created;
				}

				// After Stop the stopwatch is halted and State becomes Stopped. Because Created is
				// checked first and _started is never reset, a stopped query never reports Created
				// again.
				if (!_durationStopwatch.IsRunning)
				{
					return StateEnum.Stopped;
				}

				return StateEnum.Running;
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Registers to node events.
		/// </summary>
		private void RegisterToNodesEvents()
		{
			// Register actions to remove/start query on node added/removed
			_dynamicNodeScaler.NodeInitFailed += _dynamicNodeScaler_NodeInitFailed;
			_dynamicNodeScaler.NodeInitSucceeded += _dynamicNodeScaler_NodeInitSucceeded;

			_clusterStateMonitor.NodeAdded += NodeAdded_EventHandler;
			_clusterStateMonitor.NodeRemoved += NodeRemoved_EventHandler;
		}

		private void _dynamicNodeScaler_NodeInitFailed(string nodeId)
		{
			_query_logger.Warn($"function=ContinualQuery._dynamicNodeScaler_NodeInitFailed id={ID} query_id={LogicalQueryID} node_id={nodeId}");
			// A node whose start failed is recorded in FailedNodes, which BuildResult receives to
			// mark partial data.
			FailedNodes.TryAdd(nodeId, 0);
			_query_logger.VerboseEvent("NodeInitFailed",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("node_id", (object)nodeId));
		}

		private void _dynamicNodeScaler_NodeInitSucceeded(string nodeId)
		{
			// A node that started successfully joins the running set, and NodeAdded_EventHandler
			// then skips it on later add events.
			_data.UnionRunningQueryNodes(nodeId);
			_query_logger.VerboseEvent("NodeInitSucceeded",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("node_id", (object)nodeId));
		}

		/// <summary>
		/// Handles Node removed event.
		/// </summary>
		/// <param name="dbEventArgs"></param>
		private void NodeRemoved_EventHandler(IRecordEventArgs dbEventArgs)
		{
			var info = new NodeDataAccessor(dbEventArgs.Record);
			_query_logger.Debug($"function=ContinualQuery.NodeRemoved_EventHandler id={ID} query_id={LogicalQueryID} node_id={info.Name}");
			_query_logger.VerboseEvent("NodeRemoved",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("node_id", (object)info.Name));

			// Updates the node count
			_data.RemoveNodes(info.Name);

			// Close the query on the removed node.
			_dynamicNodeScaler.StopQueryOnNodes(info.Name);
		}

		/// <summary>
		/// Handles Node added event.
		/// </summary>
		/// <param name="dbEventArgs"></param>
		private void NodeAdded_EventHandler(IRecordEventArgs dbEventArgs)
		{
			var info = new NodeDataAccessor(dbEventArgs.Record);
			_query_logger.Debug($"function=ContinualQuery.NodeAdded_EventHandler id={ID} query_id={LogicalQueryID} node_id={info.Name}");
			
			bool isStartedQuery = false;

			// If the query on this node is not already been executed - execute it
			if (!_data.RunningNodesIDs.ContainsKey(info.Name))
			{
				_dynamicNodeScaler.RunQueryOnNodes(info.Name);
				_query_logger.Debug($"function=ContinualQuery.NodeAdded_EventHandler id={ID} query_id={LogicalQueryID} node_id={info.Name} started query");
				isStartedQuery = true;
			}

			_query_logger.VerboseEvent("NodeAdded",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("node_id", (object)info.Name),
				Tuple.Create("is_started_query", (object)isStartedQuery.ToString()));
		}

		/// <summary>
		/// Extend the query by the time property.
		/// </summary>
		private void ExtendTtl()
		{
			_query_logger.Debug($"function=ContinualQuery.ExtendTtl id={ID} query_id={LogicalQueryID}");
			// Extends query expiration
			lock (_timerStopwatchLocker)
			{
				// Each GetResult restarts the TTL, so a query expires only after a full interval
				// with no pulls.
				_expirationTimer.Restart();
			}
		}

		/// <summary>
		/// Gets the whole result set.
		/// </summary>
		/// <param name="requestId">The request ID</param>
		/// <param name="firstResultDelay">Time to wait for first results available</param>
		/// <returns>The whole result set.</returns>
		public SerializableQueryResult<TRecord> GetResult(string requestId, int firstResultDelay = 0)
		{
			_query_logger.Debug($"function=ContinualQuery.GetResult id={ID} query_id={LogicalQueryID} request_id={requestId} " +
				$"OwnerDriverID={OwnerDriverID} firstResultDelay={firstResultDelay}");

			// Extend query expiration
			ExtendTtl();

			var sw = Stopwatch.StartNew();
			// This blocks the calling thread for up to firstResultDelay milliseconds. With the
			// default of 0, Task.Delay(0) completes at once, so the result is returned without
			// waiting and isFullData is true only if the full data had already arrived.
			bool isFullData = WaitForFullData(requestId, firstResultDelay).GetAwaiter().GetResult();
			var waitingTimeInMilliseconds = sw.ElapsedMilliseconds;
			
			sw.Restart();

			SerializableQueryResult<TRecord> serializedQueryResult;
			// The owner check comes after the wait, so a new owner reported by
			// UpdateQueryResultInfo while the wait was in progress is still used to decide where
			// the request goes.
			if (IsNeedToGetResultFromAnotherDriver())
			{
				serializedQueryResult = GetLatestDataFromOwnerDriver(requestId, firstResultDelay);
			}
			else
			{
				// The missingNodes of the result are sent back to RunQueryOnNodes. A node that was
				// down when the query was launched gets another start attempt on each pull that
				// reports it as missing.
				serializedQueryResult = BuildResultSortedData();
				// Ensure query is re-launched if node was unavailable when ContinualQueryManager attempted to launch it again
				_dynamicNodeScaler.RunQueryOnNodes(serializedQueryResult.PartialDataWarning?.missingNodes);
			}

			_query_logger.VerboseEvent("GetResult",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("requestId", (object)requestId),
				Tuple.Create("owner_driver_id", (object)OwnerDriverID),
				Tuple.Create("duration", (object)sw.ElapsedMilliseconds),
				Tuple.Create("result_size", (object)serializedQueryResult?.Data?.Length ?? "null"),
				Tuple.Create("waiting_duration", (object)waitingTimeInMilliseconds),
				Tuple.Create("is_full_data", (object)isFullData.ToString()),
				Tuple.Create("first_result_delay", (object)firstResultDelay));
			return serializedQueryResult;
		}

		/// <summary>
		/// Returns if the queries owner driver id is not the current driver,
		/// </summary>
		/// <returns>Whether the request should be redirected to another driver</returns>
		private bool IsNeedToGetResultFromAnotherDriver() => 
			!string.IsNullOrWhiteSpace(OwnerDriverID) && OwnerDriverID != DriverID;

		private SerializableQueryResult<TRecord> GetLatestDataFromOwnerDriver(string requestId, int firstResultDelay)
		{
			// This call blocks until the owner driver replies. ConfigureAwait(false) keeps the
			// continuation off any captured context.
			return _continualPartitionFactory.GetContinualQueryPartitionClient(OwnerDriverID)
				.GetLatestDataAsync(LogicalQueryID, requestId, firstResultDelay).ConfigureAwait(false).GetAwaiter().GetResult();
		}
		
		/// <summary>
		/// Build the serialized query result that will be returned to the MC
		/// serializing the data is CPU intensive and is done every MC pull.
		/// </summary>
		/// <returns>The serialized query result</returns>
		private SerializableQueryResult<TRecord> BuildResultSortedData()
		{
			_query_logger.Debug($"function=ContinualQuery.BuildResultSortedData id={ID} query_id={LogicalQueryID} " +
								$"NodesCount={_data.NodesCount} " +
								$"QueryCache={_data.QueryCache} state=started");

			SerializableQueryResult<TRecord> serializedQueryResult = _resultBuilder.BuildResult<TQuery>(_data, TotalNodesIDs.Keys, FailedNodes.Keys);

			_query_logger.Debug($"function=ContinualQuery.BuildResultSortedData id={ID} query_id={LogicalQueryID} " +
								$"NodesCount={_data.NodesCount} " +
								$"QueryCache={_data.QueryCache} serializedQueryResult.Data.Length={serializedQueryResult.Data.Length} state=finished");

			return serializedQueryResult;
		}

		/// <summary>
		/// Updates the  _totalNodesCount, _runningNodeIDs, _initializedQueryNodeIDs properties according the profiling_infos.
		/// Used to update some configuration after the profile_infos arrived with the query result.
		/// </summary>
		public void UpdateQueryResultInfo(QueryResult<TRecord> queryResult, out string[] initializedNodes, out string[] notInitializedNodes)
		{
			_query_logger.Debug($"function=UpdateQueryResultInfo id={ID} query_id={LogicalQueryID}");

			initializedNodes = null;
			notInitializedNodes = null;

			_data.Stats = queryResult.Stats;

			// May return a different driver id than the request driver id, if the request driver id instance was removed
			// from the registry (due to restart for example).
			if (queryResult.OwnerDriverID != null)
			{
				// UpdateNewOwnerAsync finishes synchronously, so leaving the returned task
				// un-awaited loses nothing except its bool result.
				UpdateNewOwnerAsync(queryResult.OwnerDriverID);
			}
			else if (queryResult.ProfilingInfos != null)
			{
				_query_logger.Debug($"function=UpdateQueryResultInfo id={ID} query_id={LogicalQueryID} profiling_infos");
				// A node counts as initialized only when its profiling info has no Error. Nodes
				// with an error are retried below through RunQueryOnNodes.
				initializedNodes = queryResult.ProfilingInfos.Where(profilingInfo => profilingInfo.Error == null).Select(profilingInfo => profilingInfo.NodeId).ToArray();
				_data.UnionRunningQueryNodes(initializedNodes);
				
				_query_logger.Debug($"function=UpdateQueryResultInfo id={ID} query_id={LogicalQueryID} initializedNodes={string.Join(",", initializedNodes ?? Array.Empty<string>())}");
				
				notInitializedNodes = queryResult.ProfilingInfos.Where(profilingInfo => profilingInfo.Error != null).Select(profilingInfo => profilingInfo.NodeId).ToArray();
				// Run the query on new nodes, after it was initialized.
				_dynamicNodeScaler.RunQueryOnNodes(notInitializedNodes);
				if (notInitializedNodes.Length > 0) 
					_query_logger.Debug($"function=UpdateQueryResultInfo id={ID} query_id={LogicalQueryID} notInitializedNodes={string.Join(",", notInitializedNodes ?? Array.Empty<string>())}");
			}

			// Allow the future GetResults to wait for the query result
			_processQueryResultInfoFinished = true;
		}

		public void UpdateResult(string queryResultPartitionId, IPartitionResult<TRecord> queryResult)
		{
			// Stop this query loop on the node that has just finished to run it.
			_dynamicNodeScaler.StopQueryOnNodes(queryResultPartitionId);

			_data.UpdateResult(queryResultPartitionId, queryResult);

			bool isFullData = IsFullDataAvailable();

			if (isFullData)
			{
				// This is the same lock that WaitForFullData uses while building its waiting task.
				// TrySetResult makes repeated full-data completions harmless.
				lock (_timerStopwatchLocker)
				{
					// Complete the full data task.
					// This will cause the GetAllResults calls for this continuous query to continue.
					_fullResultTcs.TrySetResult(null);
				}
			}
			_query_logger.VerboseEvent("UpdateResult",
				Tuple.Create("logical_query_id", (object)LogicalQueryID),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("partition_id", (object)queryResultPartitionId),
				Tuple.Create("count", (object)queryResult.Count),
				Tuple.Create("is_full_data", (object)isFullData.ToString()));
		}

		/// <summary>
		/// Gets a value indicating whether the full data in the cache is completed.
		/// _processQueryResultInfoFinished is used to prevent another thread returns before the first has completed, too early, calls QueryNodes before the query has been started
		/// </summary>
		/// <returns>bool</returns>
		private bool IsFullDataAvailable()
		{
			// Without this flag, a result delivered before UpdateQueryResultInfo set the flag
			// could match a node total that is not yet final and complete the tcs too early. The
			// volatile write at the end of UpdateQueryResultInfo is what makes the flag visible to
			// other threads.
			if (_processQueryResultInfoFinished)
			{
				// Completion needs an exact count match. For example, with 3 entries in
				// TotalNodesIDs, the tcs is completed only when NodesCount reaches 3. A total that
				// grows later through UpdateInitializedPartitions does not undo a tcs that is
				// already completed.
				if (_data.NodesCount == TotalNodesIDs.Count)
				{
					_query_logger.Debug(
						$"function=IsFullDataAvailable id={ID} query_id={LogicalQueryID} Nodes count has reached the total nodes count and UpdateQueryResultInfo finished. " +
						$"NodesCount={_data.NodesCount} TotalNodesIDs.Count={TotalNodesIDs.Count}");
					return true;
				}
			}

			return false;
		}

		public void UpdateInitializedPartitions(string[] initializedPartitionsIDs)
		{
			_query_logger.Debug($"function=ContinualQuery.UpdateInitializedPartitions id={ID} query_id={LogicalQueryID} initializedPartitionsIDs.Length={initializedPartitionsIDs.Length}");
			// TryAdd ignores IDs that are already present, so a repeated ID does not change the
			// total that IsFullDataAvailable compares against. A null array throws when its Length
			// is logged.
			initializedPartitionsIDs.ForEach(nodeId => TotalNodesIDs.TryAdd(nodeId, 0));
		}

		/// <summary>
		/// Stop running query.
		/// </summary>
		/// <param name="requestId">The request ID</param>
		/// <param name="cancellationToken">token that may be used to cancel stop execution</param>
		/// <param name="isSelfExpired"></param>
		public Task Stop(string requestId, CancellationToken cancellationToken, bool isSelfExpired)
		{
			_query_logger.Debug($"function=ContinualQuery.Stop id={ID} query_id={LogicalQueryID} isExpired={isSelfExpired} started");
			// closeQueryTasks stays null when another driver owns the query, so only the owning
			// driver sends close requests to the nodes and the wait further down is skipped.
			Task[] closeQueryTasks = null;
			var sw = Stopwatch.StartNew();
			try
			{
				// Send close query to all query nodes.
				if (string.IsNullOrWhiteSpace(OwnerDriverID)) // Only if current driver owns the query
				{
					closeQueryTasks = TotalNodesIDs
						.Select(nodeId => StopRunningQueryAsync(LogicalQueryID, nodeId.Key, requestId))
						.ToArray();
				}
				
				_dynamicNodeScaler.Stop();

				// Stop the running stopwatch.
				_durationStopwatch.Stop();

				// Unregister from node events
				UnRegisterNodesEvents();

				// Dispose runs before the close tasks are awaited, so the timer is released and
				// the cache entries are removed while the close requests may still be in flight.
				// Waiting first would delay the cleanup until every node replies or the token is
				// cancelled.
				Dispose();

				if (closeQueryTasks != null)
				{
					// The close tasks never fault, because StopRunningQueryAsync catches and logs
					// its own exceptions. Only cancelling the token can make this wait throw
					// OperationCanceledException, and the finally block still logs the stop when
					// that happens.
					Task.WaitAll(closeQueryTasks, cancellationToken);
				}
			}
			finally
			{
				_query_logger.VerboseEvent("QueryStopped",
					Tuple.Create("logical_query_id", (object)LogicalQueryID),
					Tuple.Create("requestId", (object)requestId),
					Tuple.Create("query_id", (object)ID),
					Tuple.Create("is_expired", (object)isSelfExpired),
					Tuple.Create("duration", (object)sw.ElapsedMilliseconds),
					Tuple.Create("query_duration", (object)Duration.TotalMilliseconds));
			}

			// The returned task is always already completed, because all the work above runs
			// synchronously on the calling thread, including the blocking WaitAll.
			return Task.CompletedTask;
		}

		/// <summary>
		/// Unregisters from node events.
		/// </summary>
		private void UnRegisterNodesEvents()
		{
			// Unregister actions to remove/start query on node added/removed
			_dynamicNodeScaler.NodeInitFailed -= _dynamicNodeScaler_NodeInitFailed;
			_dynamicNodeScaler.NodeInitSucceeded -= _dynamicNodeScaler_NodeInitSucceeded;

			_clusterStateMonitor.NodeAdded -= NodeAdded_EventHandler;
			_clusterStateMonitor.NodeRemoved -= NodeRemoved_EventHandler;
		}

		/// <summary>
		/// Close the running query on a specific node
		/// </summary>
		/// <param name="partId"></param>
		/// <param name="nodeId"></param>
		/// <param name="requestId"></param>
		/// <returns></returns>
		private async Task StopRunningQueryAsync(string partId, string nodeId, string requestId)
		{
			_query_logger.VerboseEvent("StopRunningQuery",
				Tuple.Create("logical_query_id", (object)partId),
				Tuple.Create("requestId", (object)requestId),
				Tuple.Create("query_id", (object)ID),
				Tuple.Create("node_id", (object)nodeId));
			try
			{
				// Failures for a single node are logged and swallowed, so one unreachable node
				// does not stop the other nodes from being closed.
				await _continualPartitionFactory.GetContinualQueryPartitionClient(nodeId).CloseRunningQueryAsync(partId, requestId)
					.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				_query_logger.Error(
					$"function=ContinualQueryDriverManager.StopRunningQueryAsync query_id={partId} nodeId={nodeId} failed to close query",
					ex);
			}
		}

		/// <summary>
		/// Start the query execution.
		/// </summary>
		/// <param name="requestId">The request ID</param>
		/// <param name="cancellationToken">token that may be used to cancel task</param>
		public Task Start(string requestId, CancellationToken cancellationToken)
		{
			_query_logger.Debug($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} started");

			// Starts the query at the first time
			lock (_startLocker)
			{
				// _started is checked and set under _startLocker, so concurrent calls start the
				// query only once. Later calls get a completed task and not the running query
				// task.
				if (_started)
				{
					_query_logger.Debug($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} query already started");
					return Task.CompletedTask;
				}

				_started = true;
				StartTime = DateTime.UtcNow;
			}

			// The query runs on a thread-pool task. Start returns that task without awaiting it,
			// so callers that need the first result must await the returned task.
			var queryTask = Task.Run(async () =>
			{
				 _query_logger.Debug($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask started");
				try
				{
					double ttlInterval;
					lock (_timerStopwatchLocker)
					{
						_expirationTimer.Start();
						ttlInterval = _expirationTimer.Interval;
					}
					// The stopwatch is started only inside the task. Between _started being set
					// and this line, State reports Stopped, not Running.
					_durationStopwatch.Start();

					Stopwatch queryRunWatch = Stopwatch.StartNew();
					var queryResult = await _query();
					queryRunWatch.Stop();

					string[] initializedNodes = null;
					string[] notInitializedNodes = null;

					if (!queryResult.Success)
					{
						_query_logger.Warn($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask failed to run query");
						// On an unsuccessful result the expiration callback runs right away, not
						// when the TTL elapses. UpdateQueryResultInfo is skipped, so
						// _processQueryResultInfoFinished stays false and the full-data tcs is
						// never completed.
						_onExpiration();
					}
					else
					{
						UpdateQueryResultInfo(queryResult, out initializedNodes, out notInitializedNodes);
					}

					_query_logger.VerboseEvent("QueryStarted",
						Tuple.Create("logical_query_id", (object)LogicalQueryID),
						Tuple.Create("query_id", (object)ID),
						Tuple.Create("requestId", (object)_data.QueryID),
						Tuple.Create("driver_id", (object)_data.DriverID),
						Tuple.Create("success", (object)queryResult.Success),
						Tuple.Create("query_ttl", (object)ttlInterval),
						Tuple.Create("retry_timeout", (object)_dynamicNodeScaler.RetryTimeout),
						Tuple.Create("cache_ttl", (object)_dynamicNodeScaler.MaxTtl),
						Tuple.Create("duration", (object)queryRunWatch.ElapsedMilliseconds),
						Tuple.Create("stats_channels", (object)queryResult.Stats?.Channels),
						Tuple.Create("stats_nodes", (object)queryResult.Stats?.Nodes),
						Tuple.Create("stats_driver_time", (object)queryResult.Stats?.DriverTime),
						Tuple.Create("stats_search_ini", (object)queryResult.Stats?.SearchIni),
						Tuple.Create("stats_search_ini_node_avg", (object)queryResult.Stats?.SearchIniNodeAvg),
						Tuple.Create("stats_search_ini_node_max", (object)queryResult.Stats?.SearchIniNodeMax),
						Tuple.Create("stats_seek", (object)queryResult.Stats?.Seek),
						Tuple.Create("stats_collect", (object)queryResult.Stats?.Collect),
						Tuple.Create("owner_driver_id", (object)queryResult.OwnerDriverID),
						Tuple.Create("initialized_nodes", (object)String.Join(",", initializedNodes ?? Array.Empty<string>())),
						Tuple.Create("not_initialized_nodes", (object)String.Join(",", notInitializedNodes ?? Array.Empty<string>())));

				}
				catch (Exception ex)
				{
					_query_logger.Warn($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask failed to run query", ex);
					_onExpiration();
					// The exception is rethrown after the expiration callback, so the task
					// returned by Start faults and the caller sees the error.
					throw;
				}

				_query_logger.Debug($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask finished");
			}, cancellationToken);

			_query_logger.Debug($"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} finished");

			return queryTask;
		}

		private async Task<bool> WaitForFullData(string requestId, int timeoutMilliseconds)
		{
			_query_logger.Debug($"function=WaitForFullData requestId={requestId} id={ID} query_id={LogicalQueryID} timeoutMilliseconds={timeoutMilliseconds} started");
			try
			{
				// We have to wait until we get at least the first delivery of query results
				Task waitingTask;
				lock (_timerStopwatchLocker)
				{
					// Task.WhenAny never faults because of its inner tasks, so the state of the
					// tcs has to be checked separately after the await. The task is built under
					// the same lock that UpdateResult holds while completing the tcs.
					waitingTask = Task.WhenAny(_fullResultTcs.Task, Task.Delay(timeoutMilliseconds));
				}
				await waitingTask;

				// Only TrySetResult is ever called on the tcs in this class, so in practice true
				// means every node has delivered and UpdateQueryResultInfo has finished.
				bool isFullData = _fullResultTcs.Task.IsCompleted && !_fullResultTcs.Task.IsCanceled && !_fullResultTcs.Task.IsFaulted;

				_query_logger.Debug($"function=WaitForFullData requestId={requestId} id={ID} query_id={LogicalQueryID} NodesCount={_data.NodesCount} isFullData={isFullData}");
				return isFullData;
			}
			catch (OperationCanceledException)
			{
				_query_logger.Info($"function=WaitForFullData requestId={requestId} id={ID} query_id={LogicalQueryID} Monitoring nodes count was canceled. _data.NodesCount={_data.NodesCount} TotalNodesIDs.Count={TotalNodesIDs.Count}");
			}
			catch (Exception ex)
			{
				_query_logger.Warn($"function=WaitForFullData requestId={requestId} id={ID} query_id={LogicalQueryID} Monitoring nodes count was canceled. _data.NodesCount={_data.NodesCount} TotalNodesIDs.Count={TotalNodesIDs.Count}", ex);
			}

			// Any failure while waiting is treated as "not full data". GetResult still builds or
			// forwards a result; it never throws from this wait.
			return false;
		}
		
		#endregion

		public Task<bool> UpdateNewOwnerAsync(string newOwnerDriverId)
		{
			// The check and the assignment both take _ownerDriverIdLocker, and the OwnerDriverID
			// accessors re-enter it on the same thread. Because Monitor is reentrant, the
			// ShouldChangeDriverID decision and the write happen atomically.
			lock (_ownerDriverIdLocker)
			{
				if (_driverIdProvider.ShouldChangeDriverID(OwnerDriverID, newOwnerDriverId))
				{
					_query_logger.Debug($"function=UpdateNewOwnerAsync id={ID} query_id={LogicalQueryID} newDriverId={newOwnerDriverId} OwnerDriverID={OwnerDriverID} state=Replaced");
					OwnerDriverID = newOwnerDriverId;
					return Task.FromResult(true);
				}
			}
			_query_logger.Debug($"function=UpdateNewOwnerAsync id={ID} query_id={LogicalQueryID} newDriverId={newOwnerDriverId} state=NoChange");
			return Task.FromResult(false);
		}

		#region IDisposable

		/// <summary>
		/// Releases all resources.
		/// </summary>
		public void Dispose()
		{
			lock (_timerStopwatchLocker)
			{
				// Dispose takes the timer lock, so it cannot run while GetResult is extending the
				// TTL or a tcs completion is in progress.
				_expirationTimer?.Dispose();
				
				// Cleanup query cache
				if (_data?.QueryCache != null)
				{
					if (_data?.TotalNodesIDs != null)
					{
						foreach (var nodeId in _data.TotalNodesIDs.Keys)
						{
							try
							{
								// Each node's cache entry is removed separately, so a failure for
								// one node does not stop the cleanup of the others.
								_data.QueryCache.RemoveResult(nodeId);
								_query_logger.Debug(
									$"function=Dispose id={ID} query_id={LogicalQueryID} node_id={nodeId} cache_cleared=true");
							}
							catch (Exception ex)
							{
								_query_logger.Warn(
									$"function=Dispose id={ID} query_id={LogicalQueryID} node_id={nodeId} cache_cleared=false",
									ex);
							}
						}
					
						_query_logger.Debug($"function=Dispose id={ID} query_id={LogicalQueryID} cache cleared for all nodes. _data.NodesCount={_data.NodesCount} _data.TotalNodesIDs.Count={_data.TotalNodesIDs.Count}");
					}
				}
			}
		}
		#endregion
	}
}
