/*
 * Base for configuration components that send local changesets for one model type to a core
 * configuration client and apply module data that comes back. SubmitChangesViaConfigService sends
 * a changeset. In sync mode it registers a waiter for the server version in the response, then
 * blocks until ApplyModuleData records a version at or above it, or a timeout passes.
 * ApplyModuleData deserializes the incoming objects, hands them to the derived class, stores the
 * version and releases the matching waiters. Activate must run before any submission, and both
 * Activate and Deactivate reset the version to zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Extensions;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Abstractions;
using FolderTreeSync;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;

using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;

namespace CalnoRix.ZalriVio.CoreComponents
{

	public abstract class CoreComponentsBase<TModel> : IConfigurationComponent where TModel : class, ICoreKeyedModel
	{
		private long moduleVersion;
		private bool hasPendingChanges;
		private bool isActivated;
		private readonly IWriteCoreConfigurationClient coreConfigurationClient;
		private readonly IJsonSerializer jsonSerializer;
		/// <summary>
		/// In sync mode this is held across the client call and the waiter registration. An update
		/// that arrives while the request is in flight therefore takes its waiter snapshot only
		/// after the new waiter is registered.
		/// </summary>
		private readonly SemaphoreSlim dependenciesSemaphore = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Holds the pending sync-mode waiters, each tied to the server version its submission must
		/// reach.
		/// </summary>
		private readonly ServerVersionWaiterRegistry dependenciesTracker = new ServerVersionWaiterRegistry();
		private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.CoreComponentsBase");
		private readonly OperationDescriptor operationDescriptorForValidateConfiguration = OperationDescriptor.ForBackgroundOperation(false, nameof(ValidateConfiguration));

		internal ITimeoutProvider SyncModeTimeoutProvider { get; set; } = SyncModeTimeoutSettings.Instance;

		public abstract ModelDescriptor ModelDescriptor { get; }

		public abstract int ConfigurationVersion { get; }

		protected IJsonSerializer JsonSerializer => jsonSerializer;

		public virtual ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.None;

		public long ModuleVersion
		{
			get { return moduleVersion; }
			set
			{
				moduleVersion = value;
			}
		}

		public bool HasPendingChanges
		{
			get { return hasPendingChanges; }
			private set
			{
				hasPendingChanges = value;
			}
		}

		public bool IsActivated
		{
			get { return isActivated; }
			private set
			{
				isActivated = value;
			}
		}

		public event EventHandler<EventArgs> ChangesSubmitting;

		protected CoreComponentsBase(IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
		{
			this.coreConfigurationClient = coreConfigurationClient ?? throw new ArgumentNullException(nameof(coreConfigurationClient));
			this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
		}

		/// <summary>
		/// ActivateComponent runs before the flag is set, and the zero version lets ApplyModuleData
		/// accept any first update.
		/// </summary>
		public void Activate(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
		{
			ActivateComponent(configurationInstanceDescriptor);
			ModuleVersion = 0;
			IsActivated = true;
		}

		protected virtual void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
		{
			
		}

		protected abstract void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<TModel>> updatedObjects);

		protected virtual void DeactivateComponent()
		{
		}
		
		/// <summary>
		/// The flag is cleared first, so submissions are rejected before DeactivateComponent runs.
		/// </summary>
		public void Deactivate()
		{
			IsActivated = false;
			DeactivateComponent();
			ModuleVersion = 0;
		}

		protected ICollection<LocalObjectData> GetObjectsData(IEnumerable<TModel> updatedObjects)
		{
			// Every object produced here is marked as not deleted.
			return updatedObjects.Select(u => new LocalObjectData { ObjectJson = SerializeModelToJson(u), IsDeleted = false }).ToList();
		}

		public virtual Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
		{
			return Task.FromResult(0);
		}
		public CacheModuleData GetCacheData()
		{
			// Objects is a deferred Select, so models are read and serialized only when the result
			// is enumerated.
			return new CacheModuleData
			{
				ModuleName = ModelDescriptor.ModelName,
				Objects = GetCurrentStateModels().Select(s => new CacheObjectData { ObjectJson = SerializeModelToJson(s) }),
				Version = ModuleVersion,
				ConfigurationVersion = ConfigurationVersion
			};
		}
		protected abstract IEnumerable<TModel> GetCurrentStateModels();

		protected virtual async Task SubmitChangesViaConfigService(Changeset<TModel> changeset, OperationDescriptor operationDescriptor)
		{
			if (!IsActivated)
			{
				log.Error("Method SubmitChangesViaConfigService was called on deactivated component");
				throw new InvalidOperationException("Cannot submit changes from non-activated component");
			}

			var dataToSend = new ApplyChangesData<TModel>
			{
				ModuleName = ModelDescriptor.ModelName,
				ModuleIconType = ModuleIconType,
				ConfigurationVersion = ConfigurationVersion,
				Changeset = changeset,
			};
			bool syncMode = operationDescriptor.SyncMode;
			// Set before sending. Only ApplyModuleData clears it.
			HasPendingChanges = true;
			
			if (syncMode)
			{
				// Only sync mode takes the lock, because only sync mode registers a waiter.
				await dependenciesSemaphore.WaitAsync().ConfigureAwait(false);
			}
			ServerVersionWaiter newDependenciesCombination = null;
			try
			{
				// Raised before the client call, inside the lock when in sync mode.
				ChangesSubmitting?.Invoke(this, EventArgs.Empty);
				var response = await coreConfigurationClient.ApplyChanges(dataToSend, operationDescriptor).ConfigureAwait(false);
				if (syncMode)
				{
					newDependenciesCombination = new ServerVersionWaiter(response.ServerVersion);
					dependenciesTracker.Register(newDependenciesCombination);
				}
			}
			finally
			{
				if (syncMode)
				{
					dependenciesSemaphore.Release();
				}
			}

			// Async mode returns once the request completes, without waiting for the update to
			// come back.
			if (!syncMode)
			{
				return;
			}

			try
			{
				// The waiter is not null here: sync mode registered it, and a failed call would
				// already have thrown. The finally removes it even on timeout, so it does not stay
				// in the tracker.
				await AwaitForChangesWithTimeout(newDependenciesCombination.CompletionTask).ConfigureAwait(false);
			}
			finally
			{
				dependenciesTracker.Unregister(newDependenciesCombination);
			}
		}

		protected async Task AwaitForChangesWithTimeout(Task task)
		{
			// Races the given task against a delay and compares the winner by reference. On
			// timeout the given task is left running and a TimeoutException is thrown.
			Task[] tasks = { task, Task.Delay(SyncModeTimeoutProvider.Timeout) };
			var awaitingStartedTask = Task.WhenAny(tasks);
			log.Debug("event_name=StartedWaitingForChangesInSyncMode module_name=" + ModelDescriptor.ModelName);
			var finishedTask = await awaitingStartedTask.ConfigureAwait(false);

			log.Debug("event_name=FinishedWaitingForChangesInSyncMode module_name=" + ModelDescriptor.ModelName);

			if (finishedTask != task)
			{
				log.Warn("event_name=WaitingForChangesInSyncModeTimedOut module_name=" + ModelDescriptor.ModelName);
				throw new TimeoutException($"Apply changes in synchronous mode failed for module {ModelDescriptor.ModelName}");
			}
		}

		protected OperationDescriptor OperationDescriptorForValidateConfiguration => operationDescriptorForValidateConfiguration;

		public virtual void ApplyModuleData(LocalModuleData moduleUpdate, bool fullModuleDataUpdate)
		{
			// Drops out-of-order partial updates. For example, with current version 10, a partial
			// update at version 7 is ignored. Full updates and version 0 always pass this check.
			if (!fullModuleDataUpdate && moduleUpdate.Version > 0 && moduleUpdate.Version < ModuleVersion)
			{
				log.Warn($"event_name=StaleModuleUpdateIgnored module_name={ModelDescriptor.ModelName} update_version={moduleUpdate.Version} current_version={ModuleVersion}");
				return;
			}
			// Null Objects is treated as an empty list.
			var updatedObjects = (moduleUpdate.Objects ?? Enumerable.Empty<LocalObjectData>()).Select(o => WrapWithDependentModel(o)).ToList();
			if (fullModuleDataUpdate)
			{
				// On a full update, current objects whose keys are missing from the update are
				// wrapped as deleted. For example, with current keys A, B, C and update keys A, C,
				// B is passed on as deleted. The log count below is these removals only.
				var updatedObjectKeys = updatedObjects.Select(m => m.Model.GetKey()).ToHashSet();
				var notApplicatedObjects = GetCurrentStateModels().Where(m => !updatedObjectKeys.Contains(m.GetKey())).Select(m => m.Wrap(true)).ToList();
				log.Info($"event_name=FullModuleDataUpdate module_name={ModelDescriptor.ModelName} objects_count={notApplicatedObjects.Count}");
				updatedObjects.AddRange(notApplicatedObjects);
			}
			if (updatedObjects.Any())
			{
				log.Debug($"event_name=ApplyingComponentUpdate module_name={ModelDescriptor.ModelName} objects_count={updatedObjects.Count}");
				try
				{
					ProcessUpdateFromConfigService(updatedObjects);
				}
				catch(Exception ex)
				{
					log.Error($"event_name=ProcessUpdateFromConfigServiceFailed module_name={ModelDescriptor.ModelName} objects_count={updatedObjects.Count}", ex);
					throw;
				}
			}
			// Runs even when no objects changed, so an empty update still advances the version and
			// releases waiters.
			HasPendingChanges = false;
			ModuleVersion = moduleUpdate.Version;
			SetResultForFinishedOperation(moduleUpdate.Version);
		}
		
		private void SetResultForFinishedOperation(long serverVersion)
		{
			// The lock is held only for the snapshot, so waiters are completed and unregistered
			// outside it.
			dependenciesSemaphore.Wait();
			IReadOnlyCollection<ServerVersionWaiter> recordedChangesDependencies;
			try
			{
				recordedChangesDependencies = dependenciesTracker.GetSnapshot();
			}
			finally
			{
				dependenciesSemaphore.Release();
			}
			foreach (var changesDependencies in recordedChangesDependencies)
			{
				// A waiter for version 15 completes on an update at version 15 or 20, but not at
				// 14.
				if (serverVersion >= changesDependencies.ServerVersion)
				{
					changesDependencies.Complete();
					dependenciesTracker.Unregister(changesDependencies);
				}
			}
		}

		private string SerializeModelToJson(TModel model)
		{
			return JsonSerializer.SerializeToJson(model);
		}

		/// <summary>
		/// Virtual so derived components can control how stored JSON becomes a model.
		/// </summary>
		protected virtual TModel DeserializeModelFromJson(string json)
		{
			return JsonSerializer.DeserializeFromJson<TModel>(json);
		}

		private ModelWrapper<TModel> WrapWithDependentModel(LocalObjectData localObjectData)
		{
			// The deleted flag from the local data is carried over into the wrapper.
			return DeserializeModelFromJson(localObjectData.ObjectJson).Wrap(localObjectData.IsDeleted);
		}
	}
}
