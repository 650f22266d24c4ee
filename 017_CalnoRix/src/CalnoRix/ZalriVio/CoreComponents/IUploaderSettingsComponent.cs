using ZalriVio.ConfigurationModels.Models.UploaderSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The uploader settings.
    /// </summary>
    public interface IUploaderSettingsComponent : ISingleObjectComponent<UploaderSettingsModel>
    {
    }
}
