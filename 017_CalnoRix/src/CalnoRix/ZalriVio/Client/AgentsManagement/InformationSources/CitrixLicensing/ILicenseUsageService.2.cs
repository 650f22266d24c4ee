/*
 * Registers and removes license service names by string, and reads a LicenseUsage for one name
 * through a try-pattern. The try-pattern returns false when no usage is available.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing
{
    public interface ILicenseUsageService
    {
        void AddLicenseService(string licenseServiceName);
        void RemoveLicenseService(string licenseServiceName);
        /// <summary>
        /// Because usage is an out parameter, the implementation assigns it on every return, but
        /// callers should read it only after a true result.
        /// </summary>
        bool TryGetLicenseUsage(string licenseServiceName, out LicenseUsage usage);
    }
}
