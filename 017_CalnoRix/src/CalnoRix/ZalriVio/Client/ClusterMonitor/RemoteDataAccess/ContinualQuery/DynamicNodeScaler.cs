/*
 * Tracks how one query is being set up on individual nodes. RunQueryOnNodes starts one periodic
 * init task per node id and keys it in a concurrent dictionary, so a node that is already pending
 * is skipped. Each task reports back through its success and failure events, and the scaler
 * forwards these as NodeInitSucceeded and NodeInitFailed with the node id. A success removes the
 * node's entry, so the dictionary holds nodes still initializing or whose init failed.
 * StopQueryOnNodes and Stop remove entries and stop their tasks.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
	public class DynamicNodeScaler<TQuery, TRecord> : IDynamicNodeScaler
	{
		private readonly QueryLogger _queryLogger;
		private readonly string _queryId;
		private readonly Func<string, Task> _querySingleNode;
		private readonly TimeSpan _retryTimeout;
		private readonly TimeSpan _maxTtl;
		/// <summary>
		/// Maps node id to its pending init task. IsRunning and Stop work only on the entries
		/// present here.
		/// </summary>
		private readonly ConcurrentDictionary<string, InitNodeQueryPeriodicTask<TQuery, TRecord>> _queryNodes = new ConcurrentDictionary<string, InitNodeQueryPeriodicTask<TQuery, TRecord>>();
		private event Action<string> NodeInitFailedEvent;
		private event Action<string> NodeInitSucceededEvent;

		public DynamicNodeScaler(string queryId, TimeSpan retryTimeout, TimeSpan maxTtl, Func<string, Task> querySingleNode, QueryLogger queryLogger = null)
		{
			_queryLogger = queryLogger ?? new QueryLogger(log4net.LogManager.GetLogger("DynamicNodeScaler"), false);
			_retryTimeout = retryTimeout;
			_maxTtl = maxTtl;
			_queryId = queryId;
			_querySingleNode = querySingleNode;
		}

		public TimeSpan RetryTimeout => _retryTimeout;

		public TimeSpan MaxTtl => _maxTtl;

		public event Action<string> NodeInitFailed
		{
			add
			{
				NodeInitFailedEvent += value;
			}
			remove
			{
				NodeInitFailedEvent -= value;
			}
		}

		public event Action<string> NodeInitSucceeded
		{
			add
			{
				NodeInitSucceededEvent += value;
			}
			remove
			{
				NodeInitSucceededEvent -= value;
			}
		}

		public void RunQueryOnNodes(params string[] notInitializedNodes)
		{
			if (notInitializedNodes != null)
				_queryLogger.Debug("function=RunQueryOnNodes queryId=" + _queryId + " notInitializedNodes=" + string.Join(",", notInitializedNodes ?? Array.Empty<string>()));
			// A null or empty argument does nothing.
			if ((notInitializedNodes?.Any()) == true)
			{
				foreach (var nodeId in notInitializedNodes)
				{
					// The task is built before the add is tried. If the node already has an entry,
					// this new task is dropped without being started.
					var task = InitNodeQueryPeriodicTask<TQuery, TRecord>.CreateInitNodeQueryPeriodicTaskWithoutExpiration(_queryId, nodeId, _querySingleNode, RetryTimeout, new QueryLogger(_queryLogger, false));

					// TryAdd fails for a node already pending or for an id repeated in the array,
					// so each node has at most one task.
					if (_queryNodes.TryAdd(nodeId, task))
					{
						try
						{
							// Handlers are attached before Start so that a result raised during or
							// soon after starting reaches this scaler.
							task.QueryInitSuccessfully += InitSuccessfully;
							task.QueryInitFailed += InitFailed;

							task.Start();
						}
						catch (Exception ex)
						{
							// An exception is logged and the loop moves on to the remaining nodes.
							_queryLogger.Error("Failed to run query on node " + nodeId, ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// On failure the entry is kept, so the node counts as present until it is stopped.
		/// </summary>
		private void InitFailed(InitNodeQueryPeriodicTask<TQuery, TRecord> o, string nodeId)
		{
			_queryLogger.Warn("Failed to init query on node " + nodeId);
			NodeInitFailedEvent?.Invoke(nodeId);
		}

		public void StopQueryOnNodes(params string[] nodesIDs)
		{
			// Ids with no entry are ignored, because TryRemove simply returns false for them.
			if (nodesIDs == null)
				return;
			foreach (var nodeId in nodesIDs)
			{
				StopQuery(nodeId);
			}
		}

		private void StopQuery(string nodeId)
		{
			try
			{
				// The entry is removed before Stop, so a later RunQueryOnNodes call can add a
				// fresh task for this node.
				if (_queryNodes.TryRemove(nodeId, out var queryTask))
				{
					queryTask.Stop();
				}
			}
			catch (Exception ex)
			{
				_queryLogger.Error("Failed to stop query on node " + nodeId, ex);
			}
		}

		public void Stop()
		{
			// Copying the keys to an array gives a snapshot, so StopQuery can remove entries while
			// the loop runs.
			StopQueryOnNodes(_queryNodes.Keys.ToArray());
		}

		private void InitSuccessfully(InitNodeQueryPeriodicTask<TQuery, TRecord> o, string nodeId)
		{
			// Subscribers are told first, then the node leaves the pending set, so IsRunning
			// returns false for it once init succeeds. Only this task's entry is removed: a node
			// that left and joined again while this attempt ran keeps its newer task.
			NodeInitSucceededEvent?.Invoke(nodeId);
			((ICollection<KeyValuePair<string, InitNodeQueryPeriodicTask<TQuery, TRecord>>>)_queryNodes).Remove(new KeyValuePair<string, InitNodeQueryPeriodicTask<TQuery, TRecord>>(nodeId, o));
		}

		/// <summary>
		/// Returns false both for unknown nodes and for nodes whose init already succeeded and was
		/// removed.
		/// </summary>
		public bool IsRunning(string nodeId)
		{
			if (_queryNodes.TryGetValue(nodeId, out var task))
			{
				return task.IsRunning;
			}
			return false;
		}
	}
}
