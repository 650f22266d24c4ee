/*
 * Answers the "tree" websocket call. Execute parses the query into a tree request and requires
 * headers. It passes the body's treeNodes, with a principal built from the header's user and
 * roles, to a cluster tree provider. The result gets the caller's requestId and is returned as a
 * JToken. Errors are logged and rethrown as MonitorSolveException, and Dispose releases the tree
 * provider, the only field this class adds.
 */
using System;
using System.Collections.Generic;
using System.Security;
 using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class WebSocketTreeProvider : WebSocketProvider
	{
		private const string API_NAME = "tree";
		IJsonTreeProvider _treeProvider;

		public WebSocketTreeProvider(IPresetResolver presetResolver) : base(presetResolver,
			LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketTreeProvider"))
		{
			APIName = API_NAME;
			// Created here as ClusterJsonTreeProvider, which Dispose relies on when it casts the
			// field back.
			_treeProvider = (new ClusterJsonTreeProvider());
		}

		protected override object Execute(object query)
		{
			GetTreeJsonRequest treeObject = null;
			try
			{
				_logManager.LogDebug(executeAPIEventName, "About to send query for tree.");

				// A null query becomes an empty string that JObject.Parse rejects; the general
				// catch then reports code 413.
				treeObject = JObject.Parse(query != null ? query.ToString() : String.Empty).ToObject<GetTreeJsonRequest>();
				if (treeObject.headers == null)
				{
					throw new MissingQueryHeadersException("Request is missing headers.");
				}

				QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", treeObject.headers.requestId));
				var result = _treeProvider.GetTreeNodes(treeObject.body.treeNodes, PrincipleContext.FromUserAuthObject(treeObject.headers.user, null, treeObject.headers.roles));
				
				// The requestId is copied onto the result so the caller can match the reply to its
				// request.
				result.requestId = treeObject.headers.requestId;
				
				JToken response = JToken.FromObject(result);
				
				_logManager.LogDebug(executeAPIEventName, "Received response for tree query.");
				
				return response;
			}
			catch (MissingQueryHeadersException ex)
			{
				// Listed before the general catch, which would otherwise take this exception; it
				// logs the raw query since no requestId exists.
				_logManager.LogError("QueryMissingHeaders", "failed to parse query headers",
					new List<Tuple<string, object>>
					{
						Tuple.Create<string, object>("API", API_NAME),
						Tuple.Create<string, object>("requestJson", query)
					});
				throw new MonitorSolveException(ex.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
			}
			catch (Exception ex)
			{
				_logManager.LogError(executeAPIEventName, "failed to process query: " + ex.Message,
					new List<Tuple<string, object>>
					{
						Tuple.Create<string, object>("API", API_NAME),
						Tuple.Create<string, object>("requestId", treeObject?.headers?.requestId),
						Tuple.Create<string, object>("errorMsg", ex.Message),
						Tuple.Create<string, object>("stackTrace", ex.StackTrace)
					});
				throw new MonitorSolveException(ex.Message, 413);
			}
			finally
			{
				QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", treeObject?.headers?.requestId));
			}
		}

		public override void Dispose()
		{
			// The as cast yields null for any other provider type, in which case there is nothing
			// to dispose.
			var treeProvider = _treeProvider as ClusterJsonTreeProvider;
			if (treeProvider == null) return;
			treeProvider.Dispose();
		}
	}
}
