/*
 * Declares the licensing performance counters under one category. Each property is marked
 * PerformanceCounter and returns a PerformanceCounterAdapter. The counters cover connected
 * machines by kind, sessions by kind, hosts, VMs, and the cloud, NetScaler, Linux and unmanaged VM
 * counts that the license cache also tracks.
 */
using CalnoRix.Perf.Reporting;
using CalnoRix.Perf.Reporting.Reflection;

namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    [PerformanceCounterCategory("CalnoRix ZalriVio Licensing")]
    public interface ILicensingPerformance
    {
        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedWorkstation { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedTerminalServer { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedGeneralPurposeServer { get; }
        /// <summary>
        /// A total that sits beside the per-kind workstation, terminal server and general-purpose
        /// server counters.
        /// </summary>
        [PerformanceCounter]
        PerformanceCounterAdapter TotalConnectedMachines { get; }
        /// <summary>
        /// User and system session counters match the two values of eSessionType.
        /// </summary>
        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedUserSessions { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter ConnectedSystemSessions { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter TerminalServerSessions { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter TotalHosts { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter TotalVMs { get; }
        /// <summary>
        /// XenDesktop and Horizon sessions are counted separately from the user and system session
        /// counters.
        /// </summary>
        [PerformanceCounter]
        PerformanceCounterAdapter XDSessions { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter HorizonSessions { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter CloudInstances { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter NetScalers { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter LinuxComputers { get; }
        [PerformanceCounter]
        PerformanceCounterAdapter UnManagedVMs { get; }
    }
}
