/*
 * Maps email templates between the legacy public configuration and core template models. The base
 * component calls these overrides. Core changesets are merged by key into the legacy template
 * collection. Legacy templates are turned back into core models for the reverse direction.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Models.Template;
using ZalriVio.ConfigurationModels.Models.Templates;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class TemplatesComponent : MultipleObjectsComponent<TemplateModel>, ITemplatesComponent
    {
        private readonly ModelDescriptor templateModelDescriptor = new ModelDescriptor()
        {
            ModelName = ModuleNames.Templates,
            Priority = IndexSequence.MinIndex
        };

        public TemplatesComponent(IPublicConfiguration publicConfiguration,
            IConfigurationAdapter<PublicConfiguration> legacyConfigurationAdapter,
            IWriteCoreConfigurationClient coreConfigurationClient,
            IJsonSerializer jsonSerializer) :
            base(publicConfiguration, legacyConfigurationAdapter, coreConfigurationClient, jsonSerializer)
        {
        }

        public override long MinSupportedRevision => 4;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<TemplateModel> changeset)
        {
            // Reads the EmailTemplates section of the shared PublicConfiguration through an
            // immediately invoked lambda, which gives the same result as reading the property
            // directly.
            var templateConfig = ((Func<PublicConfiguration, EmailTemplateConfiguration>)(x => x.EmailTemplates))(PublicConfiguration);

            // Replaces the Templates collection with the merged result; each changed entry has its
            // configuration model filled from the matching TemplateModel by FillFromModel.
            templateConfig.Templates = ChangesetMerger.ApplyChangesetByKey(
                templateConfig.Templates,
                changeset,
                (configModel, id, tModel) => configModel.FillFromModel(tModel));
        }

        protected override IEnumerable<TemplateModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Yields null rather than an empty sequence when EmailTemplates is absent; a present
            // section with a null Templates would still throw.
            return publicConfig.EmailTemplates?.Templates.Values.ToCoreModels();
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // Lists one category, named after the EmailTemplateConfiguration type, which is the
            // type of the single object GetLegacyConfigurationObjects returns.
            return new List<string>()
            {
                nameof(EmailTemplateConfiguration)
            };
        }

        protected override IEnumerable<object> GetLegacyConfigurationObjects(PublicConfiguration publicConfig)
        {
            return new List<object>()
            {
                ((Func<PublicConfiguration, EmailTemplateConfiguration>)(x => x.EmailTemplates))(publicConfig)
            };
        }

        public override ModelDescriptor ModelDescriptor => templateModelDescriptor;
        public override int ConfigurationVersion => TemplateModel.ConfigurationVersion;
    }
}
