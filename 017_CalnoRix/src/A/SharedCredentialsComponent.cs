/*
 * Maps shared-credential models to and from the legacy public configuration, where they are stored
 * in two collections: shared credentials and monitor credentials. Reading merges both collections
 * into one model sequence. Writing splits an incoming changeset by each item's IsShared flag into
 * one changeset per collection, so an item whose flag flipped is deleted from one collection and
 * added to the other. GetLastUpdateMonitorCredentials scans the cached objects for the newest
 * non-shared timestamp.
 */
using log4net;
using CalnoRix.ZalriVio.BaseCore;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Extensions;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using CalnoRix.Configuration;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.SharedCredentials;

namespace A
{
    /// <summary>
    /// Handles client-side shared credentials configuration logic
    /// </summary>
    internal class SharedCredentialsComponent : MultipleObjectsComponent<SharedCredentialsItemModel>
    {
        public SharedCredentialsComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            // Assigned here because the ModelDescriptor override below has only a getter; the
            // model name is also attached to error reports raised by the base class.
            ModelDescriptor = new CalnoRix.Configuration.Communicaton.Models.ModelDescriptor { ModelName = "shared-credentials", Priority = CoreComponentsPriority.SharedCredentials };
        }

        public override long MinSupportedRevision => 3;

        protected override IEnumerable<SharedCredentialsItemModel> GetModelsFromLegacyConfiguration(
            PublicConfiguration publicConfig)
        {
            var shredCredentialsModels = publicConfig.SharedCredentials.SharedCredentials.ToModel();
            var monitorCredentialsModels = publicConfig.MonitorSharedConfig.Credentials.ToModel();

            // Union drops items the comparer treats as equal and keeps the first occurrence, so
            // when an item appears in both collections the shared-credentials copy wins.
            return shredCredentialsModels.Union(monitorCredentialsModels, new LambdaComparer<SharedCredentialsItemModel>());
        }

        protected override void FillLegacyConfigurationFromCoreObjects(
            ZalriVio.ConfigurationModels.Abstractions.Changeset<SharedCredentialsItemModel> changeset)
        {
            // Shared side: added holds new shared items plus updates that became shared; updated
            // holds items shared both before and after; deleted holds removed shared items plus
            // updates that stopped being shared. For example, an item going from IsShared true to
            // false lands in deleted here and in added in the monitor changeset.
            var sharedChangeset = ZalriVio.ConfigurationModels.Abstractions.Changeset<SharedCredentialsItemModel>.Create(
                changeset.Added.Where(item => item.IsShared)
                    .Concat(changeset.Updated.Where(update => !update.Original.IsShared && update.Modified.IsShared).Select(update => update.Modified)),
                changeset.Updated.Where(update => update.Original.IsShared == update.Modified.IsShared && update.Modified.IsShared),
                changeset.Deleted.Where(item => item.IsShared)
                    .Concat(changeset.Updated.Where(update => update.Original.IsShared && !update.Modified.IsShared).Select(update => update.Modified)));

            // Mirror of the shared changeset with the flag tests inverted, so each flipped update
            // appears exactly once on each side.
            var monitorChangeset = ZalriVio.ConfigurationModels.Abstractions.Changeset<SharedCredentialsItemModel>.Create(
                changeset.Added.Where(item => !item.IsShared)
                    .Concat(changeset.Updated.Where(update => update.Original.IsShared && !update.Modified.IsShared).Select(update => update.Modified)),
                changeset.Updated.Where(update => update.Original.IsShared == update.Modified.IsShared && !update.Modified.IsShared),
                changeset.Deleted.Where(item => !item.IsShared)
                    .Concat(changeset.Updated.Where(update => !update.Original.IsShared && update.Modified.IsShared).Select(update => update.Modified)));

            // ApplyChangesTo returns the collection, which is assigned back; the element is filled
            // from the model and the lambda's middle argument is ignored.
            PublicConfiguration.SharedCredentials.SharedCredentials = PublicConfiguration.SharedCredentials.SharedCredentials.ApplyChangesTo<SharedCredentialConfigCollection, SharedCredentialConfigElement, SharedCredentialsItemModel>(
                sharedChangeset,
                (m, _, v) => m.FillFromModel(v));

            PublicConfiguration.MonitorSharedConfig.Credentials = PublicConfiguration.MonitorSharedConfig.Credentials.ApplyChangesTo<CredentialsConfig, CredentialConfigElement, SharedCredentialsItemModel>(
                monitorChangeset,
                (m, _, v) => m.FillFromModel(v));
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            // Both legacy sections are returned because any model may live in either one.
            return new List<object> { publicConfig.SharedCredentials, publicConfig.MonitorSharedConfig };
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "SharedCredentials", "Credentials" };
        }

        public override CalnoRix.Configuration.Communicaton.Models.ModelDescriptor ModelDescriptor { get; }
        public override int ConfigurationVersion => SharedCredentialsItemModel.ConfigurationVersion;

        public long GetLastUpdateMonitorCredentials()
        {
            // _objects may be null before any objects are loaded, hence the null-conditional
            // access.
            var objects = _objects?.Values;

            // The Any check is needed because Max on an empty sequence throws; for non-shared
            // timestamps 5 and 9 the result is 9, and with none the result is 0.
            if (objects != null && objects.Any(x => !x.IsShared))
            {
                return objects.Where(x => !x.IsShared).Max(x => x.TimeStamp);
            }

            return 0;
        }
    }
}
