/*
 * Reads and stores MonitorMetadata, saves a primary domain identity and an installing account
 * Guid, and returns the local host FQDN. Two small enums sit beside it.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Login
{
    public interface IMonitorMetadataProvider
    {
        MonitorMetadata GetMetadata();
        void SetServiceMonitorInfo(MonitorMetadata info);
        void SavePrimaryDomainIdentity(string domainName);
        void SaveIntallingAccountId(Guid accountId);
        string GetLocalhostFQDN();
    }

    /// <summary>
    /// Three choices for an existing configuration; UseExisting is the default value 0.
    /// </summary>
    public enum OverrideConfig
    {
        UseExisting,
        StartBlank,
        OverrideConfig
    }

    public enum PreviousPage
    {
        CheckForNewVersion,
        SelectOrganization
    }
}
