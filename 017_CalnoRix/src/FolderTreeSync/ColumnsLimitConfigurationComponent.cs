/*
 * Keeps per-column limit settings as a keyed multi-object configuration component and mirrors them
 * into the legacy PublicConfiguration. When validation finds no stored limits, it submits two
 * built-in defaults for columns of "Sessions" as an added changeset. Legacy reads turn the values
 * of ColumnsLimitConfiguration.Columns into core models. Changesets are merged back into that same
 * collection by key, and the whole collection is then replaced. ColumnsLimitSelector is the single
 * access path to the legacy section for all of these overrides.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.ColumnsLimitConfiguration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.CoreComponents.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalnoRix.Configuration;

namespace FolderTreeSync
{
    internal class ColumnsLimitConfigurationComponent : MultipleObjectsComponent<ColumnsLimitConfigurationItemModel>,
        IColumnsLimitConfigurationComponent
    {
        /// <summary>
        /// Names the model "columns-limit-configuration" and gives it the lowest priority index,
        /// IndexSequence.MinIndex.
        /// </summary>
        private readonly CalnoRix.Configuration.Communicaton.Models.ModelDescriptor modelDescriptor = new CalnoRix.Configuration.Communicaton.Models.ModelDescriptor { ModelName = "columns-limit-configuration", Priority = IndexSequence.MinIndex };

        public ColumnsLimitConfigurationComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> configurationAdapter, IWriteCoreConfigurationClient writeCoreConfigurationClient, CalnoRix.Configuration.IJsonSerializer jsonSerializer) : base(publicConfiguration, configurationAdapter, writeCoreConfigurationClient, jsonSerializer)
        {
        }

        public override CalnoRix.Configuration.Communicaton.Models.ModelDescriptor ModelDescriptor => modelDescriptor;

        public override int ConfigurationVersion => ColumnsLimitConfigurationItemModel.ConfigurationVersion;

        public override async Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly)
        {
            // The check holds both when Objects is null and when it is empty; if any limit already
            // exists, nothing is added, so the defaults never overwrite stored values.
            if (Objects?.Any() != true)
            {
                var changeset = Changeset<ColumnsLimitConfigurationItemModel>.CreateAdded(GetDefaultColumnLimits());
                await SubmitChanges(changeset, OperationDescriptorForValidateConfiguration).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The two entries pair a table and a column with a limit: LogonDuration at 1800 and
        /// SessionLatency at 5000.
        /// </summary>
        private IEnumerable<ColumnsLimitConfigurationItemModel> GetDefaultColumnLimits()
        {
            return new List<ColumnsLimitConfigurationItemModel>
            {
                new ColumnsLimitConfigurationItemModel("Sessions", "LogonDuration", 1800),

                new ColumnsLimitConfigurationItemModel("Sessions", "SessionLatency", 5000)
            };
        }

        /// <summary>
        /// Revisions below 5 are treated as unsupported by this component.
        /// </summary>
        public override long MinSupportedRevision => 5L;

        private Func<PublicConfiguration, ColumnsLimitConfiguration> ColumnsLimitSelector => configuration => configuration.ColumnsLimitConfiguration;

        /// <summary>
        /// Only the values of the Columns dictionary are converted, through ToCoreModel; its keys
        /// are not used.
        /// </summary>
        protected override IEnumerable<ColumnsLimitConfigurationItemModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            var column = ColumnsLimitSelector(publicConfig).Columns.Values;
            return column.Select(element => element.ToCoreModel());
        }

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<ColumnsLimitConfigurationItemModel> changeset)
        {
            var legacyForDefaultLimits = ColumnsLimitSelector(PublicConfiguration);
            // Each changed model is written into its keyed legacy element through FillFromModel,
            // and the merged collection is assigned back to Columns.
            legacyForDefaultLimits.Columns = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<ColumnLimitConfigElement>, ColumnLimitConfigElement, ColumnsLimitConfigurationItemModel>(legacyForDefaultLimits.Columns, changeset, (element, key, model) => element.FillFromModel(model), null);
        }

        /// <summary>
        /// Returns the single legacy object that this component owns within the public
        /// configuration.
        /// </summary>
        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object>
            {
                ColumnsLimitSelector(publicConfig)
            };
        }

        /// <summary>
        /// Names the one legacy category this component reads and writes, which matches the
        /// property behind ColumnsLimitSelector.
        /// </summary>
        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            return new List<string> { "ColumnsLimitConfiguration" };
        }
    }
}
