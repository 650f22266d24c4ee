using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The one set of credentials that scheduled exports write with.
    /// </summary>
    public interface IExportScheduleCredentialsComponent : ISingleObjectComponent<ExportScheduleCredentialsModel>
    {
    }
}
