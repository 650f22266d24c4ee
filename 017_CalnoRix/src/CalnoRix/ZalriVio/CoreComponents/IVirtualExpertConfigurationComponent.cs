using ZalriVio.ConfigurationModels.Models.VirtualExpertConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The virtual expert settings.
    /// </summary>
    public interface IVirtualExpertConfigurationComponent : ISingleObjectComponent<VirtualExpertConfigurationModel>
    {
    }
}
