using log4net;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Events;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.Security;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Threading;
using CalnoRix.Threading.Runspaces;
using CalnoRix.General;
using System;
using System.Collections.Generic;

namespace CalnoRix.Configuration
{
	public partial class ConfigurationAdapter<T>
	{
		// The other parts name several of the fields declared in ConfigurationAdapter.cs under
		// other identifiers; these forward to them, so each piece of state is held once.
		private static ILog cdd5e4fddc09f1d4348e2628cdcacd96f => log;

		private ModelVersion c915cf77b05f84b08306eb9236cbe7a14
		{
			get => _lastModelInitialized;
			set => _lastModelInitialized = value;
		}

		private List<IGeneralConfigurationController> cfcab4f830f2bae1282bf7e4ae9751509 => _allControllers;

		private Dictionary<string, IGeneralConfigurationController> cb6eb5c6b1ff9c3e3e8913aaaa7c8d699 => _controllersByPropName;

		private IConfigurationService c9d8d8cc25dacf02084b6a087c380f399
		{
			get => _configurationService;
			set => _configurationService = value;
		}

		private IDataRenderProvider c522156b93c0876ffa11c3526c59033a3 => _renderer;

		private bool ce978f590e4388b416dc10923c43fc547 => _supportsCompression;

		private bool cac236ecca922ad3356d639f3ff924b09
		{
			get => _isLoaded;
			set => _isLoaded = value;
		}

		private BackgroundWorkerRunspace c576479a3e705f0563d9fd135be312161 => _runspace;

		private IPublicConfigurationAudit ca3393bb84b3b20bddba105ff3dd64ea1 => _auditing;

		private Job c71d0ff9856e504c2e1aa04e068af5ea8
		{
			get => _syncLoopJob;
			set => _syncLoopJob = value;
		}

		private int ce81fbce74304c8ecaf3795ae9d6d6132 => _syncLoopInterval;

		private string c583195b657640330ba4a7bbaafe39ff8 => _instanceId;

		private string c62a787f9e0e219061e1f5af4bcf150f3 => _dbName;

		private int c5e7b60a06f7806145f8ce93f943ff83b => MaximumLoadV4VersionAttempts;

		private EventHandler<QueryStringEventArgs> c7625b5be2f1e9f652d7b458a94687942 => QueryString;

		private Func<T, int, long, MigrationData> cb8a8e7f98e9d58453995e2f13474da96
		{
			get => _migrationHandler;
			set => _migrationHandler = value;
		}

		private EventHandler<EventArgs> cfffdab96cffaa4fa92dd36525425d2d0 => ConfigurationUpgradeFailed;

		private EventHandler<RevisionChangeEventArgs> c1ec1fbd8013567d6d64efba0099c3d49 => RevisionChanged;

		// Set while the loaded cache came from a version 1 or 2 cache file.
		private bool c9c9bb7f5b04b66e5a994615fdac73530;

		private readonly LinkedList<UnconfirmedRevision> c4fb9ace207f3a2536ae8aa3a1efbcab0 = new LinkedList<UnconfirmedRevision>();

		private bool c5d216b650ccf047fc5463cdf5bdbcc56;

		private bool c077589997df0ea8d248d1c4bc8b278d0;

		private readonly object ca4b5a8dc94cf91f31f00db5f85d00525 = new object();

		private bool c9970d44fdb04ce285c39f71d1873db53;

		private ModelPsuedoKeyResolver _lockedElements;

		// Collects the elements whose changes are checked in on the next sync.
		private ModelPsuedoKeyResolver cf0c798e1712703437cb267294103ac20 => _lockedElements ?? (_lockedElements = new ModelPsuedoKeyResolver(Map));

		private string _cacheFileSufix = V4CacheSuffix;

		private bool _isDirty;

		private System.Threading.SynchronizationContext SynchronizationContext => _syncContext;

		public event EventHandler<ConfigurationUpdateEventsArgs> ConfigurationFailureAutoRollBacks;

		public event EventHandler<WaitForVersionEventArgs> BeginWaitingForVersion;

		public event EventHandler<WaitForVersionEventArgs> WaitingForVersionProgress;

		public event EventHandler<WaitForVersionEventArgs> EndWaitingForVersion;

		public event EventHandler<EventArgs> ConfigurationUpgradeFailed;

		public event EventHandler<ConfigurationEventArgs<T>> ConfigurationUnloaded;

		public event EventHandler<ConfigurationEventArgs<T>> ConfigurationLoadedFailed;

		public event EventHandler<ConfigurationEventArgs<T>> ConfigurationSatatusChange;

		public event EventHandler<CommitingChangesEventArgs> BeginCommitChangesStarted;

		public event EventHandler<CommitChangesEventArgs> EndCommitChangesCompleted;

		public event EventHandler<WaitForVersionEventArgs> OnCompeleteWaitForClientVersion;

		public event EventHandler<WaitForVersionEventArgs> OnCompletePublishWaitForClientVersion;

		public event EventHandler<WaitForVersionEventArgs> OnCompleteRequestWaitForClientVersion;

		public event EventHandler<PublishConfigurationEventArgs<T>> PublishConfigurationCompleted;

		public event EventHandler<ConfigurationUnavailableEventArgs> ConfigurationServiceUnavailable;

		public event EventHandler BeforeDiscoverSharedConfiguration;

		public event EventHandler<OfflineRestrictionEventArgs> OnRecoveringFromOffMode1;

		public event EventHandler RecoveringFromOffline1;

		public event EventHandler<CreateInstanceEventArgs<T>> CachedConfigurationNotFound;

		public event EventHandler<CreateInstanceEventArgs<T>> CreatingDefaultInstance;

		// The publisher interface names three events that ConfigurationAdapter.cs declares under
		// other names.
		public event EventHandler<PublishConfigurationEventArgs<T>> BeforePublish
		{
			add { PublishingConfiguration += value; }
			remove { PublishingConfiguration -= value; }
		}

		public event EventHandler<PublishEventArgs<T>> AfterPublish
		{
			add { ConfigurationPublished += value; }
			remove { ConfigurationPublished -= value; }
		}

		public event EventHandler<SharedConfigurationDiscoveredEventArgs> SharedConfigurationFound
		{
			add { SharedConfigurationDiscovered += value; }
			remove { SharedConfigurationDiscovered -= value; }
		}

		private ConfigurationRootAttribute GetRootAttribute()
		{
			return ConfigManager.GetConfigurationRootParameters(typeof(T));
		}

		/// <summary>
		/// Takes the root name, product key and structure version from the type's
		/// ConfigurationRoot attribute, which the type must carry.
		/// </summary>
		private void SetupConfigurationObject()
		{
			ConfigurationRootAttribute rootAttribute = GetRootAttribute();
			if (rootAttribute == null)
			{
				throw new Exception($"Type '{typeof(T).Name}' must be marked with ConfigurationRoot atribute.");
			}
			RootElementName = rootAttribute.Name;
			ProductKey = rootAttribute.ProductId;
			StructureVersion = rootAttribute.StructureVersion;
		}

		private void SyncLoop()
		{
			CheckOfflineMode();
		}

		private void ResetBeforeLoad()
		{
			ResetRevisionQueue();
		}

		private void UpdateModel(InstanceStatus models, ConfigurationBaseObject configurationObject, bool updateVersionDescriptor, bool isImmediate)
		{
			if (updateVersionDescriptor)
			{
				UpdateVersionDescriptor(configurationObject);
			}
			SyncModels(models, configurationObject.ToVersionDescriptor());
		}

		private void ResetOperations()
		{
			lock (_pendingOperationsLock)
			{
				_pendingOperations.Clear();
			}
		}

		private void fireOnConfigurationLoaded()
		{
			OnConfigurationLoaded?.Invoke(this, new ConfigurationEventArgs<T>(_instance));
		}

		private void FireUnloadConfigurationEvent(T outdatedObject)
		{
			ConfigurationUnloaded?.Invoke(this, new ConfigurationEventArgs<T>(outdatedObject));
		}

		private void OnConfigurationPublishRequired(PublishConfigurationEventArgs<T> args)
		{
			PublishingConfiguration?.Invoke(this, args);
		}

		private void ForceSaveCache()
		{
			AddToCache();
		}

		// The cache file now matches the loaded configuration.
		private void UpdateCacheState()
		{
			_isDirty = false;
		}

		private void SetPublishRevision(int revision)
		{
			Verbose($"Publish revision: {revision}");
			Revision = revision;
		}

		private void UpdateLocalRevision(int revision)
		{
			// A revision of 0 leaves the current revision unchanged.
			if (revision != 0)
			{
				Verbose($"Instance Revision has been changed from {Revision} to {revision}");
				Revision = revision;
			}
		}

		// Restores the status retries a client allows (3, as every client starts with) after a
		// call went through.
		private void ResetReconnectTry()
		{
			if (_configurationService is ISuppressStatusFailures retries)
			{
				retries.StatusRetries = 3;
			}
		}

		/// <summary>
		/// A cancelled commit hands its pending updates to the rollback listeners.
		/// </summary>
		private void FireOperationCanceled(ApplicationPendingChangesInfo changes)
		{
			if (changes == null)
			{
				return;
			}
			OnConfigurationUpdateFailed(GetSynchronizationEvents(changes.UpdateRequests));
		}

		/// <summary>
		/// Publishes the configuration object to the store (the Repeat ConfigurationAdapter_1.cs
		/// holds another version of this step as PublishConfiguration). When the store applies the
		/// publish asynchronously, this waits until it reports completion and then takes the
		/// store's latest version. An unavailable service is reported to the PublishFailed
		/// listeners; unless they ask to try again the adapter goes offline, and the publish is
		/// sent again.
		/// </summary>
		private ConfigurationBaseObject CompleteServerSidePublish(ConfigurationBaseObject configuration, ConfigurationVersionDescriptor versionDescriptor, bool overrideExisting, bool skipNotification)
		{
			try
			{
				ConfigurationPublishRequest request = new ConfigurationPublishRequest
				{
					OverrideExisting = overrideExisting,
					ConfigurationObject = configuration,
					MaxRevision = configuration.Revision
				};
				ConfigurationPublishResult response = DoSubmitConfiguration(request, true);
				if (response.UsedMethod == SyncMethod.WaitForLatestVersion)
				{
					WaitForPublishComplete(versionDescriptor);
					configuration = GetLatestVersion(versionDescriptor, configuration).ConfigurationObject;
				}
				else
				{
					configuration = response.ConfigurationObject;
				}
				return configuration;
			}
			catch (ServiceUnavailableException e)
			{
				PublishFailedEventArgs failedArgs = new PublishFailedEventArgs(e);
				OnPublishConfigurationFailed(failedArgs);
				if (!failedArgs.TryAgain)
				{
					SwitchToOfflineMode(false);
				}
				return CompleteServerSidePublish(configuration, versionDescriptor, overrideExisting, skipNotification);
			}
		}

		/// <summary>
		/// Polls the store every 500 ms until it reports the publish 100% done, raising the
		/// waiting-for-version events around and during the wait.
		/// </summary>
		private void WaitForPublishComplete(ConfigurationVersionDescriptor versionDescriptor)
		{
			WaitForVersionEventArgs e = new WaitForVersionEventArgs();
			e.AsyncInfo = new AsyncActionInfo { InstanceName = versionDescriptor.InstanceName };
			BeginWaitingForVersion?.Invoke(this, e);
			try
			{
				ConfigurationRequest request = new ConfigurationRequest(versionDescriptor);
				while (e.AsyncInfo.Progress < 100)
				{
					System.Threading.Thread.Sleep(500);
					QueryAsyncProgressResponse response = QueryAsyncProgress(request, true);
					e.AsyncInfo = response.AsyncActionInfo;
					Debug($"Publish progress: {response.AsyncActionInfo.Progress}");
					WaitingForVersionProgress?.Invoke(this, e);
				}
			}
			finally
			{
				EndWaitingForVersion?.Invoke(this, e);
			}
		}

		/// <summary>
		/// What one commit job carries from BeginCommitChanges to ApplyChangesAsync.
		/// </summary>
		private class BeginChangesArgs
		{
			public BeginChangesArgs(AsyncOptions options, CommitChangesAsyncResult ar, object configObj)
			{
				Options = options;
				this.ar = ar;
				this.configObj = configObj;
			}

			public AsyncOptions Options { get; private set; }

			public CommitChangesAsyncResult ar { get; private set; }

			public object configObj { get; private set; }

			public CommitingChangesEventArgs CommitArgs { get; set; }

			public AsyncCallback AsyncCallback { get; set; }

			public ApplicationPendingChangesInfo appPendingChanges { get; set; }

			/// <summary>
			/// Ends the job: the caller's callback runs once with the completed result, and the
			/// committed object is no longer held.
			/// </summary>
			public void ReferenceRelease()
			{
				AsyncCallback callback = AsyncCallback;
				AsyncCallback = null;
				configObj = null;
				try
				{
					callback?.Invoke(ar);
				}
				catch (Exception ex)
				{
					sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Empty, 0,
						"An error occurred notifying on async configuration operation completed." + Environment.NewLine + "{0}",
						sxEventLog.GetExceptionDescription(ex, true));
				}
			}
		}

		private class ModelControllerPair<TModel, TController>
		{
			public ModelControllerPair(TModel model, TController controller)
			{
				Model = model;
				Controller = controller;
			}

			public TModel Model { get; private set; }

			public TController Controller { get; private set; }
		}

		/// <summary>
		/// One model update collected from the service, applied later through its controller
		/// according to the sync method.
		/// </summary>
		private class PendingModelUpdate
		{
			public PendingModelUpdate(IGeneralConfigurationController controller, SyncMethod method, object data)
			{
				Controller = controller;
				Method = method;
				Data = data;
			}

			public IGeneralConfigurationController Controller { get; private set; }

			public SyncMethod Method { get; private set; }

			public object Data { get; private set; }
		}

		protected partial class LoadConfigurationObjectResult
		{
			public ConfigurationBaseObject ElementsObject
			{
				get => _config;
				set => _config = value;
			}

			public InstanceStatus Models
			{
				get => _status;
				set => _status = value;
			}

			public bool LoadIsCancelled { get; set; }
		}
	}
}
