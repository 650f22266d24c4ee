using ZalriVio.ConfigurationModels.Models.Templates;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The e-mail templates, one object a template.
    /// </summary>
    public interface ITemplatesComponent : IMultipleObjectsComponent<TemplateModel>
    {
    }
}
