/*
 * Three events cover configuration load and client addition and removal. Two entry points handle
 * configuration load and an incidents service response flagged by isMonitor.
 */
using System;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    public interface IMonitorUIManager
    {
        event EventHandler MonitorConfigurationLoaded;
        event EventHandler<MonitorClientAddedEventArgs> MonitorClientAdded;
        event EventHandler<MonitorClientRemovedEventArgs> MonitorClientRemoved;

        void OnConfigurationLoaded();
        void OnIncidentsServiceResponse(bool isMonitor);
    }
}
