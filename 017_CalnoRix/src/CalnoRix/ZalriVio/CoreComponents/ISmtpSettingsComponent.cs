using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The mail servers of the monitors' sites, looked up by key.
    /// </summary>
    public interface ISmtpSettingsComponent : IMultipleObjectsComponent<SMTPSettingsModel>
    {
    }
}
