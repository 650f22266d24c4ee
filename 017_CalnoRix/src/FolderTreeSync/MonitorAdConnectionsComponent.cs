/*
 * Keeps a set of AD connection models in sync with a legacy shared monitor configuration, where
 * the primary connection is stored apart from the others. Before changes are submitted, the
 * pending changeset is merged with the current objects and rejected if more than one primary
 * results. When writing back, the changeset is split into a non-primary part, applied by key to
 * the ADConnections collection, and a primary part, written to the single PrimaryADConnection
 * element. Reading reverses this by appending the primary element to the converted collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration.Communicaton.Models;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class MonitorAdConnectionsComponent : MultipleObjectsComponent<ADConnectionModel>, IAdConnectionsComponent
    {
        /// <summary>
        /// Built once per instance and returned unchanged by ModelDescriptor.
        /// </summary>
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor { ModelName = "monitor-config-ad-connections", Priority = IndexSequence.MinIndex };

        public MonitorAdConnectionsComponent(IPublicConfiguration publicConfiguration, CalnoRix.Configuration.IConfigurationAdapter<PublicConfiguration> publicConfigurationAdapter, IWriteCoreConfigurationClient publicConfigurationClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) : base(publicConfiguration, publicConfigurationAdapter, publicConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision => 3;

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ADConnectionModel.ConfigurationVersion;

        /// <summary>
        /// Returns null when no object is primary.
        /// </summary>
        public ADConnectionModel PrimaryAdConnection => Objects.FirstOrDefault(c => c.IsPrimary);

        protected override void ValidateBeforeSubmitChanges(Changeset<ADConnectionModel> changeset)
        {
            // The check runs on the merged result, so making A primary while deleting the old
            // primary B passes, but adding a second primary next to an existing one throws.
            IList<ADConnectionModel> combinedObjects = ChangesetMerger.CollectChanges(Objects, changeset);
            if (combinedObjects.Count(c => c.IsPrimary) > 1) throw new ArgumentException("Primary AD connection should be single.");
        }

        /// <summary>
        /// Read and write paths both use this selector, so they work on the same configuration
        /// section.
        /// </summary>
        private Func<PublicConfiguration, MonitorSharedConfig> _monitorSharedConfig => publicConfig => publicConfig.MonitorSharedConfig;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ADConnectionModel> changeset)
        {
            MonitorSharedConfig monitorSharedConfig = _monitorSharedConfig(PublicConfiguration);
            IEnumerable<ADConnectionModel> addedADConnections = changeset.Added.Where(c => !c.IsPrimary);
            // A connection whose primary flag changes moves between the two stores: one that stops
            // being primary becomes an add here and a delete in the primary changeset, and one
            // that becomes primary is the reverse. Updates that keep their flag stay updates in
            // their own changeset.
            Changeset<ADConnectionModel> nonPrimaryConnectionsChangeset = Changeset<ADConnectionModel>.Create(addedADConnections.Concat(changeset.Updated.Where(c => c.Original.IsPrimary && !c.Modified.IsPrimary).Select(c => c.Modified))
                , changeset.Updated.Where(c => c.Modified.IsPrimary == c.Original.IsPrimary && !c.Modified.IsPrimary)
                , changeset.Deleted.Where(c => !c.IsPrimary).Concat(changeset.Updated.Where(c => !c.Original.IsPrimary && c.Modified.IsPrimary).Select(c => c.Modified)));
            Changeset<ADConnectionModel> primaryConnectionChangeset = Changeset<ADConnectionModel>.Create(changeset.Added.Where(c => c.IsPrimary).Concat(changeset.Updated.Where(c => !c.Original.IsPrimary && c.Modified.IsPrimary).Select(c => c.Modified))
                , changeset.Updated.Where(c => c.Modified.IsPrimary == c.Original.IsPrimary && c.Modified.IsPrimary)
                , changeset.Deleted.Where(c => c.IsPrimary).Concat(changeset.Updated.Where(c => c.Original.IsPrimary && !c.Modified.IsPrimary).Select(c => c.Modified)));
            // Only non-primary connections reach the keyed collection; each element is filled from
            // its model by the callback.
            monitorSharedConfig.ADConnections = ChangesetMerger.ApplyChangesetByKey<ADConnectionsConfig, ADConnectionConfigElement, ADConnectionModel>(monitorSharedConfig.ADConnections, nonPrimaryConnectionsChangeset
                , (configurationElement, id, connection) => configurationElement.FillFromModel(connection), null);

            // The primary element follows the merged state, so it is cleared when no primary
            // remains, and rewritten only when the primary changeset actually has changes.
            ADConnectionModel primaryAdConnectionFromChangeset = ChangesetMerger.CollectChanges(Objects, changeset).FirstOrDefault(c => c.IsPrimary);
            if (primaryAdConnectionFromChangeset == null) monitorSharedConfig.PrimaryADConnection = null;
            else if (primaryConnectionChangeset.HasChanges)
            {
                // An existing element is reused and filled in place; a new one is created only
                // when none is stored.
                if (monitorSharedConfig.PrimaryADConnection == null) monitorSharedConfig.PrimaryADConnection = new ADConnectionConfigElement();
                monitorSharedConfig.PrimaryADConnection.FillFromModel(primaryAdConnectionFromChangeset);
            }
        }

        protected override IEnumerable<ADConnectionModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Collection entries are converted without the primary flag, and the separately stored
            // primary is added last through ToModel(true).
            List<ADConnectionModel> items = _monitorSharedConfig(publicConfig).ADConnections.Values.Select(c => c.ToModel()).ToList();
            ADConnectionConfigElement primaryADConnection = _monitorSharedConfig(publicConfig).PrimaryADConnection;
            ADConnectionModel primaryConnectionModel = primaryADConnection?.ToModel(true);
            if (primaryConnectionModel != null)
            {
                items.Add(primaryConnectionModel);
            }
            return items;
        }

        /// <summary>
        /// Names the two legacy properties that FillLegacyConfigurationFromCoreObjects writes.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { "ADConnections", "PrimaryADConnection" };

        /// <summary>
        /// Both properties live on the one shared section, so a single object is returned.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig) => new List<object> { _monitorSharedConfig(publicConfig) };
    }
}
