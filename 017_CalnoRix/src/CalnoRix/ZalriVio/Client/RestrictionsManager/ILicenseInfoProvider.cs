/*
 * Monitoring flags are bool?, so callers must handle null as well as true and false.
 */
namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    public interface ILicenseInfoProvider
    {
        bool? IsActiveAppMonitoringEnabled { get; }
        bool? IsBrowserUrlMonitoringEnabled { get; }
    }
}
