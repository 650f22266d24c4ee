using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Sba;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.Store.Domain;
using paClient.Core.SizeOptimization;

namespace CalnoRix.ZalriVio.CoreComponents
{
	/// <summary>
	/// Implements the ISbaComponent for the ZalriVio core DLL.
	/// </summary>
	/// <seealso cref="CoreComponentsBaseWithLegacyModeSupport" />
	internal class SbaComponent : CoreComponentsBaseWithLegacyModeSupport<SbaModel>, ISbaComponent
	{
		private readonly ModelDescriptor _modelDescriptor;

		/// <summary>
		/// Initializes a new instance of the <see cref="SbaComponent" /> class.
		/// </summary>
		/// <param name="publicConfiguration">The mutable public configuration.</param>
		/// <param name="legacyConfigurationAdapter">The legacy configuration adapter.</param>
		/// <param name="coreConfigurationClient">The core configuration client.</param>
		/// <param name="jsonSerializer">The json serializer.</param>
		public SbaComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<CalnoRix.ZalriVio.Client.PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
			: base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer) {
			_modelDescriptor = new ModelDescriptor
			{
				ModelName = "sba",
				Priority = ConfigurationPriority.Sba
			};
		}

		/// <summary>
		/// Gets the minimum supported revision.
		/// </summary>
		/// <value>The minimum supported revision.</value>
		public override long MinSupportedRevision => 2L;

		/// <summary>
		/// By default in order to obtain the current state models the component gets the model from the configuration models
		/// But this method is being called when the component is in legacy mode (i.e., old core)
		/// and because the configuration models are not updated in legacy state,
		/// the models are obtained from the legacy public configuration.
		/// </summary>
		/// <param name="publicConfig">The public configuration.</param>
		/// <returns>
		/// The models.
		/// </returns>
		protected override IEnumerable<SbaModel> GetModelsFromLegacyConfiguration(CalnoRix.ZalriVio.Client.PublicConfiguration publicConfig) {
			// In legacy mode the models are built from the shared scripts in the public
			// configuration, because the configuration models are not kept up to date in that
			// state.
			return publicConfig.ZalriVioStoreConfiguration.SharedScripts.Values.Select(SbaModelExtensions.ToModel);
		}

		/// <summary>
		/// Submits the changes given via the batchUpdate. This method is used only in legacy mode, and saves the configuration
		/// using the legacy configuration adapter.
		/// </summary>
		/// <param name="batchUpdate">The batch update.</param>
		/// <param name="operationDescriptor">The operation descriptor.</param>
		private async Task SubmitChangesViaLegacyConfigurationAdapter(BatchSbaUpdate batchUpdate, OperationDescriptor operationDescriptor) {
			// The changes must be applied to the in-memory configuration before saving, since the
			// save writes out the store configuration as it stands.
			batchUpdate.ApplyChangesToPublicConfiguration();
			await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.ZalriVioStoreConfiguration, operationDescriptor).ConfigureAwait(false);
		}

		/// <summary>
		/// Initializes the legacy configuration.
		/// </summary>
		/// <param name="e">The configuration event arguments.</param>
		protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<CalnoRix.ZalriVio.Client.PublicConfiguration> e) {
			// Not relevant, because we don't need to ensure the item keys
		}

		/// <summary>
		/// Applies the legacy configuration.
		/// </summary>
		/// <param name="e">The configuration update event arguments.</param>
		protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e) {
			var addedSbas = new List<SBAConfigurationItem>();
			var deletedSbas = new List<SBAConfigurationItem>();

			foreach (var category in e.GetCategoryUpdates("ScriptBasedActions")) {
				// Only additions and removals of whole items in the collection count here;
				// property changes on existing scripts arrive under the other categories read
				// below.
				if (!category.IsCollectionItem) {
					continue;
				}

				if (!(category.ElementObject is SBAConfigurationItem sba)) {
					continue;
				}

				// Update types other than Add and Remove are ignored in this category.
				switch (category.UpdateType) {
					case UpdateRequestType.Add:
						addedSbas.Add(sba);
						break;

					case UpdateRequestType.Remove:
						deletedSbas.Add(sba);
						break;
				}
			}

			var sbaVersionUpdateCategories = e.GetCategoryUpdates("SBAVersion");
			var sbaVersionUpdates = new List<SbaVersionUpdate>();
			foreach (var sbaVersionUpdateCategory in sbaVersionUpdateCategories) {
				if (!(sbaVersionUpdateCategory.ElementObject is SBAConfigurationItem sba)) {
					continue;
				}

				// A version change with no previous value, or an empty one, is not reported as a
				// re-version.
				if (!(sbaVersionUpdateCategory.OldValue is string oldSbaVersion) || string.IsNullOrEmpty(oldSbaVersion)) {
					continue;
				}

				sbaVersionUpdates.Add(new SbaVersionUpdate(sba, oldSbaVersion));
			}

			var iconUpdateCategories = e.GetCategoryUpdates("IconDescriptor");
			var iconUpdates = new List<SBADescriptor>();
			foreach (var iconUpdateCategory in iconUpdateCategories) {
				// Icon changes are matched through the object that owns the changed property, so
				// they are reported per descriptor rather than per script.
				if (!(iconUpdateCategory.ElementObjectInfo?.InstanceOwner is SBADescriptor sbaDescriptor)) {
					continue;
				}

				iconUpdates.Add(sbaDescriptor);
			}

			// Legacy updates carry no list of otherwise-changed scripts, so an empty list is
			// passed for that slot.
			NotifyEvents(addedSbas, deletedSbas, sbaVersionUpdates, iconUpdates, new List<SBAConfigurationItem>());
		}

		/// <summary>
		/// Called when the configuration of the component has fatal errors.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="ConfigurationUpdateEventsArgs" /> instance containing the event data.</param>
		private void OnConfigurationFailureAutoRollBacks(object sender, ConfigurationUpdateEventsArgs e) {
			// Version failures come first, then script failures, and they are reported together in
			// a single SbaUpdateFailed event.
			var updateCategories = Enumerable.Concat(
				e.GetCategoryUpdates("SBAVersion"),
				e.GetCategoryUpdates("ScriptBasedActions"));

			var failedSbaUpdates = new List<FailedSbaUpdate>();
			foreach (var updateCategory in updateCategories) {
				if (!(updateCategory.ElementObject is SBAConfigurationItem sba)) {
					return;
				}

				// The error description is null when the update carries no error descriptor.
				failedSbaUpdates.Add(new FailedSbaUpdate(sba, updateCategory.ErrorDescriptor?.ErrorDescription));
			}

			SbaUpdateFailed?.Invoke(this, new SbaUpdateFailedEventArgs(failedSbaUpdates));
		}

		#region Properties

		/// <summary>
		/// Gets a reference to the shared scripts.
		/// </summary>
		/// <value>The reference to the shared scripts.</value>
		private KeyedConfigurationCollection<SBAConfigurationItem> SharedScriptsReference {
			get {
				// The collection is created on first access when the configuration is loaded, so
				// callers do not get a null collection at that point.
				EnsureItemKeywordsExist();
				return PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts;
			}
		}

		#endregion

		#region ISbaComponent Members

		/// <summary>
		/// Occurs when sba is updated.
		/// </summary>
		public event EventHandler<SbaUpdatedEventArgs> SbaUpdated;

		/// <summary>
		/// Occurs when updating sba has failed.
		/// </summary>
		public event EventHandler<SbaUpdateFailedEventArgs> SbaUpdateFailed;

#pragma warning disable CA1033 // we implement part of the class.
		/// <summary>
		/// Returns the model descriptor.
		/// </summary>
		public override ModelDescriptor ModelDescriptor => _modelDescriptor;
#pragma warning restore CA1033

		/// <summary>
		/// Gets the configuration version.
		/// </summary>
		/// <value>The configuration version.</value>
		public override int ConfigurationVersion => SbaModel.ConfigurationVersion;

		/// <summary>
		/// Activates the component. Activating a component is allowed only once, when the configuration
		/// driven mode is settled.
		/// </summary>
		/// <param name="configurationInstanceDescriptor">The configuration instance descriptor.</param>
		protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor) {
			// The failure handler is attached only while the component is active and is removed
			// again in DeactivateComponent, so it is never subscribed twice.
			LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks += OnConfigurationFailureAutoRollBacks;
		}

		/// <summary>
		/// Deactivate the component.
		/// </summary>
		protected override void DeactivateComponent() {
			LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks -= OnConfigurationFailureAutoRollBacks;
		}
		
		/// <summary>
		/// Processes the update from the configuration service.
		/// </summary>
		/// <param name="updatedObjects">The updated models, including deleted objects.</param>
		protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<SbaModel>> updatedObjects) {
			var addedSbas = new List<SBAConfigurationItem>();
			var deletedSbas = new List<SBAConfigurationItem>();
			var updatedSbas = new List<SBAConfigurationItem>();
			var unchangedSbas = new List<SBAConfigurationItem>();
			var updatedVersions = new List<SbaVersionUpdate>();
			var updatedIcons = new List<SBADescriptor>();
			foreach (var updatedObject in updatedObjects) {
				var newSba = updatedObject.Model;
				var newItem = new SBAConfigurationItem();
				newItem.Apply(newSba);
				var itemKey = ((IKeyedItem)newItem).GetKey();

				if (updatedObject.IsDeleted) {
					// Only scripts that were actually present are reported as deleted, so a delete
					// for an unknown key, or a repeated delete for the same key, raises no event.
					if (SharedScriptsReference.Remove(itemKey)) {
						deletedSbas.Add(newItem);
					}

					continue;
				}

				// A key that is not yet in the shared scripts is treated as an addition; the new
				// item itself is stored, so later updates for that key modify this same instance.
				if (!SharedScriptsReference.TryGetValue(itemKey, out var oldItem)) {
					SharedScriptsReference.Add(newItem);
					addedSbas.Add(newItem);
					continue;
				}

				// A version change is reported with the previous version id. For example, an old
				// id "3" and a new id "4" produce an update carrying the new item and "3". Items
				// whose version id did not change are passed on as updated without a version
				// change.
				if (newItem.SBAVersionId != oldItem.SBAVersionId) {
					updatedVersions.Add(new SbaVersionUpdate(newItem, oldItem.SBAVersionId));
				} else {
					unchangedSbas.Add(newItem);
				}

				var oldIcon = oldItem.SBADescriptor?.Icon;
				var newIcon = newItem.SBADescriptor?.Icon;
				// An icon change is reported when either the icon type or the icon data differs,
				// including when one side has no icon at all. It is never reported when the new
				// item has no descriptor.
				if (newItem.SBADescriptor != null &&
					((oldIcon?.IconType != newIcon?.IconType) || (oldIcon?.IconData != newIcon?.IconData))) {
					updatedIcons.Add(newItem.SBADescriptor);
				}

				// The existing item is updated in place, after the comparisons, because the old
				// version id and icon must still be readable above. Code holding a reference to
				// the stored item sees the new values.
				oldItem.Apply(newSba);
			}

			// All five lists are raised together in one event, and NotifyEvents stays silent when
			// every list is empty.
			NotifyEvents(addedSbas, deletedSbas, updatedVersions, updatedIcons, unchangedSbas);
		}

		/// <summary>
		/// Gets the current state models.
		/// </summary>
		/// <returns>The current state models.</returns>
		protected override IEnumerable<SbaModel> GetCurrentStateModels() {
			// The collection may be absent when the public configuration is not loaded yet; in
			// that case an empty sequence is returned instead of null.
			var currentModelsIfLoaded = SharedScriptsReference?.Values.Select(set => set.ToModel());
			return currentModelsIfLoaded ?? Enumerable.Empty<SbaModel>();
		}

		/// <summary>
		/// Initializes a new batch update request.
		/// </summary>
		/// <returns>The initialized BatchUpdate reference.</returns>
		public BatchSbaUpdate InitializeBatchUpdate() {
			return new BatchSbaUpdate(PublicConfiguration);
		}

		/// <summary>
		/// Submits the changes given via the batchUpdate.
		/// </summary>
		/// <param name="update">The batch update.</param>
		/// <param name="backgroundOperation">If true, the framework accepts that the operation will take lot of time and
		/// will not block other operations.</param>
		public async Task SubmitChanges(BatchSbaUpdate update, bool backgroundOperation) {
			// A batch with no changes returns without contacting either configuration path, so no
			// event is raised.
			if (!update.HasUpdate) {
				return;
			}

			var operationDescriptor = new OperationDescriptor(backgroundOperation);
			// Legacy mode applies the batch to the public configuration and saves it through the
			// legacy adapter. Otherwise the batch is turned into a changeset against the current
			// state and sent to the configuration service.
			if (IsLegacyMode) {
				await SubmitChangesViaLegacyConfigurationAdapter(update, operationDescriptor)
									.ConfigureAwait(continueOnCapturedContext: false);
			} else {
				// Obtain the changes.
				var changes = Changeset<SbaModel>.Create(
					update.AddedScripts,
					update.UpdatedScripts,
					update.RemovedScripts,
					GetCurrentStateModels(),
					item => item.ToModel());

				await SubmitChangesViaConfigService(changes, operationDescriptor)
									.ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		/// <summary>
		/// Notifies the events.
		/// </summary>
		/// <param name="addedItems">The added items.</param>
		/// <param name="deletedItems">The deleted items.</param>
		/// <param name="updatedVersions">The updated versions.</param>
		/// <param name="updatedIcons">The updated icons.</param>
		/// <param name="updatedSbaOnly">The sbas that were updated but don't have an updated sba version (e.g. name, etc)</param>
		private void NotifyEvents(IReadOnlyCollection<SBAConfigurationItem> addedItems, IReadOnlyCollection<SBAConfigurationItem> deletedItems, IReadOnlyCollection<SbaVersionUpdate> updatedVersions, IReadOnlyCollection<SBADescriptor> updatedIcons, IReadOnlyCollection<SBAConfigurationItem> updatedSbaOnly) {
			if (!addedItems.Any() && !deletedItems.Any() && !updatedVersions.Any() && !updatedIcons.Any() && !updatedSbaOnly.Any()) {
				return;
			}
			var updateDescriptor = new SbaUpdatedEventArgs(addedItems, deletedItems, updatedVersions, updatedIcons, updatedSba: updatedSbaOnly);

			SbaUpdated?.Invoke(this, updateDescriptor);
		}

		#endregion

		/// <summary>
		/// Validates the legacy configuration.
		/// </summary>
		/// <returns>The result task.</returns>
		public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly) {
			// Validation only makes sure the configuration objects exist; it always completes
			// successfully.
			EnsureItemKeywordsExist();

			return Task.FromResult(0);
		}

		/// <summary>
		/// Ensures the item keywords exist.
		/// </summary>
		private void EnsureItemKeywordsExist() {
			if (!PublicConfigurationIsLoaded) {
				return;
			}

			// A missing store configuration is replaced by its default before the collection
			// check, because that check reads through it.
			if (PublicConfiguration.ZalriVioStoreConfiguration == null) {
				PublicConfiguration.ZalriVioStoreConfiguration = ZalriVioStoreConfiguration.Default;
			}

			if (PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts == null) {
				PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts =
					new KeyedConfigurationCollection<SBAConfigurationItem>();
			}
		}
	}
}
