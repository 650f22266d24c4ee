using ZalriVio.ConfigurationModels;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Logging;


namespace CalnoRix.ZalriVio.CoreComponents
{
	/// <summary>
	/// Represents a configuration component which manages lists of configurations
	/// </summary>
	public abstract class MultipleObjectsComponent<TModel> : CoreComponentsBaseWithLegacyModeSupport<TModel>, IMultipleObjectsComponent<TModel>
		where TModel : class, ICoreKeyedModel, IEquatable<TModel>
	{
		protected Dictionary<string, TModel> _objects = new Dictionary<string, TModel>();

		protected MultipleObjectsComponent(
			IPublicConfiguration publicConfiguration,
			IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
			IWriteCoreConfigurationClient coreConfigurationClient,
			IJsonSerializer jsonSerializer)
			: base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
		{
		}

		private static readonly ILog Log = LogManager.GetLogger(nameof(MultipleObjectsComponent<TModel>));

		/// <summary>
		/// On legacy initialisation every legacy model is wrapped as not deleted. An existing key
		/// therefore goes through the update path and raises ObjectUpdated, and nothing is removed.
		/// </summary>
		protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
			=> UpdateObjects(GetModelsFromLegacyConfiguration(PublicConfiguration).Select(o => o.Wrap()));

		protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
		{
			// Objects are migrated only when one of this component's legacy categories was
			// updated. Updates to other categories are ignored.
			if (GetLegacyConfigurationCategories().Any(e.HasCategotyUpdates))
			{
				var objectsToMigrate = GetModelsFromLegacyConfiguration(PublicConfiguration);
				var objectsForUpdate = GetModelsForUpdate(objectsToMigrate);
				UpdateObjects(objectsForUpdate);
			}
		}

		private IEnumerable<ModelWrapper<TModel>> GetModelsForUpdate(IEnumerable<TModel> updatedModels)
		{
			// ToDictionary throws ArgumentException when two models share a key, so the legacy
			// source must give unique keys.
			var newObjectsDictionary = updatedModels.ToDictionary(x => x.GetKey());
			var newObjects = updatedModels.Where(x => !_objects.ContainsKey(x.GetKey()));
			// Objects takes its own snapshot under the lock, but this method reads _objects
			// directly without the lock. The queries are lazy and only run when UpdateObjects
			// enumerates them, which happens inside that lock.
			var updatedObjects = Objects.Select(x => x.GetKey()).Intersect(updatedModels.Select(x => x.GetKey()))
				.Select(x => new { OldModel = _objects[x], NewModel = newObjectsDictionary[x] })
				.Where(x => !x.NewModel.Equals(x.OldModel)).Select(x => x.NewModel);
			// A key that is present in the component but missing from the legacy data becomes a
			// deletion wrapper, so an empty legacy list removes every object.
			var deletedObjects = Objects.Where(x => !newObjectsDictionary.ContainsKey(x.GetKey()));

			// The order is updates, then additions, then deletions. Union removes duplicates by
			// TModel equality, so two equal wrappers appear only once.
			return updatedObjects.Select(x => x.Wrap()).Union(newObjects.Select(x => x.Wrap())).Union(deletedObjects.Select(x => x.Wrap(true)));
		}

		/// <summary>
		/// Current state of the objects
		/// </summary>
		public IReadOnlyCollection<TModel> Objects
		{
			get
			{
				// Callers get a copied list taken under the lock, so they can enumerate it while
				// other threads change _objects.
				lock (_objects)
					return _objects.Values.ToList();
			}
		}

		public event EventHandler<ObjectAddedEventArgs<TModel>> ObjectAdded;
		public event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;
		public event EventHandler<ObjectRemovedEventArgs<TModel>> ObjectRemoved;

		public async Task ReplaceCurrentStateWith(
			IEnumerable<TModel> newItems,
			bool syncMode = false,
			AsyncCallback callback = null,
			OperationType operationType = OperationType.ForegroundOperation)
		{
			await SubmitChanges(GetChangesForReplaceWith(newItems), syncMode, callback, operationType).ConfigureAwait(false);
		}

		private Changeset<TModel> GetChangesForReplaceWith(IEnumerable<TModel> newItems)
		{
			lock (_objects)
			{
				// ToDictionary throws when newItems contains a duplicate key, and the exception
				// propagates before anything is submitted.
				var newItemsDictionary = newItems.ToDictionary(x => x.GetKey());

				var addedItems = newItemsDictionary
					.Where(x => !_objects.ContainsKey(x.Key)).Select(x => x.Value);
				var changed = _objects.Values.Select(x => x.GetKey()).Intersect(newItemsDictionary.Keys)
					.Select(x => new { OldModel = _objects[x], NewModel = newItemsDictionary[x] })
					.Where(x => !x.NewModel.Equals(x.OldModel)).Select(x => x.NewModel);

				var removedItems = _objects.Values.Where(x => !newItemsDictionary.ContainsKey(x.GetKey()));
				// All lazy queries and the current values are handed to Changeset.Create while the
				// lock is still held. Whether they are evaluated before the lock is released
				// depends on Changeset.
				return Changeset<TModel>.Create(addedItems, changed, removedItems, _objects.Values);
			}
		}

		private Task SubmitChanges(Changeset<TModel> changeset, bool syncMode, AsyncCallback callback, OperationType operationType)
		{
			var operationDescriptor = new OperationDescriptor(operationType, syncMode, callback);
			return SubmitChanges(changeset, operationDescriptor);
		}

		/// <summary>
		/// Submitting only sends the changes; _objects is not changed here. The local state and the
		/// events follow later, through UpdateObjects, when the update comes back.
		/// </summary>
		protected async Task SubmitChanges(Changeset<TModel> changeSet, OperationDescriptor operationDescriptor)
		{
			ValidateBeforeSubmitChanges(changeSet);
			
			// In legacy mode the changeset is applied to PublicConfiguration, and then every
			// legacy object is submitted one at a time in sequence.
			if (IsLegacyMode)
			{
				await SubmitChangesViaLegacyConfigurationClient(changeSet, operationDescriptor).ConfigureAwait(continueOnCapturedContext: false);
			}
			else
			{
				await SubmitChangesViaConfigService(changeSet, operationDescriptor).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		private async Task SubmitChangesViaLegacyConfigurationClient(Changeset<TModel> changeSet, OperationDescriptor operationDescriptor)
		{
			FillLegacyConfigurationFromCoreObjects(changeSet);
			var legacyConfigurationObjects = GetLegacyConfigurationObjects(PublicConfiguration);
			foreach (var o in legacyConfigurationObjects)
			{
				await SubmitChangesViaLegacyConfigurationAdapter(o, operationDescriptor).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		/// <summary>
		/// Fills legacy configuration with the changes from the changeset
		/// </summary>
		/// <param name="changeset">List of changes</param>
		protected abstract void FillLegacyConfigurationFromCoreObjects(Changeset<TModel> changeset);

		/// <summary>
		/// Gets list of the legacy objects which represent current objects state.
		/// </summary>
		/// <param name="publicConfig"></param>
		/// <returns></returns>
		protected abstract IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig);

		/// <summary>
		/// Gets legacy categories in which the component stores configuration
		/// </summary>
		/// <returns></returns>
		protected abstract IEnumerable<string> GetLegacyConfigurationCategories();

		/// <summary>
		/// Adds a new object
		/// </summary>
		/// <param name="newObject">New object</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public Task Add(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			return Add(new[] { newObject }, syncMode, callback, operationType);
		}

		/// <summary>
		/// Adds new objects
		/// </summary>
		/// <param name="objects">New objects</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public async Task Add(IEnumerable<TModel> objects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			// A null or empty input does nothing and no submission is made.
			if (objects?.Any() == true)
			{
				var added = new List<TModel>();
				var updated = new List<TModel>();
				var oldValues = new List<TModel>();

				lock (_objects)
				{
					foreach (var newObject in objects)
					{
						// A model whose key exists and which equals the stored model is skipped.
						// If every input is skipped, nothing is submitted.
						if (_objects.TryGetValue(newObject.GetKey(), out TModel oldModel))
						{
							if (!newObject.Equals(oldModel))
							{
								updated.Add(newObject);
								// oldValues matches updated index for index, so each old model
								// pairs with the update at the same position.
								oldValues.Add(oldModel);
							}
						}
						else
							added.Add(newObject);
					}
				}

				if (added.Any() || updated.Any())
				{
					var changeset = Changeset<TModel>.CreateAddedAndUpdated(added, updated, oldValues);
					await SubmitChanges(changeset, syncMode, callback, operationType).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Updates an object
		/// </summary>
		/// <param name="newObject">New value</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public Task Update(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			return Update(new[] { newObject }, syncMode, callback, operationType);
		}

		/// <summary>
		/// Updates objects
		/// </summary>
		/// <param name="newObjects">New values</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public async Task Update(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			// Update has no update-only check. A key that does not exist yet is submitted as an
			// addition.
			await AddOrUpdate(newObjects, syncMode, callback, operationType);
		}

		/// <summary>
		/// Adds or updates objects
		/// </summary>
		/// <param name="newObjects">New values</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		public async Task AddOrUpdate(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			if (newObjects?.Any() == true)
			{
				var added = new List<TModel>();
				var updated = new List<TModel>();
				var oldValues = new List<TModel>();

				lock (_objects)
				{
					foreach (var newObject in newObjects)
					{
						if (_objects.TryGetValue(newObject.GetKey(), out var oldModel))
						{
							if (!newObject.Equals(oldModel))
							{
								updated.Add(newObject);
								oldValues.Add(oldModel);
							}
						}
						else
							added.Add(newObject);
					}
				}

				if (added.Any() || updated.Any())
				{
					var changeset = Changeset<TModel>.CreateAddedAndUpdated(added, updated, oldValues);
					await SubmitChanges(changeset, syncMode, callback, operationType).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Removes an object
		/// </summary>
		/// <param name="key">Object id</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public Task Remove(string key, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			return Remove(new[] { key }, syncMode, callback, operationType);
		}

		public bool TryGetValue(string key, out TModel value)
		{
			lock (_objects)
				return _objects.TryGetValue(key, out value);
		}

		/// <summary>
		/// Removes objects
		/// </summary>
		/// <param name="keys">Objects ids</param>
		/// <param name="syncMode">True if it is needed to wait for operation to complete</param>
		/// <param name="callback">Callback which will be invoked on operation complete (useful for async mode)</param>
		/// <param name="operationType">Type of the operation: foreground or background</param>
		/// <returns></returns>
		public async Task Remove(IEnumerable<string> keys, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation)
		{
			Changeset<TModel> changes = null;
			lock (_objects)
			{
				// Keys are copied first so the input is enumerated only once. A null keys argument
				// throws ArgumentNullException here.
				var keysList = keys.ToList();
				var deleted = _objects.Values.Where(x => keysList.Contains(x.GetKey())).ToList();
				// The count differs when keys are missing or when the input repeats a key. Missing
				// keys are only logged, and the remaining existing objects are still removed.
				if (deleted.Count != keysList.Count())
				{
					var missingElements = keysList.Where(x => !_objects.ContainsKey(x)).ToList();

					Log.Warn($"There are no objects with keys: {string.Join(",", missingElements).TrimEnd(',')} to delete.");
				}

				// The changeset is submitted even when no key matched, so an empty removal still
				// reaches SubmitChanges.
				changes = Changeset<TModel>.CreateRemoved(deleted.AsEnumerable());
			}

			await SubmitChanges(changes, syncMode, callback, operationType).ConfigureAwait(false);
		}

		protected virtual void ValidateBeforeSubmitChanges(Changeset<TModel> changeSet) { }

		/// <summary>
		/// Activating or deactivating drops the local state without raising ObjectRemoved. These
		/// calls clear the dictionary without taking the lock.
		/// </summary>
		protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
			=> _objects.Clear();

		protected override void DeactivateComponent()
			=> _objects.Clear();

		protected override IEnumerable<TModel> GetCurrentStateModels()
			=> Objects;

		protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<TModel>> updatedObjects)
			=> UpdateObjects(updatedObjects);

		protected virtual void UpdateObjects(IEnumerable<ModelWrapper<TModel>> objects)
		{
			// Handlers are collected as closures so each captures its own obj and oldModel while
			// the dictionary is being changed under the lock.
			var objectsToFireEvents = new List<Action>();
			lock (_objects)
			{
				foreach (var objectWrapper in objects)
				{
					var obj = objectWrapper.Model;
					var key = obj.GetKey();
					// A deleted wrapper raises ObjectRemoved even when the key was not present,
					// because Dictionary.Remove on a missing key only returns false.
					if (objectWrapper.IsDeleted == true)
					{
						_objects.Remove(key);
						objectsToFireEvents.Add(() => ObjectRemoved?.Invoke(this, new ObjectRemovedEventArgs<TModel>(obj)));
					}
					else if (_objects.TryGetValue(key, out var oldModel))
					{
						// Any wrapper that is not deleted and whose key already exists counts as
						// an update, and ObjectUpdated fires even when the new model equals the
						// old one. Unchanged models are filtered out earlier, in
						// GetModelsForUpdate, not here.
						_objects[key] = obj;
						objectsToFireEvents.Add(() => ObjectUpdated?.Invoke(this, new ObjectUpdatedEventArgs<TModel>(oldModel, obj)));
					}
					else
					{
						_objects.Add(key, obj);
						objectsToFireEvents.Add(() => ObjectAdded?.Invoke(this, new ObjectAddedEventArgs<TModel>(obj)));
					}
				}
			}
			// Events are raised only after the lock is released, so handlers that read Objects or
			// call back into this component cannot deadlock on _objects. They fire in the order
			// the wrappers were processed.
			objectsToFireEvents.ForEach(a => a());
		}
	}
}
