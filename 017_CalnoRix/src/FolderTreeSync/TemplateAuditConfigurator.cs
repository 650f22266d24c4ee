/*
 * Builds an audit configuration for template models on each call, clearing the default audit
 * properties, naming the entity "Template" and mapping eight of its properties to readable labels.
 */
using ZalriVio.Auditing.Models;
using ZalriVio.ConfigurationModels.Models.Templates;

namespace FolderTreeSync
{
	internal class TemplateAuditConfigurator
	{
		public AuditDetailsBuilderConfig<TemplateModel> CreateTemplateAuditConfig()
		{
			// The strings in each custom property, such as "Format Type", are display labels
			// passed alongside the property selector, so they can differ from the property names.
			return new AuditDetailsBuilderConfig<TemplateModel>()
                    .ClearDefaultAuditProperties()
                    .WithEntityName("Template")
                    .WithCustomAuditProperty(e => e.TemplateId, "Id")
                    .WithCustomAuditProperty(e => e.TemplateType, "Type")
                    .WithCustomAuditProperty(e => e.FormatType, "Format Type")
                    .WithCustomAuditProperty(e => e.Name, "Name")
                    .WithCustomAuditProperty(e => e.Subject, "Subject")
                    .WithCustomAuditProperty(e => e.Body, "Body")
                    .WithCustomAuditProperty(e => e.IsDefault, "Is Default")
                    .WithCustomAuditProperty(e => e.MinSupportedVersion, "Min Supported Version");
		}
	}
}
