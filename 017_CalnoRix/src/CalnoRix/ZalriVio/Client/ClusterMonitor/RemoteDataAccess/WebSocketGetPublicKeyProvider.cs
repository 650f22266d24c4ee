/*
 * Answers the "getPublicKey" websocket call: Execute parses the incoming query JSON into a request
 * and requires its headers. It then asks a cluster JSON provider for the key, stamps the caller's
 * requestId onto the result and returns it as a JToken. Every failure is logged and rethrown as
 * MonitorSolveException. Each call reports received and returned events to the performance logger.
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
	public class WebSocketGetPublicKeyProvider : WebSocketProvider
	{
		private const string API_NAME = "getPublicKey";
		readonly IJsonGetPublicKeyProvider _getPublicKeyProvider;

		public WebSocketGetPublicKeyProvider(IPresetResolver presetResolver) : base(presetResolver,
			LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketGetPublicKeyProvider"))
		{
			APIName = API_NAME;
			// The concrete provider is created here rather than passed in, so each instance builds
			// its own.
			_getPublicKeyProvider = (new ClusterJsonGetPublicKeyProvider());
		}

		protected override object Execute(object query)
		{
			GetPublicKeyRequest getPublicKeyObject = null;
			try
			{
				// A null query becomes an empty string, which JObject.Parse rejects; that
				// exception, like any JSON that is not an object, reaches the general catch below.
				getPublicKeyObject = JObject.Parse(query != null ? query.ToString() : String.Empty)
					.ToObject<GetPublicKeyRequest>();

				if (getPublicKeyObject.headers == null)
				{
					throw new MissingQueryHeadersException("Request is missing headers.");
				}

				QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", getPublicKeyObject.headers.requestId));

				var result = _getPublicKeyProvider.GetPublicKey(getPublicKeyObject.headers.requestId);

				// Copying requestId onto the result lets the caller pair this response with its
				// request.
				result.requestId = getPublicKeyObject.headers.requestId;

				JToken response = JToken.FromObject(result);

				_logManager.LogDebug(executeAPIEventName, "Received response for settings query.");

				return response;
			}
			catch (MissingQueryHeadersException ex)
			{
				// Missing headers get their own error code, and the raw query is logged because
				// there is no requestId to log; this catch comes before the general one, which
				// would otherwise take the exception.
				_logManager.LogError("QueryMissingHeaders", "failed to parse query headers",
					new List<Tuple<string, object>>
					{
						Tuple.Create<string, object>("API", APIName),
						Tuple.Create<string, object>("requestJson", query)
					});
				throw new MonitorSolveException(ex.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
			}
			catch (Exception ex)
			{
				_logManager.LogError(executeAPIEventName, "failed to process query: " + ex.Message,
					new List<Tuple<string, object>>
					{
						Tuple.Create<string, object>("API", APIName),
						Tuple.Create<string, object>("requestId", getPublicKeyObject?.headers?.requestId),
						Tuple.Create<string, object>("errorMsg", ex.Message),
						Tuple.Create<string, object>("stackTrace", ex.StackTrace)
					});
				throw new MonitorSolveException(ex.Message, 413);
			}
			finally
			{
				QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, Tuple.Create<string, object>("API", APIName), Tuple.Create<string, object>("requestId", getPublicKeyObject?.headers?.requestId));
			}
		}
	}
}
