/*
 * Base class for the websocket API handlers: a subclass sets APIName and implements Execute.
 * RegisterToChannel then binds Execute to that name on a channel, recording the time of each call
 * in LastExecuteTime.
 */
using System;
using ZalriVio.WebSocket;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using CalnoRix.ZalriVio.Client.Presets;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	public abstract class WebSocketProvider : IDisposable
	{
		protected CommonLogManager _logManager;
		protected IPresetResolver presetResolver;

		public WebSocketProvider(IPresetResolver presetResolver, ILog logger)
		{
			// moduleName is a const, so it already has its value when the constructor reads it.
			_logManager = new CommonLogManager(logger, moduleName);
			this.presetResolver = presetResolver;
		}

		protected bool ignoreThrottle { get; set; } = false;

		protected abstract object Execute(object query);

		protected const string moduleName = "WebSocketManager";

		public string APIName { get; protected set; }
		public DateTime LastExecuteTime { get; protected set; }

		protected string executeAPIEventName = "Execute API";

		protected bool IgnoreThrottle { get; set; } = false;

		public void ResetLastExecuteTime()
		{
			LastExecuteTime = DateTime.Now;
		}

		/// <summary>
		/// Returns false instead of throwing when registration fails; APIName must be set before
		/// calling, because OnRequest reads it at this moment.
		/// </summary>
		public bool RegisterToChannel(IWebSocketChannel channel, string channelUrl)
		{
			try
			{
				_logManager.LogInfo(executeAPIEventName, "Registering \"" + APIName + "\" to EndPoint \"" + channelUrl + "\"");
				OnRequest(channel);
				_logManager.LogInfo(executeAPIEventName, "Finished Registering \"" + APIName + "\" to EndPoint \"" + channelUrl + "\"");
				return true;
			}
			catch (Exception e)
			{
				_logManager.LogError(executeAPIEventName, "Failed to register to websocket: " + e.Message);
				return false;
			}
		}

		protected virtual void OnRequest(IWebSocketChannel channel)
		{
			// The time is stamped before Execute runs, so it changes even for calls that end in an
			// exception.
			channel.On(APIName, (arg) => { LastExecuteTime = DateTime.Now; return Execute(arg); }, IgnoreThrottle);
		}

		public virtual void Dispose()
		{
		}
	}
}
