/*
 * Monitor logon state: a settable status, retry and offline-file flags, a read-only errors buffer
 * and per-domain invalidation. WhenRetryLoginCalled registers an Action, and TraceLogin raises
 * string messages.
 */
using System;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.SessionProviders
{
    public interface IMonitorLogonController
    {
        eMonitorStatus MonitorStatus { get; set; }
        bool AllowRetryLogin { get; set; }
        bool IsOfflineFileRequired { get; set; }
        MonitorErrorsBuffer MonitorErrorsBuffer { get; }
        void InvalidateEnvironmentInfo(string domainName);
        void WhenRetryLoginCalled(Action action);
        void RetryLogin();
        event Action<string> TraceLogin;
    }
}
