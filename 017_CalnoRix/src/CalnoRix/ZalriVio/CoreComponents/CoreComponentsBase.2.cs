/*
 * Submits changesets of keyed models through a write configuration client and applies module data
 * that comes back, tracking a module version. A submit in sync mode holds a one-slot semaphore
 * while it calls the client and registers a callback for the server version in the response. It
 * then waits until ApplyModuleData reports a module version at least that high, or throws
 * TimeoutException after the provider's timeout. ApplyModuleData deserializes incoming objects
 * and, on a full update, adds current objects missing from it as deleted before handing them to
 * ProcessUpdateFromConfigService. Activate must come before any submit, and both Activate and
 * Deactivate reset the version to zero.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Configuration.Contracts;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreComponents.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.Extentions;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public abstract partial class CoreComponentsBase<TModel> : IConfigurationComponent where TModel : class, ICoreKeyedModel
    {
        /// <summary>
        /// One-slot semaphore that runs sync-mode submits one at a time and guards the callback
        /// snapshot taken when a new version is reported.
        /// </summary>
        private readonly SemaphoreSlim _applyChangesSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Pending sync-mode waiters, each tied to the server version its submit produced.
        /// </summary>
        private readonly SyncModeNotificationCallbackCollection _notificationsReceivedCallback = new SyncModeNotificationCallbackCollection();
        /// <summary>
        /// Starts with the shared default provider; the internal setter lets it be replaced.
        /// </summary>
        private ISyncModeTimeoutProvider syncModeTimeoutProvider = DefaultSyncModeTimeoutProvider.Instance;
        private readonly OperationDescriptor operationDescriptorForValidateConfiguration =
            OperationDescriptor.ForBackgroundOperation(false, "ValidateConfiguration");
        private readonly IWriteCoreConfigurationClient coreConfigurationClient;
        private readonly IJsonSerializer jsonSerializer;

        protected CoreComponentsBase(IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer)
        {
            this.coreConfigurationClient = coreConfigurationClient ?? throw new ArgumentNullException("coreConfigurationClient");
            this.jsonSerializer = jsonSerializer ?? throw new ArgumentNullException("jsonSerializer");
        }

        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.CoreComponents.CoreComponentsBase");

        internal ISyncModeTimeoutProvider SyncModeTimeoutProvider
        {
            get => syncModeTimeoutProvider;
            set => syncModeTimeoutProvider = value;
        }
        
        protected IJsonSerializer JsonSerializer => jsonSerializer;

        public virtual ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.Default;

        public long ModuleVersion { get; set; }

        public bool HasPendingChanges { get; private set; }

        public bool IsActivated { get; private set; }

        protected OperationDescriptor OperationDescriptorForValidateConfiguration => operationDescriptorForValidateConfiguration;

        public event EventHandler<EventArgs> ChangesSubmitting;

        /// <summary>
        /// IsActivated is set only after ActivateComponent returns, so a submit made from inside
        /// ActivateComponent is still rejected.
        /// </summary>
        public void Activate(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            ActivateComponent(configurationInstanceDescriptor);
            ModuleVersion = 0;
            IsActivated = true;
        }

        protected virtual void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor) { }
        protected virtual void DeactivateComponent() { }


        public void Deactivate()
        {
            // Cleared before DeactivateComponent runs, so submits are refused while teardown is in
            // progress.
            IsActivated = false;
            DeactivateComponent();
            ModuleVersion = 0;
        }

        protected ICollection<LocalObjectData> GetObjectsData(IEnumerable<TModel> updatedObjects)
        {
            return updatedObjects.Select(GetObjectData).ToList();
        }

        /// <summary>
        /// By default there is nothing to validate and an already completed task is returned.
        /// </summary>
        public virtual Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            return Task.FromResult(0);
        }

        /// <summary>
        /// Snapshots every current-state model as JSON together with the module and configuration
        /// versions.
        /// </summary>
        public CacheModuleData GetCacheData()
        {
            return new CacheModuleData
            {
                ModuleName = ModelDescriptor.ModelName,
                Objects = GetCurrentStateModels().Select(GetObjectCacheData),
                Version = ModuleVersion,
                ConfigurationVersion = ConfigurationVersion
            };
        }

        protected virtual async Task SubmitChangesViaConfigService(Changeset<TModel> changeset,
            OperationDescriptor operationDescriptor)
        {
            if (!IsActivated)
            {
                Log.Error("Method SubmitChangesViaConfigService was called on deactivated component");
                throw new InvalidOperationException("Cannot submit changes from non-activated component");
            }
            
            var applyChangeData = new ApplyChangesData<TModel>
            {
                ModuleName = ModelDescriptor.ModelName,
                ModuleIconType = ModuleIconType,
                ConfigurationVersion = ConfigurationVersion,
                Changeset = changeset
            };

            var isSyncMode = operationDescriptor.SyncMode;

            // Raised before the client call; only ApplyModuleData clears it, once an update is
            // applied.
            HasPendingChanges = true;

            if (isSyncMode)
            {
                await _applyChangesSemaphore.WaitAsync().ConfigureAwait(false);
            }

            SyncModeNotificationCallback currentLock = null;
            try
            {
                ChangesSubmitting?.Invoke(this, EventArgs.Empty);

                // Subscribers to ChangesSubmitting have already run by this point; if the client
                // call throws, the semaphore is still released and the exception propagates.
                var testingTask = coreConfigurationClient.ApplyChanges(applyChangeData, operationDescriptor)
                    .ConfigureAwait(false);
                var response = await testingTask;

                // The callback is added while the semaphore is still held.
                // NotifyListenersAboutNewVersion waits on the same semaphore before taking its
                // snapshot, so a version that arrives mid-submit is still matched against this
                // callback.
                if (isSyncMode)
                {
                    currentLock = new SyncModeNotificationCallback(response.ServerVersion);
                    _notificationsReceivedCallback.Add(currentLock);
                }
            }
            finally
            {
                if (isSyncMode)
                {
                    _applyChangesSemaphore.Release();
                }
            }

            // Async-mode submits return as soon as the client accepts the changes, without waiting
            // for the version to arrive.
            if (!isSyncMode)
            {
                return;
            }

            try
            {
                await AwaitForChangesWithTimeout(currentLock.SignalTask).ConfigureAwait(false);
            }
            finally
            {
                // The callback is removed even on timeout, so a stale waiter does not stay in the
                // collection.
                _notificationsReceivedCallback.Remove(currentLock);
            }
        }

        /// <summary>
        /// Races the given task against a delay of SyncModeTimeoutMs; if the delay finishes first,
        /// a TimeoutException naming the module is thrown.
        /// </summary>
        protected async Task AwaitForChangesWithTimeout(Task task)
        {
            var whenAnyTask = Task.WhenAny(task, Task.Delay(SyncModeTimeoutProvider.SyncModeTimeoutMs));
            Log.Debug("event_name=StartedWaitingForChangesInSyncMode module_name=" + ModelDescriptor.ModelName);
            var completedTask = await whenAnyTask.ConfigureAwait(false);
            Log.Debug("event_name=FinishedWaitingForChangesInSyncMode module_name=" + ModelDescriptor.ModelName);
            if (completedTask != task)
            {
                Log.Warn("event_name=WaitingForChangesInSyncModeTimedOut module_name=" + ModelDescriptor.ModelName);
                throw new TimeoutException("Apply changes in synchronous mode failed for module " +
                                           ModelDescriptor.ModelName);
            }
        }

        /// <inheritdoc />
        public virtual void ApplyModuleData(LocalModuleData moduleUpdate, bool fullModuleDataUpdate)
        {
            // Drops out-of-order partial updates: with a current version of 7, an update with
            // version 5 is ignored. Versions of zero or below, and full updates, are always
            // applied.
            if (!fullModuleDataUpdate && moduleUpdate.Version > 0 && moduleUpdate.Version < ModuleVersion)
            {
                Log.Warn($"event_name=StaleModuleUpdateIgnored module_name={ModelDescriptor.ModelName} update_version={moduleUpdate.Version} current_version={ModuleVersion}");
                return;
            }

            // A null object list is treated as empty.
            var apiObjects = (moduleUpdate.Objects ?? Enumerable.Empty<LocalObjectData>()).Select(GetWrappedModelFromLocalObjectData).ToList();
            if (fullModuleDataUpdate)
            {
                // With current keys A, B and C and a full update that holds only A and B, C is
                // appended wrapped as deleted; the logged count is 1, the number of such removals.
                var existingIds = apiObjects.Select(x => x.Model.GetKey()).ToHashSet();
                var currentObjectsNotInGet = GetCurrentStateModels().Where(x =>
                    !existingIds.Contains(x.GetKey())).Select(x => x.Wrap(isDeleted: true)).ToList();
                Log.Info($"event_name=FullModuleDataUpdate module_name={ModelDescriptor.ModelName} objects_count={currentObjectsNotInGet.Count}");
                apiObjects.AddRange(currentObjectsNotInGet);
            }

            // With no objects, processing is skipped, but the version is still recorded and
            // waiters are still notified.
            if (apiObjects.Any())
            {
                Log.Debug($"event_name=ApplyingComponentUpdate module_name={ModelDescriptor.ModelName} objects_count={apiObjects.Count}");
                try
                {
                    ProcessUpdateFromConfigService(apiObjects);
                }
                catch (Exception ex)
                {
                    // Logged and rethrown, so the version and pending flag stay unchanged when
                    // processing fails.
                    Log.Error($"event_name=ProcessUpdateFromConfigServiceFailed module_name={ModelDescriptor.ModelName} objects_count={apiObjects.Count}", ex);
                    throw;
                }
            }

            HasPendingChanges = false;
            ModuleVersion = moduleUpdate.Version;

            NotifyListenersAboutNewVersion(moduleUpdate.Version);
        }

        /// <summary>
        /// Signals each waiter whose submit produced a server version no higher than the new module
        /// version, then removes it.
        /// </summary>
        private void NotifyListenersAboutNewVersion(long moduleVersion)
        {
            // Blocking wait: a thread reporting a version is held until any sync submit in
            // progress has registered its callback.
            _applyChangesSemaphore.Wait();
            IReadOnlyCollection<SyncModeNotificationCallback> notificationsReceivedCallback;
            try
            {
                notificationsReceivedCallback = _notificationsReceivedCallback.FindAll();
            }
            finally
            {
                _applyChangesSemaphore.Release();
            }

            // The loop works on a snapshot, so removing entries inside it does not disturb the
            // iteration.
            foreach (var ns in notificationsReceivedCallback)
            {
                // A waiter registered for server version 8 is released by module version 8 or
                // higher; for version 7 it stays registered.
                if (moduleVersion >= ns.ServerVersion)
                {
                    ns.SignalTaskCompleted();
                    _notificationsReceivedCallback.Remove(ns);
                }
            }
        }

        private string GetSerialized(TModel input) => jsonSerializer.SerializeToJson(input);

        protected virtual TModel DeserializeModelFromJson(string json) =>
            jsonSerializer.DeserializeFromJson<TModel>(json);

        /// <summary>
        /// Outgoing object data is always marked as not deleted.
        /// </summary>
        private LocalObjectData GetObjectData(TModel obj) => new()
        {
            ObjectJson = GetSerialized(obj),
            IsDeleted = false
        };
        
        private CacheObjectData GetObjectCacheData(TModel obj) => new ()
        {
            ObjectJson = GetSerialized(obj)
        };

        /// <summary>
        /// Reverses GetObjectData, carrying the incoming deleted flag onto the wrapper.
        /// </summary>
        private ModelWrapper<TModel> GetWrappedModelFromLocalObjectData(LocalObjectData od) =>
            DeserializeModelFromJson(od.ObjectJson).Wrap(isDeleted: od.IsDeleted);
    }
}
