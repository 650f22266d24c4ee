/*
 * Template that is always marked default: it passes isDefault true to TemplateModel and also
 * overrides IsDefault, so it reports true regardless of the base field.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.Templates;

namespace ZalriVio.ConfigurationModels.Models.Template
{
    public class DefaultTemplateModel : TemplateModel
    {
        public DefaultTemplateModel(
            string templateId,
            TemplateType templateType,
            TemplateFormatType formatType,
            string name,
            string subject,
            string body,
            string minSupportedVersion)
            : base(
                templateId,
                templateType,
                formatType,
                name,
                subject,
                body,
                isDefault: true,
                minSupportedVersion)
        {
        }

        public override bool IsDefault => true;
        
        /// <summary>
        /// Exposes TemplateType as its underlying integer value.
        /// </summary>
        public int TemplateTypeInt => (int)this.TemplateType;
    }
}
