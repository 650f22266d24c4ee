/*
 * Keeps an in-memory set of models indexed by key and turns caller requests (add, update, remove,
 * replace the whole state) into changesets. Each changeset is checked by
 * ValidateBeforeSubmitChanges and then sent either to the legacy configuration adapter or to the
 * config service, depending on IsLegacyMode. The public mutators only compute changes against the
 * current dictionary; the dictionary itself is changed by UpdateObjects. UpdateObjects is fed by
 * legacy configuration loads and updates and by ProcessUpdateFromConfigService. UpdateObjects,
 * Objects, TryGetValue, AddOrUpdate, Remove and CalculateChanges lock on the dictionary instance,
 * and change events are raised after that lock is released.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using Common.Logging;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public abstract class MultipleObjectsComponent<TModel> : CoreComponentsBaseWithLegacyModeSupport<TModel>
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        private static readonly ILog Logger = LogManager.GetLogger("MultipleObjectsComponent");

        /// <summary>
        /// Holds the applied state, keyed by each model's GetKey() value, so a key maps to at most
        /// one model.
        /// </summary>
        private readonly Dictionary<string, TModel> _objects;

        public IReadOnlyCollection<TModel> Objects
        {
            get
            {
                lock (_objects)
                {
                    // Returns a copied list, so callers can enumerate it after the lock is
                    // released and later changes do not show up in it.
                    return _objects.Values.ToList();
                }
            }
        }

        public event EventHandler<ObjectAddedEventArgs<TModel>> ObjectAdded;
        public event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;
        public event EventHandler<ObjectRemovedEventArgs<TModel>> ObjectRemoved;

        protected MultipleObjectsComponent(
            IPublicConfiguration publicConfiguration,
            IConfigurationAdapter <PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer) :

            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            _objects = new Dictionary<string, TModel>();
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
            // On the initial load every legacy model is wrapped as not deleted, so UpdateObjects
            // adds or overwrites each key and removes nothing.
            var legacyModels = GetModelsFromLegacyConfiguration(PublicConfiguration);

            UpdateObjects(legacyModels.Select(_ => _.Wrap()));
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // Reloads only when at least one of this component's legacy categories reports
            // updates; otherwise the event is ignored.
            if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates))
            {
                var legacyModels = GetModelsFromLegacyConfiguration(PublicConfiguration);

                var modelWrappers = CalculateLegacyChanges(legacyModels);

                 UpdateObjects(modelWrappers);
            }
        }

        /// <summary>
        /// Example: current keys {a, b}, new items {b', c} where b' differs from b; the result
        /// holds b' as updated, c as added and a wrapped as deleted. ToDictionary throws if two new
        /// items share a key.
        /// </summary>
        private IEnumerable<ModelWrapper<TModel>> CalculateLegacyChanges(IEnumerable<TModel> newItems)
        {
            var legacyDic = newItems.ToDictionary(_ => _.GetKey());

            var added = newItems.Where(_ => !_objects.ContainsKey(_.GetKey()));

            var updated = Objects.Select(_ => _.GetKey())
                                       .Intersect(newItems.Select(_ => _.GetKey()))
                                       .Select(_ => new { OldModel = _objects[_], NewModel = legacyDic[_] })
                                       .Where(_ => !_.NewModel.Equals(_.OldModel))
                                       .Select(_ => _.NewModel);

            var removed = Objects.Where(_ => !legacyDic.ContainsKey(_.GetKey()));

            return updated.Select(_ => _.Wrap()).Union(added.Select(_ => _.Wrap())).Union(removed.Select(_ => _.Wrap(true)));
        }

        private async Task SubmitChangesToLegacyConfiguration(Changeset<TModel> changeSet, OperationDescriptor operationDescriptor)
        {
            // The changeset is written into the legacy configuration first, so the objects read
            // back below already include it.
            FillLegacyConfigurationFromCoreObjects(changeSet);

            var legacyObjects = GetLegacyConfigurationObjects(PublicConfiguration);

            // Legacy objects are submitted one at a time, each awaited before the next starts.
            foreach (var legacyObject in legacyObjects)
            {
                await SubmitChangesViaLegacyConfigurationAdapter(legacyObject, operationDescriptor).ConfigureAwait(false);
            }
        }

        /// <summary>
        ///  Apply state of objects
        /// </summary>
        public async Task ReplaceCurrentStateWith(
            IEnumerable<TModel> newItems,
            bool syncMode = false,
            AsyncCallback callback = null,
            OperationType operationType = OperationType.ForegroundOperation)
        {
            // Any current object whose key is missing from newItems becomes a removal, so passing
            // an empty sequence removes everything.
            var changeset = CalculateChanges(newItems);

            await SubmitChanges(changeset, syncMode, callback, operationType).ConfigureAwait(false);
        }

        private Task SubmitChanges(
            Changeset<TModel> changeset,
            bool syncMode = false,
            AsyncCallback callback = null,
            OperationType operationType = OperationType.ForegroundOperation)
        {
            // Bundles the operation type, sync flag and callback into the descriptor that both
            // submission paths receive.
            var operationDescriptor = new OperationDescriptor(operationType, syncMode, callback);

            return SubmitChanges(changeset, operationDescriptor);
        }

        protected async Task SubmitChanges(Changeset<TModel> changeSet, OperationDescriptor operationDescriptor)
        {
            // Runs before either path is chosen, so an override that throws stops the submission
            // in both modes.
            ValidateBeforeSubmitChanges(changeSet);

            // In legacy mode the config service is not called at all.
            if (IsLegacyMode)
            {
                await SubmitChangesToLegacyConfiguration(changeSet, operationDescriptor).ConfigureAwait(false);
                return;
            }

            await SubmitChangesViaConfigService(changeSet, operationDescriptor).ConfigureAwait(false);
        }

        public async Task Add(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            await Add(new List<TModel>() { newObject }, syncMode, callback, operationType).ConfigureAwait(false);
        }

        public async Task Add(IEnumerable<TModel> objects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            await AddOrUpdate(objects, syncMode, callback, operationType);
        }

        public async Task Update(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            await Update(new List<TModel>() { newObject }, syncMode, callback, operationType).ConfigureAwait(false);
        }

        public async Task Update(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            await AddOrUpdate(newObjects, syncMode, callback, operationType);
        }

        /// <summary>
        ///  Add or update objects depending on whether objects are existing or not.
        /// </summary>
        public async Task AddOrUpdate(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            // A null or empty sequence returns without submitting anything.
            if (newObjects != null && newObjects.Any())
            {
                var added = new List<TModel>();
                var updated = new List<TModel>();
                var updatedOld = new List<TModel>();

                // The lock covers only the classification; submission happens after it is
                // released, so the dictionary can change in between.
                lock (_objects)
                {
                    foreach (var model in newObjects)
                    {
                        var key = model.GetKey();

                        // An existing model that Equals the new one is skipped. Example: if a is
                        // stored and an equal a is passed, it lands in neither list.
                        if (_objects.TryGetValue(key, out TModel oldModel))
                        {
                            if (!model.Equals(oldModel))
                            {
                                updated.Add(model);
                                // updatedOld is kept index-aligned with updated, so entry i is the
                                // stored model that updated[i] replaces.
                                updatedOld.Add(oldModel);
                            }
                        }
                        else
                        {
                            added.Add(model);
                        }
                    }
                }

                // When every model already matches the stored state, no changeset is created or
                // submitted.
                if (added.Any() || updated.Any())
                {
                    var changeset = Changeset<TModel>.CreateAddedAndUpdated(added, updated, updatedOld);
                    await SubmitChanges(changeset, syncMode, callback, operationType).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        ///  Removes objects from existing with primary key with value keyValue.
        /// </summary>
        public async Task Remove(string key, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            await Remove(new List<string>() { key }, syncMode, callback, operationType).ConfigureAwait(false);
        }

        public bool TryGetValue(string key, out TModel value)
        {
            lock (_objects)
            {
                // Reads under the same lock as UpdateObjects, so the lookup never sees a
                // half-applied update.
                return _objects.TryGetValue(key, out value);
            }
        }

        /// <summary>
        ///  Removes objects from existing with primary key with value in keys.
        /// </summary>
        public async Task Remove(IEnumerable<string> keys, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
        {
            Changeset<TModel> changeset = null;
            lock (_objects)
            {
                var distinctKeys = keys.ToList();
                // Matches stored models against the given keys; keys with no stored object simply
                // produce no entry.
                var removed = _objects.Values.Where(_ => distinctKeys.Contains(_.GetKey())).ToList();

                // Example: keys [a, x] with only a stored gives 1 removed against 2 keys, so the
                // warning lists x.
                if (removed.Count != distinctKeys.Count())
                {
                    var notRemovedKeys = distinctKeys.Where(IsNotContainKey).ToList();
                    Logger.Warn($"There are no objects with keys: {string.Join(",", notRemovedKeys).TrimEnd(',')} to delete.");
                }

                // The changeset is built and submitted even when no keys matched.
                changeset = Changeset<TModel>.CreateRemoved(removed);
            }

            await SubmitChanges(changeset, syncMode, callback, operationType).ConfigureAwait(false);
        }

        /// <summary>
        /// Hook for derived classes to check a changeset before it is sent; the base version
        /// accepts everything.
        /// </summary>
        protected virtual void ValidateBeforeSubmitChanges(Changeset<TModel> changeSet)
        {
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Clearing drops the stored state without raising ObjectRemoved.
            _objects.Clear();
        }

        protected override void DeactivateComponent()
        {
            _objects.Clear();
        }

        protected override IEnumerable<TModel> GetCurrentStateModels()
        {
            // Goes through Objects, so the base class gets a snapshot copy taken under the lock.
            return Objects;
        }

        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<TModel>> updatedObjects)
        {
            // Config-service updates take the same path as legacy updates, so both raise the same
            // events.
            UpdateObjects(updatedObjects);
        }

        private Changeset<TModel> CalculateChanges(IEnumerable<TModel> newItems)
        {
            lock (_objects)
            {
                // ToDictionary throws if two new items share a key.
                var newItemsDic = newItems.ToDictionary(_ => _.GetKey());

                var added = newItemsDic.Where(IsNotContainKeyInCurrentCollection).Select(_ => _.Value);

                // Only keys present in both sets are compared; a key whose new model Equals the
                // stored one is not an update.
                var updated = _objects.Values.Select(_ => _.GetKey())
                                                        .Intersect(newItemsDic.Keys)
                                                        .Select(_ => new { OldModel = _objects[_], NewModel = newItemsDic[_] })
                                                        .Where(_ => !_.NewModel.Equals(_.OldModel))
                                                        .Select(_ => _.NewModel);

                var removed = _objects.Values.Where(_ => !newItemsDic.ContainsKey(_.GetKey()));

                // The current values are passed alongside the added, updated and removed sets.
                return Changeset<TModel>.Create(added, updated, removed, _objects.Values);
            }
        }

        protected virtual void UpdateObjects(IEnumerable<ModelWrapper<TModel>> objects)
        {
            // Event calls are queued here and run after the lock is released, in the order the
            // wrappers were processed.
            var eventsToInvoke = new List<Action>();
            lock (_objects)
            {
                foreach (var obj in objects)
                {
                    var objKey = obj.Model.GetKey();
                    // A deleted wrapper removes its key. ObjectRemoved is queued even when the key
                    // was not stored.
                    if (obj.IsDeleted)
                    {
                        _objects.Remove(objKey);
                        eventsToInvoke.Add(() => ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs<TModel>(obj.Model)));
                        continue;
                    }

                    // An existing key is overwritten and ObjectUpdated carries both the new model
                    // and the replaced one; a new key raises ObjectAdded.
                    if (_objects.TryGetValue(objKey, out TModel value))
                    {
                        var oldObj = value;
                        _objects[objKey] = obj.Model;
                        eventsToInvoke.Add(() => ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<TModel>(obj.Model, oldObj)));
                    }
                    else
                    {
                        _objects.Add(objKey, obj.Model);
                        eventsToInvoke.Add(() => ObjectAdded?.Invoke(this, new ObjectAddedEventArgs<TModel>(obj.Model)));
                    }
                }
            }
            eventsToInvoke.ForEach(eventToInvoke => eventToInvoke());
        }

        /// <summary>
        /// Reads the dictionary without locking; it is called only from inside Remove's lock.
        /// </summary>
        private bool IsNotContainKey(string key)
        {
            return !_objects.ContainsKey(key);
        }

        /// <summary>
        /// Reads the dictionary without locking; it is called only from inside CalculateChanges'
        /// lock, and there it yields new items whose keys are not stored yet.
        /// </summary>
        private bool IsNotContainKeyInCurrentCollection(KeyValuePair<string, TModel> _)
        {
            return !_objects.ContainsKey(_.Key);
        }
    }
}
