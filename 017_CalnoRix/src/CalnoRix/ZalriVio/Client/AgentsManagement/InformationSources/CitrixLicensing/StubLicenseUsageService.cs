/*
 * A no-op implementation of the license usage contract: registration calls are ignored and every
 * lookup reports no data with a default usage value.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing
{
    public class StubLicenseUsageService : ILicenseUsageService
    {
        public void AddLicenseService(string licenseServiceName)
        {
        }

        public void RemoveLicenseService(string licenseServiceName)
        {
        }

        public bool TryGetLicenseUsage(string licenseServiceName, out LicenseUsage usage)
        {
            usage = default;
            return false;
        }
    }
}
