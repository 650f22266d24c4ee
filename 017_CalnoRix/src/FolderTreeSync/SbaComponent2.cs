/*
 * Keeps a keyed collection of shared script items in step between a legacy public configuration
 * and a configuration service, and reports what changed. Incoming changes arrive either as legacy
 * update notifications or as service model wrappers. Both paths sort items into added, removed,
 * version-changed, icon-changed and unchanged-version lists, then feed them to
 * OnLegacyModificationHookReceived, which raises SbaUpdated. Outgoing changes start from
 * InitializeBatchUpdate, and SubmitChanges sends them through the legacy adapter or as a service
 * changeset, depending on IsLegacyMode. Between activation and deactivation, rollback
 * notifications from the legacy adapter are turned into SbaUpdateFailed events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Sba;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Kernel;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.Configuration.Lib;

namespace FolderTreeSync
{
    /// <summary>
    /// The base class is closed over SbaModel, which is the model type that every override below
    /// receives or returns.
    /// </summary>
    internal class SbaComponent2 : CoreComponentsBaseWithLegacyModeSupport<SbaModel>, ISbaComponent
    {
        #region Fields

        /// <summary>
        /// Created once per instance, so every read of the ModelDescriptor property returns this
        /// same object.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor()
        {
            ModelName = "sba",
            Priority = IndexSequence.SlotThirteen
        };

        #endregion

        #region C'Tors & D'Tors

        public SbaComponent2(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient configurationClient, IJsonSerializer serializer)
            : base(publicConfiguration, legacyConfigurationAdapter, configurationClient, serializer)
        {
        }

        #endregion

        #region Public Methods

        #region IConfigurationComponent

        public override long MinSupportedRevision => 2L;

        #endregion

        #region Protected Methods

        #region CoreComponentsBaseWithLegacyModeSupport

        /// <summary>
        /// Maps each shared script item through SbaModelMappings; the Select is lazy, so the
        /// mapping only runs when the caller enumerates the result.
        /// </summary>
        protected override IEnumerable<SbaModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            return publicConfig.ZalriVioStoreConfiguration.SharedScripts.Values.Select(x => SbaModelMappings.ToSbaModel(x));
        }

        /// <summary>
        /// Order matters: the batch must write its changes into PublicConfiguration before the
        /// store section is submitted, or the section would be sent without them.
        /// </summary>
        private async Task UpdateViaLegacyConfigurationAdapter(BatchSbaUpdate update, OperationDescriptor operationDescriptor)
        {
            update.ApplyChangesToPublicConfiguration();
            await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.ZalriVioStoreConfiguration, operationDescriptor).ConfigureAwait(false);
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
        }

        /// <summary>
        /// Sorts one legacy notification into the same lists that ProcessUpdateFromConfigService
        /// builds; the unchanged-version list is passed empty because this path does not detect
        /// such items.
        /// </summary>
        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            var addedItems = new List<SBAConfigurationItem>();
            var removedItems = new List<SBAConfigurationItem>();
            foreach (var update in e.GetCategoryUpdates("ScriptBasedActions"))
            {
                // Only whole entries added to or removed from the collection count here; update
                // types other than Add and Remove fall through the switch and are dropped.
                if (!update.IsCollectionItem)
                    continue;

                var item = update.ElementObject as SBAConfigurationItem;
                if (item == null)
                    continue;

                switch (update.UpdateType)
                {
                    case UpdateRequestType.Add:
                        addedItems.Add(item);
                        break;
                    case UpdateRequestType.Remove:
                        removedItems.Add(item);
                        break;
                }
            }

            // Deal with sba version changes
            var sbaVersionsUpdates = new List<SbaVersionUpdate>();
            foreach (var update in e.GetCategoryUpdates("SBAVersion"))
            {
                var item = update.ElementObject as SBAConfigurationItem;
                if (item == null)
                    continue;

                // With no previous version id there is nothing to report a change from, so the
                // update is skipped.
                var oldValue = update.OldValue as string;
                if (string.IsNullOrEmpty(oldValue))
                    continue;

                sbaVersionsUpdates.Add(new SbaVersionUpdate(item, oldValue));
            }

            // Deal with icon updates
            var sbasWithIconSettingsUpdates = new List<SBADescriptor>();
            foreach (var update in e.GetCategoryUpdates("IconDescriptor"))
            {
                // Icon updates are raised on the descriptor that owns the icon. Updates without
                // owner info, or with another owner type, are ignored, and one descriptor can be
                // listed once per changed icon property.
                var descriptor = update.ElementObjectInfo?.InstanceOwner as SBADescriptor;
                if (descriptor != null)
                    sbasWithIconSettingsUpdates.Add(descriptor);
            }

            OnLegacyModificationHookReceived(
                addedItems,
                removedItems,
                sbaVersionsUpdates,
                sbasWithIconSettingsUpdates,
                new List<SBAConfigurationItem>());
        }

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Paired with the removal in DeactivateComponent; if the pair is unbalanced, the
            // handler fires more than once or the adapter's event keeps a reference to this
            // component.
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks += LegacyConfigurationAdapterOnConfigurationFailureAutoRollBacks;
        }

        protected override void DeactivateComponent()
        {
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks -= LegacyConfigurationAdapterOnConfigurationFailureAutoRollBacks;
        }

        /// <summary>
        /// This is for SBA's the only.  If the server tells us it failed to update one of the configurations, this method 
        /// will be called
        /// </summary>
        private void LegacyConfigurationAdapterOnConfigurationFailureAutoRollBacks(object sender, ConfigurationUpdateEventsArgs e)
        {
            // Version failures come first, then collection-item failures, and all of them are
            // reported in a single SbaUpdateFailed event.
            var updates = e.GetCategoryUpdates("SBAVersion")
                .Concat(e.GetCategoryUpdates("ScriptBasedActions"));

            var failed = new List<FailedSbaUpdate>();
            foreach (var update in updates)
            {
                var sba = update.ElementObject as SBAConfigurationItem;
                if (sba == null)
                    return;

                // When ErrorDescriptor is absent, the failure is recorded with a null description.
                failed.Add(new FailedSbaUpdate(sba, update.ErrorDescriptor?.ErrorDescription));
            }

            SbaUpdateFailed?.Invoke(this, new SbaUpdateFailedEventArgs(failed));
        }
        #endregion



        #endregion

        #region IMetadataComponent 

        /// <summary>
        /// Every access runs EnsureValidPublicConfiguration first, so a loaded configuration that
        /// lacks the section or the collection gets defaults before they are read.
        /// </summary>
        private KeyedConfigurationCollection<SBAConfigurationItem> SbaCollection
        {
            get
            {
                EnsureValidPublicConfiguration();
                return PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts;
            }
        }

        public event EventHandler<SbaUpdatedEventArgs> SbaUpdated;
        public event EventHandler<SbaUpdateFailedEventArgs> SbaUpdateFailed;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => SbaModel.ConfigurationVersion;

        /// <summary>
        /// Update the objects recieved from the CCS
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<SbaModel>> updatedObjects)
        {
            // Each incoming model is copied into a fresh item only to get its key and to compare
            // it with the stored one. A stored item is updated in place, so existing references to
            // it keep the same object.
            var added = new List<SBAConfigurationItem>();
            var removed = new List<SBAConfigurationItem>();
            var versioned = new List<SbaVersionUpdate>();
            var versionedElsewhere = new List<SBAConfigurationItem>();
            var iconChanged = new List<SBADescriptor>();

            foreach (var sba in updatedObjects)
            {
                var sbaModel = sba.Model;

                var sbaConfigurationItem = new SBAConfigurationItem();
                SbaDescriptorMapper.CopyProperties(sbaConfigurationItem, sbaModel);

                var key = ((IKeyedItem)sbaConfigurationItem).GetKey();
                // Deleting a key that is not stored does nothing and is not reported.
                if (sba.IsDeleted)
                {
                    if (SbaCollection.Remove(key))
                        removed.Add(sbaConfigurationItem);
                }
                else
                {
                    SBAConfigurationItem existing;
                    // A model whose key is not yet stored is added and reported as added; the
                    // version and icon checks run only for items already present.
                    if (!SbaCollection.TryGetValue(key, out existing))
                    {
                        SbaCollection.Add(sbaConfigurationItem);
                        added.Add(sbaConfigurationItem);
                    }
                    else
                    {
                        // Check version and Icons
                        if (!string.Equals(sbaConfigurationItem.SBAVersionId, existing.SBAVersionId, StringComparison.OrdinalIgnoreCase))
                        {
                            // Version ids compare ignoring case, so "ab" and "AB" count as
                            // unchanged. A changed version is reported with the old id; otherwise
                            // the item goes to versionedElsewhere, so each existing item lands in
                            // exactly one of these two lists.
                            versioned.Add(new SbaVersionUpdate(sbaConfigurationItem, existing.SBAVersionId));
                        }
                        else
                        {
                            versionedElsewhere.Add(sbaConfigurationItem);
                        }

                        var oldIcon = existing.SBADescriptor?.Icon;
                        var newIcon = sbaConfigurationItem.SBADescriptor?.Icon;
                        // A change counts when the incoming descriptor exists and the icon type
                        // differs, or the data differs ignoring case. A missing icon compares as
                        // null, so dropping the icon from a present descriptor counts as a change;
                        // a null incoming descriptor reports nothing.
                        if (sbaConfigurationItem.SBADescriptor != null &&
                            (oldIcon?.IconType != newIcon?.IconType ||
                             !string.Equals(oldIcon?.IconData, newIcon?.IconData, StringComparison.OrdinalIgnoreCase)))
                        {
                            iconChanged.Add(sbaConfigurationItem.SBADescriptor);
                        }

                        // Copying comes after the comparisons because it overwrites the old
                        // version id and icon that they read.
                        SbaDescriptorMapper.CopyProperties(existing, sbaModel);
                    }
                }
            }

            OnLegacyModificationHookReceived(added, removed, versioned, iconChanged, versionedElsewhere);
        }

        /// <summary>
        /// Used as the current-state input for changesets in SubmitChanges; mapping runs lazily
        /// when enumerated.
        /// </summary>
        protected override IEnumerable<SbaModel> GetCurrentStateModels() => SbaCollection?.Values.Select(x => SbaModelMappings.ToSbaModel(x)) ?? Enumerable.Empty<SbaModel>();

        /// <summary>
        /// A basic blank batch update which allows you to add update adn removed.
        /// </summary>
        public BatchSbaUpdate InitializeBatchUpdate()
        {
            // The batch is bound to the current PublicConfiguration instance, the same one
            // UpdateViaLegacyConfigurationAdapter later applies it to.
            return new BatchSbaUpdate(PublicConfiguration);
        }

        /// <summary>
        /// Takes a batch replacement item and saves it to the store
        /// </summary>
        public async Task SubmitChanges(BatchSbaUpdate update, bool backgroundOperation = false)
        {
            // A batch without changes returns at once and submits nothing.
            if (update.HasUpdate)
            {
                var operationDesriptor = new OperationDescriptor(backgroundOperation);
                if (IsLegacyMode)
                    await UpdateViaLegacyConfigurationAdapter(update, operationDesriptor).ConfigureAwait(false);
                else
                {
                    // In service mode the added, updated and removed items are combined with the
                    // current-state snapshot into one changeset, using the same item-to-model
                    // mapping as GetCurrentStateModels.
                    var changeset = Changeset<SbaModel>.Create<SbaModel, SBAConfigurationItem>(
                        update.AddedScripts,
                        update.UpdatedScripts,
                        update.RemovedScripts,
                        GetCurrentStateModels(),
                        sba => SbaModelMappings.ToSbaModel(sba));

                    await SubmitChangesViaConfigService(changeset, operationDesriptor).ConfigureAwait(false);
                }
            }
        }

        private void OnLegacyModificationHookReceived(IReadOnlyCollection<SBAConfigurationItem> added, IReadOnlyCollection<SBAConfigurationItem> removed, IReadOnlyCollection<SbaVersionUpdate> versioned, IReadOnlyCollection<SBADescriptor> iconChanged, IReadOnlyCollection<SBAConfigurationItem> versionedElsewhere)
        {
            // SbaUpdated is raised only if at least one list has items, so an empty notification
            // from either path raises no event.
            if (added.Any() || removed.Any() || versioned.Any() || iconChanged.Any() || versionedElsewhere.Any())
            {
                var eventArgs = new SbaUpdatedEventArgs(added, removed, versioned, iconChanged, versionedElsewhere);
                SbaUpdated?.Invoke(this, eventArgs);
            }
        }
        #endregion

        #region IConfigurationComponent

        /// <summary>
        /// Validation only fills in missing defaults; the flag is not used, and the returned task
        /// is already complete.
        /// </summary>
        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            EnsureValidPublicConfiguration();
            return Task.FromResult(0);
        }

        private void EnsureValidPublicConfiguration()
        {
            // Does nothing until the public configuration is loaded. After that, a null store
            // section is replaced by ZalriVioStoreConfiguration.Default, and a null script
            // collection by an empty one.
            if (!PublicConfigurationIsLoaded)
                return;

            if (PublicConfiguration.ZalriVioStoreConfiguration == null)
                PublicConfiguration.ZalriVioStoreConfiguration = ZalriVioStoreConfiguration.Default;

            if (PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts == null)
                PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts = new KeyedConfigurationCollection<SBAConfigurationItem>();
        }

        #endregion

        #endregion
    }
}
