/*
 * Keeps the incident triggers held in the shared public configuration in step with configuration
 * changes, and raises events describing each change. Triggers live in two keyed collections: those
 * flagged IsCommon in IncidentsCustomConfiguration and the rest in IncidentsConfiguration. Reads
 * merge the two, and a non-common trigger wins when both hold the same TriggerId. Updates from the
 * config service are applied under syncLock and raise add, update and remove events plus finer
 * events for schedule, scope folder, filter and enabled changes. In legacy mode,
 * ApplyLegacyConfiguration turns category update notifications into the same events, and local
 * changesets are written into the collections and submitted through the legacy adapter.
 * ValidateConfiguration rewrites old computer-down reasons and submits them as updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Triggers;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Incidents;


namespace CalnoRix.ZalriVio.CoreComponents
{
	public class IncidentTriggersComponent : CoreComponentsBaseWithLegacyModeSupport<IncidentTriggerModel>, IIncidentTriggersComponent
	{
		private readonly ModelDescriptor modelDescriptor;

		/// <summary>
		/// Serialises the writers that change the trigger collections:
		/// ProcessUpdateFromConfigService and the changeset path of
		/// SubmitChangesViaLegacyConfigurationAdapter. The read paths here do not take it.
		/// </summary>
		private readonly object syncLock;

		public IncidentTriggersComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer) : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
		{
			modelDescriptor = new ModelDescriptor
			{
				ModelName = "incident-triggers",
				Priority  = ModelPriorities.IncidentTriggers
			};
			syncLock = new object();
		}

		public override long MinSupportedRevision => 4;

		public override ModelDescriptor ModelDescriptor => modelDescriptor;

		public override int ConfigurationVersion => IncidentTriggerModel.ConfigurationVersion;

		public IReadOnlyCollection<IncidentTriggerModel> GetAllTriggers()
		{
			// Copies the merged view into a new list, so the membership of the returned collection
			// does not follow later changes to the configuration collections.
			return GetCurrentStateModels().ToList().AsReadOnly();
		}

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerAdded;

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerUpdated;

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerRemoved;

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScheduleSettingsUpdated;

		public event EventHandler<IncidentTriggerFilterEventArgs> IncidentTriggerFilterUpdated;

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerScopeFoldersUpdated;

		public event EventHandler<IncidentTriggerEventArgs> IncidentTriggerEnabledUpdated;

		public async Task SubmitChanges(Changeset<IncidentTriggerModel> changeset, bool isBackgroundOperation = false, bool isSyncMode = false)
		{
			// The flags travel with the submission so that both the legacy and the config service
			// paths receive the same caller options.
			var operationDescriptor = new OperationDescriptor(isBackgroundOperation, isSyncMode);

			// The path is chosen on each call, so switching IsLegacyMode takes effect at the next
			// submission.
			if (IsLegacyMode) await SubmitChangesViaLegacyConfigurationAdapter(changeset, operationDescriptor).ConfigureAwait(false);
			else await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
		}

		protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<IncidentTriggerModel>> updatedObjects)
		{
			// Missing sections are replaced with defaults before the loop, so GetTriggersContainer
			// can dereference either section without a null check.
			PublicConfiguration.IncidentsCustomConfiguration = PublicConfiguration.IncidentsCustomConfiguration ?? IncidentsConfiguration.Default;
			PublicConfiguration.IncidentsConfiguration       = PublicConfiguration.IncidentsConfiguration ?? IncidentsConfiguration.Default;

			lock (syncLock)
			{
				foreach (var triggerWrapper in updatedObjects)
				{
					var trigger           = triggerWrapper.Model;
					// The container is chosen from the incoming model's IsCommon value, so a
					// deletion removes the key only from the collection that the new model points
					// to.
					var triggersContainer = GetTriggersContainer(trigger);

					if (triggerWrapper.IsDeleted)
					{
						RemoveTriggerFromConfiguration(trigger, triggersContainer);
					}
					else
					{
						AddOrUpdateTriggerInConfiguration(trigger, triggersContainer);
					}
				}
			}
		}

		private void RemoveTriggerFromConfiguration(IncidentTriggerModel trigger, KeyedConfigurationCollection<IncidentTriggerConfig> triggersContainer)
		{
			// Remove returns false for a key that is not present, so deleting an unknown trigger
			// raises no event.
			if (triggersContainer.Remove(trigger.GetKey()))
			{
				IncidentTriggerRemoved?.Invoke(this, new IncidentTriggerEventArgs(trigger));
			}
		}

		private void AddOrUpdateTriggerInConfiguration(IncidentTriggerModel trigger, KeyedConfigurationCollection<IncidentTriggerConfig> triggersContainer)
		{
			if (triggersContainer.TryGetValue(trigger.GetKey(), out var triggerConfig))
			{
				// The current state is captured as a model before FillFromCoreModel overwrites the
				// config in place; without it the comparisons below would compare the new state
				// with itself.
				var originalTriggerModel = triggerConfig.ToCoreModel();

				triggerConfig.FillFromCoreModel(trigger);

				// The general update event is always raised first, and the specific change events
				// follow only for the parts that differ.
				IncidentTriggerUpdated?.Invoke(this, new IncidentTriggerEventArgs(trigger));

				CreateAndRaiseTriggerUpdateEvents(trigger, originalTriggerModel);
			}
			else
			{
				// A trigger that is not yet in the container is created from the model and raises
				// only the Added event, with no finer change events.
				var triggerConfigToUpdate = new IncidentTriggerConfig();

				triggerConfigToUpdate.FillFromCoreModel(trigger);

				triggersContainer.Add(triggerConfigToUpdate);

				IncidentTriggerAdded?.Invoke(this, new IncidentTriggerEventArgs(trigger));
			}
		}

		private KeyedConfigurationCollection<IncidentTriggerConfig> GetTriggersContainer(IncidentTriggerModel trigger)
		{
			return trigger.IsCommon ? PublicConfiguration.IncidentsCustomConfiguration.Triggers : PublicConfiguration.IncidentsConfiguration.Triggers;
		}

		private void CreateAndRaiseTriggerUpdateEvents(IncidentTriggerModel trigger, IncidentTriggerModel originalTriggerModel)
		{
			// The four checks are independent, so one update can raise several specific events, in
			// this fixed order.
			if (IsTriggerScheduleSettingsChanged(trigger, originalTriggerModel)) IncidentTriggerScheduleSettingsUpdated?.Invoke(this, new IncidentTriggerEventArgs(trigger));

			if (IsTriggerScopeFoldersChanged(trigger, originalTriggerModel)) IncidentTriggerScopeFoldersUpdated?.Invoke(this, new IncidentTriggerEventArgs(trigger));

			if (IsTriggerFilterChanged(trigger, originalTriggerModel)) IncidentTriggerFilterUpdated?.Invoke(this, new IncidentTriggerFilterEventArgs(trigger, trigger.Filter, originalTriggerModel.Filter));

			if (IsTriggerEnabledStatusChanged(trigger, originalTriggerModel)) IncidentTriggerEnabledUpdated?.Invoke(this, new IncidentTriggerEventArgs(trigger));
		}

		private bool IsTriggerEnabledStatusChanged(IncidentTriggerModel trigger, IncidentTriggerModel originalTriggerModel)
		{
			// Nullable comparison: a null model on one side and a set Enabled value on the other
			// counts as a change.
			return originalTriggerModel?.Enabled != trigger?.Enabled;
		}

		private bool IsTriggerFilterChanged(IncidentTriggerModel trigger, IncidentTriggerModel originalTriggerModel)
		{
			// The comparison ignores case, so "Error" and "error" count as the same filter, and
			// two null filters count as unchanged.
			return !string.Equals(originalTriggerModel?.Filter, trigger?.Filter, StringComparison.OrdinalIgnoreCase);
		}

		private bool IsTriggerScopeFoldersChanged(IncidentTriggerModel trigger, IncidentTriggerModel originalTriggerModel)
		{
			// Both lists are sorted by FolderGuid before the element-by-element comparison, so the
			// same folders in a different order do not count as a change. Excluded folders are
			// checked only when the included folders match.
			if (!Enumerable.SequenceEqual(originalTriggerModel?.TriggerScopeIncludedFolders.OrderBy(f => f.FolderGuid),
			    trigger?.TriggerScopeIncludedFolders.OrderBy(f => f.FolderGuid)))
				return true;

			if (!Enumerable.SequenceEqual(originalTriggerModel?.TriggerScopeExcludedFolders.OrderBy(f => f.FolderGuid),
			    trigger?.TriggerScopeExcludedFolders.OrderBy(f => f.FolderGuid)))
				return true;

			return false;
		}

		private bool IsTriggerScheduleSettingsChanged(IncidentTriggerModel trigger, IncidentTriggerModel originalTriggerModel)
		{
			// Both sides null means unchanged. When only the original is null, the ?? false below
			// yields true and the settings count as changed; otherwise the original's Equals
			// decides.
			if (originalTriggerModel?.TriggerScheduleSettings == null && trigger?.TriggerScheduleSettings == null) return false;

			return !(originalTriggerModel?.TriggerScheduleSettings?.Equals(trigger?.TriggerScheduleSettings) ?? false);
		}

		protected override IEnumerable<IncidentTriggerModel> GetCurrentStateModels()
		{
			return ModelsFromPublicConfig(PublicConfiguration);
		}

		private IReadOnlyCollection<IncidentTriggerModel> ModelsFromPublicConfig(PublicConfiguration publicConfig)
		{
			// A missing section or collection is treated as empty, so a configuration without
			// triggers yields an empty result rather than an error.
			var systemAndUserTriggers = (publicConfig?.IncidentsConfiguration?.Triggers ?? new KeyedConfigurationCollection<IncidentTriggerConfig>()).Values.ToCoreModels();

			// Only entries flagged IsCommon are taken from the custom section; any other entries
			// stored there are ignored.
			var commonTriggerConfigArray = (publicConfig?.IncidentsCustomConfiguration?.Triggers ?? new KeyedConfigurationCollection<IncidentTriggerConfig>()).Values.Where(t => t.IsCommon);
			// ToDictionary throws if two common triggers share a TriggerId.
			var triggersDictionary       = commonTriggerConfigArray.ToCoreModels().ToDictionary(t => t.TriggerId);

			// Non-common triggers overwrite common ones with the same id. For example, a common
			// "T1" and a system "T1" yield only the system version.
			systemAndUserTriggers.ForEach(t => triggersDictionary[t.TriggerId] = t);

			return triggersDictionary.Values;
		}

		public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
		{
			PublicConfiguration.IncidentsConfiguration       = PublicConfiguration.IncidentsConfiguration ?? IncidentsConfiguration.Default;
			PublicConfiguration.IncidentsCustomConfiguration = PublicConfiguration.IncidentsCustomConfiguration ?? IncidentsConfiguration.Default;

			// Returns the rewritten models and, through the out parameter, the same triggers as
			// they were before the rewrite, which serve as the comparison baseline.
			var modifiedFilteredFollderTriggers = CheckForBackwardCompatibilityAndDisableBrokenFilteredFolderTriggers(out var originalTriggersToCompare).ToList();

			if (modifiedFilteredFollderTriggers.Any())
			{
				// Nothing is submitted when no trigger needed rewriting, so validating an
				// already-converted configuration performs no writes.
				var changeset = Changeset<IncidentTriggerModel>.CreateUpdated(modifiedFilteredFollderTriggers, originalTriggersToCompare);

				if (IsLegacyMode) await SubmitChangesViaLegacyConfigurationAdapter(changeset, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
				else await SubmitChangesViaConfigService(changeset, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
			}
		}

		private IEnumerable<IncidentTriggerModel> CheckForBackwardCompatibilityAndDisableBrokenFilteredFolderTriggers(out IList<IncidentTriggerModel> originalTriggersToCompare)
		{
			var changedTriggers = new List<IncidentTriggerModel>();

			originalTriggersToCompare = new List<IncidentTriggerModel>();

			// Only hypervisor computer-down triggers that have ComputerDownProperties are
			// examined. The selection is copied into a list before the loop changes the config
			// objects.
			foreach (var trigger in PublicConfiguration.IncidentsConfiguration.Triggers.Where(t => t.Value.TriggerTypeEnum == eIncidentType.HyperVisorComputerDown && t.Value.ComputerDownProperties != null).Select(t => t.Value).ToList())
			{
				// Reasons at or above eDaasAllFlags are left untouched and are not included in
				// either list.
				if (trigger.ComputerDownProperties.Reason >= (Int32)eComputerDownFlags.eDaasAllFlags) continue;

				// The original is captured before the Reason is changed in place, so the changeset
				// can pair the old state with the new one.
				originalTriggersToCompare.Add(trigger.ToCoreModel());

				// Each of the three single reasons maps to its Foldered counterpart. Any other
				// value below the threshold becomes eDaasAllFoldered.
				if (trigger.ComputerDownProperties.Reason == (Int32)eComputerDownFlags.eDisconnected)
				{
					trigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.eDisconnectedFoldered);
				}
				else if (trigger.ComputerDownProperties.Reason == (Int32)eComputerDownFlags.eUnknown)
				{
					trigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.eUnknownFoldered);
				}
				else if (trigger.ComputerDownProperties.Reason == (Int32)eComputerDownFlags.eMaintenance)
				{
					trigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.eMaintenanceFoldered);
				}
				else
				{
					trigger.ComputerDownProperties.Reason = Convert.ToInt32(eComputerDownFlags.eDaasAllFoldered);
				}

				// The config object inside IncidentsConfiguration has already been changed at this
				// point, so the in-memory configuration holds the new reason before anything is
				// submitted.
				changedTriggers.Add(trigger.ToCoreModel());
			}

			return changedTriggers;
		}

		protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
		{
			// Nothing to do here since triggers component has no startup actions
		}

		protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
		{
			// Each pass reads its own categories from the same update arguments, so one
			// notification can raise events from several passes.
			ProcessConfigurationUpdateAndNotifySubscribers(e);
			ProcessTriggersScheduleSettingsUpdateAndNotifySubscribers(e);
			ProcessTriggersFilterUpdateAndNotifySubscribers(e);
			ProcessTriggersScopeFoldersUpdateAndNotifySubscribers(e);
		}

		private void ProcessConfigurationUpdateAndNotifySubscribers(ConfigurationUpdateEventsArgs configurationUpdateEventsArgs)
		{
			// Updates from both sections are combined into one list, so common and non-common
			// triggers are handled by the same loop.
			var allElementsByCategory = configurationUpdateEventsArgs.GetCategoryUpdates("IncidentsConfiguration").Union(configurationUpdateEventsArgs.GetCategoryUpdates("IncidentsCustomConfiguration")).ToList();
			var updatedTriggersIds    = new HashSet<string>();

			foreach (var elementToCheckForIncidentTrigger in allElementsByCategory)
			{
				if (elementToCheckForIncidentTrigger.ElementObject is IncidentTriggerConfig incidentTriggerConfig)
				{
					var incidentTrigger = incidentTriggerConfig.ToCoreModel();

					// A deleted Enabled element raises the enabled event for every such element,
					// even when the trigger's id has already been handled.
					if (elementToCheckForIncidentTrigger.UpdateType == UpdateRequestType.Delete && string.Equals(elementToCheckForIncidentTrigger.Name, JsonPropertiesNames.Enabled))
					{
						IncidentTriggerEnabledUpdated?.Invoke(this, new IncidentTriggerEventArgs(incidentTrigger));
					}

					// Only the first element seen for each trigger id decides the general event.
					// For example, an Add followed by a Delete for the same trigger raises only
					// Added.
					if (!updatedTriggersIds.Contains(incidentTrigger.TriggerId))
					{
						updatedTriggersIds.Add(incidentTrigger.TriggerId);
						ProcessElementAndSendEventIfApplicable(elementToCheckForIncidentTrigger, incidentTrigger);
					}
				}
			}
		}

		private void ProcessElementAndSendEventIfApplicable(ConfigurationElementUpdateEventArgs elementToCheckForIncidentTrigger, IncidentTriggerModel incidentTrigger)
		{
			// A Delete request is reported as an update of the trigger, and a Remove request as
			// its removal. Any other request type raises no event.
			switch (elementToCheckForIncidentTrigger.UpdateType)
			{
				case UpdateRequestType.Add:
					IncidentTriggerAdded?.Invoke(this, new IncidentTriggerEventArgs(incidentTrigger));
					break;
				case UpdateRequestType.Delete:
					IncidentTriggerUpdated?.Invoke(this, new IncidentTriggerEventArgs(incidentTrigger));
					break;
				case UpdateRequestType.Remove:
					IncidentTriggerRemoved?.Invoke(this, new IncidentTriggerEventArgs(incidentTrigger));
					break;
			}
		}

		private void ProcessTriggersScheduleSettingsUpdateAndNotifySubscribers(ConfigurationUpdateEventsArgs configurationUpdateEventsArgs)
		{
			foreach (var scheduledTriggerUpdatedElement in configurationUpdateEventsArgs.GetCategoryUpdates("ScheduledTriggersSettings"))
			{
				// The event is raised only when the element is schedule settings and its owner is
				// a trigger config; other schedule updates are skipped.
				if (scheduledTriggerUpdatedElement.ElementObject is ScheduleTriggerSettings && scheduledTriggerUpdatedElement.ParentElementInfo.InstanceOwner is IncidentTriggerConfig incidentTriggerConfig)
				{
					IncidentTriggerScheduleSettingsUpdated?.Invoke(this, new IncidentTriggerEventArgs(incidentTriggerConfig.ToCoreModel()));
				}
			}
		}

		private void ProcessTriggersScopeFoldersUpdateAndNotifySubscribers(ConfigurationUpdateEventsArgs configurationUpdateEventsArgs)
		{
			var sendTriggerIds = new HashSet<string>();

			foreach (var scopeFoldersUpdateElement in configurationUpdateEventsArgs.GetCategoryUpdates("TriggerScopeFolders"))
			{
				// Several folder elements can change for one trigger, and the id set keeps this
				// pass to one event per trigger.
				if (scopeFoldersUpdateElement.ParentElementInfo.ParentElement.Instance is IncidentTriggerConfig incidentTriggerConfig && !sendTriggerIds.Contains(incidentTriggerConfig.TriggerID))
				{
					sendTriggerIds.Add(incidentTriggerConfig.TriggerID);

					IncidentTriggerScopeFoldersUpdated?.Invoke(this, new IncidentTriggerEventArgs(incidentTriggerConfig.ToCoreModel()));
				}
			}
		}

		private void ProcessTriggersFilterUpdateAndNotifySubscribers(ConfigurationUpdateEventsArgs configurationUpdateEventsArgs)
		{
			foreach (var filterUpdateElement in configurationUpdateEventsArgs.GetCategoryUpdates("IncidentFilter"))
			{
				// Only property-level updates are reported, with new and old values passed as
				// strings, or null when absent.
				if (filterUpdateElement.IsProperty && filterUpdateElement.ParentElementObject is IncidentTriggerConfig incidentTriggerConfig)
				{
					IncidentTriggerFilterUpdated?.Invoke(this, new IncidentTriggerFilterEventArgs(incidentTriggerConfig.ToCoreModel(), filterUpdateElement.Value?.ToString(), filterUpdateElement.OldValue?.ToString()));
				}
			}
		}

		protected override IEnumerable<IncidentTriggerModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
		{
			return ModelsFromPublicConfig(publicConfig);
		}

		private async Task SubmitChangesViaLegacyConfigurationAdapter(Changeset<IncidentTriggerModel> changeset, OperationDescriptor operationDescriptor)
		{
			var shouldSubmitSystemAndUserDefinedTiggers = false;
			// These are the live collections from the public configuration, so the edits below
			// change the shared configuration directly.
			var systemAndUserTriggerConfigArray         = PublicConfiguration.IncidentsConfiguration.Triggers;

			var shouldSubmitCommonTiggers = false;
			var commonTriggerConfigArray  = PublicConfiguration.IncidentsCustomConfiguration.Triggers;

			lock (syncLock)
			{
				foreach (var incidentTriggerModel in changeset.Added)
				{
					var incidentTriggerConfig = new IncidentTriggerConfig();

					incidentTriggerConfig.FillFromCoreModel(incidentTriggerModel);

					if (incidentTriggerConfig.IsCommon)
					{
						// The indexer adds the config or replaces the one stored under the same
						// key.
						commonTriggerConfigArray[incidentTriggerConfig.GetKey()] = incidentTriggerConfig;

						shouldSubmitCommonTiggers = true;
					}
					else
					{
						systemAndUserTriggerConfigArray[incidentTriggerConfig.GetKey()] = incidentTriggerConfig;

						shouldSubmitSystemAndUserDefinedTiggers = true;
					}
				}

				foreach (var incidentTriggerModel in changeset.Updated)
				{
					IncidentTriggerConfig incidentTriggerConfig;

					// The collection is chosen from the modified model's IsCommon value, and the
					// existing config found there is then filled in place.
					if (incidentTriggerModel.Modified.IsCommon)
					{
						commonTriggerConfigArray.TryGetValue(incidentTriggerModel.Modified.GetKey(), out incidentTriggerConfig);

						shouldSubmitCommonTiggers = true;
					}
					else
					{
						systemAndUserTriggerConfigArray.TryGetValue(incidentTriggerModel.Modified.GetKey(), out incidentTriggerConfig);

						shouldSubmitSystemAndUserDefinedTiggers = true;
					}

					incidentTriggerConfig.FillFromCoreModel(incidentTriggerModel.Modified);
				}

				foreach (var incidentTriggerModel in changeset.Deleted)
				{
					if (incidentTriggerModel.IsCommon)
					{
						// Deletion is by key, and the section is marked for submission even if the
						// key was not present.
						commonTriggerConfigArray.Remove(incidentTriggerModel.GetKey());

						shouldSubmitCommonTiggers = true;
					}
					else
					{
						systemAndUserTriggerConfigArray.Remove(incidentTriggerModel.GetKey());

						shouldSubmitSystemAndUserDefinedTiggers = true;
					}
				}
			}

			// Submission happens after the lock is released, because an await cannot occur inside
			// a lock. Each section is sent at most once and only if it was touched, with the
			// common section sent first.
			if (shouldSubmitCommonTiggers) await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.IncidentsCustomConfiguration, operationDescriptor).ConfigureAwait(false);
			if (shouldSubmitSystemAndUserDefinedTiggers) await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.IncidentsConfiguration, operationDescriptor).ConfigureAwait(false);
		}
	}
}
