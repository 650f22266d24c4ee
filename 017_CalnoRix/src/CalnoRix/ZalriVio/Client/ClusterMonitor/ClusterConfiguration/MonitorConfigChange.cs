using ZalriVio.ConfigurationModels.Models.MonitorClients;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration
{
    /// <summary>
    /// One setting of a monitor that changed: the monitor as it is now and the value it had.
    /// </summary>
    public class MonitorConfigChange<T>
    {
        public MonitorConfigChange(MonitorClientModel monitor, T oldValue)
        {
            Monitor = monitor;
            OldValue = oldValue;
        }

        public MonitorClientModel Monitor { get; }

        public T OldValue { get; }
    }
}
