/*
 * Combines the license limits from either a public or a private license query response into one
 * object of the public response type. Both copying constructors reject null and copy LicenseInfo
 * along with the same seven maximum counts.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Controls;
using UserManagement.DataContracts;
using System.ServiceModel;
using UserManagement.Proxy;
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using ZalriVio.Auditing.Domain.Model;
using ZalriVio.Auditing.Client.Wrappers;
using Grpc.Core;
using CalnoRix.Configuration.Security;
using Logger = paCommon.Core.Loggers.Logger;

namespace CalnoRix.ZalriVio.Client.Interfaces.Data
{
    public class LicenseUsageInfo : QueryLicenseResponse
    {
        public LicenseUsageInfo()
        {
        }

        public LicenseUsageInfo(QueryLicenseResponse res)
        {
            // This throws ArgumentException, not ArgumentNullException, so a handler that catches
            // only ArgumentNullException will not catch it.
            if (res == null)
                throw new ArgumentException("Invalid license info structure. Parameter is null.");

            LicenseInfo = res.LicenseInfo;

            MaxGPServers = res.MaxGPServers;
            MaxTSSessions = res.MaxTSSessions;
            MaxWokStations = res.MaxWokStations;
            MaxCloudInstances = res.MaxCloudInstances;
            MaxNetScalers = res.MaxNetScalers;
            MaxLinuxComputers = res.MaxLinuxComputers;
            MaxUnMangedStations = res.MaxUnMangedStations;
        }

        /// <summary>
        /// Copies the same fields as the constructor above, and any field added to one must be
        /// added to the other.
        /// </summary>
        public LicenseUsageInfo(PrivateQueryLicenseResponse res) : base()
        {
            if (res == null)
                throw new ArgumentException("Invalid license info structure. Parameter is null.");

            LicenseInfo = res.LicenseInfo;

            MaxGPServers = res.MaxGPServers;
            MaxTSSessions = res.MaxTSSessions;
            MaxWokStations = res.MaxWokStations;
            MaxCloudInstances = res.MaxCloudInstances;
            MaxNetScalers = res.MaxNetScalers;
            MaxLinuxComputers = res.MaxLinuxComputers;
            MaxUnMangedStations = res.MaxUnMangedStations;
        }
    }
}
