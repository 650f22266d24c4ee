using ZalriVio.ConfigurationModels.Models.CopBackupAndZipConfiguration;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The backup and zip settings of the collected data.
    /// </summary>
    public interface ICopBackupAndZipConfigurationComponent : ISingleObjectComponent<CopBackupAndZipConfigurationModel>
    {
    }
}
