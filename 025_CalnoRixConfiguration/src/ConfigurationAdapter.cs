/*
 * Connects a typed configuration object to a configuration service, loads it into an instance of
 * T, and keeps it synchronized with a repeating background job. ConnectAndLoad calls Connect to
 * copy the service client and database name from a descriptor, then runs Load on a per-type
 * background runspace. Load sorts the controllers, loads the base object, builds the T instance
 * through a ModelSerializer that fills Map, and ends in CompleteLoad, which starts the sync loop
 * and sends the loaded notification. SyncRoot guards the loading state and the sync job
 * reschedule. Connect must run before Load, because Load reads InstanceDescriptor.
 */
using libCalnoRixCommon.CalnoRix.Threading;
using log4net;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Security;
using CalnoRix.Configuration.Services;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using CalnoRix.WebServices;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T> : ConfigurationBaseObject, IConfigurationAdapter<T>, IPublicConfigurationPublisher<T> where T : class
	{
		public static string V4CacheSuffix = ".v4";

		public static string V3CacheSuffix = ".v3";

		private static readonly ILog log = LogManager.GetLogger("CalnoRix.Configuration.ConfigurationAdapter");

		/// <summary>
		/// The constructor copies this value into base.MaxRevision.
		/// </summary>
		internal static readonly int MaximumLoadV4VersionAttempts = 5;

		private const string RegistryKeyPath = "Software\\CalnoRix\\ZalriVio";

		private const string ImportedSettingsValueName = "ImportedConfigurationSettings";

		ModelVersion _lastModelInitialized;

		readonly List<IGeneralConfigurationController> _allControllers;

		Dictionary<string, IGeneralConfigurationController> _controllersByPropName;

		private bool _isLoaded;

		private bool _isBusy;

		private string _instanceId;

		private IConfigurationService _configurationService;

		private ConfigurationConnectionStatus _connectionStatus;

		private System.Threading.SynchronizationContext _syncContext;

		private ElementSerializer _serializer;

		private string _dbName;

		private BackgroundWorkerRunspace _runspace;

		private Job _syncLoopJob;

		private string _cacheFileName;

		private Func<T, int, long, MigrationData> _migrationHandler;

		private bool _isSyncing;

		/// <summary>
		/// Interval in milliseconds for the sync loop job; the SyncLoopInterval setter normalizes
		/// any new value before it is stored.
		/// </summary>
		private int _syncLoopInterval = 3000;

		private bool _supportsCompression = true;

		private object _pendingOperationsLock = new object();

		private LinkedList<PendingOperation> _pendingOperations = new LinkedList<PendingOperation>();

		public event EventHandler<SharedConfigurationDiscoveredEventArgs> SharedConfigurationDiscovered;

		public event EventHandler<PublishConfigurationEventArgs<T>> PublishingConfiguration;

		public event EventHandler<PublishEventArgs<T>> ConfigurationPublished;

		public event EventHandler<PublishFailedEventArgs> PublishFailed;

		public event EventHandler<EventArgs> ConfigurationCleared;

		public event EventHandler<ConfigurationEventArgs<T>> ConfigurationLoading;

		public event EventHandler<ConfigurationEventArgs<T>> OnConfigurationLoaded;

		public event EventHandler<ConfigurationEventArgs<T>> ConfigurationReloaded;

		public event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationUpdating;

		public event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationUpdated;

		public event EventHandler<CreateInstanceEventArgs<T>> CreatingInstance;

		public event EventHandler<CreateInstanceEventArgs<T>> InstanceCreated;

		public event EventHandler<QueryStringEventArgs> QueryString;

		public event EventHandler<ElementsUpdateEventArgs> ElementsUpdated;

		public event EventHandler<CommitingChangesEventArgs> CommitingChanges;

		public event EventHandler<CommitChangesEventArgs> ChangesCommitted;

		public event EventHandler<WaitForVersionEventArgs> WaitingForVersion;

		public event EventHandler<WaitForVersionEventArgs> VersionReceived;

		public event EventHandler<WaitForVersionEventArgs> WaitForVersionTimedOut;

		public event EventHandler<UniqueConflictEventArgs> UniqueConflict;

		public event EventHandler SyncCompleted;

		public event EventHandler ConnectionStatusChanged;

		public event EventHandler<ServiceCallCompletedEventArgs> ServiceCallCompleted;

		public event EventHandler GoingOffline;

		public event EventHandler BackOnline;

		public event EventHandler<OfflineRestrictionEventArgs> OfflineRestriction;

		public event EventHandler<RecoveringFromOfflineEventArgs> RecoveringFromOffline;

		public event EventHandler<RevisionChangeEventArgs> RevisionChanged;

		public Func<ApplicationPendingChangesInfo, AuditFallbackResult> AuditFallback { get; set; }

		public Action PublishCoreCache { get; set; }

		private T _instance { get; set; }

		public ConfigurationMap Map { get; set; }

		ConfigurationInstanceDescriptor InstanceDescriptor { get; set; }

		/// <summary>
		/// When Revision is above 1, Load skips controller model initialization and UpdateModel and
		/// goes straight to CompleteLoad.
		/// </summary>
		private bool IsInstanceStoreId { get => base.Revision > 1; }

		/// <summary>
		/// Null whenever no descriptor has been set by Connect; otherwise it is the descriptor's
		/// renderer.
		/// </summary>
		private IDataRenderProvider _renderer
		{
			get
			{
				if (InstanceDescriptor == null)
				{
					return null;
				}
				return InstanceDescriptor.DataRenderer;
			}
		}

		private IPublicConfigurationAudit _auditing
		{
			get
			{
				ConfigurationInstanceDescriptor instanceDescriptor = InstanceDescriptor;
				if (instanceDescriptor == null)
				{
					return null;
				}
				return instanceDescriptor.AuditingManager;
			}
		}

		/// <summary>
		/// False both when no service is set and when the current service is the offline
		/// implementation; UpdateConnectionStatus maps this to Connected or Disconnected.
		/// </summary>
		public bool IsSharedStorage
		{
			get
			{
				if (_configurationService != null)
				{
					return !(_configurationService is OfflineConfigurationService);
				}
				return false;
			}
		}

		private object SyncRoot { get; set; }

		private string RootElementName { get; set; }

		private bool UseSynchronizationContext { get; set; }

		public bool AllowConfigurationUpgrade { get; set; }

		public ConfigurationConnectionStatus ConnectionStatus
		{
			get => _connectionStatus;
			// Assigning the current value returns early, so OnConnectionStatusChange is only
			// dispatched on a real change.
			private set
			{
				if (_connectionStatus == value)
				{
					return;
				}
				_connectionStatus = value;
				FireEventAndWait(new System.Threading.ThreadStart(OnConnectionStatusChange), Array.Empty<object>());
			}
		}

		public int SyncLoopInterval
		{
			get => _syncLoopInterval;
			// Zero or negative becomes -1 and values from 1 to 999 are raised to 1000; for example
			// 250 becomes 1000, 0 becomes -1, and 5000 stays 5000. Only a changed value
			// reschedules an existing job, under SyncRoot, with the new first delay and repeat
			// period.
			set
			{
				int num = value;
				if (num <= 0)
				{
					num = -1;
				}
				else if (num < 1000)
				{
					num = 1000;
				}
				if (_syncLoopInterval != num)
				{
					_syncLoopInterval = num;
					lock (SyncRoot)
					{
						if (_syncLoopJob != null)
						{
							Job job = _syncLoopJob.StartIn(TimeSpan.FromMilliseconds(_syncLoopInterval)).RepeatExecution(TimeSpan.FromMilliseconds(_syncLoopInterval));
						}
					}
				}
			}
		}

		/// <summary>
		/// True only when a descriptor is set and it is cache-only; a non-null online descriptor
		/// gives false.
		/// </summary>
		private bool HasDescriptor
		{
			get
			{
				if (InstanceDescriptor != null)
				{
					return InstanceDescriptor.IsCacheOnlyDescriptor;
				}
				return false;
			}
		}

		/// <summary>
		/// Map is created before the ElementSerializer because the serializer receives it. Property
		/// lookups ignore case, and the synchronization context is captured on the constructing
		/// thread. The background runspace exists from construction, so ConnectAndLoad can queue
		/// work right away.
		/// </summary>
		public ConfigurationAdapter()
		{
			SyncRoot = new object();
			Map = new ConfigurationMap();
			_serializer = new ElementSerializer(Map);
			_instanceId = Guid.NewGuid().ToString();
			_allControllers = new List<IGeneralConfigurationController>();
			_controllersByPropName = new Dictionary<string, IGeneralConfigurationController>(StringComparer.OrdinalIgnoreCase);
			SetupConfigurationObject();
			_syncContext = sxSynchronizationContext.Current;
			this.UseSynchronizationContext = true;
			CreateRunspaceForConfiguration();
			base.MaxRevision = MaximumLoadV4VersionAttempts;
		}

		private void CreateRunspaceForConfiguration()
		{
			// The runspace name includes the type argument's name, for example
			// "Configuration.AppSettings" for T named AppSettings.
			this._runspace = RunspaceFactory.Create<BackgroundWorkerRunspace>(string.Format("Configuration.{0}", typeof(T).Name));
		}

		/// <summary>
		/// Runs SyncLoop on the runspace, first after one interval and then repeatedly at that
		/// interval. Each call assigns a new job to _syncLoopJob, and it is this job that the
		/// SyncLoopInterval setter reschedules.
		/// </summary>
		public void StartSyncLoopJob()
		{
			_syncLoopJob = ((Runspace)_runspace).Create(SyncLoop, null);
			Job job = _syncLoopJob.StartIn(TimeSpan.FromMilliseconds(_syncLoopInterval)).RepeatExecution(TimeSpan.FromMilliseconds(_syncLoopInterval));
			Job job2 = _syncLoopJob.BeginCore(Array.Empty<object>());
		}

		/// <summary>
		/// If the adapter is already loaded from a cache-only descriptor, it only queues
		/// BeginSwitchToOnline with the new descriptor and keeps the loaded data. Any other loaded
		/// state is unloaded with its cache saved, then Connect runs on the calling thread and Load
		/// is queued; the returned job represents that queued work.
		/// </summary>
		public Job ConnectAndLoad(ConfigurationInstanceDescriptor instanceDescriptor)
		{
			log.Info((object)"Connecting and loading configuration ...");
			if (_isLoaded)
			{
				if (InstanceDescriptor != null && InstanceDescriptor.IsCacheOnlyDescriptor)
				{
					return ((Runspace)_runspace).Create<ConfigurationInstanceDescriptor>(BeginSwitchToOnline).Begin(instanceDescriptor);
				}
				Unload(saveCache: true);
			}
			Connect(instanceDescriptor);
			return ((Runspace)_runspace).Create(Load, null).Begin();
		}

		/// <summary>
		/// Only copies values from the descriptor and makes no service call. The status is set to
		/// Disconnected first and stays so until UpdateConnectionStatus runs, for example at the
		/// end of CompleteLoad.
		/// </summary>
		public void Connect(ConfigurationInstanceDescriptor instanceDescriptor)
		{
			ConnectionStatus = ConfigurationConnectionStatus.Disconnected;
			_configurationService = instanceDescriptor.ConfigurationServiceClient;
			InstanceDescriptor = instanceDescriptor;
			_dbName = instanceDescriptor.DBName;
			base.DBName = _dbName;
			_supportsCompression = instanceDescriptor.SupportsCompression;
		}

		/// <summary>
		/// After reconnecting, the pending updates status decides the next step. A Publish or
		/// Upgrade follow-up forces a full unload (saving the cache) and reload. Any other
		/// follow-up posts the pending updates against the version descriptor captured before the
		/// status check. With no follow-up, only the connection status is refreshed.
		/// </summary>
		private void BeginSwitchToOnline(ConfigurationInstanceDescriptor currentInstance)
		{
			log.Debug((object)"Switching to online mode ...");
			Connect(currentInstance);
			ConfigurationVersionDescriptor configurationVersionDescriptor = ToVersionDescriptor();
			PendingUpdatesStatus updatesStats = GetPendingUpdatesStatus(configurationVersionDescriptor, false, null, false, false);
			UpdateConnectionStatus();
			if (updatesStats.HasFollowUpOperation)
			{
				SyncMethod followUpMethod = updatesStats.FollowUpMethod;
				if (followUpMethod == SyncMethod.Publish || followUpMethod == SyncMethod.Upgrade)
				{
					Unload(saveCache: true);
					Load();
				}
				else
				{
					PostPendingUpdates(updatesStats, null, configurationVersionDescriptor);
				}
			}
		}

		/// <summary>
		/// Returns true when the failure is handled and the caller should not retry, and false when
		/// an event handler set TryAgain. Already offline while loaded returns true with no logging
		/// or event. A ClientNotUpToDate reason before any load throws OperationCanceledException.
		/// Every other case logs, raises the connection test event, and unless a retry is asked
		/// for, switches to offline mode with recovery allowed.
		/// </summary>
		private bool HandleServiceUnavailable(ServiceUnavailableException serviceUnavailableException, DateTime invocationTime)
		{
			if (ConnectionStatus == ConfigurationConnectionStatus.Disconnected && _isLoaded)
			{
				return true;
			}
			if (serviceUnavailableException.Reason == ServiceUnavailableReason.ClientNotUpToDate && !_isLoaded)
			{
				throw new OperationCanceledException("This version does not support the configuration version found on the server.");
			}
			log.ErrorFormat("Configuration server is unavailable.\r\nAvailability issue {0} - {4}\r\nOperation Timeout: {1}\r\nExecution Time: {2}\r\nService Uri: {3}\r\nMethod: {5}", serviceUnavailableException.Reason, serviceUnavailableException.Timeout, serviceUnavailableException.ExecutionTime, serviceUnavailableException.Url, serviceUnavailableException.Message, serviceUnavailableException.MethodName);
			ConfigurationUnavailableEventArgs configurationUnavailableEventArgs = new ConfigurationUnavailableEventArgs(serviceUnavailableException, InstanceDescriptor);
			configurationUnavailableEventArgs.IsConfigurationLoaded = _isLoaded;
			configurationUnavailableEventArgs.InvocationTime = invocationTime;
			configurationUnavailableEventArgs.FailureTime = DateTime.UtcNow;
			// Frame 1 is the method that called this handler, so FailedMethod names the service
			// call site and not this method.
			StackFrame stackFrame = new StackFrame(1);
			configurationUnavailableEventArgs.FailedMethod = stackFrame.GetMethod().Name;
			// The envelope size is only reported when the service client tracks SOAP message
			// sizes.
			if (_configurationService != null && _configurationService is ITrackSoapMessageSize)
			{
				configurationUnavailableEventArgs.EnvelopSize = ((ITrackSoapMessageSize)_configurationService).LastOutgoingMessageSize;
			}
			OnServiceConnectionTest(configurationUnavailableEventArgs);
			if (configurationUnavailableEventArgs.TryAgain)
			{
				return false;
			}
			SwitchToOfflineMode(allowRecover: true);
			return true;
		}

		/// <summary>
		/// Requires InstanceDescriptor to be set. Recovery is kept possible by clearing the service
		/// provider, while the other branch takes the descriptor offline without recovery. In both
		/// cases _configurationService is then read again from the descriptor, so later calls use
		/// the client that the descriptor now supplies.
		/// </summary>
		public void SwitchToOfflineMode(bool allowRecover)
		{
			ConnectionStatus = ConfigurationConnectionStatus.Disconnected;
			if (allowRecover)
			{
				InstanceDescriptor.ApplyServiceProvider((ServiceProviderDescriptor)null);
			}
			else
			{
				InstanceDescriptor.GoToOfflineWithoutRecover();
			}
			_configurationService = InstanceDescriptor.ConfigurationServiceClient;
		}

		private void UpdateConnectionStatus()
		{
			ConnectionStatus = ((!IsSharedStorage) ? ConfigurationConnectionStatus.Disconnected : ConfigurationConnectionStatus.Connected);
		}

		public void Load()
		{
			log.Info((object)"Loading configuration ...");
			// Controllers are ordered by ascending PublishOrder before loading; List.Sort is not
			// stable, so controllers with equal PublishOrder keep no guaranteed relative order.
			_allControllers.Sort((IGeneralConfigurationController c1, IGeneralConfigurationController c2) => c1.PublishOrder.CompareTo(c2.PublishOrder));
			try
			{
				Verbose($"Start Load; {InstanceDescriptor.Name} {Revision}");
				Verbose($"Number of active controllers: {_allControllers.Count()}");
				LoadConfigurationObjectResult result = LoadConfigurationObject();
				// A load cancelled by migration returns without CompleteLoad, so no sync loop is
				// started and _isLoaded is not set here.
				if (result.LoadIsCancelled)
				{
					Verbose("Load is cancelled due too migration");
				}
				else
				{
					LoadConfigurationObject(result.ElementsObject);
					if (!IsInstanceStoreId)
					{
						// Only for revisions up to 1: state is reset and every controller
						// initializes its model for the current revision before UpdateModel
						// applies the loaded models and elements.
						ResetBeforeLoad();
						foreach (IGeneralConfigurationController allController in _allControllers)
						{
							allController.InitializeModel(Revision);
						}
						UpdateModel(result.Models, result.ElementsObject, updateVersionDescriptor: true, isImmediate: false);
					}
					CompleteLoad();
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and rethrown unchanged, so callers of the queued job still see
				// the original exception.
				log.Error((object)"An error occurred while loading configuration.", ex);
				throw;
			}
		}

		/// <summary>
		/// Copies version, store id, root element and instance name from the loaded object under
		/// SyncRoot, then rebuilds the typed instance. OnConfigurationLoaded is raised after the
		/// lock is released, so handlers do not run while holding SyncRoot.
		/// </summary>
		private void LoadConfigurationObject(ConfigurationBaseObject configurationObject)
		{
			Verbose("Loading configuration");
			lock (SyncRoot)
			{
				ResetOperations();
				UpdateVersionDescriptor(configurationObject);
				StoreId = configurationObject.StoreId;
				RootElement = configurationObject.RootElement;
				SetProperty(null, configurationObject, loading: false);
				// Map is cleared before mapping because the ModelSerializer is given this same Map
				// to fill, so the conflict scan sees only elements from this load.
				Map.Clear();
				InstanceName = configurationObject.InstanceName;
				CreateElementArguments createArgs = new CreateElementArguments(configurationObject.VersionNumber);
				createArgs.Name = RootElementName;
				Verbose("Mapping configuration elements");
				ModelSerializer serializer = new ModelSerializer(Revision);
				serializer.map = Map;
				_instance = serializer.CreateInstance(typeof(T), configurationObject.RootElement, createArgs) as T;
				Verbose("Searching for conflicts");
				ConfigurationConflictsCollection conflicts = Map.ScanForConflicts();
				List<ConfigurationElementUpdateEventArgs> test = GetUniqueConflictEvents(conflicts);
			}
			OnConfigurationLoaded?.Invoke(this, new ConfigurationEventArgs<T>(_instance));
		}

		/// <summary>
		/// The sync loop is started before _isLoaded is set and before the loaded notification is
		/// sent.
		/// </summary>
		private void CompleteLoad()
		{
			StartSyncLoopJob();
			_isLoaded = true;
			log.Info((object)"Configuration is loaded.");
			Verbose("Notifying on configuration loaded");
			bool useSynchronizationContext = UseSynchronizationContext;
			// Context dispatch is turned off only for this send and then restored, so the loaded
			// notification is handled by FireEventWithRequest without the stored context.
			UseSynchronizationContext = false;
			sxExecutionRequest res = FireEventWithRequest(new System.Threading.ThreadStart(fireOnConfigurationLoaded), Array.Empty<object>());
			UseSynchronizationContext = useSynchronizationContext;
			try
			{
				// If the notification request reports a failure, the adapter unloads with its
				// cache saved and rethrows, and UpdateConnectionStatus is skipped.
				res.ThrowExceptionIfNeeds();
			}
			catch
			{
				Unload(saveCache: true);
				throw;
			}
			Verbose("Configuration load completed.");
			UpdateConnectionStatus();
		}
	}
}
