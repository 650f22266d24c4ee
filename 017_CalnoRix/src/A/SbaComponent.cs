/*
 * Keeps the shared script-based action items in
 * PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts in step with incoming configuration
 * changes, and reports what changed through SbaUpdated. Changes arrive by one of two routes.
 * ApplyLegacyConfiguration reads categorized legacy update events. ProcessUpdateFromConfigService
 * applies config-service models to the collection itself before sorting them into added, deleted,
 * version-changed, icon-changed and other updated items. Outgoing edits are gathered in a
 * BatchSbaUpdate from InitializeBatchUpdate, and SubmitChanges sends them by the route that
 * IsLegacyMode selects. Legacy rollbacks raise SbaUpdateFailed only while the component is active,
 * between ActivateComponent and DeactivateComponent.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Sba;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Store.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using paClient.Core.SizeOptimization;
using FolderTreeSync;

namespace A
{
    internal class SbaComponent :
        CoreComponentsBaseWithLegacyModeSupport<SbaModel>,
        ISbaComponent
    {
        private readonly ModelDescriptor m_ModelDescriptor;

        public SbaComponent(
            IPublicConfiguration oPublicConfig,
            IConfigurationAdapter<PublicConfiguration> legacyConfigAdapter,
            IWriteCoreConfigurationClient writeConfigurationService,
            IJsonSerializer jsonSerializer)
            : base(oPublicConfig, legacyConfigAdapter, writeConfigurationService, jsonSerializer)
        {
            // Built once per instance and returned unchanged by the ModelDescriptor property.
            m_ModelDescriptor = new ModelDescriptor
            {
                ModelName = "sba", Priority = ConfigurationModelPriority.Low
            };
        }

        public override long MinSupportedRevision => 2;

        protected override IEnumerable<SbaModel> GetModelsFromLegacyConfiguration(
            PublicConfiguration publicConfig)
        {
            return publicConfig.ZalriVioStoreConfiguration.SharedScripts.Values
                .Select(script => script.ToModel());
        }

        private async Task SubmitChangesViaLegacyConfiguration(
            BatchSbaUpdate update,
            OperationDescriptor operationDescriptor)
        {
            // The batch must be written into PublicConfiguration before the store section is
            // handed to the adapter, otherwise the unchanged section would be submitted.
            update.ApplyChangesToPublicConfiguration();
            await SubmitChangesViaLegacyConfigurationAdapter(PublicConfiguration.ZalriVioStoreConfiguration, operationDescriptor)
                .ConfigureAwait(false);
        }

        protected override void InitializeLegacyConfiguration(ConfigurationEventArgs<PublicConfiguration> e)
        {
        }

        protected override void ApplyLegacyConfiguration(ConfigurationUpdateEventsArgs e)
        {
            // The legacy route never reports plain property updates, only additions, removals,
            // version changes and icon changes.
            var added = new List<SBAConfigurationItem>();
            var deleted = new List<SBAConfigurationItem>();
            foreach (var update in e.GetCategoryUpdates("ScriptBasedActions"))
            {
                // Only collection-item updates describe a whole script being added to or removed
                // from the collection.
                if (!update.IsCollectionItem)
                {
                    continue;
                }

                if (!(update.ElementObject is SBAConfigurationItem script))
                {
                    continue;
                }

                // Update types other than Remove and Add are ignored here.
                if (update.UpdateType == UpdateRequestType.Remove)
                {
                    deleted.Add(script);
                }
                else if (update.UpdateType == UpdateRequestType.Add)
                {
                    added.Add(script);
                }
            }

            var sbaVersionUpdates = new List<SbaVersionUpdate>();
            foreach (var update in e.GetCategoryUpdates("SBAVersion"))
            {
                if (!(update.ElementObject is SBAConfigurationItem script))
                {
                    continue;
                }

                // A version change with no previous version id, null or empty, is dropped, so
                // giving a script its first version is not reported as a version update.
                var oldVersionId = update.OldValue as string;
                if (!string.IsNullOrEmpty(oldVersionId))
                {
                    sbaVersionUpdates.Add(new SbaVersionUpdate(script, oldVersionId));
                }
            }

            var sbaDescriptorWithUpdateIcons = new List<SBADescriptor>();
            foreach (var update in e.GetCategoryUpdates("IconDescriptor"))
            {
                // Icon changes are attributed to the SBADescriptor that owns the changed element,
                // not to the element itself.
                if (update.ElementObjectInfo?.InstanceOwner is SBADescriptor descriptor)
                {
                    sbaDescriptorWithUpdateIcons.Add(descriptor);
                }
            }

            NotifyAboutUpdatedSbaes(added, deleted, sbaVersionUpdates, sbaDescriptorWithUpdateIcons, new List<SBAConfigurationItem>());
        }

        private void OnLegacyUpdateFailed(object sender, ConfigurationUpdateEventsArgs e)
        {
            // Failures from both the version category and the script category are reported
            // together in one event.
            var failedSbaUpdatesImpl = e.GetCategoryUpdates("SBAVersion")
                .Concat(e.GetCategoryUpdates("ScriptBasedActions"));
            var failedUpdates = new List<FailedSbaUpdate>();

            foreach (var update in failedSbaUpdatesImpl)
            {
                // The first element that is not an SBAConfigurationItem ends the handler at once,
                // so no SbaUpdateFailed is raised for that batch.
                if (!(update.ElementObject is SBAConfigurationItem configurationItem))
                {
                    return;
                }

                // The error description is null when the update carries no ErrorDescriptor.
                failedUpdates.Add(new FailedSbaUpdate(configurationItem, update.ErrorDescriptor?.ErrorDescription));
            }

            SbaUpdateFailed?.Invoke(this, new SbaUpdateFailedEventArgs(failedUpdates));
        }

        private KeyedConfigurationCollection<SBAConfigurationItem> ConfiguredScripts
        {
            get
            {
                // Fills in a missing store section or script collection before it is read, once
                // configuration is loaded.
                EnsureConfigurationIsNotNull();
                return PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts;
            }
        }

        public event EventHandler<SbaUpdatedEventArgs> SbaUpdated;

        public event EventHandler<SbaUpdateFailedEventArgs> SbaUpdateFailed;

        public override ModelDescriptor ModelDescriptor => m_ModelDescriptor;

        public override int ConfigurationVersion => SbaModel.ConfigurationVersion;

        protected override void ActivateComponent(ConfigurationInstanceDescriptor configurationInstanceDescriptor)
        {
            // Subscribed here and removed in DeactivateComponent, so repeated activation cycles
            // leave at most one handler attached.
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks += OnLegacyUpdateFailed;
        }

        protected override void DeactivateComponent()
        {
            LegacyConfigurationAdapter.ConfigurationFailureAutoRollBacks -= OnLegacyUpdateFailed;
        }


        /// <summary>
        /// Unlike the legacy route, this route applies each change to ConfiguredScripts and then
        /// raises the notifications.
        /// </summary>
        protected override void ProcessUpdateFromConfigService(IEnumerable<ModelWrapper<SbaModel>> updatedObjects)
        {
            var added = new List<SBAConfigurationItem>();
            var deleted = new List<SBAConfigurationItem>();
            var sbaVersionUpdates = new List<SbaVersionUpdate>();
            var sbaUpdates = new List<SBAConfigurationItem>();
            var sbaDescriptorWithUpdateIcons = new List<SBADescriptor>();
            foreach (var sbaUpdate in updatedObjects)
            {
                var model = sbaUpdate.Model;
                // A fresh item is built from the model only to compute its key and to compare its
                // values; existing entries are never replaced by it.
                var script = new SBAConfigurationItem();
                script.CopyProperties(model);
                var key = ((IKeyedItem)script).GetKey();
                if (sbaUpdate.IsDeleted)
                {
                    // A deletion is reported only when the key was actually present.
                    if (ConfiguredScripts.Remove(key))
                    {
                        deleted.Add(script);
                    }
                }
                else
                {
                    // Not deleted => add or update
                    if (!ConfiguredScripts.TryGetValue(key, out var currentSba))
                    {
                        // New sbaes
                        ConfiguredScripts.Add(script);
                        // The new item instance itself becomes the stored entry.
                        added.Add(script);
                    }
                    else
                    {
                        // Update
                        if (script.SBAVersionId != currentSba.SBAVersionId)
                        {
                            // A version change takes precedence over a plain update: if the
                            // current id is "v1" and the incoming one is "v2", only
                            // SbaVersionUpdate(script, "v1") is recorded and sbaUpdates is left
                            // alone.
                            sbaVersionUpdates.Add(new SbaVersionUpdate(script, currentSba.SBAVersionId));
                        }
                        else
                        {
                            sbaUpdates.Add(script);
                        }

                        var currentSbaIcon = currentSba.SBADescriptor?.Icon;
                        var updatedSbaIcon = script.SBADescriptor?.Icon;

                        // Icons are compared only when the incoming item has a descriptor. For
                        // example, the same IconType with different IconData is reported, while a
                        // descriptor that was removed is not.
                        if (script.SBADescriptor != null &&
                            (currentSbaIcon?.IconType != updatedSbaIcon?.IconType ||
                             currentSbaIcon?.IconData != updatedSbaIcon?.IconData))
                        {
                            sbaDescriptorWithUpdateIcons.Add(script.SBADescriptor);
                        }

                        // The stored instance is updated in place. This must come after the
                        // comparisons above, because they read the old values from currentSba.
                        currentSba.CopyProperties(model);
                    }
                }
            }

            NotifyAboutUpdatedSbaes(added, deleted, sbaVersionUpdates, sbaDescriptorWithUpdateIcons, sbaUpdates);
        }

        protected override IEnumerable<SbaModel> GetCurrentStateModels()
        {
            // Yields an empty sequence when the collection is null.
            return
                ConfiguredScripts?.Values.Select(script => script.ToModel()) ?? Enumerable.Empty<SbaModel>();
        }

        public BatchSbaUpdate InitializeBatchUpdate()
        {
            // The batch is created over the live PublicConfiguration, which
            // ApplyChangesToPublicConfiguration later edits.
            return new BatchSbaUpdate(PublicConfiguration);
        }

        public async Task SubmitChanges(BatchSbaUpdate update, bool backgroundOperation)
        {
            // An empty batch is a no-op: nothing is submitted and no operation descriptor is
            // created.
            if (update.HasUpdate)
            {
                var operationDescriptor = new OperationDescriptor(backgroundOperation);
                if (IsLegacyMode)
                {
                    await SubmitChangesViaLegacyConfiguration(update, operationDescriptor)
                        .ConfigureAwait(false);
                }
                else
                {
                    // The changeset is built from the batch's three lists plus the current state,
                    // with each item turned into a model through ToModel.
                    var changeSet = Changeset<SbaModel>.Create(
                        update.AddedScripts,
                        update.UpdatedScripts,
                        update.RemovedScripts,
                        GetCurrentStateModels(),
                        s => s.ToModel());
                    await SubmitChangesViaConfigService(changeSet, operationDescriptor).ConfigureAwait(false);
                }
            }
        }

        private void NotifyAboutUpdatedSbaes(
            IReadOnlyCollection<SBAConfigurationItem> added,
            IReadOnlyCollection<SBAConfigurationItem> deleted,
            IReadOnlyCollection<SbaVersionUpdate> updated,
            IReadOnlyCollection<SBADescriptor> updatedIcons,
            IReadOnlyCollection<SBAConfigurationItem> sbaUpdates)
        {
            // The event is raised only when at least one of the five lists has entries, so a pass
            // that changes nothing stays silent.
            if (added.Any() || deleted.Any() || updated.Any() || updatedIcons.Any() || sbaUpdates.Any())
            {
                var sbaUpdatedArgs = new SbaUpdatedEventArgs(added, deleted, updated, updatedIcons, sbaUpdates);
                SbaUpdated?.Invoke(this, sbaUpdatedArgs);
            }
        }

        public override Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // Validation only creates missing sections and never fails, so the returned task is
            // already complete.
            EnsureConfigurationIsNotNull();
            return Task.FromResult(0);
        }

        private void EnsureConfigurationIsNotNull()
        {
            // Before configuration is loaded nothing is created, so ConfiguredScripts may still
            // return null at that point.
            if (!PublicConfigurationIsLoaded)
            {
                return;
            }

            if (PublicConfiguration.ZalriVioStoreConfiguration == null)
            {
                // The Default store section is assigned first. SharedScripts is checked
                // afterwards, so it is still created even if the default section lacks it.
                PublicConfiguration.ZalriVioStoreConfiguration = ZalriVioStoreConfiguration.Default;
            }

            if (PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts == null)
            {
                PublicConfiguration.ZalriVioStoreConfiguration.SharedScripts =
                    new KeyedConfigurationCollection<SBAConfigurationItem>();
            }
        }
    }
}
