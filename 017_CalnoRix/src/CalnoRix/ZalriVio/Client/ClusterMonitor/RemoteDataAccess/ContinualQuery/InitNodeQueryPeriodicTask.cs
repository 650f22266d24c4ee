using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	/// <summary>
	/// Runs one attempt per period until an attempt either expires or completes; a throwing attempt
	/// skips Stop, so the next period retries.
	/// </summary>
	public class InitNodeQueryPeriodicTask<TQuery, TRecord> : PeriodicTask
	{
		private readonly string _queryId;
		private readonly ILogger _logger;
		private readonly Func<string, Task> _querySingleNode;
		private readonly DateTime _maxTimeToLive;
		private readonly string _nodeId;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="queryId">The logical query identifier</param>
		/// <param name="nodeId">The node identifier to run the query on</param>
		/// <param name="querySingleNode">A function to start the query on the target node and subscribe to node progress</param>
		/// <param name="retryTimeout">Retry timeout - How often to attempt running the given query on the node again</param>
		/// <param name="maxTtl">Maximum query retry time to live - How long to try to run the query on the node before giving up</param>
		/// <param name="queryLogger">The query logger</param>
		public InitNodeQueryPeriodicTask(string queryId, string nodeId, Func<string, Task> querySingleNode, TimeSpan retryTimeout, TimeSpan maxTtl, ILogger queryLogger = null) : base(retryTimeout, queryLogger)
        {
            _queryId = queryId;
            _logger = queryLogger;
            _nodeId = nodeId;
			_querySingleNode = querySingleNode;
			// The deadline is fixed at construction, so time spent before the first run counts
			// against the time to live.
			_maxTimeToLive = DateTime.UtcNow.Add(maxTtl);
		}
        
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="queryId">The logical query identifier</param>
        /// <param name="nodeId">The node identifier to run the query on</param>
        /// <param name="querySingleNode">A function to start the query on the target node and subscribe to node progress</param>
        /// <param name="retryTimeout">Retry timeout - How often to attempt running the given query on the node again</param>
        /// <param name="queryLogger">The query logger</param>
        public InitNodeQueryPeriodicTask(string queryId, string nodeId, Func<string, Task> querySingleNode, TimeSpan retryTimeout, ILogger queryLogger = null) : base(retryTimeout, queryLogger)
        {
            _queryId = queryId;
            _logger = queryLogger;
            _nodeId = nodeId;
			_querySingleNode = querySingleNode;
			// No deadline: the expiry check never fires and attempts repeat until one succeeds.
			_maxTimeToLive = DateTime.MaxValue;
		}

		/// <summary>
		/// Handlers get the task and node id, so one handler can serve many node tasks.
		/// </summary>
		public delegate void TaskStateChangedDelegate(InitNodeQueryPeriodicTask<TQuery, TRecord> initNodeQueryPeriodicTask, string nodeId);

		public event TaskStateChangedDelegate QueryInitSuccessfully;
		public event TaskStateChangedDelegate QueryInitFailed;

		/// <summary>
		/// Create a new instance of <see cref="InitNodeQueryPeriodicTask{TQuery,TRecord}"/> with a retry time to live of one hour
		/// </summary>
		/// <param name="queryId">The logical query identifier</param>
		/// <param name="nodeId">The node identifier to run the query on</param>
		/// <param name="querySingleNode">Starts the query on the target node and subscribe to node progress</param>
		/// <param name="retryTimeout">Retry timeout - How often to attempt running the given query on the node again</param>
		/// <param name="queryLogger">The query logger</param>
		/// <returns></returns>
		public static InitNodeQueryPeriodicTask<TQuery, TRecord> CreateInitNodeQueryPeriodicTaskWithoutExpiration(string queryId, string nodeId, Func<string, Task> querySingleNode, TimeSpan retryTimeout, ILogger queryLogger = null) => new InitNodeQueryPeriodicTask<TQuery, TRecord>(queryId, nodeId, querySingleNode, retryTimeout, TimeSpan.FromHours(1), queryLogger);

		/// <summary>
		/// One attempt: expired raises QueryInitFailed, a completed call raises
		/// QueryInitSuccessfully, and either ends in Stop.
		/// </summary>
		protected override async Task ExecuteAsync(CancellationToken cancellationToken)
		{
            // keep track of how long each node query takes
			Stopwatch initNodeWatch = Stopwatch.StartNew();
			// Stays "Failed" only when the attempt throws, which is what the finally block then
			// logs.
			string success = "Failed";
			try
			{
				// _logger defaults to null in both constructors, so every logging call here needs
				// a logger to be passed in.
				_logger.Debug($"Query on node {_nodeId} started");

				// Checked before the call, so an attempt started just before the deadline still
				// runs to completion.
				if (_maxTimeToLive < DateTime.UtcNow)
				{
					_logger.Debug($"Query on node {_nodeId} expired");

					// if query will not complete until expiration, notify that node query has failed
					OnQueryInitFailed();
					success = "Expired";
				}
				else
				{
					// attempt to start querying the target node
					await _querySingleNode(_nodeId);

					_logger.Debug($"Query on node {_nodeId} completed successfully");

					// notify that node query started successfully
					OnQueryInitSuccessfully();
					// Set only after handlers return, so a throwing handler is logged as "Failed"
					// and the attempt is retried.
					success = "Success";
				}
			}
			catch (Exception e)
			{
				_logger.Warn($"Failed to run query on node {_nodeId}", e);
				// Rethrown so Stop is skipped and the base task runs the attempt again next
				// period.
				throw;
			}
			finally
			{
				// Logged on every outcome, including throws, with the elapsed time of this attempt
				// only.
				_logger.VerboseEvent("InitQueryOnNode", 
					Tuple.Create<string,object>("logical_query_id",_queryId),
					Tuple.Create<string,object>("node_id",_nodeId),
					Tuple.Create<string,object>("duration", initNodeWatch.ElapsedMilliseconds),
					Tuple.Create<string,object>("status",success)
				);
			}

			// this periodic task is not expected to periodically query the target node
			Stop();
		}

		protected virtual void OnQueryInitSuccessfully()
		{
			// Copied to a local so an unsubscribe between the null check and the call cannot cause
			// a null invocation.
			TaskStateChangedDelegate taskStateChangedHandler = QueryInitSuccessfully;
			taskStateChangedHandler?.Invoke(this, _nodeId);
		}

		protected virtual void OnQueryInitFailed()
		{
			TaskStateChangedDelegate taskStateChangedHandler = QueryInitFailed;
			taskStateChangedHandler?.Invoke(this, _nodeId);
		}
	}
}
