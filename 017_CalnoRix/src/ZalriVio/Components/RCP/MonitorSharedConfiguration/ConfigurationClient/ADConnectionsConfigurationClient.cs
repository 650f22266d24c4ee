namespace ZalriVio.Components.RCP.MonitorSharedConfiguration.ConfigurationClient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ZalriVio.ConfigurationModels.Abstractions;
    using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
    using ZalriVio.CoreConfiguration.Client.Contracts.Events.Models;
    using CalnoRix.ZalriVio.Client;
    using CalnoRix.ZalriVio.Client.Interfaces;
    using CalnoRix.ZalriVio.CoreComponents;
    using CalnoRix.Configuration;
    using CalnoRix.Configuration.Communicaton.Models;
    using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
    using FolderTreeSync;

    #if DEBUG

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
    #endif

    class ADConnectionsConfigurationClient : MultipleObjectsComponent<ADConnectionModel>
    {
        private readonly ModelDescriptor modelDescriptor;

        public ADConnectionsConfigurationClient(
            IPublicConfiguration publicConfigurationModel,
            IConfigurationAdapter<PublicConfiguration> configurationAdapter,
            IWriteCoreConfigurationClient configurationService,
            IJsonSerializer jsonSerializer
            ) : base(publicConfigurationModel, configurationAdapter, configurationService, jsonSerializer)
        {
            this.modelDescriptor = new ModelDescriptor
                                   {
                                       ModelName = "monitor-config-ad-connections", Priority = IndexSequence.MinIndex
                                   };
        }

        public override long MinSupportedRevision => 3;

        public override ModelDescriptor ModelDescriptor => this.modelDescriptor;

        public override int ConfigurationVersion => ADConnectionModel.ConfigurationVersion;

        public ADConnectionModel PrimaryAdConnection => this.Objects.FirstOrDefault(x => x.IsPrimary);

        /// <summary>
        ///     This method checks the parameters here and throws an exception in a case it doesn’t match the model rules.
        /// </summary>
        /// <param name="changeset">The local changeset.</param>
        /// <exception cref="ArgumentException">Thrown if <paramref name="changeset" /> doesn't match the model rules.</exception>
        protected override void ValidateBeforeSubmitChanges(Changeset<ADConnectionModel> changeset)
        {
            if (ChangesetMerger.CollectChanges(this.Objects, changeset).Count(x => x.IsPrimary) > 1)
            {
                throw new ArgumentException("Primary AD connection should be single.");
            }
        }

        private Func<PublicConfiguration, MonitorSharedConfig> GetMonitorSharedConfig => x => x.MonitorSharedConfig;

        protected override void FillLegacyConfigurationFromCoreObjects(
            Changeset<ADConnectionModel> changeset)
        {
            MonitorSharedConfig monitorSharedConfig = this.GetMonitorSharedConfig(this.PublicConfiguration);

            Changeset<ADConnectionModel> adConnectionsChangeset = Changeset<ADConnectionModel>.Create(
                changeset.Added
                    .Where(x => !x.IsPrimary)
                    .Concat(
                        changeset.Updated
                            .Where(x => x.Original.IsPrimary && !x.Modified.IsPrimary)
                            .Select(x => x.Modified)),

                changeset.Updated
                    .Where(x => !x.Original.IsPrimary && !x.Modified.IsPrimary),

                changeset.Deleted
                    .Where(x => !x.IsPrimary)
                    .Concat(
                        changeset.Updated
                            .Where(x => !x.Original.IsPrimary && x.Modified.IsPrimary)
                            .Select(x => x.Modified)));

            Changeset<ADConnectionModel> primaryAdChangeset = Changeset<ADConnectionModel>.Create(
                changeset.Added
                    .Where(x => x.IsPrimary)
                    .Concat(
                        changeset.Updated
                            .Where(x => !x.Original.IsPrimary && x.Modified.IsPrimary)
                            .Select(x => x.Modified)),

                changeset.Updated
                    .Where(x => x.Original.IsPrimary && x.Modified.IsPrimary),

                changeset.Deleted
                    .Where(x => x.IsPrimary)
                    .Concat(
                        changeset.Updated
                            .Where(x => x.Original.IsPrimary && !x.Modified.IsPrimary)
                            .Select(x => x.Modified)));

            monitorSharedConfig.ADConnections = monitorSharedConfig.ADConnections.MergeChanges(
                adConnectionsChangeset,
                (original, guid, item) => MonitorSharedConfigExtensions.FillFromModel(original, item));

            ADConnectionModel newPrimaryAdConnection = ChangesetMerger.CollectChanges(this.Objects, changeset).FirstOrDefault(x => x.IsPrimary);

            if (newPrimaryAdConnection is null)
            {
                monitorSharedConfig.PrimaryADConnection = null;
                return;
            }

            if (primaryAdChangeset.HasChanges)
            {
                if (monitorSharedConfig.PrimaryADConnection is null)
                {
                    monitorSharedConfig.PrimaryADConnection = new ADConnectionConfigElement();
                }

                MonitorSharedConfigExtensions.FillFromModel(monitorSharedConfig.PrimaryADConnection, newPrimaryAdConnection);
            }
        }

        protected override IEnumerable<ADConnectionModel> GetModelsFromLegacyConfiguration(
            PublicConfiguration publicConfig)
        {
            List<ADConnectionModel> adConnections = this.GetMonitorSharedConfig(publicConfig)
                                                        .ADConnections.Values.Select(x => x.ToModel(false)).ToList();

            ADConnectionModel primaryConnection = this.GetMonitorSharedConfig(publicConfig).PrimaryADConnection?.ToModel(true);

            if (primaryConnection is { })
            {
                adConnections.Add(primaryConnection);
            }

            return adConnections;
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string>
                   {
                       nameof(MonitorSharedConfig.ADConnections),
                       nameof(MonitorSharedConfig.PrimaryADConnection)
                   };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object> { this.GetMonitorSharedConfig(publicConfig) };
        }
    }
}
