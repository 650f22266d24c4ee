/*
 * Declares a two-state health enum, a bit-flag error set and an ordered health scale.
 */
using System;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    public enum eAutomatedActionHealth
    {
        Healthy,
        Unhealthy
    }

    /// <summary>
    /// Flags combine bitwise; for example 0x2 | 0x4 = 0x6 holds both configuration and login
    /// errors, and None is 0.
    /// </summary>
    [Flags]
    public enum eMonitorErrors
    {
        None = 0,
        HasProxyError = 0x1,
        HasConfigurationError = 0x2,
        HasLoginError = 0x4,
        HasAdvancedLoginModeError = 0x8,
        HasMasterError = 0x10,
        HasJoinToClusterError = 0x20,
        HasSMTPError = 0x40,
        HasExportScheduleError = 0x80,
        HasCertificateError = 0x100,
        HasMonitorAuthenticationKey = 0x200
    }

   
    public enum eMonitorHealth
    {
        Failed = 0,
        Critical = 1,
        Degraded = 2,
        LowImpact = 3,
        Healthy = 4
    }
}
