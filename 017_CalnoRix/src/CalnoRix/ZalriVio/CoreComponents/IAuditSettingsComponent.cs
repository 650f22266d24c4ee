using ZalriVio.ConfigurationModels.Models.AuditSettings;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The audit settings: where audit entries go (cloud, syslog) and how they are collected.
    /// </summary>
    public interface IAuditSettingsComponent : ISingleObjectComponent<AuditSettingsModel>
    {
    }
}
