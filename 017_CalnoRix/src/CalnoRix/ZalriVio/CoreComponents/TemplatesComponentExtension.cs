using ZalriVio.ConfigurationModels.Models.Template;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.ZalriVio.Incidents.Contracts.Info;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreTemplateType = ZalriVio.Common.Enums.TemplateType;
using CoreTemplateFormatType = ZalriVio.Common.Enums.TemplateFormatType;

namespace CalnoRix.ZalriVio.CoreComponents
{
    // Moved here from TemplatesComponent.cs, whose TemplatesComponent repeats TemplatesComponent.2.cs
    // and is not built; the contract and the core template enums hold the same values.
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
                    (CoreTemplateType)legacyConfig.TemplateType,
                    (CoreTemplateFormatType)legacyConfig.FormatType,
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
                    (CoreTemplateType)contract.TemplateType,
                    (CoreTemplateFormatType)contract.FormatType,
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
            legacyConfig.TemplateType = (TemplateType)coreConfig.TemplateType;
            legacyConfig.FormatType = (TemplateFormatType)coreConfig.FormatType;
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
