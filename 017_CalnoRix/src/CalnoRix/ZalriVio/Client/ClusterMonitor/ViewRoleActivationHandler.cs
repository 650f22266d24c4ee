/*
 * Runs the view-node role. It decides whether the role may run by checking a registry value, the
 * solve configuration, the license and check-in data. When the role is allowed, it builds a set of
 * websocket providers and opens a channel to a URL taken from check-in data or from an
 * instructions service. Activation, configuration updates, independent-site mode changes,
 * connection status changes and check-in completion all funnel into RefreshSolveRole. Each refresh
 * replaces the shared cancellation source and cancels the one before it, and a one-slot semaphore
 * lets only one refresh set up the channel at a time. Channel outcomes are copied into the error
 * provider's flags and buffer. A JWT-authorized permission query, a local REST host and a
 * deactivation path round it out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ClusterGateway.Driver;
using FolderTreeSync;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using ZalriVio.Common.Enums;
using ZalriVio.CommonData;
using log4net;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket;
using CalnoRix.ZalriVio.Client.InstructionsWebLoader;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Client.CredentialsSync;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.Configuration.Contracts;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket;
using ZalriVio.WCFConnector.Engines;
using UserManagement.DataContracts;

using System.Threading;
using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.SyslogProvider.ZalriVio;
using System.Net.Http;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites.NetworkCommunication;
using CalnoRix.Configuration.Events;
using CalnoRix.ZalriVio.Instructions.GrpcModels.Solve;
using ZalriVio.ClusterMonitor.Shared.Logger;
using System.Net;
using System.Net.Mime;
using System.Security.Cryptography.X509Certificates;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Contracts.ConnectionDiagnostics;
using CalnoRix.ZalriVio.Client.CredentialsSync.DataStructure;
using CalnoRix.ZalriVio.Client.SplunkConectorModule;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterDBProvider.ClusterProcessedDataProviders;
using CalnoRix.Configuration.Lib;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Holds the websocket manager, REST host, token cache and permission values for the lifetime
    /// of one role handler, so activation, refresh and deactivation all act on the same instances.
    /// </summary>
    public class ViewRoleActivationHandler : BaseRoleActivationHandler
	{


		#region data members
		private const bool ENABLE_PROBE_CHANNEL = true;
		/// <summary>
		/// Subkey path opened under Registry.Users by ShouldAllowViewRoleByRegistry to read the
		/// ViewNode value.
		/// </summary>
		private const string DEF_REG_CONNECTIONS = @"S-1-5-20\Software\CalnoRix\ZalriVio\MonitorSvc";

		private MonitorCluster _cluster;
		private IClusterController _clusterController;

		private ClusterQueryRESTProvider _restProvider;
		private ServiceHost _restSrv;

		private IPresetResolver _presetResolver;

		private WebSocketAPIManager _webSocketManager;
		private IAutorizationTokenProvider _authTokenProvider;

		/// <summary>
		/// Token string and the local time it was stored. JTokenCallBack sets it, and IsWSActive
		/// clears it when management reports the token unverified and it is at least two hours old.
		/// </summary>
		private Tuple<string, DateTime> JTokenCache = null;

		/// <summary>
		/// Background polling thread. ShouldAllowWebsocketEndpoint starts it once, and only after
		/// the first permission query allows websockets.
		/// </summary>
		private Thread _subscribeTask;

		/// <summary>
		/// Permission value from the management response. Access to websockets counts as allowed
		/// only when this equals 1 and _maxWebsocketConnections is above 0.
		/// </summary>
		private int _websocketAllow = 0;
		/// <summary>
		/// Channel limit from the same response, replaced with Interlocked.Exchange together with
		/// _websocketAllow.
		/// </summary>
		private int _maxWebsocketConnections = 1;
		/// <summary>
		/// Response version that WSResponse_Deserialize accepts without changes.
		/// </summary>
		private const string SUBVERSION = "1.0.0.1";
		private const int DEF_WEBSOCKET_LIMIT_FOR_FEATURE = 2;

		private ISystem SysEngine;

        private readonly ClusterQueryProvider<QueryParams, ZalriVioRecordData> _gatewayClusterQueryProvider;
        private readonly IClusterContinualQueryProvider _continualClusterQueryProvider;
        private readonly paConsoleEngine _server;
        private HttpClient _httpClient;
        private IErrorProvider _errorProvider;
		private const string LOG_CATEGORY_NAME_JWT_TOKEN = "Websocket Management";
		private const string VIEW_NODE_REG_VALUE = "ViewNode";
		private IWebsocketChannelCreateParams _websocketChannelCreateParams;
		private IPublicKeyValidator m_publicKeyValidator;
		private CommonLogManager _logManager = new CommonLogManager(LogManager.GetLogger(typeof(ViewRoleActivationHandler).FullName), "RoleActivation");

		/// <summary>
		/// Serializes REST host creation in SetupClusterRESTApi with its teardown in
		/// ShutDownConnectorsHost.
		/// </summary>
		private object _syncLock = new object();
		/// <summary>
		/// ForceTokenRefresh blocks on this event until JTokenCallBack sets it. Auto-reset means
		/// each wait consumes exactly one signal.
		/// </summary>
		private AutoResetEvent _webSocketJWTSyncEE = new AutoResetEvent(false);
		/// <summary>
		/// Stays Guid.Empty until ActivateRole stores the id, and is stamped on every status report
		/// built by RefreshSolveRole.
		/// </summary>
		private Guid _roleAssignmentId = Guid.Empty;
		/// <summary>
		/// One-slot gate held across channel setup in RefreshSolveRole, so overlapping refreshes do
		/// not build or open channels concurrently.
		/// </summary>
		private SemaphoreSlim _websocketConnctionSemaphore = new SemaphoreSlim(1, 1);
		private string LOG_CATEGORY_NAME = "Role Activation";
		private string REST_API_LOG_CATEGORY = "Rest API";
		#endregion data members

		/// <summary>
		/// Takes the cluster from the controller and the console engine by casting the system. It
		/// then wires configuration, site-mode, connection-status and simulated-login events to
		/// refreshes or key reloads.
		/// </summary>
		public ViewRoleActivationHandler(IClusterController controller, IPresetResolver presetResolver, ISystem system, 
            ClusterQueryProvider<QueryParams, ZalriVioRecordData> gatewayClusterQueryProvider, 
			IClusterContinualQueryProvider continualClusterQueryProvider)
		{
			_logManager.LogDebug(LOG_CATEGORY_NAME, "Creating view role handler for local node cluster");
			_cluster = controller.Cluster;
			_clusterController = controller;
			_presetResolver = presetResolver;
			SysEngine = system;
            _gatewayClusterQueryProvider = gatewayClusterQueryProvider;
            _continualClusterQueryProvider = continualClusterQueryProvider;
            _server = SysEngine as paConsoleEngine;
			m_publicKeyValidator = new PublicKeyValidator();

			// Reloads the public key validator from the current session's certificate list
			// whenever a simulated login is raised.
			_server.LoginSimulated += initCertificatesListInPublicKeyValidator;

			if (_server != null)
			{
				_server.SolveConfigurationComponent.SolveConfigurationUpdated += SolveConfigurationComponent_SolveConfigurationUpdated;
				// A mode change first closes any open channel and then refreshes, so the channel
				// is reopened under the new mode. Both steps are skipped while the controller is
				// not started.
				CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>().IsIndependentSiteModeChanged += 
					(sender, args) =>
					{
						if (_clusterController.IsStarted)
						{
							_webSocketManager?.CloseWebsocketConnection();

							RefreshSolveRole();
						}
					};
				_logManager.LogDebug(LOG_CATEGORY_NAME, "ViewRoleActivationHandler CTOR: adding ConfigurationAdapter_ConnectionStatusChanged eventhandler");
				_server.ConfigurationManager.ConnectionStatusChanged += ConfigurationAdapter_ConnectionStatusChanged;

			}
		}

		/// <summary>
		/// Runs when check-in data finishes loading. It returns early only when a role manager
		/// exists and has no ViewNode assigner. With no role manager at all, it still refreshes.
		/// </summary>
		private void CheckInManager_LoadCompletedSuccessfully(object sender, EventArgs e)
		{
			try
			{
				if (roleManager != null)
				{
					var viewRole = roleManager.GetRoleAssigner(eRole.ViewNode);
					if (viewRole == null)
						return; //Apparently the role is not assigned 
				}


				// The task is not awaited. RefreshSolveRole catches its own exceptions, and this
				// catch only covers the role lookup and the synchronous start of the refresh.
				Task<ReportRoleActivationStatusRequest> task = RefreshSolveRole();
			}
			catch (Exception ex)
			{
				_logManager.LogError(LOG_CATEGORY_NAME, $"Failed to examine check-in data due to: {ex.Message}");
			}
		}
		private void ConfigurationAdapter_ConnectionStatusChanged(object sender, ConnectionStatusEventArgs e)
		{
			// Only private cloud sessions react, because only there the solve URL comes from the
			// instructions service reached through this connection. Any status change triggers a
			// refresh; the event value is not inspected.
			if (!_server.CurrentSession.IsPrivateCloud)
				return;

			_logManager.LogDebug(LOG_CATEGORY_NAME, "ConfigurationAdapter_ConnectionStatusChanged ==> Connected,  calling RefreshSolVERole()");
			RefreshSolveRole(); //when we are connecting config again, we want to refresh solve client. 
		}

		// Handler flows :
		private void SolveConfigurationComponent_SolveConfigurationUpdated(object sender, SolveConfigurationUpdatedEventArgs e)
		{
			// Updates that arrive before the controller has started are ignored; activation
			// performs its own refresh later.
			if (_clusterController.IsStarted)
			{
				var task = RefreshSolveRole();
			}
		}
		
		/// <summary>
		/// Source behind the most recent refresh. InitializeCancellationToken replaces it, and
		/// DeActivateRole cancels it.
		/// </summary>
		public CancellationTokenSource CancellationTokenSource { get; private set; }

		public ISolveConfigurationComponent SolveConfigurationComponent => _server?.SolveConfigurationComponent;
		
		/// <summary>
		/// Returns Accepted at once when already active. A registry decline is reported
		/// synchronously as Declined. Otherwise the real outcome is computed on a background task
		/// and sent to the role manager from there.
		/// </summary>
		public override eRoleStatus ActivateRole(Guid roleAssignmentId)
		{
			_logManager.LogInfo(LOG_CATEGORY_NAME, "Initializing activation for role " + roleAssignmentId);


			if (IsActive)
			{
				_logManager.LogInfo(LOG_CATEGORY_NAME, "Role " + roleAssignmentId + " already activated");
				return eRoleStatus.Accepted;
			}

			_roleAssignmentId = roleAssignmentId;
			var delayedStatus = new ReportRoleActivationStatusRequest
			{
				RoleAssignmentId = _roleAssignmentId,
				Role = eRole.ViewNode,
				Status = eRoleStatus.Pending
			};

			// The registry check happens before any client or subscription is created, so a
			// declined activation leaves nothing to dispose.
			if (!ShouldAllowViewRoleByRegistry())
			{
				delayedStatus.Status = eRoleStatus.Declined;
				roleManager?.SendUpdateOnRoleActivationStatus(delayedStatus);
				_logManager.LogWarn(LOG_CATEGORY_NAME, delayedStatus.Role + " Role Activation was declined. User disabled the Role via Registry.");
				return delayedStatus.Status;
			}
			
			_httpClient = CustomHttpClientFactory.CreateClient();
			_httpClient.Timeout = new TimeSpan(0, 0, 30);

			_errorProvider = CalnoRix.Services.ServiceDirector.GetService<ISystem>()?.GetProvider<IErrorProvider>();

			// in case of re-activation we unsubscribe first and then subscribe.
			_server?.CurrentSession.Provider.UnSubscribeOnCheckInEnded(this.CheckInManager_LoadCompletedSuccessfully);
			_server?.CurrentSession.Provider.SubscribeOnCheckInEnded(this.CheckInManager_LoadCompletedSuccessfully);

			var ct = InitializeCancellationToken();
			var task = Task.Run(async () =>
			{
				// onlyWebsocket is passed as true because IsActive is still false here;
				// base.ActivateRole only runs after this refresh reports Accepted or Assigned.
				delayedStatus = await RefreshSolveRole(ct, true);
				roleManager?.SendUpdateOnRoleActivationStatus(delayedStatus);
				_logManager.LogInfo(LOG_CATEGORY_NAME, $"Role {_roleAssignmentId} status is {delayedStatus.Status}");
				if (delayedStatus.Status == eRoleStatus.Accepted || delayedStatus.Status == eRoleStatus.Assigned)
				{
					base.ActivateRole(roleAssignmentId);
				}
			}, ct);
			// Reads delayedStatus when Task.Run returns, normally the Pending object built above.
			// The final status reaches the role manager from inside the task instead.
			return delayedStatus.Status;
		}

		/// <summary>
		/// Cancels the previous source before installing the new one. For example, two quick
		/// configuration updates leave only the second refresh's token live, and the first stops at
		/// its semaphore wait or channel open.
		/// </summary>
		private CancellationToken InitializeCancellationToken()
		{
			CancellationTokenSource cts = new CancellationTokenSource();
			if (CancellationTokenSource != null)
			{
				CancellationTokenSource.Cancel();
			}
			CancellationTokenSource = cts;
			CancellationToken ct = cts.Token;
			return ct;
		}

		private Task<ReportRoleActivationStatusRequest> RefreshSolveRole()
		{
			CancellationToken ct = InitializeCancellationToken();
			return RefreshSolveRole(ct);
		}

		/// <summary>
		/// Builds a Pending report. It resets the channel if the management URL changed, takes the
		/// semaphore, evaluates the permission checks, then opens or closes the channel and
		/// publishes the result as a status event. It returns Pending when the gate is not obtained
		/// or the work is cancelled.
		/// </summary>
		private async Task<ReportRoleActivationStatusRequest> RefreshSolveRole(CancellationToken ct, bool onlyWebsocket = false)
		{
			var delayedStatus = new ReportRoleActivationStatusRequest
			{
				RoleAssignmentId = _roleAssignmentId,
				Role = eRole.ViewNode,
				Status = eRoleStatus.Pending
			};

			bool isAlreadyRunning = false;
			try
			{
				var solveUrl = GetSolveUrlFromManagement();
				if (_webSocketManager != null)
				{
					// The URL comparison and reset run before the semaphore, so a changed URL is
					// dropped even when this refresh later times out at the gate.
					if (_webSocketManager.IsSolveUrlModified(solveUrl, out string oldSolveUrl))
					{
						_webSocketManager.ResetWebsocketConnection();
					}
				}

				// Waits up to 10000 ms. A true result means this call now holds the slot. A
				// cancelled token throws OperationCanceledException, which the catch below turns
				// into a Pending result.
				isAlreadyRunning = await _websocketConnctionSemaphore.WaitAsync(10000, ct);
				
				if (!isAlreadyRunning)
				{
					_logManager.LogInfo(LOG_CATEGORY_NAME, "Previous RefreshSolveRole task has not completed yet or cancel Token was requested.");
					return delayedStatus;
				}


				bool allowByConfig = AllowSolveByConfig();
				bool allowByLicense = AllowSolveByLicense();
				bool allowByOperations = AllowByOperationManagement();
				bool shouldAllowViewRoleByReg = ShouldAllowViewRoleByRegistry();
				// Example: during ActivateRole, IsActive is false, but onlyWebsocket is true, so
				// the flag depends on the four checks. A configuration-triggered refresh before
				// base activation has neither and is declined.
				bool isAllowedToSetupSolveConnection = (onlyWebsocket || IsActive) && shouldAllowViewRoleByReg && allowByConfig && allowByLicense && allowByOperations;
				_logManager.LogDebug(LOG_CATEGORY_NAME, $"isAllowedToSetupSolveConnection= {isAllowedToSetupSolveConnection}  ==> shouldAllowFromReg = {shouldAllowViewRoleByReg}  &&  allowByConfig= {allowByConfig}  && allowByLicense= {allowByLicense} &&  allowByOperations= {allowByOperations}");

				if (isAllowedToSetupSolveConnection)
				{
					// Cancellation after the gate surfaces as OperationCanceledException, leaving
					// the status Pending and releasing the slot in finally.
					if (ct.IsCancellationRequested)
					{
						ct.ThrowIfCancellationRequested();
					}

					bool isIgnoreSSLCertificateFlag = GetIsIgnoreSSLCertificateFlag();

					// An existing manager keeps its providers and only reopens its channel.
					// Providers are built only when no manager exists, for example after
					// DisposeWSManager.
					if (_webSocketManager != null)
					{
						_logManager.LogDebug(LOG_CATEGORY_NAME, $"Before ==> await _webSocketManager.OpenWebSocketChannel isIgnoreSSLCertificateFlag = {isIgnoreSSLCertificateFlag}    solveUrl = {solveUrl}");

						var isConnected = await _webSocketManager.OpenWebSocketChannel(ct, solveUrl, false, isIgnoreSSLCertificateFlag);
						delayedStatus.Status = (isConnected) ? eRoleStatus.Accepted : eRoleStatus.Declined;
					}
					else
					{
						_logManager.LogDebug(LOG_CATEGORY_NAME, $@"Before ==> await SetupWebSocketConnection(..)  isIgnoreSSLCertificateFlag = {isIgnoreSSLCertificateFlag}    solveUrl = {solveUrl}");

						delayedStatus.Status = await SetupWebSocketConnection(delayedStatus, ct, solveUrl, isIgnoreSSLCertificateFlag);
					}

					_logManager.LogDebug(LOG_CATEGORY_NAME, $"Role {_roleAssignmentId} set to status {delayedStatus.Status}");
				}
				else
				{
					// When any check fails, an open channel is closed so a disallowed role does
					// not keep its connection.
					_webSocketManager?.CloseWebsocketConnection();
					delayedStatus.Status = eRoleStatus.Declined;
					_logManager.LogInfo(LOG_CATEGORY_NAME, $@"View Role {_roleAssignmentId} was declined. Make sure SolVE is not disabled via configuration, License or DB (checkIn).");
				}

				// Always raised with ErrorType Disabled. Accepted clears the error state, while
				// Pending or Declined from any cause sets the Disabled warning.
				WebSocketManager_OnChannelStatusUpdatedEvent(this,
					new WebSocketAPIManager.WebsocketChannelErrorsArgs() {
						Succeeded = delayedStatus.Status == eRoleStatus.Accepted ? true : false,
						ErrorType = WebSocketAPIManager.WebsocketChannelErrors.Disabled
					});
				solveUrl = null;
			}
			catch (OperationCanceledException ex)
			{
				_logManager.LogInfo(LOG_CATEGORY_NAME, ex.Message);
			}
			catch (Exception ex)
			{
				_logManager.LogError(LOG_CATEGORY_NAME, ex.ToString());
			}
			finally
			{
				// Releases only when this call acquired the slot. A timed-out or cancelled wait
				// must not release, or the one-slot semaphore would exceed its maximum.
				if (isAlreadyRunning)
				{
					_websocketConnctionSemaphore.Release();
				}
			}
			return delayedStatus;
		}

		/// <summary>
		/// False when the current license marks solve as ignored.
		/// </summary>
		public virtual bool AllowSolveByLicense()
		{
			return !(CalnoRix.Services.ServiceDirector.GetService<ISystem>() as paConsoleEngine).RestrictionsManager.LicenseInfo.IsIgnoreSolVE;
		}

		public virtual bool AllowSolveByConfig()
		{
			// False when the solve configuration disables solve.
			return !SolveConfigurationComponent.SolveConfiguration.DisableSolve;
		}
        
		public virtual bool AllowByOperationManagement()
		{
			// Missing check-in data counts as allowed, so an early refresh before check-in is not
			// declined on this check.
			return _server.CheckInData?.IsEnableSolve ?? true;
		}
        

		/// <summary>
		/// Private cloud sessions get the URL from the instructions service. Other sessions read
		/// the proxy DNS from check-in management operations, which yields null when check-in data
		/// is missing.
		/// </summary>
		public virtual string GetSolveUrlFromManagement()
		{
			string solveUrl = string.Empty;
			if (_server.CurrentSession.IsPrivateCloud)
			{
				_logManager.LogDebug(LOG_CATEGORY_NAME, "(IsPrivateCloud = true) Getting SolVE DNS from InstructionsService..");
				solveUrl = GetSolveDNSForCOP(_server.CurrentSession?.OrganizationContext); //UI SOLVE
			}
			else
			{
				_logManager.LogDebug(LOG_CATEGORY_NAME, "Getting SolVE DNS from ManagementOperations..");
				solveUrl = _server.CheckInData?.cuManagementOperations?.MonitorProxyDNS;
			}

            _logManager.LogInfo(REST_API_LOG_CATEGORY, $"MonitorProxy DNS from management=  {solveUrl}");

            return solveUrl;
		}

		/// <summary>
		/// Cloud sessions always return false. Otherwise the channel parameters give the starting
		/// value, which is overridden by IgnoreSslCertificateErrors whenever the configuration
		/// component exists. With no session at all, the cloud check is skipped.
		/// </summary>
		private bool GetIsIgnoreSSLCertificateFlag()
		{
			_logManager.LogDebug(LOG_CATEGORY_NAME, "GetIsIgnoreSSLCertificateFlag  ENTER");
            // grab or default value from session properties
            if (_server.CurrentSession != null)
			{
				if (!_server.CurrentSession.IsPrivateCloud)
				{
					_logManager.LogDebug(LOG_CATEGORY_NAME, "GetIsIgnoreSSLCertificateFlag  retuning FALSE  since currentSession is CLOUD");

					return false;  // IgnoreSslCertificate is false and cannot be changed  when we are CLOUD 
				}
			}

            // Falls back to false when no channel parameters have been built yet, that is before
            // the first SetupWebSocketConnection.
            bool isIgnoreSolveSSLCertificateErrors = _websocketChannelCreateParams?.IgnoreSSLCertificate ?? false;
			// grab from configuration component
			if (SolveConfigurationComponent != null)
			{
				isIgnoreSolveSSLCertificateErrors = SolveConfigurationComponent.SolveConfiguration.IgnoreSslCertificateErrors;
				_logManager.LogDebug(LOG_CATEGORY_NAME, $"isIgnoreSolveSSLCertificateErrors = {isIgnoreSolveSSLCertificateErrors}");
			}

			return isIgnoreSolveSSLCertificateErrors;
		}


		/// <summary>
		/// Asks the instructions service for a UI solve URL built from the organization name,
		/// environment id, organization id and user principal name. Any failure, including a
		/// missing organization context, is logged and yields an empty string.
		/// </summary>
		private string GetSolveDNSForCOP(OrganizationContext organizationContext)
		{
			string solveUrl = string.Empty;
		
			_logManager.LogDebug(REST_API_LOG_CATEGORY, $"GetSolveDNSForCOP ENTER");
			try
			{
				var instructionService = InstructionFactory.CreateFactory().InstructionsService;
				BuildUrlForSolveRequest payloadRequest = new BuildUrlForSolveRequest
				{
					OrgName = organizationContext.Organization.OrganizationName,
					EnvId = organizationContext.Organization.EnvironmentId.ToString(),
					Upn = Utilities.GetUpnSafe(), 
					OrgId = organizationContext.Organization.OrganizationId, 
					RequestType = SolveRequestType.UiSolve
				}; 

				solveUrl = instructionService.BuildUrlForSolve(payloadRequest).Url;
			
			}
			catch (Exception e)
			{

				_logManager.LogError(REST_API_LOG_CATEGORY, $"GetSolveDNSForCOP error:  {e.Message}");
			}

			return solveUrl;
		}

		// :REST API
		private void SetupClusterRESTApi(CancellationToken ct)
		{
			// Setup runs under the same lock as ShutDownConnectorsHost, so a host is never opened
			// while another thread is closing it.
			lock (_syncLock)
			{
				try
				{
					_logManager.LogInfo(REST_API_LOG_CATEGORY, "Setting REST api Server for role activation handler");
					
					var repository =	// Solve Consistency Improvements Taks 3 - request tree
						_server.GetProvider<IRepositoryTree>();
					// The REST provider serves queries over the cluster, preset resolver and
					// repository tree, and the ServiceHost below wraps that single instance.
					_restProvider = new ClusterQueryRESTProvider(_cluster, _presetResolver, repository);

					_restSrv = new ServiceHost(_restProvider);
					WebHttpBinding binding = new WebHttpBinding();
					var endpoint = _restSrv.AddServiceEndpoint(typeof(IClusterRESTApi), binding, "http://localhost:8081/api");
					endpoint.Behaviors.Add(new WebHTTPDynamicJsonBehavior());
					_restSrv.Faulted += OnRestServiceFaulted;
					_restSrv.Open();

					_logManager.LogInfo(REST_API_LOG_CATEGORY,"Finished setting REST api Server for role activation handler");
				}
				catch (Exception e)
				{
					_logManager.LogError(REST_API_LOG_CATEGORY, $"Failed to open WebAPI service endpoint. {e.Message}");
				}

				// Checked after opening, so a refresh cancelled during setup closes the host it
				// just opened.
				if (ct.IsCancellationRequested)
				{
					_logManager.LogInfo(REST_API_LOG_CATEGORY, "closing host of REST api server in role activation handler");
					ShutDownConnectorsHost();
				}
			}
		}

		/// <summary>
		/// Detaches the status handler before disposing and clears the field. The next
		/// RefreshSolveRole then takes the SetupWebSocketConnection path and builds a fresh
		/// manager. Disposal errors are logged, not rethrown.
		/// </summary>
		private void DisposeWSManager()
		{
            _logManager.LogDebug(LOG_CATEGORY_NAME, $"closing web socket manager call stack is: {Environment.StackTrace}");
			try
			{
                if (_webSocketManager != null)
				{
                    _logManager.LogInfo(LOG_CATEGORY_NAME, "Invoking web socket manager dispose");
					_webSocketManager.OnChannelStatusUpdatedEvent -= WebSocketManager_OnChannelStatusUpdatedEvent;
                    _webSocketManager.Dispose();
					_webSocketManager = null;
				}
			}
			catch (Exception e)
			{
				_logManager.LogError(LOG_CATEGORY_NAME, $"Dispose of websocket channel manager has failed: {e.Message}");
			}
		}

		/// <summary>
		/// Write-only. A manager assigned here is reused by RefreshSolveRole instead of one built
		/// by SetupWebSocketConnection.
		/// </summary>
		public WebSocketAPIManager WebsocketManager
		{
			set { _webSocketManager = value; }
		}

		/// <summary>
		/// Builds the query, topology, action, management and other providers over shared helpers.
		/// It then replaces any existing manager with a new one and opens its channel. Any
		/// exception, including a failed open, maps to Declined.
		/// </summary>
		public virtual async Task<eRoleStatus> SetupWebSocketConnection(ReportRoleActivationStatusRequest delayedStatus,
			CancellationToken cancelToken, string solveUrl, bool isIgnoreSSLCertificateErrors = false)
		{
			try
			{
				_logManager.LogInfo(LOG_CATEGORY_NAME, $"SetupWebSocketConnection:   Establishing web socket connections   solveUrl = {solveUrl}    isIgnoreSSLCertificateErrors = {isIgnoreSSLCertificateErrors}");
				var secureStorageFacade = CalnoRix.Services.ServiceDirector.GetService<ISharedCredentialsComponent>();
                var repositoryTree =	// Solve Consistency Improvements Taks 3 - request tree
                    _server.GetProvider<IRepositoryTree>();
				var independentSitesHelper = CalnoRix.Services.ServiceDirector.GetService<IIndependentSitesHelper>();

				var cryptoProvider = CalnoRix.Services.ServiceDirector.GetService<ICryptoProvider>();
				var visibleSiteNodesProvider = CalnoRix.Services.ServiceDirector.GetService<IVisibleSiteNodesProvider>();
				var clusterComponent = CalnoRix.Services.ServiceDirector.GetService<IClusterSitesComponent>();
				
				// Organization and local site ids are passed as delegates, so they are read from
				// the service directory each time the converter needs them, not fixed here.
				var queryJsonConverter = new QueryJsonConverter(_presetResolver, 
					GetOrganizationId,
					GetLocalSiteId);
				// The cluster node component's query driver receives the visible-site provider
				// before the topology and query providers are built over it.
				var queryProvider = _clusterController.FindComponent<ClusterNodeComponent>().GetQueryDriver();
				queryProvider.SetVisibleSiteNodesProvider(visibleSiteNodesProvider);
				var clusterJsonTopologyOverviewProvider = new ClusterJsonTopologyOverviewProvider(queryProvider, _presetResolver, _cluster, independentSitesHelper);
                
				//Query and Topology from DB:
				var webSocketQueryProvider = new WebSocketQueryProvider(queryJsonConverter, _presetResolver, queryProvider, repositoryTree, _gatewayClusterQueryProvider,
					clusterJsonTopologyOverviewProvider, _continualClusterQueryProvider);
              
				WebSocketTopologyOverviewProvider webSocketTopologyOverviewProvider = new WebSocketTopologyOverviewProvider(_presetResolver,
					clusterJsonTopologyOverviewProvider);
                
                var webSocketActionsAPIProvider = new WebSocketActionsAPIProvider(_presetResolver,_cluster,
					m_publicKeyValidator, secureStorageFacade, cryptoProvider, visibleSiteNodesProvider, independentSitesHelper, clusterComponent);
				
				bool? isPrivateCloud = CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current?.IsPrivateCloud;


                var webSocketComponentHelper = new WebSocketComponentHelper();

                var monitorManagementProvider = new WebSocketMonitorManagementProvider(webSocketComponentHelper, _cluster, _presetResolver);
                var agentManagementProvider = new WebSocketAgentManagementProvider(webSocketComponentHelper, _cluster, _presetResolver);

				// Refreshes the validator's keys before the action provider that holds the
				// validator starts handling requests.
				updateActionAPICertificatesListForAgent();

				List<WebSocketProvider> webSocketProviders = new List<WebSocketProvider>()
				{
					webSocketQueryProvider,
					new WebSocketCollectQueryDataProvider(_cluster, _presetResolver, queryJsonConverter, new RecordDataConverter(queryJsonConverter)),
					new QueryPagesProvider(_cluster, _presetResolver, queryJsonConverter),
					new WebSocketClearQueryPartitionProvider( _cluster, _presetResolver),
					monitorManagementProvider,
					agentManagementProvider,
					webSocketTopologyOverviewProvider,
					new WebSocketTreeProvider(_presetResolver),
					new WebSocketHeartbeatProvider(_presetResolver),
					new WebSocketManageSettingsProvider(_presetResolver),
					new ManageMonitorsSettingsProvider(_presetResolver),
					new WebSocketGetPublicKeyProvider(_presetResolver),
					new WebSocketValidateCredentialsProvider(_presetResolver),
					new WebSocketSetPermissionToSplunkProvider(_presetResolver, _cluster),
					new InstructionMetadataProvider(_presetResolver, _cluster),
					new WebsocketTopologyProvider( _cluster,_presetResolver, visibleSiteNodesProvider),
					new MonitorInfoSocketProvider(_presetResolver),
					webSocketActionsAPIProvider,
					new WebSocketValidateSolveUserProvider(_presetResolver),
					new WebSocketTranslateNameProvider(),
					new CheckOrganizationPermissionProvider(_presetResolver),
					new WebSocketAggregateFoldersProvider(_presetResolver, independentSitesHelper),
					new WebSocketUserRolesProvider(_presetResolver),
					new WebSocketVisibleUserSitesProvider(_presetResolver, 
						CalnoRix.Services.ServiceDirector.GetService<IVisibleUserSitesCache>()),
					new WebSocketAggregateLicenseUsageProvider(_presetResolver, independentSitesHelper),
					new WebSocketResolveCredentialsProvider(
						CalnoRix.Services.ServiceDirector.GetService<IMonitorPrivateKeyProvider>(), 
						cryptoProvider,
						CalnoRix.Services.ServiceDirector.GetService<ICredentialsWriter>(), 
						_clusterController,independentSitesHelper, _presetResolver)
				};

				// Only a private cloud session adds the COP solve configuration provider; a null
				// session counts as not private cloud.
				if (isPrivateCloud == true)
				{
					webSocketProviders.Add(new WebSocketGetCOPSolveConfigProvider(_presetResolver));
				}

				// Stored so GetIsIgnoreSSLCertificateFlag can fall back to these parameters'
				// certificate setting.
				_websocketChannelCreateParams = isPrivateCloud == true ? WebsocketChannelCreateParams.COP : WebsocketChannelCreateParams.Default;

				// Disposing first detaches the old manager's status handler, so only the new
				// manager reports channel status.
				DisposeWSManager();
				_webSocketManager = new WebSocketAPIManager(_cluster, _presetResolver, _cluster.WebSocketChannelManager, webSocketProviders, null, cancelToken, solveUrl, _websocketChannelCreateParams);
				_webSocketManager.OnChannelStatusUpdatedEvent += WebSocketManager_OnChannelStatusUpdatedEvent;
				bool isConnected = await _webSocketManager.OpenWebSocketChannel(cancelToken, solveUrl, false, isIgnoreSSLCertificateErrors);
				_logManager.LogDebug(LOG_CATEGORY_NAME,$"STEP 2 - _webSocketManager.OpenWebSocketChannel( {solveUrl} ) ==> isConnected = {isConnected}");
				return (isConnected) ? eRoleStatus.Accepted : eRoleStatus.Declined;

			}
			catch (Exception ex)
			{
				_logManager.LogError(LOG_CATEGORY_NAME, $"Failed to open websocket provider: {ex.Message}");
				_logManager.LogDebug(LOG_CATEGORY_NAME, $"   full stack error ==> {ex}");
				return eRoleStatus.Declined;
			}

		}


        private void initCertificatesListInPublicKeyValidator(object sender, EventArgs e)
        {
            updateActionAPICertificatesListForAgent();
        }

        /// <summary>
        /// When the session has a certificate list, the validator is cleared and each pair is
        /// added. A pair that throws is logged and skipped. With no list, existing keys are kept
        /// unchanged.
        /// </summary>
        private void updateActionAPICertificatesListForAgent()
        {
            var actionAPICertificates = CalnoRix.ZalriVio.Client.Interfaces.Impl.ZalriVioSession.Current?.OrganizationContext?.OrgInfo?.ActionAPICertificates;
            if (actionAPICertificates != null)
            {
                m_publicKeyValidator.ClearKeys();
                actionAPICertificates.ForEach(kp =>
                {
                    try
                    {
                        var result = m_publicKeyValidator.UpdateKey(kp.Key, kp.Value);
                        _logManager.LogDebug(LOG_CATEGORY_NAME, $"Adding key:{kp.Key} result {result}");
                    }
                    catch (Exception ex)
                    {
                        _logManager.LogError(LOG_CATEGORY_NAME, $"Failure on adding key:{kp.Key} error {ex.Message}");
                        _logManager.LogDebug(LOG_CATEGORY_NAME, $"Failure on adding key:{kp.Key} error {ex}");
                    }
                });
            }
        }

        /// <summary>
        /// Does nothing without an error provider buffer or event args. Success clears
        /// monitor-status errors and the cluster and solve flags. A failure adds one entry and sets
        /// a flag chosen by error type.
        /// </summary>
        public virtual void WebSocketManager_OnChannelStatusUpdatedEvent(object sender, WebSocketAPIManager.WebsocketChannelErrorsArgs e)
		{
			try
			{
				if ((_errorProvider?.ErrorBuffer == null) || (e == null))
					return;

				if (e.Succeeded)
				{
					_errorProvider.ErrorBuffer.RemoveByType(eErrorStatus.MonitorStatus);
					_errorProvider.SetErrorFlag(MonitorErrorFlags.Cluster, false);
					_errorProvider.SetErrorFlag(MonitorErrorFlags.SolVEConnection, false);
					_errorProvider.SetWarningFlag(MonitorWarningFlags.SolVEConnection, false);
					_logManager.LogDebug(LOG_CATEGORY_NAME, " STEP 3 - WebSocketManager_OnChannelStatusUpdatedEvent -  OK !");
				}
				else
				{
					_logManager.LogDebug(LOG_CATEGORY_NAME, $" STEP 3 - WebSocketManager_OnChannelStatusUpdatedEvent : ERROR:  errortype= {e.ErrorType}");
					// Example: Disabled, as raised by RefreshSolveRole on decline, sets the solve
					// warning flag and adds a warning entry. Any type not listed falls to default
					// and sets the cluster error flag.
					switch (e.ErrorType)
					{
						case WebSocketAPIManager.WebsocketChannelErrors.FatalError:
							_errorProvider.SetErrorFlag(MonitorErrorFlags.SolVEConnection, true);
							ErrorInfo errorFatal = _errorProvider.ErrorBuffer.AddError(
								eErrorStatus.MonitorStatus, WebsocketErrors.Fatal.Details, WebsocketErrors.Fatal.Message);
							break;
						case WebSocketAPIManager.WebsocketChannelErrors.ProbeError:
							_errorProvider.SetWarningFlag(MonitorWarningFlags.SolVEConnection, true);
							ErrorInfo errorProbe = _errorProvider.ErrorBuffer.AddError(
								eErrorStatus.MonitorStatus, WebsocketErrors.ProbeError.Details, WebsocketErrors.ProbeError.Message,
								ErrorLevel.Warning, 1101, EventLogEntryType.Error, null);
							break;
						case WebSocketAPIManager.WebsocketChannelErrors.Disabled:
							_errorProvider.SetWarningFlag(MonitorWarningFlags.SolVEConnection, true);
							ErrorInfo errorDisabled = _errorProvider.ErrorBuffer.AddError(
								eErrorStatus.MonitorStatus, WebsocketErrors.Disabled.Details, WebsocketErrors.Disabled.Message,
								ErrorLevel.Warning, 1101, EventLogEntryType.Error, null);
							break;
						default:
							ErrorInfo errorDisconnect = _errorProvider.ErrorBuffer.AddError(
								eErrorStatus.MonitorStatus, WebsocketErrors.Disconenct.Details, WebsocketErrors.Disconenct.Message);
							
							_errorProvider.SetErrorFlag(MonitorErrorFlags.Cluster, true);
							break;
					}
				}
			}
			catch (Exception e1)
			{
				_logManager.LogError(LOG_CATEGORY_NAME, $"WebSocketManager_OnChannelStatusUpdatedEvent error: {e1.Message} {e1}");
			}
		}

		/// <summary>
		/// Missing key or value means allowed. Example: value 1 or absent gives true; 0 or 2 gives
		/// false. A missing subkey makes GetValue throw, and a non-numeric value makes Convert
		/// throw; both are caught and leave true.
		/// </summary>
		public virtual bool ShouldAllowViewRoleByRegistry()
		{
			bool shouldAllow = true;
			_logManager.LogDebug(LOG_CATEGORY_NAME, "Checking web socket allow key");
			try
			{
				RegistryKey wsRegKey = Registry.Users.OpenSubKey(DEF_REG_CONNECTIONS);

				using (wsRegKey)
				{
					shouldAllow = Convert.ToInt32(wsRegKey.GetValue(VIEW_NODE_REG_VALUE, 1)) == 1;
					if (shouldAllow == false)
					{
						_logManager.LogDebug(LOG_CATEGORY_NAME, "'ViewRole' was disabled by user via Registry.");
					}
				}
			}
			catch (Exception ex)
			{
				_logManager.LogInfo(LOG_CATEGORY_NAME, "Unable reading socket connection allow key, using \"true\" as default");
				_logManager.LogDebug(LOG_CATEGORY_NAME, $"Socket connection allow key failed: {ex.Message}");
			}

			return shouldAllow;
		}

		#region JWT Management

		/// <summary>
		/// Resolves the token provider on first use, starts the async token request and blocks
		/// until the callback signals. It returns whether the cache now holds a non-empty token.
		/// </summary>
		private bool ForceTokenRefresh()
		{
			if (_authTokenProvider == null)
			{
				if ((_authTokenProvider = CalnoRix.Services.ServiceDirector.GetService<IAutorizationTokenProvider>()) == null)
				{
					_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"JW Token provider for websocket management is invalid. Disabling websocket pemission.");
					return false;
				}
			}

			_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"About to query websocket management for coordinator id: {_cluster.CoordinatorId}");
			_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"About to acquired jtoken for websocket management for coordinator id: {_cluster.CoordinatorId}");
			_authTokenProvider.GetAuthJWTokenAsync(null, JTokenCallBack);
			_webSocketJWTSyncEE.WaitOne();
			return JTokenCache != null && !JTokenCache.Item1.IsNullOrEmpty();
		}

		/// <summary>
		/// Caches the token with the current time only for a NoError response of the expected type.
		/// A wrong type clears the cache. The event is set on every path, which releases the waiter
		/// in ForceTokenRefresh.
		/// </summary>
		private void JTokenCallBack(OperationResponse operationResponse)
		{
			if ((operationResponse != null) && (operationResponse.Response != null) &&
				(operationResponse.ErrorType == OperationResponseErrors.NoError))
			{
				GetJWTTokenResponse token = operationResponse.Response as GetJWTTokenResponse;
				if (token != null)
				{
					_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"Acquired jtoken for websocket management for coordinator id: {_cluster.CoordinatorId}");
					JTokenCache = new Tuple<string, DateTime>(token.JWTToken, DateTime.Now);
				}
				else
				{
					_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, "Error while obtaining response for authorization token, type is: $" +
						operationResponse.Response.GetType().ToString());

					JTokenCache = null;
				}
			}
			else
			{
				_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"Failed to get Authorization Token: " + ((operationResponse != null) ?
					$"{operationResponse.ErrorType}, Error: {operationResponse.ErrorData}" : "No response"));
			}

			_webSocketJWTSyncEE.Set();
		}
		#endregion

		/// <summary>
		/// Resolved through the service directory at call time, so the value follows the current
		/// session.
		/// </summary>
		internal static string GetOrganizationId()
		{
			return CalnoRix.Services.ServiceDirector.GetService<IZalriVioSessionProvider>().CurrentSession.OrganizationContext.Organization.OrganizationId.ToString();
		}

		/// <summary>
		/// Resolved through the service directory at call time from the controller's local node.
		/// </summary>
		internal static string GetLocalSiteId()
		{
			return CalnoRix.Services.ServiceDirector.GetService<IClusterController>().Cluster.LocalNode.SiteId;
		}

		/// <summary>
		/// With forceApproval false, returns true without querying. The first call queries
		/// management and starts the poller only if allowed. Later calls answer from the cached
		/// permission values.
		/// </summary>
		private async Task<bool> ShouldAllowWebsocketEndpoint(bool forceApproval = true)
		{
			if (!forceApproval)
			{
				return true;
			}

			if (_subscribeTask == null)
			{
				bool result = await IsWSActive();
				if (result)
				{
					_subscribeTask = new Thread(subworker);
					_subscribeTask.IsBackground = true;
					_subscribeTask.Start();
				}
				return result;
			}

			bool allow = _websocketAllow == 1 && _maxWebsocketConnections > 0;
			return allow;
		}

		/// <summary>
		/// Every 30 seconds, compares the cached allowance with a fresh query and refreshes the
		/// role only when it changed. Example: permission 1 with max 2 is allowed; a later max of 0
		/// flips it and triggers RefreshSolveRole.
		/// </summary>
		private async void subworker()
		{
			while (true)
			{
				Thread.Sleep(30 * 1000);
				bool oldval = _websocketAllow == 1 && _maxWebsocketConnections > 0;
				bool newVal = await IsWSActive();


				if (oldval != newVal)
				{
					Task<ReportRoleActivationStatusRequest> task = RefreshSolveRole();
				}
			}
		}

		/// <summary>
		/// Ensures a token, then asks the cloud websocket management endpoint for permissions. The
		/// result starts as the cached allowance, so a failed request or unreadable response keeps
		/// the previous answer.
		/// </summary>
		private async Task<bool> IsWSActive()
		{
			// Note: Fallback to CoP mode will not apply to this query..
			if (JTokenCache == null || JTokenCache.Item1.IsNullOrEmpty())
			{
				if (!ForceTokenRefresh())
				{
					_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"Error while aquering JWT token for coordinator id: {_cluster.CoordinatorId}");
					return false;
				}
			}

            // For Cloud users only - query web socket permissions to check if FF is enabled
			var httpRequest = new HttpRequestMessage(HttpMethod.Get, CloudMetadataProvider.Provider.GetCloudMetadata().WebsocketManagement);

			string content = String.Empty;

			bool allow = _websocketAllow == 1 && _maxWebsocketConnections > 0;

			httpRequest.Headers.Add("authorization", JTokenCache.Item1);
			try
			{
				if (_httpClient == null)
				{
					_httpClient = CustomHttpClientFactory.CreateClient();
					_httpClient.Timeout = new TimeSpan(0, 0, 30);
				}

				var response = await _httpClient.SendAsync(httpRequest);
				content = await response.Content.ReadAsStringAsync();

				_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"Websocket permission returned from management for coordinator id: {_cluster.CoordinatorId} is '{content}'");
				WebSocketManagementResponse responseData = WSResponse_Deserialize(content);
				if (responseData != null)
				{
					if (responseData.errorCode != WsmErrorCodes.NoError)
					{
						_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"WSM response code for coordinator id: {_cluster.CoordinatorId}: {responseData.errorCode}");
						// An unverified token at least two hours old is dropped and the query
						// repeats once with a new token. Example: a token stored three hours ago
						// recurses, and the fresh token has age near zero, so it does not recurse
						// again.
						if (responseData.errorCode == WsmErrorCodes.JwtNotVerified)
						{
							TimeSpan age = DateTime.Now - JTokenCache.Item2;
							if (age.TotalHours >= 2)
							{
								JTokenCache = null;
								return await IsWSActive();
							}
						}
					}

					// A payload is applied even when an error code was reported, replacing both
					// permission values.
					if (responseData.payload != null)
					{
						Interlocked.Exchange(ref _websocketAllow, responseData.payload.permissions);
						int oldval = Interlocked.Exchange(ref _maxWebsocketConnections, responseData.payload.maxChannels);
					}

					allow = _websocketAllow == 1 && _maxWebsocketConnections > 0;
					_logManager.LogInfo(LOG_CATEGORY_NAME_JWT_TOKEN, $"Updated allow= {allow} based on maxWebsocketConnections= {_maxWebsocketConnections} and permission= {_websocketAllow}.");
				}

			}
			catch (Exception ex)
			{
				_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"Error while quering websocket management for coordinator id: {_cluster.CoordinatorId}: ${ex}");
			}
			return allow;
		}

		private WebSocketManagementResponse WSResponse_Deserialize(string response)
		{
			try
			{
				WebSocketManagementResponse responseData = JsonConvert.DeserializeObject<WebSocketManagementResponse>(response);
				if (responseData.version.IsNullOrEmpty())
				{
					throw new Exception("No version provided: " + JObject.FromObject(responseData)?.ToString());
				}

				if (responseData.version == SUBVERSION)
					return responseData;
				
				if (responseData.version == "1.0.0.0")
				{
					responseData.errorCode = WsmErrorCodes.NoError;
					responseData.message = string.Empty;
					return responseData;
				}

				_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"Unsupported version received for coordinator id: {_cluster.CoordinatorId}: {responseData.version}");
				return null;
			}
			catch (Exception e)
			{
				_logManager.LogError(LOG_CATEGORY_NAME_JWT_TOKEN, $"Received wrong message format from WSM with coordinator id: {_cluster.CoordinatorId}: {e}");
				return null;
			}
		}

		private void OnRestServiceFaulted(object sender, EventArgs e)
		{
            _logManager.LogError(REST_API_LOG_CATEGORY, "WebAPI service endpoint was faulted.");
		}

		/// <summary>
		/// Unsubscribes from check-in, cancels any running refresh, disposes the channel manager,
		/// closes the REST host and disposes the HTTP client before base deactivation. It always
		/// reports Removed.
		/// </summary>
		public override eRoleStatus DeActivateRole(Guid roleAssignmentId)
		{
			_server?.CurrentSession.Provider.UnSubscribeOnCheckInEnded(this.CheckInManager_LoadCompletedSuccessfully);

			if (CancellationTokenSource != null)
			{
				CancellationTokenSource.Cancel();
			}
			DisposeWSManager();
			ShutDownConnectorsHost();
			if (_httpClient != null)
			{
				_httpClient.Dispose();
				_httpClient = null;
			}

			 base.DeActivateRole(roleAssignmentId);
			
			return eRoleStatus.Removed;
		}

		/// <summary>
		/// Runs under the same lock as setup and swallows any exception, so deactivation continues.
		/// The REST provider is disposed even when no host was opened.
		/// </summary>
		private  void ShutDownConnectorsHost()
		{
			lock (_syncLock)
			{
				try
				{
					_restProvider?.Dispose();
					if (_restSrv != null)
					{
						_logManager.LogInfo(REST_API_LOG_CATEGORY, "Closing RESTapi host");
						_restSrv.Close();
						_restSrv = null;
					}
				}
				catch
				{
					/* we don't want to throw exception if something is not ok...*/
				}
			}
		}
	}
}
