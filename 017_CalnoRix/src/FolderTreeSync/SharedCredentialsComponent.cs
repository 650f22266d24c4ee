/*
 * Maps credential models between the core configuration and two legacy lists in
 * PublicConfiguration: SharedCredentials.SharedCredentials holds items with IsShared set, and
 * MonitorSharedConfig.Credentials holds those without. Reading merges both lists into one model
 * sequence. Writing splits an incoming changeset by IsShared and applies each half to its own
 * list. The MultipleObjectsComponent base supplies the PublicConfiguration property and the
 * _objects cache that GetLastUpdateMonitorCredentials reads.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using System.Collections.Generic;
using System.Linq;

namespace FolderTreeSync
{
    internal class SharedCredentialsComponent : MultipleObjectsComponent<SharedCredentialsItemModel>, ISharedCredentialsComponent
    {
        private readonly ModelDescriptor _modelDescriptor = new ModelDescriptor
        {
            ModelName = "shared-credentials",
            Priority = IndexSequence.ExtendedTotal
        };

        public SharedCredentialsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer serializer) : base(publicConfiguration, configurationAdapter, coreConfigurationClient, serializer) { }

        public override long MinSupportedRevision => 3;

        protected override IEnumerable<SharedCredentialsItemModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var sharedCredentials = publicConfig.SharedCredentials.SharedCredentials.ToModel();
            var credentials = publicConfig.MonitorSharedConfig.Credentials.ToModel();

            // Union keeps the first of any items that KeyedModelComparer deems equal, so a
            // shared-credentials entry hides a matching monitor credential.
            return sharedCredentials.Union(credentials, new KeyedModelComparer<SharedCredentialsItemModel>());
        }

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<SharedCredentialsItemModel> changeset)
        {
            // This is the non-shared half, bound for the monitor list. An update that turns
            // IsShared off counts as an add here, and one that turns it on counts as a delete, so
            // the item moves between lists. For example, Original.IsShared true with
            // Modified.IsShared false lands in added here and in deleted of credsChangeset.
            var deletedAndAddedChanges = Changeset<SharedCredentialsItemModel>.Create( 
                added: changeset.Added.Where(a => !a.IsShared)
                .Concat(
                    changeset.Updated.Where(u => u.Original.IsShared && !u.Modified.IsShared).Select(u => u.Modified)
                ),
                updated: changeset.Updated.Where(u => u.Original.IsShared == u.Modified.IsShared && !u.Modified.IsShared),
                deleted: changeset.Deleted.Where(d => !d.IsShared)
                .Concat(
                    changeset.Updated.Where(u => !u.Original.IsShared && u.Modified.IsShared).Select(u => u.Modified)
                )
             );
            // This mirrors the split above for the shared list; an update that keeps IsShared true
            // stays an update.
            var credsChangeset = Changeset<SharedCredentialsItemModel>.Create(
                added: changeset.Added.Where(a => a.IsShared)
                .Concat(
                    changeset.Updated.Where(u => !u.Original.IsShared && u.Modified.IsShared).Select(u => u.Modified)
                    ),
                updated: changeset.Updated.Where(u => u.Original.IsShared == u.Modified.IsShared && u.Modified.IsShared),
                deleted:  changeset.Deleted.Where(d => d.IsShared)
                .Concat(
                    changeset.Updated.Where(u => u.Original.IsShared && !u.Modified.IsShared).Select(u => u.Modified)
                    )
            );

            // Each list is rebuilt by ApplyChangesetByKey, which fills entries through
            // FillFromModel. Deletes for a moved item pass the Modified model, not Original.
            PublicConfiguration.SharedCredentials.SharedCredentials = PublicConfiguration.SharedCredentials.SharedCredentials
                .ApplyChangesetByKey(credsChangeset, (c, d, m) => c.FillFromModel(m), null);


            PublicConfiguration.MonitorSharedConfig.Credentials = PublicConfiguration.MonitorSharedConfig.Credentials
                .ApplyChangesetByKey(deletedAndAddedChanges, (c, d, m) => c.FillFromModel(m), null);
        }

        /// <summary>
        /// These objects and the category names on the next line share one order, shared list
        /// first.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig) => new List<object> { publicConfig.SharedCredentials, publicConfig.MonitorSharedConfig };
        protected override IEnumerable<string> GetLegacyConfigurationCategories() => new List<string> { "SharedCredentials", "Credentials" };

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => SharedCredentialsItemModel.ConfigurationVersion;

        /// <summary>Gets the timestamp of the last updated in monitor's shared credentials.</summary>
        public long GetLastUpdateMonitorCredentials()
        {
            var objs = _objects?.Values;
            if (objs != null && objs.Any(o => !o.IsShared))
            {
                // Only non-shared items count. It returns 0 when the cache is null or holds none
                // of them, which also keeps Max off an empty sequence, where it would throw.
                return objs.Where(o => !o.IsShared).Max(o => o.TimeStamp);
            }

            return 0;
        }
    }
}
