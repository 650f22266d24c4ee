/*
 * Defines the contract for tracking session usage per license server by name, and the immutable
 * value holding a usage count with the UTC time it was last refreshed.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources.CitrixLicensing
{
    using System;

    public interface ILicenseUsageService
    {
        void AddLicenseService(string licenseServiceName);

        void RemoveLicenseService(string licenseServiceName);

        bool TryGetLicenseUsage(string licenseServiceName, out LicenseUsage usage);
    }

    public readonly struct LicenseUsage {
        public LicenseUsage(int usageCount, DateTime lastUpdatedUtc)
        {
            UsageCount = usageCount;
            LastUpdatedUtc = lastUpdatedUtc;
        }

        public int UsageCount { get; }

        public DateTime LastUpdatedUtc { get; }
    }
}
