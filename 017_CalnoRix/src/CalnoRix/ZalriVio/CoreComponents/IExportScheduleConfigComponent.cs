using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;

namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The export schedules component, one object a schedule.
    /// </summary>
    public interface IExportScheduleConfigComponent : IMultipleObjectsComponent<ExportScheduleModel>
    {
    }
}
