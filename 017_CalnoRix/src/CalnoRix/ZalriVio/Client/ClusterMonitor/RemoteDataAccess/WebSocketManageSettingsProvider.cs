/*
 * Answers the "manageSettings" websocket call by reporting whether the requesting user has
 * manage-Solve permission. Execute parses the query into a request and requires headers. It builds
 * a principal from the header's user and roles and returns the provider's answer serialized as a
 * JToken. A stopwatch times the whole call, and its elapsed milliseconds appear in the debug logs
 * and in the final performance event. Errors are logged and rethrown as MonitorSolveException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
	public class WebSocketManageSettingsProvider : WebSocketProvider
	{
		private const string API_NAME = "manageSettings";
		private IJsonManageSettingsProvider _manageSettingsProvider;

		public WebSocketManageSettingsProvider(IPresetResolver presetResolver) : base(presetResolver,
			LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketQueryProvider"))
		{
			APIName = API_NAME;
			_manageSettingsProvider = (new ClusterJsonManageSettingsProvider());
		}

		protected override object Execute(object query)
		{
			GetManageSettingsRequest manageSettingsObject = null;

			Stopwatch executionTimeWatch = new Stopwatch();

			// Started before the try so the finally can always report a duration, even when
			// parsing fails at once.
			executionTimeWatch.Start();
			try
			{
				// A null query becomes an empty string, which JObject.Parse then rejects, sending
				// the call to the general catch with code 413.
				string queryStr = query != null ? query.ToString() : String.Empty;
				_logManager.LogDebug(executeAPIEventName, $"Received query= {queryStr}, creating response (WebSocketManageSettingsProvider).");

				manageSettingsObject = JObject.Parse(queryStr).ToObject<GetManageSettingsRequest>();

				if (manageSettingsObject.headers == null)
				{
					throw new MissingQueryHeadersException("Request is missing headers.");
				}

				QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", manageSettingsObject.headers.requestId));
				// Together with the log after the check, this ElapsedMs checkpoint shows how long
				// the permission check itself took.
				_logManager.LogDebug(executeAPIEventName, $"Starting check manage Solve permissions at time of {executionTimeWatch.ElapsedMilliseconds} ms", new List<Tuple<string, object>>
				{
					Tuple.Create<string, object>("API", API_NAME),
					Tuple.Create<string, object>("requestId", manageSettingsObject?.headers?.requestId),
					Tuple.Create<string, object>("ElapsedMs", executionTimeWatch.ElapsedMilliseconds)
				});

				// FromUserAuthObject gets the header's user and roles with null in between; the
				// boolean answer is sent as is, with no requestId added to it.
				JToken response = JToken.FromObject(
					_manageSettingsProvider.HasManageSolvePermission(PrincipleContext.FromUserAuthObject(manageSettingsObject.headers.user, null, manageSettingsObject.headers.roles)));

				_logManager.LogDebug(executeAPIEventName, $"Received response for settings query.", new List<Tuple<string, object>>
				{
					Tuple.Create<string, object>("API", API_NAME),
					Tuple.Create<string, object>("requestId", manageSettingsObject?.headers?.requestId),
					Tuple.Create<string, object>("ElapsedMs", executionTimeWatch.ElapsedMilliseconds)
				});
				return response;
			}
			catch (MissingQueryHeadersException ex)
			{
				// No requestId is logged here because the headers that would carry it are missing;
				// the raw query is logged instead.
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
						Tuple.Create<string, object>("requestId", manageSettingsObject?.headers?.requestId),
						Tuple.Create<string, object>("errorMsg", ex.Message),
						Tuple.Create<string, object>("stackTrace", ex.StackTrace)
					});
				throw new MonitorSolveException(ex.Message, 413);
			}
			finally
			{
				// Stopping here fixes ElapsedMs for the event below, which covers success and both
				// failure paths.
				executionTimeWatch.Stop();
				QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", API_NAME), Tuple.Create<string, object>("requestId", manageSettingsObject?.headers?.requestId), Tuple.Create<string, object>("ElapsedMs", executionTimeWatch.ElapsedMilliseconds));
			}
		}
	}
}
