/*
 * Builds the license restriction table with one row per fallback plan, classes A to F with fixed
 * session limits, and returns it encrypted. The row whose class matches the license type takes the
 * supplied units when they are positive. Every other row keeps its plan default, and
 * GPServersLimit is always 0.
 */
using System;
using System.Collections.Generic;
using License.WS.Shared.DataContracts;

namespace CalnoRix.ZalriVio.Client.LicenseManager
{
    public static class LicenseTableGenerator
    {
        /// <summary>
        /// Table legacy license encrypted
        /// </summary>
        /// <param name="licenseType">The license amount type</param>
        /// <param name="licenseVersion">The license version</param>
        /// <param name="licenseUnits">Concurrent, Named, VMware unit amount.</param>
        /// <returns>The encrypted table</returns>
        public static string GetTableLicenseEncrypted(eLicenseType licenseType, string licenseVersion, int licenseUnits)
        {
            try
            {
                // Any failure, including one from EncryptTable, is rethrown wrapped, with the
                // original kept as the inner exception. Errors from GetTableLicense therefore
                // arrive wrapped twice.
                return GetTableLicense(licenseType, licenseVersion, licenseUnits).EncryptTable();
            }
            catch (Exception _e)
            {
                throw new Exception($"Error during GetTableLicenseEncrypted.", _e);
            }
        }

        private static LicenseTable GetTableLicense(eLicenseType licenseType, string licenseVersion, int licenseUnits)
        {
            try
            {
                if(string.IsNullOrEmpty(licenseVersion))
                {
                    // An empty version gives no table at all.
                    return null;
                }

                LicenseTable licenseTable = new LicenseTable();
                licenseTable.LicenseTableVersion = licenseVersion;
                eLicenseClass licenseClassForNonFallbackPackages = GetLicenseClass(licenseType);

                // Example: Concurrent with 300 units maps to class E, so E's row gets 300. Rows A
                // to D and F keep 5, 100, 250, 500 and int.MaxValue. With 0 units, E keeps 1000.
                foreach (var licensePackage in FallbackPackages)
                {
                    int sessionSocketLimit;
                    if (licenseClassForNonFallbackPackages == licensePackage.ClassType)
                    {
                        sessionSocketLimit = GetLicenseSocketLimit(licensePackage.ClassType, licensePackage.SessionLimit, licenseUnits);
                    }
                    else
                    {
                        sessionSocketLimit = GetLicenseSocketLimit(licensePackage.ClassType, licensePackage.SessionLimit, 0);
                    }
                    LicenseRow licenseRow = new LicenseRow
                    {
                        ClassType = licensePackage.ClassType,
                        SessionsLimit = sessionSocketLimit,
                        GPServersLimit = 0,
                        LicenseFriendlyName = licensePackage.DisplayName
                    };
                    licenseTable.Licenses.Add(licenseRow);
                }
                return licenseTable;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error during GetLicenseTable {licenseType} {licenseVersion}.", ex);
            }
        }
        
        /// <summary>
        /// Concurrent maps to E and NamedUsers to C. Any other type falls back to E.
        /// </summary>
        private static eLicenseClass GetLicenseClass(eLicenseType licenseType)
        {
            switch (licenseType)
            {
                case eLicenseType.Concurrent:
                    return eLicenseClass.E;
                case eLicenseType.NamedUsers:
                    return eLicenseClass.C;
                default:
                    return eLicenseClass.E;
            }
        }

        /// <summary>
        /// A positive additional limit replaces the plan default outright rather than adding to it.
        /// A zero or negative one keeps the default.
        /// </summary>
        private static int GetLicenseSocketLimit(eLicenseClass licenseClassType, int sessionSocketLimitFallback, int additionalLimit)
        {
            if (additionalLimit > 0)
            {
                return additionalLimit;
            }

            return sessionSocketLimitFallback;
        }

        /// <summary>
        /// A new list is built on each access, so changes made to it do not carry over between
        /// calls. Row order in the table follows this list.
        /// </summary>
        private static List<LicensePlan> FallbackPackages
        {
            get
            {
                List<LicensePlan> packages = new List<LicensePlan>()
                {
                    new LicensePlan { ClassType = eLicenseClass.A, SessionLimit = 5, DisplayName = "ZalriVio Basic" },
                    new LicensePlan { ClassType = eLicenseClass.B, SessionLimit = 100, DisplayName = "ZalriVio Pro100" },
                    new LicensePlan { ClassType = eLicenseClass.C, SessionLimit = 250, DisplayName = "ZalriVio SMB" },
                    new LicensePlan { ClassType = eLicenseClass.D, SessionLimit = 500, DisplayName = "ZalriVio Enterprise" },
                    new LicensePlan { ClassType = eLicenseClass.E, SessionLimit = 1000, DisplayName = "ZalriVio Corporate" },
                    //USING MaxValue BECAUSE GOLD IS UNLIMITED BUT WE CANNOT PUT 0.
                    new LicensePlan { ClassType = eLicenseClass.F, SessionLimit = int.MaxValue, DisplayName = "ZalriVio Gold" }
                };
                return packages;
            }
        }

        private class LicensePlan
        {
            public eLicenseClass ClassType { get; set; }
            public int SessionLimit { get; set; }
            public string DisplayName { get; set; }
        }
    }
}
