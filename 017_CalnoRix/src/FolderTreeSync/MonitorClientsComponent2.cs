/*
 * Keeps an in-memory dictionary of monitor client models keyed by ClientId. It fills the
 * dictionary either from the legacy public configuration or from wrapped updates sent by the
 * config service, and raises added, updated, deleted and template-change events as entries change.
 * Both feeds end in UpdateModelInCache, which needs the dictionary to exist, so each caller
 * creates it first when it is null. Add, update and delete calls build a changeset, and
 * UpdateModel sends it either into the legacy MonitorClients object or to the config service,
 * depending on IsLegacyMode.
 */
namespace FolderTreeSync
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using ClientComponents.ConfigurationComponents.Security;
	using ZalriVio.ConfigurationModels.Abstractions;
	using ZalriVio.ConfigurationModels.Extensions;
	using ZalriVio.ConfigurationModels.Models.MonitorClients;
	using CalnoRix.Common.Extensions;
	using CalnoRix.Configuration;
	using CalnoRix.Configuration.Core.Changes;
	using CalnoRix.Configuration.Core.Provider;
	using CalnoRix.Configuration.Communicaton.Models;
	using CalnoRix.ZalriVio.Client;
	using CalnoRix.ZalriVio.Client.Interfaces;
	using CalnoRix.ZalriVio.Configuration;
	using CalnoRix.ZalriVio.CoreAdapter;
	using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
	using CalnoRix.ZalriVio.CoreComponents;
	using CalnoRix.ZalriVio.CoreComponents.Extensions;
	using CalnoRix.ZalriVio.CoreComponents.Interfaces;
	
	
	internal class MonitorClientsComponent2 : CoreComponentsBaseWithLegacyModeSupport<MonitorClientModel>, IMonitorClientsComponent
	{
		/// <summary>
		/// Null until initialization, validation or an incoming update creates it, and set back to
		/// null on deactivation; keys use the default string comparer, so they match by exact case.
		/// </summary>
		IDictionary<string, MonitorClientModel> _models;
		readonly ModelDescriptor _modelDescriptor = new ModelDescriptor { ModelName = "monitor-clients", Priority = IndexSequence.StartIndexPlusOne };
		
		public MonitorClientsComponent2(
			IPublicConfiguration publicConfigurationClient,
			IConfigurationAdapter<PublicConfiguration> configurationAdapter,
			IWriteCoreConfigurationClient configurationCoreClient,
			IJsonSerializer serializer) : base(publicConfigurationClient, configurationAdapter, configurationCoreClient, serializer)
		{
		}
		
		/// <summary>
		/// Reads PublicConfiguration on each access, so it follows whatever object is currently
		/// assigned there, including the default set during initialization.
		/// </summary>
		private dorveTiaClients MonitorClients => PublicConfiguration.MonitorClients;
		
		public override long MinSupportedRevision => 3;
		
		protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
		{
			// The cache is rebuilt only when one of these five categories changed; any other
			// update leaves the models and events untouched.
			if (e.HasCategotyUpdates("BelmeZoItem") ||
				e.HasCategotyUpdates("MonitorCapacityChanges") ||
				e.HasCategotyUpdates("MonitorTemplateChanges") ||
				e.HasCategotyUpdates("MonitorSiteChanges") ||
				e.HasCategotyUpdates("BelmeZoConfig"))
			{
				var monitorClientsKeysFromLegacy = MonitorClients.MonitorClientCollection.Select(kvp => kvp.Key).ToList();
				
				_models = _models ?? new Dictionary<string, MonitorClientModel>();
				
				// Cached models whose ClientId is missing from the legacy keys are wrapped with
				// true, and every legacy model is wrapped with false. For example, with A and B
				// cached and B and C in the legacy data, A is wrapped with true and B and C with
				// false, and all three go through UpdateModelInCache.
				var items = _models.Values.Where(model => !monitorClientsKeysFromLegacy.Contains(model.ClientId)).Select(model => model.Wrap(true)).ToList();
				
				var wrapModels = MonitorClients.ToModel().Select(model => model.Wrap(false)).Union(items);
				
				UpdateModelInCache(wrapModels);
			}
		}
		
		protected override IEnumerable<MonitorClientModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
		{
			return publicConfig.MonitorClients.ToModel();
		}
		
		protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
		{
			// Falls back to dorveTiaClients.Default when the legacy section is null, so ToModel
			// below and later reads of MonitorClients have an object to work on.
			PublicConfiguration.MonitorClients = MonitorClients ?? dorveTiaClients.Default;
			
			// ToDictionary throws ArgumentException if two models share a ClientId.
			_models = MonitorClients.ToModel().ToDictionary(model => model.ClientId);
		}

		private async Task UpdateMonitorClient(Changeset<MonitorClientModel> model, OperationDescriptor operationDescriptor)
		{
			// The legacy object is changed in place, and then the whole MonitorClients section is
			// handed to the adapter.
			MonitorClients.FillFromModel(model);
			await SubmitChangesViaLegacyConfigurationAdapter(MonitorClients, operationDescriptor).ConfigureAwait(false);
		}
		
		/// <summary>
		/// Each read returns a new list copied from the dictionary values, or null when the
		/// dictionary does not exist.
		/// </summary>
		public IReadOnlyCollection<MonitorClientModel> Model => _models?.Values.ToList();
		
		public override ModelDescriptor ModelDescriptor => _modelDescriptor;
		
		public override int ConfigurationVersion => MonitorClientModel.ConfigurationVersion;
		public event EventHandler<MonitorClientsAddedEventArgs> MonitorClientsAdded;
		public event EventHandler<MonitorClientsUpdatedEventArgs> MonitorClientsUpdated;
		public event EventHandler<MonitorClientsDeletedEventArgs> MonitorClientsDeleted;
		public event EventHandler<MonitorClientsUpdatedEventArgs> MonitorClientsTemplateUpdate;

		protected override void DeactivateComponent()
		{
			_models = null;
		}

		protected override IEnumerable<MonitorClientModel> GetCurrentStateModels()
		{
			// Model is null before initialization and after DeactivateComponent, so an empty
			// sequence is returned in that case.
			if (Model == null)
			{
				return Enumerable.Empty<MonitorClientModel>();
			}

			return Model;
		}

		protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<MonitorClientModel>> updatedObjects)
		{
			// Config-service updates are accepted only outside legacy mode; in legacy mode the
			// cache is fed by ApplyLegacyConfiguration.
			if (IsLegacyMode)
			{
				throw new InvalidOperationException("ProcessUpdateFromConfigService should not be called for MonitorClientsComponent in legacy mode");
			}

			_models = _models ?? new Dictionary<string, MonitorClientModel>();

			UpdateModelInCache(updatedObjects);
		}

		private void UpdateModelInCache(IEnumerable<ModelWrapper<MonitorClientModel>> updatedObjects)
		{
			foreach (var updatedObject in updatedObjects)
			{
				if (updatedObject.IsDeleted)
				{
					// The deleted event fires only when the key was actually in the cache, so a
					// delete for an unknown client raises nothing.
					if (_models.Remove(updatedObject.Model.ClientId))
					{
						MonitorClientsDeleted?.Invoke(this, new MonitorClientsDeletedEventArgs(updatedObject.Model));
					}

					continue;
				}

				var existingObject = _models.ContainsKey(updatedObject.Model.ClientId);
				if (existingObject)
				{
					var currentObject = _models[updatedObject.Model.ClientId];
					// The previous model is held in currentObject before it is overwritten, so
					// both the old and the new versions reach the event handlers.
					_models[updatedObject.Model.ClientId] = updatedObject.Model;
					
					MonitorClientsUpdated?.Invoke(this, new MonitorClientsUpdatedEventArgs(currentObject, updatedObject.Model));

					// if monitor client template was changed
					if (!string.Equals(currentObject.ClusterTemplate, updatedObject.Model.ClusterTemplate, StringComparison.OrdinalIgnoreCase))
					{
						// Template names compare ignoring case, so a change from "Small" to
						// "small" raises only the updated event and not this one.
						MonitorClientsTemplateUpdate?.Invoke(this, new MonitorClientsUpdatedEventArgs(currentObject, updatedObject.Model));
					}

					continue;
				}

				// notify object was added
				_models.Add(updatedObject.Model.ClientId, updatedObject.Model);
				MonitorClientsAdded?.Invoke(this, new MonitorClientsAddedEventArgs(updatedObject.Model));
			}
		}

		public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
		{
			// Only makes sure the dictionary exists and performs no checks, returning an already
			// completed task.
			_models = _models ?? new Dictionary<string, MonitorClientModel>();

			return Task.FromResult(0);
		}
		
		public MonitorClientModel GetMonitorClient(string clientId)
		{
			// Scans a snapshot of the cache, comparing ClientId ignoring case unlike the
			// exact-case dictionary keys; returns null when nothing matches or the cache is
			// absent.
			return Model?.FirstOrDefault(client => client.ClientId.Equals(clientId, StringComparison.InvariantCultureIgnoreCase));
		}
		
		public Task AddMonitorClient(MonitorClientModel client, bool backgroundOperation, bool syncMode = false)
		{
			return AddMonitorClient(new[] { client }, backgroundOperation, syncMode);
		}
		
		public Task AddMonitorClient(IEnumerable<MonitorClientModel> clients, bool backgroundOperation, bool syncMode = false)
		{
			var changeset = Changeset<MonitorClientModel>.CreateAdded(clients);

			return UpdateModel(changeset, GetOperationType(backgroundOperation), syncMode: syncMode);
		}

		public Task UpdateMonitorClient(MonitorClientModel client, bool backgroundOperation, bool syncMode = false)
		{
			return UpdateMonitorClient(new[] { client }, backgroundOperation, syncMode);
		}

		public async Task UpdateMonitorClient(IEnumerable<MonitorClientModel> clients, bool backgroundOperation, bool syncMode = false)
		{
			var updateObjects = new List<MonitorClientModel>();
			var origObjects = new List<MonitorClientModel>();

			var hasChanges = false;

			// Clients with no cached match are left out of the changeset; if none match, the
			// method returns without submitting anything.
			foreach (var client in clients)
			{
				var origClient = GetMonitorClient(client.ClientId);

				if (origClient != null)
				{
					updateObjects.Add(origClient);
					origObjects.Add(client);
					hasChanges = true;
				}
			}

			if (!hasChanges)
			{
				return;
			}

			var changesSet = Changeset<MonitorClientModel>.CreateUpdated(origObjects, updateObjects);

			await UpdateModel(changesSet, GetOperationType(backgroundOperation), syncMode: syncMode);
		}

		public async Task DeleteMonitorClient(string clientId, bool backgroundOperation)
		{
			// The cached instance is removed, so an id that differs only in case still finds its
			// entry. An unknown id does nothing, and because this path passes no syncMode, the
			// default of false is used.
			var client = GetMonitorClient(clientId);

			if (client != null)
			{
				var changeset = Changeset<MonitorClientModel>.CreateRemoved(new[] { client });

				await UpdateModel(changeset, GetOperationType(backgroundOperation));
			}
		}

		private async Task UpdateModel(Changeset<MonitorClientModel> changeset, OperationType operationType, AsyncCallback completedCallback = null, bool syncMode = false)
		{
			var operationDescriptor = new OperationDescriptor(operationType, syncMode, completedCallback);
			// Legacy mode resolves to the private changeset overload of UpdateMonitorClient, which
			// writes through the legacy adapter; otherwise the changeset goes to the config
			// service.
			if (IsLegacyMode)
			{
				await UpdateMonitorClient(changeset, operationDescriptor).ConfigureAwait(false);
				return;
			}

			await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
		}

		private static OperationType GetOperationType(bool backgroundOperation)
		{
			return backgroundOperation ? OperationType.BackgroundOperation : OperationType.ForegroundOperation;
		}
	}
}
