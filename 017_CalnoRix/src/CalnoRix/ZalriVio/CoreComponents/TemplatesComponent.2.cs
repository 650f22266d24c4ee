/*
 * Keeps core template models and the legacy email template configuration in step, in both
 * directions. Core changesets are merged into the legacy template collection by key, and legacy
 * templates are converted back into core models. Both paths reach the legacy data through the
 * EmailTemplates property of the public configuration. The category name and the returned legacy
 * object describe which legacy configuration this component reads and writes.
 */
using System;
using System.Collections.Generic;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using FolderTreeSync;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// Component that maintains the templates object.
    /// </summary>
    public class TemplatesComponent : MultipleObjectsComponent<TemplateModel>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesComponent" /> class.
        /// </summary>
        /// <param name="publicConfiguration">Reference to the public configuration maintained by the Core.</param>
        /// <param name="legacyConfigurationAdapter">Adapter fo the legacy configuration.</param>
        /// <param name="coreConfigurationClient">Client for writing Core config objects.</param>
        /// <param name="jsonSerializer">Json serializer.</param>
        public TemplatesComponent(IPublicConfiguration publicConfiguration, IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter, IWriteCoreConfigurationClient coreConfigurationClient, IJsonSerializer jsonSerializer)
            : base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
            ModelDescriptor = new ModelDescriptor
            {
                ModelName = ModuleNames.Templates,
                Priority = IndexSequence.MinIndex
            };
        }
        /// <summary>
        /// The earliest Rev this component supports.
        /// </summary>
        public override long MinSupportedRevision => 4;
        #endregion

        #region ILegacyConfigurationProvider implementation
        /// <summary>
        /// Single selector for the legacy template configuration, shared by the changeset write
        /// path and by GetLegacyConfigurationObjects.
        /// </summary>
        private Func<PublicConfiguration, EmailTemplateConfiguration> MapFromConfiguration => p => p.EmailTemplates;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<TemplateModel> changeset)
        {
            var templateConfig = MapFromConfiguration(PublicConfiguration);

            // The collection returned by ApplyChangesetByKey is assigned back to Templates. Legacy
            // entries matched by key are filled from their core model through FillFromModel, and
            // the lambda's second argument is not used.
            templateConfig.Templates = ChangesetMerger.ApplyChangesetByKey<KeyedConfigurationCollection<global::CalnoRix.ZalriVio.Incidents.Contracts.Info.UserTemplate>, global::CalnoRix.ZalriVio.Incidents.Contracts.Info.UserTemplate, TemplateModel>(templateConfig.Templates, changeset, (legacyModel, _, coreModel) => legacyModel.FillFromModel(coreModel));
        }

        protected override IEnumerable<TemplateModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Reads the same property that MapFromConfiguration selects.
            var templatesConfig = publicConfig.EmailTemplates;

            // If EmailTemplates is null, the null-conditional makes this return null rather than
            // an empty sequence.
            return templatesConfig?.Templates.Values.ToCoreModels();
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // Name of the legacy configuration category this component consumes.
            return new List<string>() { "EmailTemplateConfiguration" };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            var templateConfig = MapFromConfiguration(publicConfig);

            // The whole template configuration is returned as the single legacy object, not its
            // individual templates.
            return new List<object>() { templateConfig };
        }
        #endregion

        #region IConfigurationComponent
        /// <summary>
        /// The model descriptor for the component models.
        /// </summary>
        public override ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Taken from the model type, so this version follows TemplateModel and is not a number
        /// kept in this class.
        /// </summary>
        public override int ConfigurationVersion => TemplateModel.ConfigurationVersion;
        #endregion
    }
}
