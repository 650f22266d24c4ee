/*
 * Keeps per-folder stress settings in step between the legacy folder-tree configuration and a
 * configuration-service model, picking the path on each submit by IsLegacyMode. Changes arriving
 * from either source (ApplyLegacyConfiguration for legacy updates, ProcessUpdateFromConfigService
 * for service updates) are gathered into one StressSettingsUpdatedEventsArgs per batch and raised
 * as StressSettingsUpdated only when something was registered. Outgoing changes either mutate
 * folder items and submit them through the legacy adapter, or are mapped to StressModel changesets
 * for the service. Legacy rollbacks that touch the "CounterStressSettings" category raise
 * StressSettingsUpdateFailed, through a handler attached in ActivateComponent and detached in
 * DeactivateComponent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Stress;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Config.Interfaces;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;

namespace FolderTreeSync
{
	internal class StressComponent2 : CoreComponentsBaseWithLegacyModeSupport<StressModel>, IStressComponent
	{
		public event EventHandler<StressSettingsUpdatedEventsArgs> StressSettingsUpdated;
		public event EventHandler StressSettingsUpdateFailed;
		public override int ConfigurationVersion => StressModel.ConfigurationVersion;
		/// <summary>
		/// Decides in UpdateAlertPart whether a folder's alert settings changed; when it reports
		/// them equal, no alert entry is registered.
		/// </summary>
		private readonly IEqualityComparer<FolderAlertSettings> m_folderAlertSettingsEqualityComparer = new FolderAlertSettingsComparer();
		/// <summary>
		/// Decides in UpdateCountersPart whether a counter present in both old and new descriptors
		/// changed; equal counters produce no event entry.
		/// </summary>
		private readonly IEqualityComparer<CounterStressDescriptor> m_counterStressDescriptorEqualityComparer= new CounterStressDescriptorComparer();
		/// <summary>
		/// Identifies this model to the configuration service by the name "stress"; the base reads
		/// it through ModelDescriptor.
		/// </summary>
		private readonly CalnoRix.Configuration.Communicaton.Models.ModelDescriptor m_modelDescriptor =
			new CalnoRix.Configuration.Communicaton.Models.ModelDescriptor { ModelName = "stress", Priority = IndexSequence.AltCapacityPlusOne};

		public StressComponent2(IPublicConfiguration publicConfiguration,
			IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
			IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
			: base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
		{
		}

        public override long MinSupportedRevision => 2;

		/// <summary>
		/// Yields one StressModel per folder item that has CustomStressSettings, tied to the item's
		/// ObjectGuid, or nothing when there is no folder tree. The query is lazy, so it reads the
		/// tree when enumerated; SubmitChanges snapshots it with ToList.
		/// </summary>
		protected override IEnumerable<StressModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
		{
			if (publicConfig.FolderTree == null)
			{
				return Enumerable.Empty<StressModel>();
			}

			return publicConfig.FolderTree.GetAllFolderItems()
				.Where(x => x.CustomStressSettings != null)
				.Select(x => StressModelMapper2.ToStressModel(x.CustomStressSettings, x.ObjectGuid));
		}

		/// <summary>
		/// Merges the incoming descriptor into the folder's existing settings object, creating an
		/// empty one first if needed, so the existing instance is changed in place rather than
		/// replaced, then submits that folder item.
		/// </summary>
		private async Task DoSubmitChangesInLegacyMode(StressUpdate update, OperationDescriptor operationDescriptor)
		{
			
			var rootFolder = update.FolderItem;
			if (rootFolder.CustomStressSettings == null)
			{
				rootFolder.CustomStressSettings = new RecordStressDescriptor();
			}
			rootFolder.CustomStressSettings.SynchronizeChanges(update.StressDescriptor);
			await SubmitChangesViaLegacyConfigurationAdapter(rootFolder, operationDescriptor).ConfigureAwait(false);
		}

		/// <summary>
		/// Clears the settings on every listed item, then submits UpdateRoot once rather than each
		/// item separately.
		/// </summary>
		private async Task DoSubmitChangesInLegacyMode(BatchStressRemoval batchRemoval, OperationDescriptor operationDescriptor)
		{
			foreach (var folderItem in batchRemoval.FolderItems)
			{
				folderItem.CustomStressSettings = null;
			}
			await SubmitChangesViaLegacyConfigurationAdapter(batchRemoval.UpdateRoot, operationDescriptor).ConfigureAwait(false);
		}

		protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
		{
		}

		/// <summary>
		/// Translates one legacy update's "CounterStressSettings" elements into event entries by
		/// element type, then raises a single event for the whole update.
		/// </summary>
		protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
		{
			var stressSettingsUpdatedEventsArgs = new StressSettingsUpdatedEventsArgs();

			foreach (var elementUpdate in e.GetCategoryUpdates("CounterStressSettings"))
			{
				var newValue = elementUpdate.ElementObject;
				var configElementInfo = elementUpdate.ElementObjectInfo;

				// A removed whole descriptor is reported as a descriptor removal for the folder
				// that owns it, when its parent element is a folder item.
				if (newValue is RecordStressDescriptor
					&& elementUpdate.UpdateType == UpdateRequestType.Remove
					&& configElementInfo?.ParentElement?.Instance is cuFolderTreeItem folderItem)
				{
					stressSettingsUpdatedEventsArgs.RegisterRemovedStressDescriptor(folderItem);
				}

				if (newValue is FolderAlertSettings)
				{
					HandleAlertSettingsUpdate(configElementInfo, elementUpdate.UpdateType, stressSettingsUpdatedEventsArgs);
				}
				else if (newValue is FolderStressLevelSettings)
				{
					// Level settings sit one level below alert settings, so their parent is passed
					// to give the handler the same starting depth as a FolderAlertSettings
					// element.
					HandleAlertSettingsUpdate(configElementInfo?.ParentElement, elementUpdate.UpdateType, stressSettingsUpdatedEventsArgs);
				}
				else if (newValue is CounterStressDescriptor)
				{
					HandleCounterSettingsUpdate(configElementInfo, elementUpdate.UpdateType, stressSettingsUpdatedEventsArgs);
				}
				else if (newValue is CounterThresholdDescriptor)
				{
					// Thresholds sit one level below a counter descriptor, so the parent is passed
					// and the handler starts from the counter descriptor.
					HandleCounterSettingsUpdate(configElementInfo?.ParentElement, elementUpdate.UpdateType, stressSettingsUpdatedEventsArgs);
				}
			}

			RaiseStressSettingsUpdated(stressSettingsUpdatedEventsArgs);
		}

		/// <summary>
		/// Expects the folder item exactly two parents above the alert element; any other shape is
		/// ignored. Update types other than Add, Update and Remove register nothing.
		/// </summary>
		private static void HandleAlertSettingsUpdate(ConfigurationElementInfo configElementInfo, UpdateRequestType updateType,
			StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			if (configElementInfo?.ParentElement?.ParentElement?.Instance is not cuFolderTreeItem folderItem)
			{
				return;
			}
				
			switch (updateType)
			{
				case UpdateRequestType.Remove:
					stressSettingsUpdatedEventsArgs.RegisterRemovedAlertSettings(folderItem);
					break;
				case UpdateRequestType.Add:
				case UpdateRequestType.Update:
					stressSettingsUpdatedEventsArgs.RegisterAddedOrUpdatedAlertSettings(folderItem);
					break;
			}
		}

		/// <summary>
		/// Walks upward from the counter descriptor: two levels to CounterStressDescriptorEx, two
		/// more to TableStressDescriptor, two more to RecordStressDescriptor, one more to the
		/// folder item. A mismatch at any step returns without registering anything.
		/// </summary>
		private static void HandleCounterSettingsUpdate(ConfigurationElementInfo configElementInfo,
			UpdateRequestType updateType,
			StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			if (configElementInfo?.Instance is not CounterStressDescriptor counterStressDescriptor) return;

			var counterStressDescriptorExConfigElement = configElementInfo.ParentElement?.ParentElement;
			if (counterStressDescriptorExConfigElement?.Instance is not CounterStressDescriptorEx counterStressDescriptorEx) return;

			var tableStressDescriptorConfigObject = counterStressDescriptorExConfigElement.ParentElement?.ParentElement;
			if (tableStressDescriptorConfigObject?.Instance is not TableStressDescriptor tableStressDescriptor) return;

			var stressObjectCollection = tableStressDescriptorConfigObject.ParentElement?.ParentElement;

			if (stressObjectCollection?.Instance is not RecordStressDescriptor) return;

			if (stressObjectCollection.ParentElement?.Instance is not cuFolderTreeItem folderItem) return;

			switch (updateType)
			{
				case UpdateRequestType.Remove:
					// A removal carries only the counter's FilterName, not the descriptor itself.
					stressSettingsUpdatedEventsArgs.RegisterRemovedCounter(new StressCounterRemove(folderItem,
						tableStressDescriptor, counterStressDescriptorEx, counterStressDescriptor.FilterName));
					break;
				case UpdateRequestType.Add:
				case UpdateRequestType.Update:
					stressSettingsUpdatedEventsArgs.RegisterAddedOrUpdatedCounter(new StressCounterUpdate(folderItem,
						tableStressDescriptor, counterStressDescriptorEx, counterStressDescriptor));
					break;
			}
		}

		/// <summary>
		/// Any rollback that includes this category reports failure once, without saying which
		/// folders were affected.
		/// </summary>
		private void HandleLegacyConfigRollBack(object sender, ConfigurationUpdateEventsArgs configurationUpdateEventsArgs)
		{
			if (configurationUpdateEventsArgs.GetCategoryUpdates("CounterStressSettings").Any())
			{
				StressSettingsUpdateFailed?.Invoke(this, EventArgs.Empty);
			}
		}

		public override ConfigurationItemIconType ModuleIconType => ConfigurationItemIconType.Monitors;

		public override ModelDescriptor ModelDescriptor => m_modelDescriptor;

		protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
		{
			// Paired with the unsubscribe in DeactivateComponent, so rollbacks are reported only
			// while the component is active.
			LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks += HandleLegacyConfigRollBack;
		}

		protected override void DeactivateComponent()
		{
			LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks -= HandleLegacyConfigRollBack;
		}

		/// <summary>
		/// For each service update, finds the folder by ParentId and skips models whose folder is
		/// missing or not a cuFolderTreeItem. Deletions clear the settings and register a removal;
		/// other updates are diffed against the current settings before being applied.
		/// </summary>
		protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<StressModel>> updatedObjects)
		{
			var stressSettingsUpdatedEventsArgs = new StressSettingsUpdatedEventsArgs();

			foreach (var updatedObject in updatedObjects)
			{
				var model = updatedObject.Model;
				var affectedFolderItem = PublicConfiguration.FolderTree.GetItemByGuid(model.ParentId.ToString()) as cuFolderTreeItem;
				if (affectedFolderItem == null)
				{
					continue;
				}

				if (updatedObject.IsDeleted)
				{
					affectedFolderItem.CustomStressSettings = null;
					stressSettingsUpdatedEventsArgs.RegisterRemovedStressDescriptor(affectedFolderItem);
				}
				else
				{
					var oldStressDescriptor = affectedFolderItem.CustomStressSettings;
					var newStressDescriptor = StressModelMapper.ToRecordDescriptor(model); //Important! ToRecordDescriptor returns a new
					//instance that is not to be used unless this is a first update or oldStressDescriptor is updated with different parameters (below)
					UpdateLegacyConfigObject(affectedFolderItem, oldStressDescriptor, newStressDescriptor, stressSettingsUpdatedEventsArgs);
					// On a folder's first settings, the new instance is stored; otherwise the
					// existing instance is synchronized in place, so other holders of it see the
					// changes.
					if (oldStressDescriptor == null)
					{
						affectedFolderItem.CustomStressSettings = newStressDescriptor;
					}
					else
					{
						affectedFolderItem.CustomStressSettings.SynchronizeChanges(newStressDescriptor);
					}
				}
			}

			RaiseStressSettingsUpdated(stressSettingsUpdatedEventsArgs);
		}

		private void UpdateLegacyConfigObject(cuFolderTreeItem affectedFolderItem, RecordStressDescriptor oldStressDescriptor,
			RecordStressDescriptor newStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			// Alert entries are registered before counter entries for the same folder.
			UpdateAlertPart(affectedFolderItem, oldStressDescriptor, newStressDescriptor, stressSettingsUpdatedEventsArgs);
			UpdateCountersPart(affectedFolderItem, oldStressDescriptor, newStressDescriptor, stressSettingsUpdatedEventsArgs);
		}

		private void UpdateAlertPart(cuFolderTreeItem affectedFolderItem, RecordStressDescriptor oldStressDescriptor,
			RecordStressDescriptor newStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			// Old alert settings present and new ones absent is a removal, and the comparer is
			// skipped.
			if (oldStressDescriptor?.AlertSettings != null && newStressDescriptor.AlertSettings == null)
			{
				stressSettingsUpdatedEventsArgs.RegisterRemovedAlertSettings(affectedFolderItem);
				return;
			}

			// In every other case the comparer decides whether an add-or-update is registered.
			if (!m_folderAlertSettingsEqualityComparer.Equals(oldStressDescriptor?.AlertSettings,
				newStressDescriptor.AlertSettings))
			{
				stressSettingsUpdatedEventsArgs.RegisterAddedOrUpdatedAlertSettings(affectedFolderItem);
			}
		}

		private void UpdateCountersPart(cuFolderTreeItem affectedFolderItem, RecordStressDescriptor oldStressDescriptor,
			RecordStressDescriptor newStressDescriptor, StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			// Indexes counters by DescriptorPath; ToDictionary throws if two counters in one
			// descriptor share a path.
			var oldCounterDescriptors =
				GetAllCounterStressDescriptorsAndTheirParents(oldStressDescriptor)
					.ToDictionary(x => x.DescriptorPath, x => x);

			var newCounterDescriptors =
				GetAllCounterStressDescriptorsAndTheirParents(newStressDescriptor)
					.ToDictionary(x => x.DescriptorPath, x => x);

			// Three set operations sort the counters: paths only in the new descriptor are added,
			// paths in both are compared, paths only in the old one are removed. For example, old
			// {A, B} and new {B, C} give C added, B compared, A removed.
			foreach (var newCounterDescriptorName in newCounterDescriptors.Keys.Except(oldCounterDescriptors.Keys))
			{
				var newCounterDescriptor = newCounterDescriptors[newCounterDescriptorName];
				var stressCounterUpdate = new StressCounterUpdate(affectedFolderItem,
					newCounterDescriptor.TableStressDescriptor,
					newCounterDescriptor.CounterStressDescriptorEx,
					newCounterDescriptor.CounterStressDescriptor);
				stressSettingsUpdatedEventsArgs.RegisterAddedOrUpdatedCounter(stressCounterUpdate);
			}

			foreach (var counterName in oldCounterDescriptors.Keys.Intersect(newCounterDescriptors.Keys))
			{
				var oldCounterDescriptor = oldCounterDescriptors[counterName];
				var newCounterDescriptor = newCounterDescriptors[counterName];

				if (!m_counterStressDescriptorEqualityComparer.Equals(oldCounterDescriptor.CounterStressDescriptor,
					newCounterDescriptor.CounterStressDescriptor))
				{
					// A changed counter is reported with the new descriptor's table and parent
					// objects, not the old ones.
					var stressCounterUpdate = new StressCounterUpdate(affectedFolderItem,
						newCounterDescriptor.TableStressDescriptor,
						newCounterDescriptor.CounterStressDescriptorEx,
						newCounterDescriptor.CounterStressDescriptor);
					stressSettingsUpdatedEventsArgs.RegisterAddedOrUpdatedCounter(stressCounterUpdate);
				}
			}

			foreach (var oldCounterDescriptorName in oldCounterDescriptors.Keys.Except(newCounterDescriptors.Keys))
			{
				var oldCounterDescriptor = oldCounterDescriptors[oldCounterDescriptorName];
				// A removed counter is reported with the old descriptor's objects, since the new
				// descriptor does not contain them.
				var stressCounterRemove = new StressCounterRemove(affectedFolderItem,
					oldCounterDescriptor.TableStressDescriptor,
					oldCounterDescriptor.CounterStressDescriptorEx,
					oldCounterDescriptor.CounterStressDescriptor.FilterName);
				stressSettingsUpdatedEventsArgs.RegisterRemovedCounter(stressCounterRemove);
			}
		}

		/// <summary>
		/// Flattens the table, counter-group and counter levels into one group per counter
		/// descriptor, treating a null at any level as empty. A null record therefore yields
		/// nothing, so on a folder's first update every counter counts as added.
		/// </summary>
		private static IEnumerable<StressDescriptorGroup>
			GetAllCounterStressDescriptorsAndTheirParents(
				RecordStressDescriptor recordStressDescriptor)
		{
			foreach (var tableStressDescriptor in recordStressDescriptor?.ByTable?.Values ?? Enumerable.Empty<TableStressDescriptor>())
				foreach (var counterStressDescriptorEx in tableStressDescriptor.CountersStress?.Values ?? Enumerable.Empty<CounterStressDescriptorEx>())
					foreach (var counterStressDescriptor in counterStressDescriptorEx.CountersStressSettings?.Values ?? Enumerable.Empty<CounterStressDescriptor>())
						yield return new StressDescriptorGroup(tableStressDescriptor, counterStressDescriptorEx, counterStressDescriptor);
		}

		/// <summary>
		/// Current state is always read from the legacy folder tree, whichever mode is active.
		/// </summary>
		protected override IEnumerable<StressModel> GetCurrentStateModels()
		{
			return GetModelsFromLegacyConfiguration(PublicConfiguration);
		}

		/// <summary>
		/// Runs as a foreground operation. In service mode, sends a changeset with the one updated
		/// model plus a snapshot of all current models.
		/// </summary>
		public async Task SubmitChanges(StressUpdate update)
		{
			var operationDescriptor = OperationDescriptor.ForForegroundOperation();
			if (IsLegacyMode)
			{
				await DoSubmitChangesInLegacyMode(update, operationDescriptor).ConfigureAwait(false);
			}
			else
			{
				var changeset = Changeset<StressModel>.CreateUpdated(
					new List<StressModel>
					{
						StressModelMapper2.ToStressModel(update.StressDescriptor, update.FolderItem.ObjectGuid)
					},
					GetCurrentStateModels().ToList());


				await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The public batch removal always runs as a background operation.
		/// </summary>
		public Task SubmitChanges(BatchStressRemoval batchStressRemoval)
		{
			return SubmitChanges(batchStressRemoval, false);
		}

		private async Task SubmitChanges(BatchStressRemoval batchRemoval, bool isForeground)
		{
			// An empty batch submits nothing in either mode.
			if (batchRemoval.IsEmpty) return;

			var operationDescriptor =
				new OperationDescriptor(isForeground);

			if (IsLegacyMode)
			{
				await DoSubmitChangesInLegacyMode(batchRemoval, operationDescriptor).ConfigureAwait(false);
			}
			else
			{
				// Maps each item's current settings to a removed model; in service mode the items
				// are not cleared here, so their settings must still be set when this runs.
				var changeset = Changeset<StressModel>.CreateRemoved(
					batchRemoval.FolderItems.Select(x => StressModelMapper2.ToStressModel(x.CustomStressSettings, x.ObjectGuid)).ToList());

				await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
			}
		}

		public async Task RemoveStressSettings(IReadOnlyCollection<StressModel> removedStressSettings,
			OperationDescriptor operationDescriptor)
		{
			// The empty check comes before the mode check, so an empty call in legacy mode returns
			// without throwing.
			if (!removedStressSettings.Any()) return;

			if (IsLegacyMode)
			{
				throw new InvalidOperationException("RemoveStressSettings method should not be called in legacy mode");
			}

			var changeset = Changeset<StressModel>.CreateRemoved(removedStressSettings);
			await SubmitChangesViaConfigService(changeset, operationDescriptor).ConfigureAwait(false);
		}

		/// <summary>
		/// Suppresses the event when no entry was registered, so subscribers never get an empty
		/// update.
		/// </summary>
		private void RaiseStressSettingsUpdated(StressSettingsUpdatedEventsArgs stressSettingsUpdatedEventsArgs)
		{
			if (!stressSettingsUpdatedEventsArgs.IsEmpty)
			{
				StressSettingsUpdated?.Invoke(this, stressSettingsUpdatedEventsArgs);
			}
		}
	}
}
