/*
 * Keeps one websocket channel open to a service URL for a set of websocket providers. The
 * constructor picks the URL: the argument, or else a session-provided connector URL. It then reads
 * tuning values from the registry, builds a silence-check timer and, when JWT is used, starts a
 * token-refresh timer. OpenWebSocketChannel, proxy-change events, server-initiated disconnects and
 * the silence timer all lead to TryOpenSocketChannel, which resolves a proxy, fetches a JWT and
 * retries TryOpenSocketChannelIO with growing delays. A successful open binds the channel's
 * events, registers each provider to the channel and enables the silence timer, and status changes
 * are reported through OnChannelStatusUpdatedEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Configuration;
using System.Net;

using UserManagement.DataContracts;

using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Communication;
using CalnoRix.Core.Common.Helpers;

using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.RemoteDataAccess.Websocket;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.Concurrent;

using CalnoRix.ZalriVio.Client.Presets;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Core.Services;
using CalnoRix.Configuration.Models;
using ZalriVio.WebSocket;
using CalnoRix.Core.Security;
using CalnoRix.Services;
using CalnoRix.General;
using CalnoRix.Security.Sessions;
using ProxyType = ZalriVio.Common.Enums.ProxyType;
using AuthenticationScheme = ZalriVio.Common.Enums.AuthenticationScheme;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
	/// <summary>
	/// Owns the channel reference, its event unbinding (through _disposables) and two timers;
	/// Dispose releases these together with the providers passed to the constructor.
	/// </summary>
	public class WebSocketAPIManager : IDisposable
	{
		/// <summary>
		/// Opened read-only under Registry.Users; when the key is absent every tuning field keeps
		/// its constructor default.
		/// </summary>
		private const string WEBSOCKET_REGPATH = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc\Websocket";
		private const string CNTLM_PROXY_VALUENAME = "CNTLMProxy";
		/// <summary>
		/// The registry value is read as seconds, converted to milliseconds with
		/// MAX_RETRY_INTERVAL_MS and raised to at least WATCH_DOG_INTERVAL_SEC.
		/// </summary>
		private const string MAX_RETRY_INTERVAL_MS_VALUENAME = @"MaxRetryIntervalSec";
		private const string RETRIES_NUMBER_VALUENAME = @"RetriesNumber";
		/// <summary>
		/// Read as an integer; only the value 1 turns on re-creating a silent channel.
		/// </summary>
		private const string CREATE_NEW_WHEN_CHANNEL_IS_SILENT_VALUENAME = @"CreateNewWhenChannelIsSilent";
		private const string CHANNEL_SILENCY_INTERVAL_VALUENAME = @"TestChannelSilencyIntervalSec";
		private const string WEBSOCKET_MAX_CONCURRENT_QUERIES_EXECUTION = @"MaxConcurrentQueriesExecution";
		private const string WEBSOCKET_REFRESH_JWT_TOKEN_INTERVAL = @"RefreshJWTokenSec";


		/// <summary>
		/// A negative MaxRetryCount makes the open loop retry without limit.
		/// </summary>
		private const int MAX_RETRY_COUNT_INFINITY = -1;
		/// <summary>
		/// Used throughout as the seconds-to-milliseconds factor, and times ten as the lower bound
		/// of the random retry jitter.
		/// </summary>
		private const int MAX_RETRY_INTERVAL_MS = 1000;

		/// <summary>
		/// Holds 20000 and is compared with millisecond values: it is the smallest retry ceiling
		/// accepted from the registry.
		/// </summary>
		private const int WATCH_DOG_INTERVAL_SEC = 20 * 1000;

		private const string CHANNEL_OPEN_ERROR_DUE_TO_INVALID_SOLVE_URL_ERR = "(500) Internal Server Error";

		/// <summary>
		/// Disconnect reason that triggers an immediate reopen in _channel_OnDisconnect;
		/// string.Equals compares it ordinally, so case must match.
		/// </summary>
		private const string CHANNEL_DISCONNECTION_BECAUSE_SOLVE_SERVICE_REFRESH = "io server disconnect";

		private const int DEFAULT_BULK_CALLS_TIMEOUT_MS = -1;
		/// <summary>
		/// Starting delay of the open loop; it is doubled before the first wait, so the first wait
		/// is 6500 ms.
		/// </summary>
		private const int MAX_MAX_RETRY_INTERVAL_MS = 3250;
		/// <summary>
		/// Default registry value for the retry ceiling in seconds, so the default ceiling is 300 ×
		/// 1000 = 300000 ms.
		/// </summary>
		private const int INVALID_SESSION_RETRY_INTERVAL_MS = 300;

		private const double REFRESH_JWT_RETRY_INTERVAL_MS = 10 * 1000;
		/// <summary>
		/// Exclusive upper bound of the random jitter added once the doubled delay passes the retry
		/// ceiling.
		/// </summary>
		private const int OPEN_CHANNEL_RETRY_DELAY_MS = 120 * 1000;
		private const int MAX_CONCURRENT_QUERIES_EXECUTION = 100;
		/// <summary>
		/// Kept in seconds; RefreshJWToken multiplies it by 1000, giving 43200000 ms between
		/// successful refreshes.
		/// </summary>
		private const int REFRESH_JWT_TOKEN_INTERVAL_SEC = 43200; //12 hours
		/// <summary>
		/// Serves as the JWT fetch timeout (120000 ms), the default silence threshold and the
		/// refresh retry interval after a failure.
		/// </summary>
		private const int MAX_LONG_POLLING_TIME_SEC = 120;//RTT (2 minutes)

		private const bool DEFAULT_CREATE_NEW_CHANNEL_WHEN_CHANNEL_IS_SILENT = false;

		/// <summary>
		/// Schema value meaning no proxy authentication; also substituted when a proxy is applied
		/// without a schema.
		/// </summary>
		private const string DEFAULT_PROXY_VALUE = "None";

		/// <summary>
		/// Substring searched for in engine.io error text to decide whether to raise ProbeError.
		/// </summary>
		private const string PROBE_ERROR = "probe error";

		protected const string moduleName = "WebSocketManager";

		public class ChannelNames
		{
			/// <summary>
			/// Key under which the channel manager tracks this monitor's channel in GetChannel,
			/// Disconnect and Dispose.
			/// </summary>
			public static string MonitorConnection = "Monitor Connection";
		}

		/// <summary>
		/// Of these values, this class raises None, FatalError, ProbeError, Disconnect and
		/// Canceled.
		/// </summary>
		public enum WebsocketChannelErrors
		{
			None,
			Unspecified,
			FatalError,
			ProbeError,
			Disconnect,
			Disabled,
			Canceled
		}

		/// <summary>
		/// Payload of OnChannelStatusUpdatedEvent; in this class Succeeded is true only together
		/// with ErrorType None.
		/// </summary>
		public class WebsocketChannelErrorsArgs : EventArgs
		{
			private bool _succeeded;
			private WebsocketChannelErrors _errorType;

			public bool Succeeded { get => _succeeded; set => _succeeded = value; }
			public WebsocketChannelErrors ErrorType { get => _errorType; set => _errorType = value; }
		}


		/// <summary>
		/// Set once in the constructor and never changed; it is the category label passed to every
		/// log call.
		/// </summary>
		private string lastError;
		/// <summary>
		/// Seeded from the clock; supplies the random jitter added to long retry delays.
		/// </summary>
		private readonly Random _retriesIntervalsGenerator;
		private string _solveUrl;
		/// <summary>
		/// Fallback URL restored when SolVEUrl is set to an empty value, and used by
		/// OpenWebSocketChannel when no dns is given.
		/// </summary>
		private readonly string solveUrlFromAD;
		private IWebSocketChannel _channel;
		private IEnumerable<WebSocketProvider> _websocketProviders;
		/// <summary>
		/// Set only when the providers include a WebSocketHeartbeatProvider; its LastExecuteTime
		/// starts the silence check.
		/// </summary>
		private WebSocketHeartbeatProvider _webSocketHeartbeatProvider;
		private IAutorizationTokenProvider _authTokenProvider;

		private CommonLogManager _logger;
		/// <summary>
		/// Holds the unbind action added on each successful open; disposing it removes the
		/// channel's event handlers before the channel itself is disposed.
		/// </summary>
		private DisposableContainer _disposables = new DisposableContainer();
		private IWebSocketChannelManager _channelManager;
		/// <summary>
		/// Silence-check timer: created disabled, enabled on connect, disabled on disconnect and
		/// inside its own elapsed handler.
		/// </summary>
		private System.Timers.Timer _reOpenChannelTimer;
		private readonly IStatsController _statsController;

		private readonly object lockObj = new object();
		private bool _createNewChannelWhenChannelIsSilent;
		/// <summary>
		/// Both the silence timer's interval and the threshold its handler compares elapsed times
		/// against, in milliseconds.
		/// </summary>
		private int TestChannelSilencyIntervalMs;
		private int MaxConcurrentQueriesExecution;
		private IWebServicesController _webservicesController;

		private string cntlmBasedProxyAddr;
		private ManagedTaskRun _webSocketProviderTasksRun;
		private int RefreshJWTokenIntervalSec;
		private int _refreshJWTokenRetryIntervalSec;
		private int maxRetryIntervalMs;
		private int MaxRetryCount; //-1 for infinity
		private bool UseJWT;
		private int _openChannelRetryDelayMs;
		private bool _isIgnoreSolveSSLCertificateErrors;

		/// <summary>
		/// Replaced on every OpenWebSocketChannel call; cancelling it ends any open loop that
		/// linked its token.
		/// </summary>
		private CancellationTokenSource _reconnectWebsocketTokensource;
		/// <summary>
		/// Linked into the open loop and used by the JWT refresh; OpenWebSocketChannel replaces it
		/// with the caller's token.
		/// </summary>
		private CancellationToken _platformTasksCancellationToken;
		private System.Timers.Timer _refreshJWTimer;

		public WebSocketAPIManager(MonitorCluster cluster, IPresetResolver presetResolver, IWebSocketChannelManager channelManager, IEnumerable<WebSocketProvider> providers, IAutorizationTokenProvider authTokenProvider, CancellationToken ctoken, string solveUrl, IWebsocketChannelCreateParams createChannelParams = null)
		{
			_statsController = StatsController.GetController();

			RefreshJWTokenIntervalSec = REFRESH_JWT_TOKEN_INTERVAL_SEC;
			// Refresh retry interval in seconds (120) used after a failed JWT refresh.
			_refreshJWTokenRetryIntervalSec = MAX_LONG_POLLING_TIME_SEC;
			lastError = "WebSocket Channel";
			_retriesIntervalsGenerator = new Random((int)DateTime.UtcNow.Ticks);
			// 120 × 1000 = 120000 ms default silence threshold, possibly replaced from the
			// registry.
			TestChannelSilencyIntervalMs = MAX_LONG_POLLING_TIME_SEC * MAX_RETRY_INTERVAL_MS;
			MaxConcurrentQueriesExecution = MAX_CONCURRENT_QUERIES_EXECUTION;
			UseJWT = true;
			_openChannelRetryDelayMs = MAX_MAX_RETRY_INTERVAL_MS;
			// 300 × 1000 = 300000 ms default retry ceiling.
			maxRetryIntervalMs = INVALID_SESSION_RETRY_INTERVAL_MS * MAX_RETRY_INTERVAL_MS;
			MaxRetryCount = MAX_RETRY_COUNT_INFINITY;
			_logger = new CommonLogManager(log4net.LogManager.GetLogger(typeof(WebSocketAPIManager)), moduleName);
			_logger.LogDebug(lastError, "WebSocketAPIManager() CTOR  ENTER");

			// Applied before the registry read, so a registry MaxRetryIntervalSec value replaces
			// RetryIntervalMs.
			if (createChannelParams != null)
			{
				maxRetryIntervalMs = createChannelParams.RetryIntervalMs;
				UseJWT = createChannelParams.AddJWT;
				_isIgnoreSolveSSLCertificateErrors = createChannelParams.IgnoreSSLCertificate;
			}
			_logger.LogDebug(lastError, $"WebSocketAPIManager() CTOR _isIgnoreSolveSSLCertificateErrors = {_isIgnoreSolveSSLCertificateErrors}");

			// Both fields start from the argument; a non-empty SolveConnector entry in the current
			// session then replaces only the fallback.
			solveUrlFromAD = _solveUrl = solveUrl;
            if (ZalriVioSession.Current?.OrganizationContext?.OrgInfo?.ServicesUrl is CalnoRix.Collections.SynchronizedDictionary<string, string> sessionServiceUrls
                && sessionServiceUrls.TryGetValue("SolveConnector", out string solveUrlFromSession))
            {
				if (!string.IsNullOrEmpty(solveUrlFromSession))
				{
					solveUrlFromAD = solveUrlFromSession;
				}
            }

            // Goes through the setter, so an empty argument makes the fallback (possibly the
            // session URL) the active URL.
            SolVEUrl = solveUrl;
			_logger.LogDebug(lastError, $"Websocket Creation params: SolVEUrl= '{SolVEUrl}' solveUrlFromAD= '{solveUrlFromAD}'" +
				$" useJWT= {UseJWT} maxRetryIntervalMs= {maxRetryIntervalMs} IgnoreSolveSSLCertificate= {_isIgnoreSolveSSLCertificateErrors}");

			_channelManager = channelManager;

			// May be null; then no proxy updates arrive and GetProxy returns a null proxy with
			// schema None.
			_webservicesController = ServiceDirector.TryGetService<IWebServicesController>();
			if (_webservicesController != null)
			{
				_webservicesController.OnProxySettingsConfigurationUpdate += _webservicesController_OnProxySettingsConfigurationUpdate;
			}
			_websocketProviders = providers;
			_platformTasksCancellationToken = ctoken;
			// An explicit provider wins; otherwise the service directory is asked, and a null
			// result later makes token fetches return null.
			_authTokenProvider = authTokenProvider ?? ServiceDirector.TryGetService<IAutorizationTokenProvider>();
			_webSocketProviderTasksRun = new ManagedTaskRun();

			// Order matters: the registry read must come before
			// PrepareWebSocketConnectionSettings, which sizes the silence timer from
			// TestChannelSilencyIntervalMs.
			GetConfigurationParamsFromReg();
			PrepareWebSocketConnectionSettings();

			if (UseJWT)
			{
				StartRefreshJWTokenIntervalTimer();
			}
		}

		private bool IsProxyDefined
		{
			get => _webservicesController != null && _webservicesController.ProxySettings != null
				&& _webservicesController.ProxySettings.eProxyType != ProxyType.SystemProxySettings;
		}

		/// <summary>
		/// Null or empty never becomes the active URL; it restores the fallback instead.
		/// </summary>
		public string SolVEUrl
		{
			get => _solveUrl;
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					_solveUrl = value;
				}
				else // restore the default one
				{
					_solveUrl = solveUrlFromAD;
				}
			}
		}

		public event EventHandler<WebsocketChannelErrorsArgs> OnChannelStatusUpdatedEvent;

		bool IsChannelConnected
		{
			get => _channel != null ? _channel.IsConnected : false;
		}
		/// <summary>
		/// Unlike DisposeChannel, this goes through the channel manager and does not run the unbind
		/// action in _disposables; exceptions are logged, not thrown.
		/// </summary>
		public void DisconnectChannel()
		{
			try
			{
				if (_channelManager != null)
				{
					StopChannelAlivePingTimer();
					_channelManager.Disconnect(ChannelNames.MonitorConnection, _channel);
					_channelManager.Dispose(ChannelNames.MonitorConnection, _channel);
					if (_channel != null)
					{
						_channel = null;
					}
					_logger.LogDebug(lastError, "DisconnectChannel()  OK");
				}
				else
				{
					_logger.LogDebug(lastError, "DisconnectChannel()  FAILED : _channelManager  == NULL");

				}
			}
			catch (Exception ex)
			{
				_logger.LogDebug(lastError, "DisconnectChannel() ERROR Exception = " + ex.Message);
			}
		}

		private void StartRefreshJWTokenIntervalTimer()
		{
			// No interval is set, so the first tick comes after System.Timers.Timer's default 100
			// ms; RefreshJWToken then sets the real interval.
			_refreshJWTimer = new System.Timers.Timer();
			_refreshJWTimer.Elapsed += RefreshJWToken;
			_refreshJWTimer.Start();
		}

		private void PrepareWebSocketConnectionSettings()
		{
			// Only the first heartbeat provider is kept.
			var provider = _websocketProviders.FirstOrDefault(p => p is WebSocketHeartbeatProvider);
			if (provider == null)
			{
				_logger.LogDebug(lastError, "Web socket created without heartbeat provider");
			}
			else
			{
				_logger.LogInfo(lastError, "Web socket created with heartbeat provider");
				_webSocketHeartbeatProvider = provider as WebSocketHeartbeatProvider;
			}
			// Created with Enabled false; StartChannelAlivePingTimer turns it on after a
			// successful connect.
			_reOpenChannelTimer = new System.Timers.Timer(TestChannelSilencyIntervalMs);
			_reOpenChannelTimer.Elapsed += _reOpenChannelTimer_Elapsed;
		}

		/// <summary>
		/// Overrides values from the executable's app settings; a missing key makes the indexer
		/// return null, the following .Value throws, and the catch skips that key and every later
		/// one.
		/// </summary>
		public void ReadConfiguration()
		{
			try
			{
				System.Configuration.Configuration appSettngs =
				System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

				int maxRetryIntervalSec = MAX_RETRY_INTERVAL_MS;
				if (int.TryParse(appSettngs.AppSettings.Settings["maxRetryIntervalMs"].Value, out maxRetryIntervalSec))
				{
					// Read as seconds and converted to milliseconds, with no 20000 ms floor here.
					maxRetryIntervalMs = maxRetryIntervalSec * MAX_RETRY_INTERVAL_MS;
				}
				int refreshIntervalSec = REFRESH_JWT_TOKEN_INTERVAL_SEC;
				if (int.TryParse(appSettngs.AppSettings.Settings["refreshJwtokenIntervalSec"].Value, out refreshIntervalSec))
				{
					RefreshJWTokenIntervalSec = refreshIntervalSec;
				}
				if (!string.IsNullOrEmpty(appSettngs.AppSettings.Settings["solveUrl"].Value))
				{
					// Written to the field directly, bypassing the fallback logic of SolVEUrl.
					_solveUrl = appSettngs.AppSettings.Settings["solveUrl"].Value;
				}
			}
			catch (Exception)
			{

			}
		}

		private void GetConfigurationParamsFromReg()
		{
			try
			{
				// read settings from registery path  HKEY_USERS\s-1-5-20\
				using (RegistryKey key = Registry.Users.OpenSubKey(WEBSOCKET_REGPATH, false))
				{
					// A missing key leaves all defaults, including the null CNTLM address.
					if (key != null)
					{
						// Example: a stored 5 gives 5000 ms, raised to 20000; an absent value uses
						// 300 and gives 300000 ms.
						object value = key.GetValue(MAX_RETRY_INTERVAL_MS_VALUENAME, INVALID_SESSION_RETRY_INTERVAL_MS);
						if (value != null)
						{
							maxRetryIntervalMs = (Convert.ToInt32(value) * MAX_RETRY_INTERVAL_MS);
							if (maxRetryIntervalMs < WATCH_DOG_INTERVAL_SEC)
							{
                                maxRetryIntervalMs = WATCH_DOG_INTERVAL_SEC;
							}
						}
						value = key.GetValue(RETRIES_NUMBER_VALUENAME, MAX_RETRY_COUNT_INFINITY);
						if (value != null)
						{
							MaxRetryCount = Convert.ToInt32(value);
						}
						// The bool default converts to 0, so an absent value leaves re-creation
						// off.
						value = key.GetValue(CREATE_NEW_WHEN_CHANNEL_IS_SILENT_VALUENAME, DEFAULT_CREATE_NEW_CHANNEL_WHEN_CHANNEL_IS_SILENT);
						if (value != null)
						{
							_createNewChannelWhenChannelIsSilent = Convert.ToInt32(value) == 1;
						}
						value = key.GetValue(CHANNEL_SILENCY_INTERVAL_VALUENAME, MAX_LONG_POLLING_TIME_SEC);
						if (value != null)
						{
							// Seconds converted to milliseconds; this later sets both the silence
							// timer interval and its threshold.
							TestChannelSilencyIntervalMs = Convert.ToInt32(value) * MAX_RETRY_INTERVAL_MS;
						}
						value = key.GetValue(WEBSOCKET_MAX_CONCURRENT_QUERIES_EXECUTION, MAX_CONCURRENT_QUERIES_EXECUTION);
						if (value != null)
						{
							MaxConcurrentQueriesExecution = Convert.ToInt32(value);
						}
						// No default here: the CNTLM address stays null unless the value exists.
						value = key.GetValue(CNTLM_PROXY_VALUENAME, null);
						if (value != null)
						{
							cntlmBasedProxyAddr = value.ToString();
						}
						// Kept in seconds; RefreshJWToken multiplies it by 1000.
						value = key.GetValue(WEBSOCKET_REFRESH_JWT_TOKEN_INTERVAL, REFRESH_JWT_TOKEN_INTERVAL_SEC);
						if (value != null)
						{
							RefreshJWTokenIntervalSec = Convert.ToInt32(value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A value that fails to convert stops the reads, keeping values read so far and
				// defaults for the rest.
				_logger.LogWarn(lastError, ex.ToString());
			}
			_logger.LogInfo(lastError, $"WebsocketProvider configuration settings:" +
				$"\n MaxRetryIntervalSec= {maxRetryIntervalMs / MAX_RETRY_INTERVAL_MS}" +
				$"\n RetriesNumber= {MaxRetryCount}" +
				$"\n MaxConcurrentQueriesExecution = {MaxConcurrentQueriesExecution}"+
				$"\n CNTLMProxy = {cntlmBasedProxyAddr}");
		}

		/// <summary>
		/// A proxy change re-runs the full open sequence, which disposes the current channel and
		/// reconnects with the new proxy.
		/// </summary>
		private void _webservicesController_OnProxySettingsConfigurationUpdate(object sender, ProxySettingsChangedEventArgs e)
		{
			_logger.LogInfo(lastError, "Proxy settings has been modified. Update proxy in channel manager (in case channel already established, refresh the connection).");
			_webSocketProviderTasksRun.RunSingleTaskSafe(TryOpenSocketChannel);
		}
		private void RegisterChannelToWebsocketProviders()
		{
			foreach (var item in _websocketProviders)
			{
				// Each provider is bound to the new channel together with the active URL.
				item.RegisterToChannel(_channel, SolVEUrl);
			}
		}
		public Task<bool> OpenWebSocketChannel(CancellationToken token, string dns = null, bool retryUntilSuccess = true, bool isIgnoreSSLErrors = false)
		{
			_logger.LogDebug(lastError, $"OpenWebSocketChannel  ENTER   {dns}   isIgnoreSSLErrors = {isIgnoreSSLErrors}");

			var newReqSolveSSLErrors = isIgnoreSSLErrors;

			// The caller's token replaces the stored one, so opens later started by events or
			// timers also link to it.
			if (!_platformTasksCancellationToken.Equals(token))
			{
				_platformTasksCancellationToken = token;
			}

			var isUrlModified = IsSolveUrlModified(dns, out var newSolveUrl);

			var isSolveSSLStatusModified = _isIgnoreSolveSSLCertificateErrors != newReqSolveSSLErrors;

			// Returns at once only when connected to the same URL with an unchanged SSL setting;
			// any change forces a new channel.
			if (IsChannelConnected && !isUrlModified && !isSolveSSLStatusModified)
			{
				_logger.LogDebug(lastError, $"Websocket channel to {SolVEUrl} is already established.");
				return Task.FromResult(true);
			}

			if (isSolveSSLStatusModified)
			{
				_logger.LogDebug(lastError, $"Websocket channel _isIgnoreSolveSSLCertificateErrors ==>  from  {_isIgnoreSolveSSLCertificateErrors}  to  {newReqSolveSSLErrors}");
				_isIgnoreSolveSSLCertificateErrors = newReqSolveSSLErrors;
			}

			// Cancelling the previous source ends an open loop still retrying or waiting, since
			// that loop links this token.
			if (_reconnectWebsocketTokensource != null)
			{
				_reconnectWebsocketTokensource.Cancel();
			}
			_reconnectWebsocketTokensource = new CancellationTokenSource();

			if (isUrlModified)
			{
				SolVEUrl = newSolveUrl;
				_logger.LogDebug(lastError, $"isUrlModified = {isUrlModified}    _isIgnoreSolveSSLCertificateErrors = {_isIgnoreSolveSSLCertificateErrors}   SolVEUrl = '{newSolveUrl}'  ");
			}

			_logger.LogInfo(lastError, $"Trying to open websocket channel to {SolVEUrl} ");

			// With retryUntilSuccess false, the registry RetriesNumber, or a value left by an
			// earlier call, still applies.
			if (retryUntilSuccess)
				MaxRetryCount = MAX_RETRY_COUNT_INFINITY;

			return _webSocketProviderTasksRun.RunSingleTaskSafe(TryOpenSocketChannel);
		}

		/// <summary>
		/// Example: with empty dns and a fallback that differs from the active URL, returns true
		/// with the fallback; with dns equal to the active URL ignoring case, newSolVEUrl stays
		/// null and the result is false.
		/// </summary>
		public bool IsSolveUrlModified(string dns, out string newSolVEUrl)
		{
			newSolVEUrl = null;

			if (string.IsNullOrEmpty(dns))
			{
				newSolVEUrl = solveUrlFromAD;
			}
			else if (!dns.Equals(SolVEUrl, StringComparison.InvariantCultureIgnoreCase))
			{
				newSolVEUrl = dns;
			}

			if (!string.IsNullOrEmpty(newSolVEUrl))
			{
				var isModified = !(newSolVEUrl.Equals(SolVEUrl, StringComparison.InvariantCultureIgnoreCase));
				return isModified;
			}
			return false;
		}

		/// <summary>
		/// Cancels any open loop first so it cannot create a channel after this one is disposed.
		/// </summary>
		public void CloseWebsocketConnection()
		{
			if (_reconnectWebsocketTokensource != null)
			{
				_reconnectWebsocketTokensource.Cancel();
			}
			DisposeChannel();
		}

		/// <summary>
		/// Only stops an in-flight open loop; an existing channel is left as it is.
		/// </summary>
		public void ResetWebsocketConnection()
		{
			_reconnectWebsocketTokensource?.Cancel();
		}

		private void DisposeChannel()
		{
			if (_channel != null)
			{
				string channelId = _channel.ChannelId;
				_logger.LogDebug(lastError, "About to dispose websocket channel " + _channel.ChannelId + "..");
				try
				{
					// Runs the unbind action first while _channel is still set, since
					// RemoveChannelEventBindings dereferences it.
					if (_disposables != null)
					{
						_disposables.Dispose();
					}
					((IDisposable)_channel).Dispose();
					_channel = null;
				}
				catch (Exception ex)
				{
					// On failure _channel keeps its reference, and the error is only logged.
					_logger.LogError(lastError, $"Error disposing WebSocket Channel: {ex}", new List<Tuple<string, object>> { Tuple.Create<string, object>("channelId", channelId) });
				}
			}
		}

		private void RaiseChannelStatusUpdated(bool succeeded, WebsocketChannelErrors errorType)
		{
			OnChannelStatusUpdatedEvent?.Invoke(this, new WebsocketChannelErrorsArgs { Succeeded = succeeded, ErrorType = errorType });
		}

		/// <summary>
		/// Turns the provider's callback into a task and races it against a 120000 ms delay;
		/// returns the token, or null rather than throwing for a missing provider, an error
		/// response, a fault, a timeout or a cancellation.
		/// </summary>
		public async Task<string> TryGetAuthJWTokenAsync(CancellationToken token)
		{
			var jwtProvider = _authTokenProvider;

			if (jwtProvider == null)
			{
				_logger.LogError(lastError, "JW Token provider is invalid. Trying to open connection without JWT authorization.", new List<Tuple<string, object>> { Tuple.Create<string, object>("GetJwtTokenError", "JWTProvider object is invalid") });
				return null;
			}

			var _ticket = new TaskCompletionSource<GetJWTTokenResponse>();

			var task = _ticket.Task;
			try
			{
				// The callback may run on another thread; the TrySet calls keep only the first
				// outcome.
				jwtProvider.GetAuthJWTokenAsync(null, (cbresult) =>
				{
					// A non-empty ErrorData fails the call even when Response is set.
					if (cbresult == null || cbresult.Response == null || !string.IsNullOrEmpty(cbresult.ErrorData))
					{
						var msg = "response is null";
						if (cbresult != null)
						{
							msg = $"Failed to get JWToken due to ConnectionFailure = {cbresult.ConnectionFailure}. Exception: {cbresult.ErrorDescription}.";
						}
						_ticket.TrySetException(new Exception($"Invalid JWToken response. " + msg));
					}
					else
					{
						var result = cbresult.Response as GetJWTTokenResponse;
						_ticket.TrySetResult(result);
					}
				});
			}
			catch (Exception ex)
			{
				_ticket.TrySetException(ex);
			}

			var tokensource = new CancellationTokenSource();
			var timeoutToken = tokensource.Token;
			// Linking the caller's token into the delay means cancellation also ends the wait
			// early, and it is then logged as a timeout with a null result.
			CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(timeoutToken, token);
			try
			{
				Task result = await Task.WhenAny(task, Task.Delay(MAX_LONG_POLLING_TIME_SEC * MAX_RETRY_INTERVAL_MS, cts.Token));
				if (result == task)
				{
					// Stops the pending delay once the token task has won the race.
					tokensource.Cancel();
					if (task.IsFaulted)
					{
						_logger.LogError(lastError, $"GetJWToken task has not completed successfully. Ex= {task.Exception.InnerException}.",
							new List<Tuple<string, object>> { Tuple.Create<string, object>("GetJwtTokenError", task.Exception.Message) });
						return null;
					}
					return task.Result?.JWTToken;
				}
				// Marks the ticket cancelled so a late callback cannot change its outcome.
				_ticket.TrySetCanceled();
				_logger.LogError(lastError, $"GetJWToken task has timeout after {MAX_LONG_POLLING_TIME_SEC * MAX_RETRY_INTERVAL_MS} ms. Task was cancelled.",
					new List<Tuple<string, object>> { Tuple.Create<string, object>("GetJwtTokenError", result?.Exception?.Message) });
			}
			finally
			{
				cts?.Dispose();
			}
			return null;
		}

		/// <summary>
		/// Returns true for any non-empty string; secret is not read.
		/// </summary>
		public bool ValidateToken(string token, byte[] secret = null)
		{
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			return true;
		}

		private bool IsJWTokenValid(string jwtoken)
		{
			return !string.IsNullOrEmpty(jwtoken);
		}

		/// <summary>
		/// Resolves the proxy once, then on each attempt disposes the old channel, fetches a JWT
		/// when UseJWT is set and calls TryOpenSocketChannelIO, waiting between failed attempts.
		/// Example with defaults: waits of 6500, 13000, 26000, 52000, 104000 and 208000 ms, then
		/// 416000 exceeds 300000 and becomes 300000 plus a random 10000 to 119999 ms, repeated
		/// unchanged afterwards.
		/// </summary>
		private async Task<bool> TryOpenSocketChannel(CancellationToken cancellationToken)
		{
			bool openChannelResult = false;
			int retriesCount = 0;
			bool keepretrying = false;
			int delaymsec = _openChannelRetryDelayMs;
			string failureReason = string.Empty;
			Exception failure = null;

			try
			{
				_logger.LogDebug(lastError, $"Retry # {retriesCount}: Trying to create Websocket channel with latest applied settings (Proxy, JWT etc..).", new List<Tuple<string, object>> { Tuple.Create<string, object>("Open Channel Retry#", retriesCount) });

				// Prepare Proxy 
				string authSchema = DEFAULT_PROXY_VALUE;
				// A proxy failure returns false before any attempt, with no status event and no
				// event-log entry.
				if (!GetProxy(out authSchema, out WebProxy proxy, out string errMsg))
				{
					failureReason = $"Failed to get valid Proxy. Unable to create Websocket channel. {errMsg}.";
					DisposeChannel();
					return false;
				}
				string jwtoken = null;
				// The loop stops on any of the three tokens: this call's, the current reconnect
				// source's and the platform token.
				var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _reconnectWebsocketTokensource.Token, _platformTasksCancellationToken);
				do
				{
					try
					{   // 1.

						// Cancellation surfaces as OperationCanceledException, which is rethrown
						// below and handled by the outer catch.
						if (cancellationTokenSource.Token.IsCancellationRequested) cancellationTokenSource.Token.ThrowIfCancellationRequested();

						keepretrying = false;
						{
							DisposeChannel();

							jwtoken = null;
							if (UseJWT)
							{
								jwtoken = await TryGetAuthJWTokenAsync(cancellationTokenSource.Token);
								if (string.IsNullOrEmpty(jwtoken))
								{
									failureReason = "Failed to get valid JWToken. Unable to create Websocket channel!";
									throw new InvalidTokenException(failureReason);
								}
								_logger.LogDebug(lastError, "Valid JWToken has been received.");
							}
						}
						// 2. 
						openChannelResult = await TryOpenSocketChannelIO(cancellationTokenSource.Token, jwtoken, proxy, authSchema);
					}
					catch (ChannelAuthorizationErrorException oce)
					{
						// Logged only; this case raises no status event of its own.
						failure = oce;
						_logger.LogError(lastError, $"ChannelAuthorizationErrorException  {oce.Message} failureReason = {failureReason}");
					}
					catch (ChannelWebsocketErrorException oce)
					{
						failure = oce;
						failureReason = $"ChannelWebsocketErrorException Websocket channel error due to: {oce}.";
						_logger.LogError(lastError, failureReason, new List<Tuple<string, object>> { Tuple.Create<string, object>("OpenChannelError", oce.Message), Tuple.Create<string, object>("Retry #", retriesCount) });
						// Reported as a probe error on each attempt, while the loop keeps
						// retrying.
						RaiseChannelStatusUpdated(false, WebsocketChannelErrors.ProbeError);
					}
					catch (InvalidTokenException ex)
					{
						failureReason = "InvalidTokenException due to: " + ex.Message;
						_logger.LogError(lastError, failureReason);
						failure = ex;
						RaiseChannelStatusUpdated(false, WebsocketChannelErrors.FatalError);
					}
					catch (ChannelRegistrationException ex)
					{
						failureReason = $"ChannelRegistrationException: Failed on channel registration. More specific reason could be found in Ex= {ex}.";
						_logger.LogError(lastError, failureReason, new List<Tuple<string, object>> { Tuple.Create<string, object>("OpenChannelError", ex.Message), Tuple.Create<string, object>("Retry #", retriesCount) });
						RaiseChannelStatusUpdated(false, WebsocketChannelErrors.FatalError);
					}
					catch (Exception ex)
					{
						// Cancellation skips the retry logic and goes to the outer handler.
						if (ex is OperationCanceledException)
						{
							throw;
						}
						failure = ex;
						_logger.LogError(lastError, $"{failureReason} Ex= {ex}", new List<Tuple<string, object>> { Tuple.Create<string, object>("OpenChannelError", ex.Message), Tuple.Create<string, object>("Retry #", retriesCount) });
					}

					if (!openChannelResult)
					{
						retriesCount++;
						// Example: MaxRetryCount 3 retries after the first and second failures and
						// stops after the third; 0 allows a single attempt; a negative value never
						// stops.
						if (MaxRetryCount < 0 || retriesCount < MaxRetryCount)
						{
							if (delaymsec < maxRetryIntervalMs)
							{
								// extend the retries delay to increase the chance to succeed in the next attempt
								delaymsec = delaymsec * 2;
								if (delaymsec > maxRetryIntervalMs)
								{
									delaymsec = maxRetryIntervalMs + _retriesIntervalsGenerator.Next(MAX_RETRY_INTERVAL_MS * 10, OPEN_CHANNEL_RETRY_DELAY_MS);
								}
							}
							keepretrying = true;
							_logger.LogDebug(lastError, $"Retry # {retriesCount}: Waiting {delaymsec}ms before trying re-connect..");
						}

						if (keepretrying)
						{
							// The wait itself honours cancellation, so a cancel during it ends the
							// loop.
							await Task.Delay(delaymsec, cancellationTokenSource.Token);
						}
					}
				} while (keepretrying);

			}
			catch (OperationCanceledException ex)
			{
				// Reported as Canceled instead of FatalError, and the event-log entry below is
				// skipped.
				failureReason = $"Current task to open websocket channel got request to be cancelled.. {ex}";
				_logger.LogWarn(lastError, failureReason, new List<Tuple<string, object>> { Tuple.Create<string, object>("OpenChannelError", ex.Message), Tuple.Create<string, object>("Retry #", retriesCount) });
				RaiseChannelStatusUpdated(false, WebsocketChannelErrors.Canceled);
				return false;
			}

			if (!openChannelResult)
			{
				// Only a final failure, after retries are exhausted, is written to the event log
				// as a warning.
				CalnoRix.ZalriVio.Common.paEventLog _log = new CalnoRix.ZalriVio.Common.paEventLog("");
				_log.Log(failureReason + " Exp=  " + sxEventLog.GetExceptionDescription(failure, true), System.Diagnostics.EventLogEntryType.Warning, 518);
			}
			// Success reports None; an exhausted failure reports FatalError after any events
			// raised for each attempt.
			RaiseChannelStatusUpdated(openChannelResult, (openChannelResult ? WebsocketChannelErrors.None : WebsocketChannelErrors.FatalError));
			return openChannelResult;
		}

		void StopChannelAlivePingTimer()
		{
			if (_reOpenChannelTimer != null)
			{
				_reOpenChannelTimer.Enabled = false;
				_logger.LogInfo(lastError, "CheckAlive Timer has been stopped.");
			}
		}
		private async Task<bool> TryOpenSocketChannelIO(CancellationToken cancellationToken, string jwt = null, WebProxy proxy = null, string authScheme = null)
		{
			_logger.LogDebug(lastError, $"TryOpenSocketChannel  ==> ENTER   IsIgnoreSolveSSLCertificateErrors = {_isIgnoreSolveSSLCertificateErrors}");
			bool openChannelResult = false;

			// With a null proxy ApplyProxy is not called.
			if (proxy != null)
			{
				_logger.LogInfo(lastError, $"TryOpenSocketChannel  ==> Applying Proxy settings to socketIOChannel manager proxyUri= {proxy?.Address.ToString() ?? "NoProxy"}, authenticationScheme= {authScheme ?? DEFAULT_PROXY_VALUE}.");
				_channelManager.ApplyProxy(proxy, authScheme ?? DEFAULT_PROXY_VALUE);
			}

			if (_channel != null)
			{
				DisposeChannel();
			}

			if (cancellationToken.IsCancellationRequested)
			{
				_logger.LogInfo(lastError, "Stop trying to open channel. Cancelleation was requested.");
				cancellationToken.ThrowIfCancellationRequested();
			}

			_logger.LogInfo(lastError, $"TryOpenSocketChannel  ==> before await _channelManager.GetChannel   {SolVEUrl}   IsIgnoreSolveSSLCertificateErrors = {_isIgnoreSolveSSLCertificateErrors}");
			// The concurrency setting from the registry (default 100) is passed as
			// throttle.
			_channel = await _channelManager.GetChannel(SolVEUrl, "0", ChannelNames.MonitorConnection, createNew: true,
			   cancelToken: cancellationToken,
			   throttle: MaxConcurrentQueriesExecution, token: jwt, ignoreServerCertificateValidation: _isIgnoreSolveSSLCertificateErrors);

			// A null channel returns false, which the open loop counts as a failed attempt.
			if (_channel != null)
			{
				_channel.OnConnect += _channel_OnConnect;
				_channel.OnDisconnect += _channel_OnDisconnect;
				_channel.OnConnectFault += _channel_OnConnectFault;
				_channel.OnError += _channel_OnError;
				// Registered so that DisposeChannel unbinds these handlers and disconnects before
				// disposing the channel.
				IDisposable unbindDisposeAction = _disposables.Add(new Action(RemoveChannelEventBindings));
				_logger.LogInfo(lastError, "Websocket channel is connected to " + SolVEUrl + ".");
				RegisterChannelToWebsocketProviders();
				_logger.LogDebug(lastError, "WebSocket providers registered to channel " + SolVEUrl + ".");
				// Connection time starts the silence check, so the timer only runs while a channel
				// is live.
				StartChannelAlivePingTimer();
				openChannelResult = true;
			}
			else
			{
				_logger.LogDebug(lastError, "Failed to  connect to channel  '" + SolVEUrl + "'.  _channelManager.GetChannel  returned  NULL !");
			}
			_logger.LogDebug(lastError, $"TryOpenSocketChannel DONE:  result = {openChannelResult}");

			return openChannelResult;
		}
		void StartChannelAlivePingTimer()
		{
			// Providers reset their last-execution times before the silence timer is enabled; the
			// elapsed handler compares against those times.
			_websocketProviders?.ForEach(_ => _.ResetLastExecuteTime());


			if (_reOpenChannelTimer != null)
			{
				_reOpenChannelTimer.Enabled = true;
				_logger.LogInfo(lastError, "CheckAlive Timer has been started.");
			}
		}

		private void _channel_OnDisconnect(object sender, ReasonEventArgs e)
		{
			StopChannelAlivePingTimer();
			_logger.LogError(lastError, $"Channel is Disconnected reason = {e.Reason}", new List<Tuple<string, object>> { Tuple.Create<string, object>("ChannelDisconnect", e.Reason) });
			RaiseChannelStatusUpdated(false, WebsocketChannelErrors.Disconnect);
			// Only the server-refresh reason reopens automatically; any other reason leaves the
			// channel down until an open is requested.
			if (e.Reason != null && e.Reason.Equals(CHANNEL_DISCONNECTION_BECAUSE_SOLVE_SERVICE_REFRESH))
			{
				_logger.LogInfo(lastError, $"Closing channel initiated by server: ({e.Reason}). Trying to create open new channel.");
				var task = _webSocketProviderTasksRun.RunSingleTaskSafe(TryOpenSocketChannel);
			}
		}

		private void _channel_OnConnect(object sender, EventArgs e)
		{
			// Re-enables the silence check after the channel reconnects by itself, matching the
			// stop done on disconnect.
			StartChannelAlivePingTimer();
			_logger.LogInfo(lastError, "Channel is connected = " + e.ToString() + ".");
			RaiseChannelStatusUpdated(true, WebsocketChannelErrors.None);
		}
		/// <summary>
		/// Must run while _channel is non-null; DisposeChannel calls it through _disposables before
		/// clearing the field.
		/// </summary>
		private void RemoveChannelEventBindings()
		{
			_channel.OnConnectFault -= _channel_OnConnectFault;
			_channel.OnDisconnect -= this._channel_OnDisconnect;
			_channel.OnConnect -= this._channel_OnConnect;
			_channel.OnError -= _channel_OnError;
			_channelManager.Disconnect(ChannelNames.MonitorConnection, _channel);
		}

		private void _channel_OnError(object sender, ChannelError e)
		{
			// Only engine.io errors are logged; a probe error among them raises ProbeError, and
			// any other error type is ignored.
			if (e.Error is Quobject.EngineIoClientDotNet.Client.EngineIOException) {
				_logger.LogInfo(lastError, $"Error in EngineIOClient: {e.Error}", new List<Tuple<string, object>> { Tuple.Create<string, object>("ChannelError", e.Error) });
				if (e.Error.ToString().Contains(PROBE_ERROR))
				{
					RaiseChannelStatusUpdated(false, WebsocketChannelErrors.ProbeError);
				}
			}
		}

		private void _channel_OnConnectFault(object sender, object e)
		{

			// Faults are only logged; recovery is left to the disconnect handler and the silence
			// timer.
			if (e is Exception ex)
			{
				_logger.LogError(lastError, $"Websocket channel faulted with error: {ex}", new List<Tuple<string, object>> { Tuple.Create<string, object>("ChannelFault", ex.Message) });
			}
			else
			{
				_logger.LogError(lastError, $"Websocket channel faulted with error: {e}");
			}
		}

		/// <summary>
		/// The method returns false only if an exception is thrown. A true result with a null proxy
		/// means no proxy is applied, and schema stays "None" unless authentication is required or
		/// the type is NoProxy.
		/// </summary>
		public virtual bool GetProxy(out string schema, out WebProxy proxy, out string errMsg)
		{
			bool result = true;
			errMsg = null;
			proxy = null;
			schema = DEFAULT_PROXY_VALUE;
			try
			{
				// A null controller or settings gives true with a null proxy and schema None.
				var ps = _webservicesController?.ProxySettings;
				var proxyAddr = new UriBuilder();
				if (ps == null)
				{
					_logger.LogDebug(lastError, "_webservicesController is not initialized.");
				}
				else
				{
					if (ps.eProxyType == ProxyType.SystemProxySettings)
					{
						_logger.LogDebug(lastError, "Default Proxy provided or No Proxy required by settings.");
					}
					else
					{
						// Schema comes from the settings only when authentication is required or
						// the type is NoProxy; otherwise it stays None.
						if (ps.bRequiresAuthentication || ps.eProxyType == ProxyType.NoProxy)
						{
							schema = _webservicesController.ProxySettings.eAuthenticationScheme.ToString();
						}

						// For a Manual proxy with Basic or NTLM, the registry CNTLMProxy address is
						// tried first. If it is empty or fails to parse, the configured host and
						// port are used instead.
						if (ps.eProxyType == ProxyType.Manual)
						{
							// Schema is never null here, so this matches when schema equals Basic
							// or NTLM.
							if (schema != null && schema.Equals(AuthenticationScheme.Basic.ToString()) || schema.Equals(AuthenticationScheme.NTLM.ToString()))
							{
								_logger.LogDebug(lastError, $"Required {ps.eAuthenticationScheme} authentication. Trying to read CNTLM Proxy address..");
								if (!string.IsNullOrEmpty(cntlmBasedProxyAddr))
								{
									try
									{
										proxyAddr = new UriBuilder(cntlmBasedProxyAddr);
										// A failure parsing or creating the CNTLM proxy is caught
										// here, so the method still succeeds and falls back to
										// host and port.
										proxy = _webservicesController.GetProxy(proxyAddr.Uri);
									}
									catch (Exception ex)
									{
										_logger.LogError(lastError, $"Failed to parse provided CNTLM address= {cntlmBasedProxyAddr}. Ex= {ex}");
									}
								}
								if (proxy == null)
								{
									_logger.LogWarn(lastError, $"CNTLM address is empty or invalid. Continue working with regular proxy settings {ps.sProxyAddress}:{ps.iProxyPort} ({ps.eAuthenticationScheme}).");
								}
							}
							if (proxy == null)
							{
								proxyAddr.Host = ps.sProxyAddress;
								proxyAddr.Port = ps.iProxyPort;
							}
						}
						// For proxy types other than Manual, proxyAddr is still an empty
						// UriBuilder at this point, so GetProxy receives its default Uri.
						if (proxy == null)
						{
							proxy = _webservicesController.GetProxy(proxyAddr.Uri);
						}
					}
				}
				// Logs the builder's URI even when no proxy was created.
				_logger.LogInfo(lastError, $"WebProxy created to addr= {proxyAddr?.Uri}, authScema= {schema}", new List<Tuple<string, object>> { Tuple.Create<string, object>("ProxyAquired", proxyAddr?.Uri) });
			}
			catch (Exception ex)
			{
				// Only an exception outside the inner CNTLM try makes the method return false.
				result = false;
				errMsg = $"Failed to create proxy. Ex= {ex}.";
				_logger.LogError(lastError, errMsg);
			}
			return result;
		}

		/// <summary>
		/// Order: cancel the open loop, stop the refresh timer, close the silence timer, drop the
		/// proxy subscription, dispose each provider, then the channel. The platform token is not
		/// cancelled, and the first exception skips the remaining steps and is only logged.
		/// </summary>
		public void Dispose()
		{
			try
			{
				_logger.LogInfo(lastError, "Disconnecting channel \"" + _solveUrl + "\"");

				if (_reconnectWebsocketTokensource != null)
				{
					_reconnectWebsocketTokensource.Cancel();
				}

				if (_refreshJWTimer != null)
				{
					_refreshJWTimer.Stop();
					_refreshJWTimer.Dispose();
				}

				if (_reOpenChannelTimer != null)
				{
					_reOpenChannelTimer.Enabled = false;
					_reOpenChannelTimer.Close();
				}

				if (_webservicesController != null)
				{
					_webservicesController.OnProxySettingsConfigurationUpdate -= _webservicesController_OnProxySettingsConfigurationUpdate;
				}

				if (_websocketProviders != null)
				{
					var disposed = _websocketProviders.ForEach(_ => _.Dispose());
				}
				DisposeChannel();

				_logger.LogInfo(lastError, "Channel disposal \"" + SolVEUrl + "\" completed.");
			}
			catch (Exception ex)
			{
				_logger.LogError(lastError, "Failed to disconnect channel \"" + SolVEUrl + "\": " + ex.Message);

			}
		}

		/// <summary>
		/// Reschedules itself: 43200000 ms after a success (default), 120000 ms after a failure
		/// while a channel exists or after an exception, the full interval when no channel exists;
		/// it stops on cancellation.
		/// </summary>
		private void RefreshJWToken(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (!UseJWT) return;
			var refreshTask = Task.Run(async () =>
			{
				// Stopping first keeps the auto-resetting timer from firing again during a fetch
				// that can take up to 120000 ms.
				_refreshJWTimer.Stop();
				int timeout = RefreshJWTokenIntervalSec * MAX_RETRY_INTERVAL_MS;

				try
				{
					var jwt = await TryGetAuthJWTokenAsync(_platformTasksCancellationToken);
					if (!string.IsNullOrEmpty(jwt))
					{
						// With no channel a fetched token is dropped; the next open fetches its
						// own.
						_channel?.SetToken(jwt);
						_logger.LogInfo(lastError, "JWToken was refreshed in websocket channel.");
					}
					else
					{
						_logger.LogInfo(lastError, "Failed to refresh JWToken in websocket due to invalid JWToken or not initialized channel object.");
						if (_channel != null)
						{
							timeout = _refreshJWTokenRetryIntervalSec * MAX_RETRY_INTERVAL_MS;
						}
					}
				}
				catch (Exception ex)
				{
					if (ex is OperationCanceledException)
					{
						_logger.LogInfo(lastError, "Operation cancelaltion recieved. Stopping JWT refresh timer.");
						// A non-positive timeout leaves the timer stopped in the finally block.
						timeout = -1;
					}
					else
					{
						timeout = _refreshJWTokenRetryIntervalSec * MAX_RETRY_INTERVAL_MS;
						_logger.LogError(lastError, ex.Message);
					}
				}
				finally
				{
					if (timeout > 0)
					{
						_logger.LogInfo(lastError, $"Schedule JWToken refresh timer in {timeout} ms.");
						_refreshJWTimer.Interval = timeout;
						_refreshJWTimer.Start();
					}
					else
					{
						_refreshJWTimer.Stop();
					}
				}
			}, _platformTasksCancellationToken);
		}

		private void _reOpenChannelTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			_reOpenChannelTimer.Enabled = false; // Stopping the timer immediately to prevent double handling.

			bool scheduleAnother = false;

			var channel_current_time = DateTime.Now;
			var lastCheckTime = _webSocketHeartbeatProvider.LastExecuteTime;
			var elapsedTime = channel_current_time.Subtract(lastCheckTime).TotalMilliseconds;

			// Example with 120000 ms: the heartbeat is 150 s old but a query provider ran 30 s
			// ago, giving 30000 ms, so the channel counts as alive and the timer is re-enabled.
			if (elapsedTime > TestChannelSilencyIntervalMs)
			{
				var lastExecuteTime = DateTime.MinValue;
				_logger.LogInfo(lastError, $"Last Heartbeat arrived before {TestChannelSilencyIntervalMs} ms at {lastCheckTime}." +
					$"\n Probably channel doesnt transfer API requests as expected. Checking any last API execution (heartbeat, query or tree).");
				lastExecuteTime = _webSocketHeartbeatProvider.LastExecuteTime;

				// Takes the latest execution time across all providers, so any recent traffic
				// keeps the channel from counting as silent.
				_websocketProviders?.ForEach(provider =>
				{
					if (provider.LastExecuteTime > lastExecuteTime)
					{
						lastExecuteTime = provider.LastExecuteTime;
					}
				});

				var total_elapsedTime = DateTime.Now.Subtract(lastExecuteTime).TotalMilliseconds;

				if (total_elapsedTime > TestChannelSilencyIntervalMs)
				{
					_logger.LogError(lastError, "The socketIO channel become silent.", 
						new List<Tuple<string, object>> {
							Tuple.Create<string, object>("LastHeartbeat", lastExecuteTime),
							Tuple.Create<string, object>("Should Recreate New channel", _createNewChannelWhenChannelIsSilent)});
					_logger.LogInfo(lastError, $"Last API request arrived before {TestChannelSilencyIntervalMs} ms at {lastExecuteTime}." +
						$"\n Probably channel doesnt transfer API requests. ");
					if (_createNewChannelWhenChannelIsSilent)
					{
						_logger.LogInfo(lastError, "The channel is silent. Trying to re-create new channel..");
						var task = _webSocketProviderTasksRun.RunSingleTaskSafe(TryOpenSocketChannel);
						// Left disabled here; the new channel's successful open re-enables it
						// through StartChannelAlivePingTimer.
						scheduleAnother = true;
					}
					else
					{
						_logger.LogDebug(lastError, "The channel is silent. According to configuration, shouldn't create new channel.");
					}
				}
			}
			// In every other case, including a silent channel that is not re-created, the check
			// runs again after another interval.
			if (!scheduleAnother)
			{
				_reOpenChannelTimer.Enabled = true;
			}
		}
	}

}
