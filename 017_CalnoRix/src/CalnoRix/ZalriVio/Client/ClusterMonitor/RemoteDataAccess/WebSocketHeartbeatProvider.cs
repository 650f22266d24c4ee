/*
 * Answers the "heartbeat" websocket call with the JSON string "OK", whatever the query holds; the
 * query is only written to the debug log.
 */
using System;
using System.Collections.Generic;
using log4net;
using Newtonsoft.Json.Linq;
 using CalnoRix.ZalriVio.Client.Presets;

 namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public class WebSocketHeartbeatProvider : WebSocketProvider
	{
		private const string API_NAME = "heartbeat";
		public WebSocketHeartbeatProvider(IPresetResolver presetResolver) : base(presetResolver,
			LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketHeartbeatProvider"))
		{
			APIName = API_NAME;
			// Passed to channel.On at registration as its throttle flag, so heartbeat calls are
			// registered with throttling ignored.
			IgnoreThrottle = true;
		}

		protected override object Execute(object query)
		{
			try
			{
				_logManager.LogDebug(executeAPIEventName, string.Format("Received query= {0}, creating response (WebSocketHeartbeatProvider).", query));
				var response = JToken.FromObject("OK");
				_logManager.LogDebug(executeAPIEventName,
					string.Format("Received response for query= {0}", query));
				return response;
			}
			catch (Exception ex)
			{
				_logManager.LogError(executeAPIEventName, "failed to process heartbeat query: " + ex.Message,
					new List<Tuple<string, object>>
					{
						Tuple.Create<string, object>("API", API_NAME)
					});
				// Failures reach the channel as MonitorSolveException with the fixed code 413, as
				// in the other providers.
				throw new MonitorSolveException(ex.Message, 413);
			}
		}
	}
}
