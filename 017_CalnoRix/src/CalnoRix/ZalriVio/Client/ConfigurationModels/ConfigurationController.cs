/*
 * Keeps two keyed copies of one configuration model: server contract items, and client items
 * mapped from them. Client edits are mapped to contracts and queued in a pending buffer. A commit
 * audits that buffer and drains it into a ModelChanges for the configuration adapter, whose reply
 * returns through AcceptCommitResponse or FailPendingChanges. Commit replies, server versions and
 * LDS writes all pass through ApplyChanges, which updates both dictionaries under one lock, fills
 * the event args, then trims the pending and offline buffers under the other lock. Load and Unload
 * persist the server model and offline changes as a protobuf cache, and InitializeModel fetches
 * the audit service that commits and replies use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Auditing.Interfaces;
using ZalriVio.ConfigurationModels;
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Services;

namespace CalnoRix.ZalriVio.Client.ConfigurationModels
{
    /// <summary>
    /// TClient needs a parameterless constructor so Map(TContract) can build client items, and
    /// TEventArgs needs one so CreateUpdateEvent can create a fresh event object for each change
    /// pass.
    /// </summary>
    public abstract class ConfigurationController<TClient, TContract, TEventArgs> :
        IGeneralConfigurationController
        where TClient : new()
        where TContract : IConfigurationContract
        where TEventArgs : ModelChangedEventArgs<TClient>, new()
    {
        /// <summary>
        /// Assigned only in InitializeModel; EmptyChangeBuffer, FailPendingChanges and
        /// AcceptCommitResponse call it.
        /// </summary>
        private IConfigurationControllerAudit _configurationAudit;
        /// <summary>
        /// Keyed by each item's GetKey(); Load, ApplyServerVersion, InitializeModel and
        /// ReadModelFromOldObject rebuild it case-insensitively, while the constructor's instance
        /// uses the default comparer.
        /// </summary>
        private Dictionary<string, TContract> _serverModel;
        private Dictionary<string, TClient> _clientModel;
        private readonly ModelDescriptor _modelDescriptor;
        private ModelVersion _version;
        private EventHandler<TEventArgs> _modelChanged;
        /// <summary>
        /// Local edits waiting for the next commit, including offline changes merged in by
        /// ExitOfflineMode; read and written under _pendingChangesGuard.
        /// </summary>
        private readonly ModelChangesBuffer<TContract> _pendingChanges;
        /// <summary>
        /// Changes restored from the cache file or merged in after successful commits; Unload
        /// writes them back out, and ExitOfflineMode moves them into the pending buffer.
        /// </summary>
        private readonly ModelChangesBuffer<TContract> _offlineChanges;
        private readonly IPublicConfiguration _publicConfiguration;
        private IConfigurationAdapter<PublicConfiguration> _configurationAdapter;
        /// <summary>
        /// Besides gating InitializeModel, this decides whether ApplyChanges calls
        /// AddModelItem/RemoveModelItem and whether ApplyServerVersion replaces the model silently
        /// or diffs it with events.
        /// </summary>
        protected bool modelInitialized;
        private readonly object _pendingChangesGuard = new();
        /// <summary>
        /// ApplyChanges releases this lock before taking _pendingChangesGuard, so the two are never
        /// held together in this class.
        /// </summary>
        private readonly object _modelUpdateGuard = new();
        /// <summary>
        /// Volatile so HasAsyncChanges can read it without taking the lock.
        /// </summary>
        private volatile bool _hasAsyncChanges;

        /// <summary>
        /// CreateModelDescriptor is abstract and runs from this base constructor, so the derived
        /// override executes before the derived constructor body.
        /// </summary>
        protected ConfigurationController(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> configurationAdapter)
        {
            _publicConfiguration = publicConfiguration;
            _configurationAdapter = configurationAdapter;
            _serverModel = new Dictionary<string, TContract>();
            _clientModel = new Dictionary<string, TClient>();
            _modelDescriptor = CreateModelDescriptor();
            // Depends on the previous line, because the ModelDescriptor property returns
            // _modelDescriptor.
            _version = new ModelVersion() { ModelName = ModelDescriptor.ModelName };
            _pendingChanges = new ModelChangesBuffer<TContract>();
            _offlineChanges = new ModelChangesBuffer<TContract>();
        }

        protected TEventArgs CreateUpdateEvent()
        {
            return new TEventArgs();
        }

        #region IConfigurationController implementation

        protected Dictionary<string, TContract> ServerModel
        {
            get => _serverModel;
            set => _serverModel = value;
        }

        internal Dictionary<string, TClient> ClientModel
        {
            get => _clientModel;
            set => _clientModel = value;
        }

        public ModelDescriptor ModelDescriptor
        {
            get
            {
                return _modelDescriptor;
            }
        }

        public ModelVersion Version
        {
            get => _version;
            private set => _version = value;
        }


        /// <summary>
        /// Lock-free accessors: if another thread swaps the delegate between the read and
        /// CompareExchange, the returned value differs from prevHandler and the combine or remove
        /// is retried on the fresh value.
        /// </summary>
        public event EventHandler<TEventArgs> ModelChanged
        {
            add
            {
                EventHandler<TEventArgs> prevHandler;
                EventHandler<TEventArgs> handler = _modelChanged;
                do
                {
                    prevHandler = handler;
                    EventHandler<TEventArgs> newHandler = (EventHandler<TEventArgs>)Delegate.Combine(prevHandler, value);
                    handler = Interlocked.CompareExchange(ref _modelChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
            remove
            {
                EventHandler<TEventArgs> prevHandler;
                EventHandler<TEventArgs> handler = _modelChanged;
                do
                {
                    prevHandler = handler;
                    EventHandler<TEventArgs> newHandler = (EventHandler<TEventArgs>)Delegate.Remove(prevHandler, value);
                    handler = Interlocked.CompareExchange(ref _modelChanged, newHandler, prevHandler);
                }
                while (handler != prevHandler);
            }
        }

        protected IPublicConfiguration PublicConfiguration
        {
            get => _publicConfiguration;
        }

        protected IConfigurationAdapter<PublicConfiguration> ConfigurationAdapter
        {
            get => _configurationAdapter;
            private set => _configurationAdapter = value;
        }

        /// <summary>
        /// Builds a new client item from a contract; the reverse direction is the abstract
        /// Map(TClient).
        /// </summary>
        protected TClient Map(TContract item)
        {
            var res = new TClient();
            FillModelItem(res, item);
            return res;
        }

        public void Register()
        {
            ConfigurationAdapter.RegisterConfigurationController(this);
        }

        /// <summary>
        /// The adapter reference is dropped, so this instance holds no adapter afterwards for
        /// Register or commits.
        /// </summary>
        public void Unregister()
        {
            ConfigurationAdapter.UnregisterConfigurationController(this);
            ConfigurationAdapter = null;
        }

        [Obsolete("Use ComputersComponent instead")]
        public virtual void AddOrUpdate(TClient item)
        {
            // The client item is mapped to its contract form and queued under the contract's own
            // key.
            var contractItem = Map(item);
            lock (_pendingChangesGuard)
            {
                _pendingChanges.AppendUpdate(contractItem.GetKey(), contractItem);
            }
        }

        [Obsolete("Use ComputersComponent instead")]
        public virtual void Remove(TClient item)
        {
            var contractItem = Map(item);
            lock (_pendingChangesGuard)
            {
                _pendingChanges.AppendRemove(contractItem.GetKey());
            }
        }

        /// <summary>
        /// Blocks the caller until the adapter completes the task source; an empty buffer returns
        /// before the adapter is contacted.
        /// </summary>
        [Obsolete("Use ComputersComponent instead")]
        public void CommitChanges(AsyncOptions options = AsyncOptions.UIAware,
            string user = null, string origin = null)
        {
            // User and origin are stamped onto the shared Version only when a user is given;
            // origin may then be null.
            if (user != null)
            {
                Version.User = user;
                Version.Origin = origin;
            }

            ModelChanges modelUpdate;
            lock(_pendingChangesGuard)
            {
                if (_pendingChanges.IsEmpty)
                    return;

                modelUpdate = EmptyChangeBuffer();
                // The buffer has just been drained, so any earlier CommitAsync request has nothing
                // left to send.
                _hasAsyncChanges = false;
            }


            var tcs = new TaskCompletionSource<bool>();
            ConfigurationAdapter.BeginCommit(this, new[] { modelUpdate }, tcs, options);
            // GetResult blocks synchronously and rethrows whatever exception the adapter side set
            // on the task.
            var ret = tcs.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Callers hold _pendingChangesGuard. The audit receives copies of the queued updates and
        /// removals plus the live server model; if it refuses, the exception leaves the buffer
        /// intact, otherwise the buffer is written out and cleared.
        /// </summary>
        protected ModelChanges EmptyChangeBuffer()
        {
            var modelUpdate = new ModelChanges() { Version = Version };
            if (!_configurationAudit.AuditConfigurationRequest(Version, new Dictionary<string, TContract>(_pendingChanges.PendingUpdates),
                    new HashSet<string>(_pendingChanges.PendingRemoval), ServerModel))
            {
                throw new Exception("The operation has been canceled due to a failure in auditing the changes.");
            }
            _pendingChanges.WriteTo(modelUpdate);
            _pendingChanges.Clear();
            return modelUpdate;
        }

        /// <summary>
        /// The failure is always audited, but the waiting task is completed only when state is a
        /// TaskCompletionSource&lt;object&gt;, and the exception is set from a thread-pool task
        /// rather than inline.
        /// </summary>
        public void FailPendingChanges(ModelChanges changes, object state, Exception exp)
        {
            _configurationAudit.AuditConfigurationResponse(changes.Version, false, exp.Message);
            if (state is not TaskCompletionSource<object> tcs)
                return;
            _ = Task.Run(() => tcs.TrySetException(exp));
        }

        public void Load(Stream cacheFile)
        {
            // Both buffers are cleared first, so whatever was queued before a reload is discarded.
            _pendingChanges.Clear();
            _offlineChanges.Clear();

            // A null or zero-length stream resets to a fresh version and empty case-insensitive
            // dictionaries.
            if (cacheFile == null || cacheFile.Length == 0)
            {
                Version = new ModelVersion() { ModelName = ModelDescriptor.ModelName };
                ClientModel = new Dictionary<string, TClient>(StringComparer.OrdinalIgnoreCase);
                ServerModel = new Dictionary<string, TContract>(StringComparer.OrdinalIgnoreCase);
                return;
            }

            var modelFile = ProtoBuf.Serializer.Deserialize<ModelCacheFile>(cacheFile);

            Version = modelFile.ModelVersionDesctriptor;
            var serverModel = ConfigurationModelData<TContract>.Deserialize(modelFile.ServerData);
            // ToDictionary throws on duplicate keys under the ignore-case comparer, so items keyed
            // "Alpha" and "ALPHA" in one cache fail the load.
            ServerModel = serverModel.ToDictionary(item => item.GetKey(), StringComparer.OrdinalIgnoreCase);
            ClientModel = serverModel.ToDictionary(item => item.GetKey(), Map, StringComparer.OrdinalIgnoreCase);

            // Commit the diffs only after the all models initialized.
            var offlineChanges = ConfigurationModelData<TContract>.Deserialize(modelFile.PendingUpdates);
            // Cached edits go into the offline buffer, not the pending one, so they are not sent
            // until ExitOfflineMode merges them.
            foreach (var item in offlineChanges)
                _offlineChanges.AppendUpdate(item.GetKey(), item);

            // Older or empty cache files may carry no deletion list.
            if (modelFile.PendingDeletion != null)
            {
                foreach (var item in modelFile.PendingDeletion)
                    _offlineChanges.AppendRemove(item);
            }
        }

        /// <summary>
        /// Runs once until Unload clears the flag. With a descriptor revision of 3, a revision of 3
        /// or more calls SetupModel; a revision of 2 rebuilds both dictionaries from the public
        /// configuration instead, replacing whatever Load produced.
        /// </summary>
        public void InitializeModel(int revision)
        {
            if(modelInitialized)
                return;

            _configurationAudit = ServiceDirector.GetService<IConfigurationControllerAudit>();

            LoadMainModel();
            if (revision >= _modelDescriptor.ModelRevision)
            {
                SetupModel();
            }
            else
            {
                var serverModel = ReadModelItemsFromLDSObject(PublicConfiguration.PublicConfig);
                _serverModel = new(StringComparer.OrdinalIgnoreCase);
                _clientModel = new(StringComparer.OrdinalIgnoreCase);

                // The indexer is used here, so a repeated key overwrites the earlier item instead
                // of throwing.
                foreach (var clientItem in serverModel)
                {
                    var serverItem = Map(clientItem);
                    string source = serverItem.GetKey();
                    _serverModel[source] = serverItem;
                    _clientModel[source] = clientItem;
                }
            }

            this.modelInitialized = true;
        }

        public void Unload(Stream file)
        {
            // Clearing the flag lets a later InitializeModel run again.
            modelInitialized = false;

            // Only the offline buffer is persisted; edits still in the pending buffer are not
            // written to the cache.
            var modelFile = new ModelCacheFile()
            {
                ModelVersionDesctriptor = Version,
                ServerData = ConfigurationModelData<TContract>.Serialize(ServerModel.Values.ToArray()),
                PendingUpdates =
                    ConfigurationModelData<TContract>.Serialize(_offlineChanges.PendingUpdates.Values.ToArray()),
                PendingDeletion = _offlineChanges.PendingRemoval.ToArray()
            };

            ProtoBuf.Serializer.Serialize(file, modelFile);
        }

        /// <summary>
        /// Same processing as WriteChangesToLDSConfigObject, but listeners are notified.
        /// </summary>
        public void AcceptChanges(ModelChanges response)
        {
            var res = ApplyModelChanges(response);
            _modelChanged?.Invoke(this, res);
        }

        public object WriteChangesToLDSConfigObject(ModelChanges changes)
        {
            var res = ApplyModelChanges(changes);
            // The base GetLDSRootObject returns null, so without an override this call only
            // updates the model.
            return GetLDSRootObject();
        }

        protected virtual object GetLDSRootObject()
        {
            return null;
        }

        /// <summary>
        /// Null data only marks the current version valid. Otherwise both buffers are dropped and
        /// the server version is adopted; before initialization the dictionaries are replaced
        /// without events.
        /// </summary>
        public void ApplyServerVersion(ModelData data)
        {
            if (data == null)
            {
                Version.SetVersionStatus(ConfigurationVersionStatus.Valid);
                return;
            }

            lock(_pendingChangesGuard)
            {
                _offlineChanges.Clear();
                _pendingChanges.Clear();
            }

            Version = data.Version;
            var serverModel = ConfigurationModelData<TContract>.Deserialize(data.Model);

            if (!modelInitialized)
            {
                ServerModel = serverModel.ToDictionary(item => item.GetKey(), StringComparer.OrdinalIgnoreCase); ;
                ClientModel = serverModel.ToDictionary(item => item.GetKey(), Map, StringComparer.OrdinalIgnoreCase);
                return;
            }

            var serverModelTempDictionary = serverModel.ToDictionary(item => item.GetKey(), StringComparer.OrdinalIgnoreCase);

            // After initialization the server set is diffed: with client keys A and B and server
            // items B and C, A becomes a removal, B an update and C an addition, each raising its
            // event.
            var itemsToRemove = ClientModel.Keys.Where((key) => !serverModelTempDictionary.ContainsKey(key)).ToArray();
            var changesBuffer = new ModelChangesBuffer<TContract>();
            changesBuffer.PendingRemoval.AddMany(itemsToRemove);
            changesBuffer.PendingUpdates = serverModelTempDictionary;
            var changesEvent = CreateUpdateEvent();
            // Passed as a failed commit with a throwaway buffer, so only that scratch buffer is
            // trimmed and nothing merges into the offline buffer.
            ApplyChanges(changesEvent,
                changesBuffer,
                new ModelChangesBuffer<TContract>(),
                false);

            _modelChanged?.Invoke(this, changesEvent);
        }

        public void AcceptCommitResponse(ModelChanges request, ModelChanges response, object state = null)
        {
            // Only a TaskCompletionSource<bool> state is completed here, matching the one
            // CommitChanges waits on.
            var tcs = state as TaskCompletionSource<bool>;
            try
            {
                var eventObject = CreateUpdateEvent();
                // With no response, one is built from the request; its Version is the controller's
                // current version object, so marking it valid also changes the status of Version
                // itself.
                if (response == null)
                {
                    response = new ModelChanges()
                    {
                        Version = Version,
                        DeletedItemsKeys = request.DeletedItemsKeys,
                        ItemsChanges = request.ItemsChanges
                    };

                    response.Version.SetVersionStatus(ConfigurationVersionStatus.Valid);
                }

                var commitSuccess = response.Version.GetVersionStatus() == ConfigurationVersionStatus.Valid;

                var responseChanges = new ModelChangesBuffer<TContract>();
                responseChanges.ReadFrom(response);

                var requestChanges = new ModelChangesBuffer<TContract>();
                requestChanges.ReadFrom(request);

                // The response holds what the server accepted; the request buffer is the one
                // trimmed when the commit failed.
                ApplyChanges(eventObject,
                    responseChanges,
                    requestChanges,
                    commitSuccess);

                // Cause the model version to advance.
                // From this point all the following changes will be committed based on
                // the latest version of the model on the server.
                Version = response.Version;

                // Listeners are notified before the waiting committer is released and before the
                // success audit.
                _modelChanged?.Invoke(this, eventObject);
                tcs?.TrySetResult(true);
                _configurationAudit.AuditConfigurationResponse(request.Version, true, string.Empty);
            }
            catch (Exception exp)
            {
                // Any exception from the steps above fails the waiting commit and is audited with
                // its message.
                tcs?.TrySetException(exp);
                _configurationAudit.AuditConfigurationResponse(request.Version, false, exp.Message);
            }
        }

        /// <summary>
        /// Moves cached offline edits into the pending buffer and marks the version dirty; nothing
        /// is sent until a commit.
        /// </summary>
        public void ExitOfflineMode()
        {
            lock(_pendingChangesGuard)
            {
                _pendingChanges.Merge(_offlineChanges);
                _offlineChanges.Clear();
            }

            Version.SetVersionStatus(ConfigurationVersionStatus.Dirty);
        }

        /// <summary>
        /// Remove successfully submitted changes from the pending changes and compose the event data for the component / UI.
        /// </summary>
        private void ApplyChanges(TEventArgs modelChangedEventArgs,
            ModelChangesBuffer<TContract> successfullChanges,
            ModelChangesBuffer<TContract> pendingChanges,
            bool commitSuccess)
        {
            // Keys added during this pass; on a failed commit they are dropped from the offline
            // removals in step 3.
            List<string> newItems = new();
            // the model update guard must include the server model in order to protect
            // it from changes that may take place while conversion is in progress
            lock (_modelUpdateGuard)
            {
                // Step 1: the removed items must be removed from pending changes and notify listeners

                foreach (var removeItemKey in successfullChanges.PendingRemoval)
                {
                    // Removals for keys unknown to the server model are skipped and raise no
                    // event; the event's item is mapped afresh from the server copy.
                    if (!ServerModel.TryGetValue(removeItemKey, out var contractItem))
                        continue;
                    var removedItem = Map(contractItem);
                    modelChangedEventArgs.AppendRemoval(removeItemKey, removedItem);
                    if (modelInitialized)
                        RemoveModelItem(removeItemKey, removedItem);
                    ClientModel.Remove(removeItemKey);
                    ServerModel.Remove(removeItemKey);

                    if (!commitSuccess)
                    {
                        ServerModel.Remove(removeItemKey);
                        // On failure the key is also dropped from the supplied request buffer.
                        pendingChanges.PendingRemoval.Remove(removeItemKey);
                    }
                }

                // Step 2: Loop through the accepted / updated items: merge accepted changes into existing items,
                // notify observers about the updates

                foreach (var modelChange in successfullChanges.PendingUpdates)
                {
                    bool isNew = false;
                    TClient oldClientItem;
                    if (!ServerModel.TryGetValue(modelChange.Key, out var oldContractItem))
                    {
                        isNew = true;
                        oldClientItem = default;
                    }
                    else
                    {
                        // A fresh snapshot taken before the server entry is overwritten, so the
                        // update event carries the old and new values.
                        oldClientItem = Map(oldContractItem);
                    }

                    var value = modelChange.Value;
                    ServerModel[value.GetKey()] = value;

                    if (!commitSuccess)
                        pendingChanges.PendingUpdates.Remove(value.GetKey());

                    TClient item;
                    // An existing client instance is refilled in place, so references held
                    // elsewhere see the new values; otherwise a new item is mapped.
                    if (ClientModel.TryGetValue(value.GetKey(), out item))
                    {
                        FillModelItem(item, value);
                    }
                    else
                    {
                        item = Map(value);
                    }

                    if (isNew)
                    {
                        newItems.Add(value.GetKey());
                        ClientModel[value.GetKey()] = item;
                        // Derived views are only told about additions once the model is
                        // initialized, matching the removal path.
                        if (modelInitialized)
                            AddModelItem(modelChange.Key, item);
                        modelChangedEventArgs.AppendAddition(modelChange.Key, item);
                    }
                    else
                        modelChangedEventArgs.AppendUpdate(value.GetKey(), oldClientItem, item);
                }
            }

            // Step 3: Swap the pending changes based on the outcome of the commit operation

            lock (_pendingChangesGuard)
            {
                // Each key reported in this pass is dropped from the pending buffer, discarding
                // any queued local edit for it.
                foreach(var change in modelChangedEventArgs.GetAllChangedItemKeys())
                    _pendingChanges.DeleteKey(change);

                // Success records the accepted changes in the offline buffer; failure removes the
                // affected keys from it instead.
                if (commitSuccess)
                {
                    _offlineChanges.Merge(successfullChanges);
                }
                else
                {
                    // Cleanup pending changes that were included in the changes request
                    // in case the commit did not succeed
                    _offlineChanges.DeleteFromPendingUpdates(successfullChanges.PendingRemoval);
                    _offlineChanges.DeleteFromPendingRemoval(newItems);
                }
            }
        }

        protected abstract ModelDescriptor CreateModelDescriptor();

        protected abstract void FillModelItem(TClient item, TContract source);

        public abstract TContract Map(TClient item);

        protected abstract void RemoveModelItem(string key, TClient item);

        protected abstract void AddModelItem(string key, TClient item);

        protected abstract void SetupModel();

        /// <summary>
        /// The request buffer is empty, so a failed status prunes nothing from it; the incoming
        /// version is adopted either way.
        /// </summary>
        private TEventArgs ApplyModelChanges(ModelChanges changesRequest)
        {
            var res = CreateUpdateEvent();
            bool commitSuccess = changesRequest.Version.GetVersionStatus() == ConfigurationVersionStatus.Valid;

            var responseChanges = new ModelChangesBuffer<TContract>();
            responseChanges.ReadFrom(changesRequest);

            var requestChanges = new ModelChangesBuffer<TContract>();

            ApplyChanges(res, responseChanges, requestChanges, commitSuccess);

            Version = changesRequest.Version;
            return res;
        }

        /// <summary>
        /// Only raises a flag; the buffer is drained when the adapter later calls GetAsyncChanges.
        /// </summary>
        [Obsolete("Use ComputersComponent instead")]
        public void CommitAsync()
        {
            lock(_pendingChangesGuard)
            {
                _hasAsyncChanges = true;
            }
        }

        public bool HasAsyncChanges()
        {
            return this._hasAsyncChanges;
        }

        /// <summary>
        /// Returns null unless the flag is set and edits are queued; the finally clears the flag on
        /// every path, including when the audit throws.
        /// </summary>
        public ModelChanges GetAsyncChanges()
        {
            lock(_pendingChangesGuard)
            {
                try
                {
                    if (!_hasAsyncChanges)
                        return null;
                    if(_pendingChanges.IsEmpty)
                        return null;
                    return EmptyChangeBuffer();
                }
                finally
                {
                    _hasAsyncChanges = false;
                }
            }
        }

        /// <summary>
        /// copy existing model from the old configuration location.
        /// </summary>
        /// <param name="configInstance"></param>
        public void ReadModelFromOldObject(object configInstance)
        {
            // The copy happens only while the version status is still Init, so an existing model
            // is never overwritten.
            if (configInstance == null)
                return;

            if (configInstance is not PublicConfiguration oldConfig)
                return;

            if (Version.GetVersionStatus() != ConfigurationVersionStatus.Init)
                return;

            // The Select is lazy and enumerated by both ToDictionary calls, so each item is mapped
            // twice and client items are rebuilt by a round trip through the contract form.
            var serverModel = ReadModelItemsFromLDSObject(oldConfig).Select(clientItem => Map(clientItem));
            _serverModel = serverModel.ToDictionary(item => item.GetKey(), StringComparer.OrdinalIgnoreCase);
            _clientModel = serverModel.ToDictionary(item => item.GetKey(), Map, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The base returns no items, so without an override an old-revision InitializeModel leaves
        /// both dictionaries empty.
        /// </summary>
        protected virtual TClient[] ReadModelItemsFromLDSObject(PublicConfiguration configInstance)
        {
            return Array.Empty<TClient>();
        }

        /// <summary>
        /// Called by InitializeModel before the revision check, on every first initialization.
        /// </summary>
        protected virtual void LoadMainModel()
        {

        }

        /// <summary>
        /// Shares the live Version object and serializes the current server items only; pending and
        /// offline edits are not included.
        /// </summary>
        public ModelData GetModel()
        {
            return new ModelData()
            {
                Version = this.Version,
                Model = ConfigurationModelData<TContract>.Serialize(ServerModel.Values.ToArray())
            };
        }
        #endregion
    }
}
