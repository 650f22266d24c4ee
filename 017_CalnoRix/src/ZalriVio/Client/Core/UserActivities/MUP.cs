/*
 * Builds the audit configuration for template records. The entity is labelled "Template", and
 * eight template fields are registered, each under the label shown in audit details.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;
using CalnoRix.Core.Auditing;

namespace ZalriVio.Client.Core.UserActivities
{
    internal class MUP
    {
        public AuditDetailsBuilderConfig<TemplateModel> TemplatesBuilderConfig()
        {
            var builderCfg = new AuditDetailsBuilderConfig<TemplateModel>()
                .ClearDefaultAuditProperties() // we'll log only those specific properties below
                .WithEntityName("Template")
                .WithCustomAuditProperty(x => x.TemplateId, "Id")
                .WithCustomAuditProperty(x => x.TemplateType, "Type")
                .WithCustomAuditProperty(x => x.FormatType, "Format Type")
                .WithCustomAuditProperty(x => x.Name, "Name")
                .WithCustomAuditProperty(x => x.Subject, "Subject")
                .WithCustomAuditProperty(x => x.Body, "Body")
                .WithCustomAuditProperty(x => x.IsDefault, "Is Default")
                .WithCustomAuditProperty(x => x.MinSupportedVersion, "Min Supported Version")
                ;
            // A new config is created on every call, so each caller gets its own instance and
            // changes to one never reach another.
            return builderCfg;
        }
    }
}
