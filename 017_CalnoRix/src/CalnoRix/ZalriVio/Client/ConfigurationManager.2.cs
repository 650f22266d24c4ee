/*
 * Tracks which configuration service the client uses and reports on that service. A timed search
 * looks for a better service than the current one. When one connects, the instance descriptor and
 * then the common configuration descriptor are switched to it. Service-change notifications start
 * or stop that search and are reported to the client log, the event log and the user. Connection
 * status is derived from the public configuration revision, the adapter and the core sync loop,
 * then raised through a synchronization context. Apply-changes and audit-failure events are
 * relayed to subscribers with this manager as sender, while syncLock guards the flags shared by
 * the search and the change handler.
 */
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using FolderTreeSync;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Login;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Auditing;
using CalnoRix.General;
using CalnoRix.Threading;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client
{
	public partial class ConfigurationManager : ICloudServicesConsumer, IPrivateConfiguration, ILocalNodeConfig, IConfigurationConnectionStatus
	{
		private static readonly ILog clientLogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly ILog mspLogger = LogManager.GetLogger("mspLogger");
		/// <summary>
		/// Computed once from CacheDirectory when the type is initialized, so unlike the computed
		/// paths below it does not follow later changes to PersistentFolder; being public and not
		/// readonly, it can also be reassigned.
		/// </summary>
		public static string PrivateFilePath = CacheDirectory + @"\PrivateConfiguration.xml";
		public static string RdpRootGuid = "0d278639-2e1f-4319-b0d2-ab078f784c55";
		private static string CommonConfigurationFolder => CalnoRix.ZalriVio.Utils.PersistentFolder + @"\Configuration\Common";
		private static string CacheDirectory => CalnoRix.ZalriVio.Utils.PersistentFolder + @"\Configuration";
		public static string OldPrivateFilePath => CalnoRix.ZalriVio.Utils.PersistentFolder + @"\PrivateConfiguration.xml";
		/// <summary>
		/// Counts as false while publicConfigurationManager is null, so LogServiceChange then picks
		/// its non-legacy messages.
		/// </summary>
		private bool HasLegacyPublicConfiguration => publicConfigurationManager?.IsLegacyPublicConfigurationLoaded ?? false;
		public bool IsCommonConfigurationLoaded => commonConfigurationManager?.IsCommonConfigurationLoaded ?? false;
		public CommonConfiguration CommonConfig => commonConfigurationManager?.CommonConfig;

		public ConfigurationConnectionStatus ConnectionStatus
		{
			get { return connectionStatus; }
			private set { connectionStatus = value; }
		}

		public DateTime OnConfigurationLoadedTimeStamp
		{
			get { return lastUpdateTime; }
			private set { lastUpdateTime = value; }
		}

		public IJsonSerializer JsonSerializer
		{
			get { return jsonSerializer; }
			set { jsonSerializer = value; }
		}

		/// <summary>
		/// The monitor found is cached in localMonitorClient; while the lookup returns null, each
		/// read searches the monitor clients model again.
		/// </summary>
		public MonitorClientModel LocalNodeConfig => localMonitorClient ?? (localMonitorClient = ServiceMonitorInfo.FindLocalMonitor(consoleEngine.MonitorClientsComponent.Model));

		/// <summary>
		/// Returns null both when nothing is cached for orgId and when the cached configuration is
		/// not joined, so callers cannot tell these two cases apart.
		/// </summary>
		public DateTime? GetLastSecuredConnectionFromCache(string orgId)
		{
			var conf = ConfigurationAdapter.GetCachedConfiguration(orgId);

			return conf != null && conf.IsJoined ? (DateTime?)conf.LastSecuredConnection : null;
		}

		public bool? IsUserDismmisedCloudServices => zalriVioInstanceDescriptor?.IsUserDismmisedCloudServices;

		/// <summary>
		/// Gets the current type of configuration service.
		/// </summary>
		public ConfigurationServiceType ConfigurationServiceType
		{
			get
			{
				if (zalriVioInstanceDescriptor == null || zalriVioInstanceDescriptor.ServiceProviderDescriptor == null)
				{
					return ConfigurationServiceType.Offline;
				}
				else
				{
					return zalriVioInstanceDescriptor.ServiceProviderDescriptor.ServiceType;
				}
			}
		}

		/// <summary>
		/// Gets the descriptor of the current configuration service.
		/// </summary>
		public ServiceProviderDescriptor CurrentConfigurationServiceDescriptor
		{
			get
			{
				if (zalriVioInstanceDescriptor == null)
				{
					return null;
				}
				else
				{
					return zalriVioInstanceDescriptor.ServiceProviderDescriptor;
				}
			}
		}

		public string PrefferedServerAccessError
		{
			get { return preferredAccessError; }
			set { preferredAccessError = value; }
		}

		public int PrefferedServerAccessErrorCount
		{
			get { return preferredAccessErrorCount; }
			set { preferredAccessErrorCount = value; }
		}

		public ConfigurationErrorInfo ConfigErrorInfo
		{
			get { return configErrorInfo; }
			set { configErrorInfo = value; }
		}

		public OrganizationPresetsManager PresetsManager => consoleEngine.PresetsManager;

		#region Functions
		/// <summary>
		/// Runs one search pass and ignores its argument. isConfigurationLoaded acts as a guard so
		/// an overlapping pass returns at once; that early return sits outside the try, so a
		/// skipped pass does not clear the flag held by the running one.
		/// </summary>
		private void SearchForPreferredService(object _)
		{
			lock (syncLock)
			{
				if (isConfigurationLoaded)
				{
					return;
				}

				isConfigurationLoaded = true;
			}

			try
			{
				var descriptor = zalriVioInstanceDescriptor;

				// Conditions to stop the timer. 
				var preferterServiceAlreadyConected = commonConfigDescriptor != null &&
													  !commonConfigDescriptor.OfflineMode &&
													   commonConfigDescriptor.IsBestConsfigurationService;

				// && binds tighter than ||, so searching stops when there is no descriptor, when
				// it is offline, or when it is already the best service and the common descriptor
				// is not online on the best service. If both descriptors are already online on the
				// best service, the pass continues.
				if (descriptor == null || descriptor.OfflineMode || descriptor.IsBestConsfigurationService && !preferterServiceAlreadyConected)
				{
					StopSearchingPreferredService();
					return;
				}

				clientLogger.Debug("Cheching for a preffered configuation service.");
				// Candidates are tried in the order returned and the first that connects is
				// applied; only the client output of TryConnectToService is used here.
				var prefferedServices = descriptor.FindBetterServices();
				IConfigurationService client;
				string error;
				string configFile;
				DateTime assemblyTimeStamp;
				DateTime dataContractsTimeStamp;
				foreach (var prefferedConfigurationService in prefferedServices)
				{
					if (TryConnectToService(prefferedConfigurationService,
						out client, out error, out configFile,
						out assemblyTimeStamp, out dataContractsTimeStamp))
					{
						ApplyNewServiceProvider(prefferedConfigurationService, client);
						break;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// Cleared even when the pass failed or stopped the search, so the next tick can
				// run again.
				isConfigurationLoaded = false;
			}
		}

		/// <summary>
		/// Applyes new service descriptor and switches the client to use this service.
		/// </summary>
		private void ApplyNewServiceProvider(ServiceProviderDescriptor descriptor, IConfigurationService client)
		{
			var instanceDescriptor = zalriVioInstanceDescriptor;
			// Cleared before switching, even when there is no instance descriptor to switch.
			isPublicConfigurationLoaded = false;
			if (instanceDescriptor != null)
			{
				clientLogger.InfoFormat("Applying new configuration service settings ({0} at {1})",
					descriptor.ConfigurationTypeString, descriptor.ConfigurationServerName);

				instanceDescriptor.ApplyServiceProvider(descriptor, client);
				ConfigurationAdapter.ReadNewServiceProvider();
				// The common descriptor copies the provider and client just applied to the
				// instance descriptor, so this step must follow ApplyServiceProvider on the
				// instance descriptor.
				if (commonConfigDescriptor != null && CommonConfigurationAdapter != null)
				{
					commonConfigDescriptor.ApplyServiceProvider(zalriVioInstanceDescriptor.ServiceProviderDescriptor, zalriVioInstanceDescriptor.ConfigurationServiceClient);
					CommonConfigurationAdapter.ReadNewServiceProvider();
				}
			}
		}

		public void StartSearchingPrefferedConfigurationService()
		{
			lock (syncLock)
			{
				// isCommonConfigurationLoaded marks the timer as running, so repeated start
				// requests do not push back the timer's next due time.
				if (isCommonConfigurationLoaded)
				{
					return;
				}

				isCommonConfigurationLoaded = true;
				// First pass after 60 seconds, then one pass every 60 seconds until stopped.
				var timerStarted = preferredServiceTimer.Change(TimeSpan.FromSeconds(60), TimeSpan.FromSeconds(60));
			}
		}

		/// <summary>
		/// Makes sure that the timer is stopped.
		/// </summary>
		private void StopSearchingPreferredService()
		{
			lock (syncLock)
			{
				if (!isCommonConfigurationLoaded)
				{
					return;
				}

				isCommonConfigurationLoaded = false;
				// -1 for both due time and period disables the timer, as Timeout.Infinite does.
				bool timerPaused = preferredServiceTimer.Change(-1, -1);
			}
		}

		private void OnConfigurationServiceChanged(object sender, EventArgs e)
		{
			// Changes raised by any other descriptor, such as the common one, are ignored.
			if (sender != zalriVioInstanceDescriptor)
			{
				return;
			}

			// When the instance descriptor is already on the best service, the search stops;
			// otherwise the client is on a fallback, so searching resumes.
			bool userInitiatedChange = zalriVioInstanceDescriptor.IsBestConsfigurationService;
			LogServiceChange(CurrentConfigurationServiceDescriptor, userInitiatedChange);

			if (userInitiatedChange)
			{
				StopSearchingPreferredService();
			}
			else
			{
				StartSearchingPrefferedConfigurationService();
			}
		}

		/// <summary>
		/// Reports about configuration service change.
		/// </summary>
		private void LogServiceChange(ServiceProviderDescriptor descriptor, bool userInitiatedChange)
		{
			var messageBuilder = new StringBuilder();
			// Stays Warning for every reported case except a return to the preferred service on a
			// legacy public configuration, which is Information.
			EventLogEntryType eventType = EventLogEntryType.Warning;
			try
			{
				bool offline = false;
				// A null descriptor counts as offline, the same as Offline. It adds to the
				// error statistics and is reported as a Warning.
				if (descriptor == null || descriptor.ServiceType == ConfigurationServiceType.Offline)
				{
					// Offline mode
					serviceErrorStats.Errors++;
					offline = true;

					messageBuilder.AppendLine("ZalriVio central configuration is disconnected. Switching to offline mode.");
					clientLogger.Warn(messageBuilder.ToString());
				}
				else if (!userInitiatedChange)
				{
					// Service was changed on connection trouble
					offline = true;
					if (HasLegacyPublicConfiguration)
					{
						// Legacy connecitivty lost
						messageBuilder.AppendLine("Configuration service was replaced due to connection problems.");
						messageBuilder.AppendLine(string.Format("Current configuration server: {0} ({1})", descriptor.ConfigurationServerName, descriptor.ConfigurationTypeString));
					}
					else
					{
						messageBuilder.AppendLine(string.Format("ZalriVio preferred configuration service is unavailable. Current configuration server: '{0}'.", descriptor.ConfigurationServerName));
					}

					clientLogger.Warn(messageBuilder.ToString());
				}
				else
				{
					// A user-initiated change without legacy public configuration returns before
					// anything is logged or shown.
					if (HasLegacyPublicConfiguration)
					{
						// Go back to preferred service 
						eventType = EventLogEntryType.Information;
						messageBuilder.AppendLine("Preferred configuration service connection was restored.");
						messageBuilder.AppendLine(string.Format("Current configuration server: {0} ({1})", descriptor.ConfigurationServerName, descriptor.ConfigurationTypeString));
						clientLogger.Info(messageBuilder.ToString());
					}
					else
					{
						// Preferred settings were updated and new service is used as expected.
						return;
					}
				}


				string message;
				// offline is set both for a real offline switch and for a fallback caused by
				// connection trouble, so both messages carry the last preferred server access
				// error.
				if (offline)
				{
					// Always display specific message to the user in this case.
					string addMsg = PrefferedServerAccessError;
					if (!string.IsNullOrEmpty(addMsg))
					{
						messageBuilder.AppendLine(addMsg);
					}
				}
				message = messageBuilder.ToString();

				// log to event log
				if (consoleEngine != null)
				{
					// Written with event id 1001; when consoleEngine is null the event log is
					// skipped but the user is still shown the message.
					consoleEngine.ForceLog(message, eventType, 1001, true);
				}

				// show to user
				ShowToUser(message);
			}
			catch (Exception ex)
			{
				// Any failure while building, logging or showing the message is traced here and
				// not rethrown.
				sxTrace.WriteEvent(TraceEventType.Error, "Configuration", 0, "An error occurred while reporting configuration service changes.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		#endregion

		#region Events

		public event EventHandler<ConfigurationSwitchedEventArgs> ConfigurationSwitched
		{
			// Synchronized makes each accessor lock on this instance, so concurrent subscribe and
			// unsubscribe calls on these events are serialized.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				configurationSwitchedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				configurationSwitchedHandler -= value;
			}
		}

		public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				connectionStatusHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				connectionStatusHandler -= value;
			}
		}

		public event EventHandler<CommitingChangesEventArgs> ApplyChangesStarted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				applyChangesStartedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				applyChangesStartedHandler -= value;
			}
		}

		/// <summary>
		/// Fired when audit failure occur. Subscribe to this event in order to decide what should be done by the intergation module.
		/// </summary>
		public event EventHandler<ApplyChangesAuditFailedEventArgs> ApplyChangesAuditFailed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				applyChangesAuditFailedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				applyChangesAuditFailedHandler -= value;
			}
		}

		public event EventHandler<ApplyChangesCompletedEventArgs> ApplyChangesCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				applyChangesCompletedHandler += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				applyChangesCompletedHandler -= value;
			}
		}

		/// <summary>
		/// Decides the fallback after an audit failure. If no update request matches
		/// IsCentralizedAuditingUpdate, the failure is treated as Success without raising any
		/// event.
		/// </summary>
		private AuditFallbackResult ResolveAuditFailure(ApplicationPendingChangesInfo args)
		{
			// Check if integration has elements to update.
			var elements = args.UpdateRequests;
			if (elements.FirstOrDefault(AuditPredicates.Instance.IsCentralizedAuditingUpdate) == null)
			{
				return AuditFallbackResult.Success;
			}

			var args1 = new ApplyChangesAuditFailedEventArgs()
			{
				Failure = new CoreAuditFailure()
				{
					ModuleName = "audit-settings"
				}
			};
			this.applyChangesAuditFailedHandler?.Invoke(this, args1);
			// Subscribers may set IgnoreAuditFailure on the shared args. For example, true gives
			// Quit, while false or no answer (null, including when there are no subscribers) gives
			// Revert.
			return args1.Failure.IgnoreAuditFailure.GetValueOrDefault() ? AuditFallbackResult.Quit : AuditFallbackResult.Revert;
		}

		private void ForwardApplyChangesCompleted(object sender, CommitChangesEventArgs e)
		{
			var handler = this.applyChangesCompletedHandler;
			// Converts the commit arguments before raising, so subscribers receive
			// ApplyChangesCompletedEventArgs with this manager as sender.
			handler?.Invoke(this, ApplyChangesHelper.ToApplyChangesCompletedArgs(e));
		}

		private void RaiseApplyChangesStarted(object sender, CommitingChangesEventArgs e)
		{
			// The delegate is copied first so an unsubscribe between the check and the call cannot
			// leave it null.
			var handler = this.applyChangesStartedHandler;
			if (handler == null)
			{
				return;
			}

			handler(this, e);
		}

		private void RaiseApplyChangesAuditFailed(object sender, ApplyChangesAuditFailedEventArgs e)
		{
			var handler = this.applyChangesAuditFailedHandler;
			if (handler == null)
			{
				return;
			}

			handler(this, e);
		}

		private void RaiseApplyChangesCompleted(object sender, ApplyChangesCompletedEventArgs e)
		{
			var handler = this.applyChangesCompletedHandler;
			if (handler == null)
			{
				return;
			}

			handler(this, e);
		}

		private void RelayApplyChangesStarted(object sender, CommitingChangesEventArgs e)
		{
			var handler = this.applyChangesStartedHandler;
			if (handler == null)
			{
				return;
			}

			handler(this, e);
		}

		#endregion

		private void OnCoreSyncRefreshed(object sender, EventArgs e)
		{
			UpdateConnectionStatus();
		}

		private void UpdateConnectionStatus()
		{
			// Which status source is used depends on the revision. Below 2 the adapter is used and
			// from 5 the core sync loop. From 2 to 4 both are used, and while they disagree the
			// status is shown as PartiallyConnected. For example, adapter Connected with sync loop
			// Disconnected at revision 3 gives PartiallyConnected.
			if (publicConfigurationManager.Revision < 2)
			{
				// The status property is set first and then read back for the post at the end, so
				// all four branches end in the same notification.
				ConnectionStatus = ConfigurationAdapter.ConnectionStatus;
			}
			else if (publicConfigurationManager.Revision >= 5)
			{
				ConnectionStatus = CoreConfigurationSyncLoop.ConnectionStatus.GetValueOrDefault();
			}
			else if (ConfigurationAdapter.ConnectionStatus != CoreConfigurationSyncLoop.ConnectionStatus.GetValueOrDefault())
			{
				ConnectionStatus = ConfigurationConnectionStatus.PartiallyConnected;
			}
			else
			{
				ConnectionStatus = CoreConfigurationSyncLoop.ConnectionStatus.GetValueOrDefault();
			}

			// The status is passed boxed as an object argument; handlers run when the context runs
			// the posted callback, not on this calling thread.
			PostDelegateToSyncContext(new ParameterizedThreadStart(RaiseConnectionStatusChanged), ConnectionStatus);
		}

		private void RaiseConnectionStatusChanged(object obj)
		{
			// Unboxes the status posted by UpdateConnectionStatus; any other argument type would
			// fail the cast, and InvokeDelegateSafely would trace that failure.
			connectionStatusHandler?.Invoke(this, new ConnectionStatusEventArgs((ConfigurationConnectionStatus)obj));
		}

		private void PostDelegateToSyncContext(Delegate method, params object[] args)
		{
			// The post state is null; method and args are captured by the anonymous delegate
			// instead.
			sxSynchronizationContext.Current.Post(delegate
			{
				InvokeDelegateSafely(method, args);
			}, null);
		}

		private void InvokeDelegateSafely(Delegate method, object[] args)
		{
			try
			{
				// DynamicInvoke wraps exceptions thrown by the target in
				// TargetInvocationException, which is caught below together with argument mismatch
				// errors.
				method.DynamicInvoke(args);
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, $"Unexpected error occurred during invoke method '{method.Method.Name}'.\r\n{sxEventLog.GetExceptionDescription(ex, true)}");
			}
		}

		/// <summary>
		/// Writes a Warning with event id 1006 to the event log and an error to the client log. If
		/// ForceLog throws, the message is still logged together with the exception.
		/// </summary>
		private void OnCommonCacheInvalid(object sender, EventArgs e)
		{
			StringBuilder builder = new StringBuilder();
			try
			{
				StringBuilder _ = builder.AppendFormat($"Common configuration cache was found invalid. Refreshing entire configuration.");

				consoleEngine.ForceLog(builder.ToString(), EventLogEntryType.Warning, 1006, true);
				clientLogger.Error(builder.ToString());
			}
			catch (Exception ex)
			{
				clientLogger.Error(builder.ToString());
				clientLogger.Error("Failed to log warning on invalid Common configuration file.", ex);
			}
		}

		/// <summary>
		/// Same reporting as OnCommonCacheInvalid, with the same event id 1006, but for the public
		/// configuration cache.
		/// </summary>
		private void OnPublicCacheInvalid(object sender, EventArgs e)
		{
			StringBuilder builder = new StringBuilder();
			try
			{
				StringBuilder _ = builder.AppendFormat($"Public configuration cache was found invalid. Refreshing entire configuration.");

				consoleEngine.ForceLog(builder.ToString(), EventLogEntryType.Warning, 1006, true);
				clientLogger.Error(builder.ToString());
			}
			catch (Exception ex)
			{
				clientLogger.Error(builder.ToString());
				clientLogger.Error("Failed to log warning on invalid Public configuration file.", ex);
			}
		}
	}
}
