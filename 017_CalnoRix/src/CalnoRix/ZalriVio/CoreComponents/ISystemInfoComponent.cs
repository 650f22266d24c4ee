using ZalriVio.ConfigurationModels.Models.SystemInfo;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The configuration's system information (its revision and the like), a single object.
    /// </summary>
    public interface ISystemInfoComponent : ISingleObjectComponent<SystemInfoModel>
    {
    }
}
