/*
 * Turns a license query response into a license-usage object by copying its license info and its
 * per-type maximum counts (GP servers, TS sessions, workstations, cloud instances, NetScalers,
 * Linux computers, unmanaged stations). The public and private response types are both accepted,
 * and each constructor copies the same eight values. A null response throws ArgumentException.
 */
using System;
using UserManagement.DataContracts;
using CalnoRix.UMPrivateCloud.Lib.Data;

namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    /// <summary>
    /// Holds the number of used concurrent licences per type
    /// </summary>
    public class LicenseUsageInfo : QueryLicenseResponse
    {
        /// <summary>
        /// Leaves every inherited value at its default, for callers that fill the fields
        /// themselves.
        /// </summary>
        public LicenseUsageInfo() { }

        public LicenseUsageInfo(QueryLicenseResponse res)
        {
            if (res == null)
            {
                throw new ArgumentException("Invalid license info structure. Parameter is null.");
            }
            this.LicenseInfo = res.LicenseInfo;
            this.MaxGPServers = res.MaxGPServers;
            this.MaxTSSessions = res.MaxTSSessions;
            this.MaxWokStations = res.MaxWokStations;
            this.MaxCloudInstances = res.MaxCloudInstances;
            this.MaxNetScalers = res.MaxNetScalers;
            this.MaxLinuxComputers = res.MaxLinuxComputers;
            this.MaxUnMangedStations = res.MaxUnMangedStations;
        }

        /// <summary>
        /// Must copy the same fields as the constructor above, so a field added to one should be
        /// added to the other.
        /// </summary>
        public LicenseUsageInfo(PrivateQueryLicenseResponse res)
        {
            if (res == null)
            {
                throw new ArgumentException("Invalid license info structure. Parameter is null.");
            }
            this.LicenseInfo = res.LicenseInfo;
            this.MaxGPServers = res.MaxGPServers;
            this.MaxTSSessions = res.MaxTSSessions;
            this.MaxWokStations = res.MaxWokStations;
            this.MaxCloudInstances = res.MaxCloudInstances;
            this.MaxNetScalers = res.MaxNetScalers;
            this.MaxLinuxComputers = res.MaxLinuxComputers;
            this.MaxUnMangedStations = res.MaxUnMangedStations;
        }
    }
}
