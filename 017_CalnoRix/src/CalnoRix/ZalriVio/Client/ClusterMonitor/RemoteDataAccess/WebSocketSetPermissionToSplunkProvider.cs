/*
 * Answers the "trackQueries" websocket call. Execute parses the query into a request and requires
 * headers. It then passes the body's writeToLog value to a provider built around the
 * MonitorCluster given at construction. That provider's return value goes back to the channel as
 * is, not wrapped in a JToken. Failures are logged and rethrown as MonitorSolveException, and
 * received and returned events go to the performance logger.
 */
using System;
using System.Collections.Generic;
using System.Security;
using ZalriVio.Auditing;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Core.Server.UserJourney.DataStructure;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Helpers;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class WebSocketSetPermissionToSplunkProvider : WebSocketProvider
	{
		private const string API_NAME = "trackQueries";
		private IJsonSetPermissionToSplunkProvider _jsonSetPermissionToSplunkProvider;

		public WebSocketSetPermissionToSplunkProvider(IPresetResolver presetResolver,
			MonitorCluster cluster) : base(presetResolver,
			LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketSplunkLoggerProvider"))
		{
			APIName = API_NAME;
			// The cluster passed in goes only to this provider; the class keeps no other reference
			// to it.
			_jsonSetPermissionToSplunkProvider = (new ClusterJsonSetPermissionToSplunkProvider(cluster));
		}

		protected override object Execute(object query)
		{
			SetPermissionToSplunkRequest setPermissionObject = null;
			try
			{
				// A null query becomes an empty string, which JObject.Parse rejects; the general
				// catch then maps it to code 413.
				setPermissionObject = JObject.Parse(query != null ? query.ToString() : String.Empty)
					.ToObject<SetPermissionToSplunkRequest>();

				if (setPermissionObject.headers == null)
				{
					throw new MissingQueryHeadersException("Request is missing headers.");
				}

				QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", setPermissionObject.headers.requestId));
				// Only headers are checked; a request whose body is absent fails here with a null
				// reference and takes the general catch.
				return _jsonSetPermissionToSplunkProvider.SetPermissionToSplunkLogger(setPermissionObject.body.writeToLog); ;
			}
			catch (MissingQueryHeadersException ex)
			{
				// Missing headers get their own error code, and the raw query is logged because
				// there is no requestId to log.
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
						Tuple.Create<string, object>("requestId", setPermissionObject?.headers?.requestId),
						Tuple.Create<string, object>("errorMsg", ex.Message),
						Tuple.Create<string, object>("stackTrace", ex.StackTrace)
					});
				throw new MonitorSolveException(ex.Message, 413);
			}
			finally
			{
				// Runs on every path, so null-conditional access is needed: the request may not
				// have parsed at all.
				QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", setPermissionObject?.headers?.requestId));
			}
		}
	}
}
