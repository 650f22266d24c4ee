/*
 * Serves the clearQueryPartition WebSocket API. It parses the incoming query as JSON into a
 * ClearQueryPartitionRequest, asks the named cluster node's data service to clear the given query
 * cache partition, and returns the outcome as a JSON token. Failures while parsing or clearing are
 * logged with the request id and rethrown as MonitorSolveException. A node that is not found is
 * instead reported as an unsuccessful response.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Common.Telemetry;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class WebSocketClearQueryPartitionProvider : WebSocketProviderAsync
	{
		readonly MonitorCluster cluster;
		public WebSocketClearQueryPartitionProvider(MonitorCluster cluster, IPresetResolver presetResolver)
			: base(presetResolver, LogManager.GetLogger("WebSocketClearQueryPartitionProvider"))
		{
			MonitorCluster monitorCluster = cluster;
			if (cluster == null)
			{
				throw new ArgumentNullException("cluster");
			}
			this.cluster = monitorCluster;
			APIName = "clearQueryPartition";
		}
		protected override async Task<object> ExecuteAsync(object query, CancellationToken cancellationToken)
		{
			ClearQueryPartitionRequest request = null;
			object result;
			try
			{
				// A null query becomes an empty string, which JObject.Parse rejects, so that case
				// lands in the catch with request still null.
				JObject obj = JObject.Parse(((query != null) ? query.ToString() : null) ?? "");
				request = obj.ToObject<ClearQueryPartitionRequest>();
				result = JToken.FromObject(await ClearPartitionAsync(request));
			}
			catch (Exception ex)
			{
				// The request id is logged only when parsing got far enough to build the request
				// and its headers; otherwise null is logged.
				_logManager.LogError(executeAPIEventName, "failed to process query: " + ex.Message, new global::System.Collections.Generic.List<Tuple<string, object>>
				{
					Tuple.Create<string, object>("API", APIName),
					Tuple.Create<string, object>("requestId", request != null && request.headers != null ? request.headers.requestId : null),
					Tuple.Create<string, object>("errorMsg", ex.Message),
					Tuple.Create<string, object>("stackTrace", ex.StackTrace)
				});
				throw new MonitorSolveException(ex.Message, 413);
			}
			finally
			{
				// Runs after both success and failure, so every call emits exactly one
				// ReturnFromQuery event.
				QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", request != null && request.headers != null ? request.headers.requestId : null));
			}
			return result;
		}
		async Task<BaseResponse> ClearPartitionAsync(ClearQueryPartitionRequest request)
		{
			ClusterNode node = cluster.GetNode(request.NodeId);
			// An unknown node id is not an exception here. It gives Success false with error code
			// 18, which is serialized like any other response.
			if (node == null)
			{
				return new BaseResponse
				{
					Success = false,
					Error = "Node " + request.NodeId + " was not found in cluster",
					ErrorCode = 18
				};
			}
			// Exceptions from the remote call propagate to the catch in ExecuteAsync.
			await node.GetDataNode().Proxy.ClearPartition(request.QueryCacheId);
			return new BaseResponse
			{
				Success = true
			};
		}
	}
}
