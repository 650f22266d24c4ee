/*
 * Read-only contract exposing a license cache object and a license restrictions manager.
 */
using ZalriVio.WCFConnector.Engines;
using CalnoRix.ZalriVio.Client.RestrictionsManager;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public interface ILicenseUsageData
    {
        LicenseCachedObject LicenseCache { get; }
        LicenseRestrictionsManager LicenseRestrictions { get; }
    }
}
