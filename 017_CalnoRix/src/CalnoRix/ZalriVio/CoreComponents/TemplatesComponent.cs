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

        /// <summary>
        /// Revisions of the central service below 4 are treated as unsupported by this component.
        /// </summary>
        public override long MinSupportedRevision => 4;

        protected override void FillLegacyConfigurationFromCoreObjects(Changeset<TemplateModel> changeset)
        {
            var templateConfig = ((Func<PublicConfiguration, EmailTemplateConfiguration>)(x => x.EmailTemplates))(PublicConfiguration);

            // The merged result replaces the Templates collection, so the assignment is required;
            // keyed entries from the change set are filled in place through FillFromModel.
            templateConfig.Templates = ChangesetMerger.ApplyChangesetByKey(
                templateConfig.Templates,
                changeset,
                (configModel, id, tModel) => configModel.FillFromModel(tModel));
        }

        protected override IEnumerable<TemplateModel> GetModelsFromLegacyConfiguration(PublicConfiguration publicConfig)
        {
            // Returns null rather than an empty sequence when EmailTemplates is absent, so callers
            // must handle a null result.
            return publicConfig.EmailTemplates?.Templates.Values.ToCoreModels();
        }

        protected override IEnumerable<string> GetLegacyConfigurationCategories()
        {
            // The single category name must correspond to the object returned by
            // GetLegacyConfigurationObjects.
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


    public static class TemplatesComponentExtension
    {
        public static IReadOnlyCollection<TemplateModel> ToCoreModels(this IEnumerable<UserTemplate> legacyModels)
        {
            // A null input yields null, and a null element maps to a null model inside the list.
            return legacyModels?.Select(x => x.ToCoreModel()).ToList();
        }

        public static TemplateModel ToCoreModel(this UserTemplate legacyConfig)
        {
            // IsDefault is carried over as stored, so a legacy template keeps its
            // default-or-custom mark.
            return legacyConfig == null ? null :
                new TemplateModel(
                    legacyConfig.ID,
                    legacyConfig.TemplateType,
                    legacyConfig.FormatType,
                    legacyConfig.Name,
                    legacyConfig.Subject,
                    legacyConfig.Body,
                    legacyConfig.IsDefault,
                    legacyConfig.MinSupportedVersion
                );
        }

        /// <summary>
        /// Builds a default template from a contract; the id is not taken from the contract.
        /// </summary>
        public static DefaultTemplateModel ToCoreModel(this TemplateObject contract)
        {
            return contract == null ? null :
                new DefaultTemplateModel(
                    Guid.NewGuid().ToString(),
                    contract.TemplateType,
                    contract.FormatType,
                    contract.Name,
                    contract.Subject,
                    contract.Body,
                    contract.MinSupportedVersion
                );
        }

        /// <summary>
        /// Overwrites every field of the legacy entry, including its ID, with the core model's
        /// values.
        /// </summary>
        public static void FillFromModel(this UserTemplate legacyConfig, TemplateModel coreConfig)
        {
            legacyConfig.ID = coreConfig.TemplateId;
            legacyConfig.TemplateType = coreConfig.TemplateType;
            legacyConfig.FormatType = coreConfig.FormatType;
            legacyConfig.Name = coreConfig.Name;
            legacyConfig.Subject = coreConfig.Subject;
            legacyConfig.Body = coreConfig.Body;
            legacyConfig.IsDefault = coreConfig.IsDefault;
            legacyConfig.MinSupportedVersion = coreConfig.MinSupportedVersion;
        }

        public static IEnumerable<UserTemplate> FillLegacyData(this IEnumerable<TemplateModel> coreConfig)
        {
            // Deferred projection: the templates are built only when enumerated, and each
            // enumeration creates new UserTemplate objects.
            return coreConfig.Select(x => new UserTemplate
            {
                ID = x.TemplateId,
                Name = x.Name,
                Subject = x.Subject,
                Body = x.Body,
                IsDefault = x.IsDefault,
                MinSupportedVersion = x.MinSupportedVersion,
            });
        }
    }
}
