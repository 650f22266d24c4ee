/*
 * Installs monitors on given computers under a cancellation token, then adds statuses to
 * configuration; Install's output type is exactly what AddMonitorsToConfiguration takes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Query;

namespace paConsole.UI.ElvaVelMonitor
{
    public interface IMonitorServiceController
    {
        IEnumerable<MonitorInstallationStatus> Install(IEnumerable<ResultMachineInfo> computers, MonitorInstallParams installParams, CancellationToken cancel);
        Task AddMonitorsToConfiguration(IEnumerable<MonitorInstallationStatus> monitorsToAdd);
    }
} 
