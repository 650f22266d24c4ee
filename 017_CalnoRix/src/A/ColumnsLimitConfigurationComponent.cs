/*
 * Exposes the column limit settings as keyed core models and translates between them and the
 * ColumnsLimitConfiguration section of the public configuration. Reading maps each value of the
 * section's Columns collection through ToCoreModel. Writing merges a changeset back into Columns
 * by key, filling each legacy element from its model. When validation finds no objects, two
 * default entries are submitted as an added changeset. The descriptor, configuration version,
 * minimum revision and legacy category name are what the base class reads for identification and
 * routing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.PAClient.Configuration;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using FolderTreeSync;

namespace A
{
    /// <summary>
    /// Component for columns limit configuration
    /// </summary>
    internal class ColumnsLimitConfigurationComponent : MultipleObjectsComponent<ColumnsLimitConfigurationItemModel>
    {
        private readonly ModelDescriptor _modelDescriptor;

        public ColumnsLimitConfigurationComponent(IPublicConfiguration publicConfig,
            IConfigurationAdapter<PublicConfiguration> publicAdapter,
            IWriteCoreConfigurationClient coreClient, IJsonSerializer serializer)
            : base(publicConfig, publicAdapter, coreClient, serializer)
        {
            // Built once in the constructor, so ModelDescriptor returns the same instance on every
            // read; Priority is set to IndexSequence.MinIndex.
            _modelDescriptor = new ModelDescriptor
            {
                ModelName = "columns-limit-configuration",
                Priority = IndexSequence.MinIndex,
            };
        }

        public override ModelDescriptor ModelDescriptor => _modelDescriptor;

        public override int ConfigurationVersion => ColumnsLimitConfigurationItemModel.ConfigurationVersion;

        public override async System.Threading.Tasks.Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            //In the first time we are adding the default columns limit configuration
            if (Objects == null || !Objects.Any())
            {
                // Seeding runs only when the collection is null or empty, so if every entry is
                // later removed, the next validation adds both defaults again; the
                // isComponentLoadedFromServiceOnly flag is not consulted.
                var changeset = Changeset<ColumnsLimitConfigurationItemModel>.CreateAdded(GetDefaultColumnsLimit());
                await SubmitChanges(changeset, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
            }
        }

        private IEnumerable<ColumnsLimitConfigurationItemModel> GetDefaultColumnsLimit()
        {
            // Both defaults belong to the Sessions table: LogonDuration with 1800 and
            // SessionLatency with 5000, passed as the third constructor argument.
            return new List<ColumnsLimitConfigurationItemModel>()
            {
                new ColumnsLimitConfigurationItemModel("Sessions", "LogonDuration", 1800),
                new ColumnsLimitConfigurationItemModel("Sessions", "SessionLatency", 5000)
            };
        }

        public override long MinSupportedRevision => 5L;

        /// <summary>
        /// One selector shared by the three legacy methods, so they all read the same section of
        /// the public configuration.
        /// </summary>
        private Func<PublicConfiguration, ColumnsLimitConfiguration> GetColumnsLimitConfiguration => configuration => configuration.ColumnsLimitConfiguration;

        protected override IEnumerable<ColumnsLimitConfigurationItemModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Only the values of the keyed Columns collection are mapped; its keys are not read
            // here.
            return GetColumnsLimitConfiguration(publicConfig).Columns.Values.Select(ColumnsLimitConfigurationExtensions.ToCoreModel);
        }

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ColumnsLimitConfigurationItemModel> changeset)
        {
            var legacyConfig = GetColumnsLimitConfiguration(PublicConfiguration);
            // The collection returned by ApplyChangesetByKey is assigned back to Columns; the
            // callback passed in fills a legacy element from its core model through FillFromModel,
            // and its id argument is not used.
            legacyConfig.Columns = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<ColumnLimitConfigElement>, ColumnLimitConfigElement, ColumnsLimitConfigurationItemModel>(legacyConfig.Columns, changeset, (legacyModel, id, model) => legacyModel.FillFromModel(model));
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object> {GetColumnsLimitConfiguration(publicConfig)};
        }
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // The single legacy category reported for this component.
            return new List<string>
            {
                "ColumnsLimitConfiguration"
            };
        }
    }
}
