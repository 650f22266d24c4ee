/*
 * Converts a DEX license record into a LicenseInfo, and only active records are converted. The
 * amount type picks three things: the license class, the type passed to LicenseTableGenerator for
 * the encrypted restriction table, and which units field receives the amount. Coefficients and
 * flags come from the record's feature list, matched by id without regard to case. The parsed
 * expiry date drives the trial, expired and remaining-days values, and many other fields are fixed
 * constants.
 */
using paClient.Core.Artifactory.DexManagement;
using System;
using License.WS.Shared.DataContracts;
using UserManagement.CheckInData;


namespace CalnoRix.ZalriVio.Client.LicenseManager
{
    public class DexToADLicenseConverter
    {

        /// <summary>
        /// Default value Managed Server Coefficient
        /// </summary>
        public int DEFAULT_MANAGED_SERVER_COEFFICIENT = 5;

        /// <summary>
        /// Returns null for a null record or for any status other than "active" in any letter case.
        /// Callers therefore get null, not a free license.
        /// </summary>
        public LicenseInfo ConvertDexLicense(DexLicenseData dexLicenseData)
        {
            if (dexLicenseData == null || !dexLicenseData.Status.Equals("active", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            var isDexNamedLicense = IsDexNamedLicense(dexLicenseData);
            // Named maps to class "C", and every other amount type maps to "E".
            var licenseClass = ResolveLicenseClass(isDexNamedLicense);

            // VMWARE and unknown amount types resolve to Concurrent here.
            var licenseType = GetLicenseTypeByAmountType(dexLicenseData);
            // The same string is stored as LicenseVersion and used as the table version.
            // GetTableLicense returns no table for an empty version.
            var licenseVersion = "33.0.0.0";
            const int licenseRestrictionVersion = 1;

            var dexLicenseAmount = dexLicenseData.Amount;
            // Missing or unparsable dates become DateTime.MaxValue, which never counts as expired
            // and gives zero remaining days.
            var expirationTime = ParseExpirationDate(dexLicenseData.ExpireDate);
            var isLicenseExpired = expirationTime <= DateTime.UtcNow;
            // Non-trial licenses get DateTime.MinValue here and a zero trial period below.
            var trialExpiration = IsDexTrialLicense(dexLicenseData) ? expirationTime : DateTime.MinValue;

            var licenseTable = LicenseTableGenerator.GetTableLicenseEncrypted(licenseType, licenseVersion, dexLicenseAmount);

            // Exactly one of LicenseUnits, VMwareLicenseUnits and NamedUserUnits receives the
            // amount, chosen by amount type, while Quantity always carries it. Any other amount
            // type leaves all three at zero. Feature ids do not always match property names:
            // ManagedVMSCoefficient reads "ManagedWSCoefficient", and VMCoefficient reads
            // "UnmanagedVMCoefficient". Absent features give 0 or false. LicenseClassIfNotGetFree
            // names the free class only once the expiry has passed.
            return new LicenseInfo
            {
                LicenseClass = licenseClass,
                LicenseVersion = licenseVersion,
                LicenseType = licenseType,
                LicenseId = dexLicenseData.OrgId,
                QuoteId = dexLicenseData.SalesForceQuoteId,
                LicenseExpireAt = expirationTime,
                LicenseUnits = IsDexConcurrentLicense(dexLicenseData) ? dexLicenseAmount : 0,
                VMwareLicenseUnits = IsDexVMwareLicense(dexLicenseData) ? dexLicenseAmount : 0,
                NamedUserUnits = isDexNamedLicense ? dexLicenseAmount : 0,
                CloudCoefficient = GetFeatureAmount(dexLicenseData, "CloudCoefficient"),
                ManagedVMSCoefficient = GetFeatureAmount(dexLicenseData, "ManagedWSCoefficient"),
                VMCoefficient = GetFeatureAmount(dexLicenseData, "UnmanagedVMCoefficient"),
                NetScalerRestrictions = GetFeatureAmount(dexLicenseData, "NetScaler"),
                InsightsHistoryDepth = GetFeatureAmount(dexLicenseData, "InsightsHistoryDepth"),
                ManagedServersCoefficient = GetFeatureAmount(dexLicenseData, "ManagedServersCoefficient"),
                LinuxRestrictions = 1000, // Hardcoded to 1000 for now and always as we do not support numbers in Platform YET.
                AutomatedActions = GetFeatureIsActive(dexLicenseData, "AutomatedActions"),
                ClientMetricsEnabled = GetFeatureIsActive(dexLicenseData, "ClientMetrics"),
                IsSizingRecommendations = GetFeatureIsActive(dexLicenseData, "SizingRecommendations"),
                EnforceMaxUserAmount = false,
                LicenseSFId = string.Empty,
                EnvLicDeploymentType = string.Empty,
                Restrictions = licenseTable,
                TotalUsersUnderEnvironment = 1,
                TrialPeriodExpirationDate = trialExpiration,
                LicenseClassIfNotGetFree = isLicenseExpired ? LicenseConsts.Const_PROP_FreeLicenseClass : string.Empty,
                LicenseSign = string.Empty,
                CompanyName = string.Empty,
                UserEmail = string.Empty,
                Quantity = dexLicenseAmount,
                PeriodBeforeTrialIsExpire = IsDexTrialLicense(dexLicenseData) ? GetPeriodInDates(DateTime.Now, trialExpiration) : 0,
                PeriodBeforeLicenseIsExpire = GetPeriodInDates(DateTime.Now, expirationTime),
                LicenseInfoRestrictionsVersion = licenseRestrictionVersion,
                TrialExtensionInfo = null,
                InsightsTrialExpiration = expirationTime,
                HasFutureValidLicense = false,
                IOPAllowed = true,
                AutomatedActionsTrialExpiration = expirationTime,
                IsAATrialModeEverUsed = false,
                SolveEnabled = true,
                SolveTrialExpiration = expirationTime,
                IsSolveTrialModeEverUsed = false,
                IsIgnoreSolVE = false,
                DisableActiveAppBrowserUrl = false,
                DisableGetSessionScreenshot = false,
                VMwareSKU = string.Empty,
                ClientMetricsTrialExpiration = expirationTime,
                IsClientMetricsTrialModeEverUsed = false,
            };
        }

        private bool IsDexTrialLicense(DexLicenseData dexLicenseData)
        {
            return dexLicenseData.Type.Equals("TRIAL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The type and amount-type checks compare by ordinal value without regard to case, so
        /// "vmware" matches.
        /// </summary>
        private bool IsDexVMwareLicense(DexLicenseData dexLicenseData)
        {
            return dexLicenseData.AmountType.Equals("VMWARE", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsDexNamedLicense(DexLicenseData dexLicenseData)
        {
            return dexLicenseData.AmountType.Equals("NAMED", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsDexConcurrentLicense(DexLicenseData dexLicenseData)
        {
            return dexLicenseData.AmountType.Equals("CONCURRENT", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the amount of a feature
        /// </summary>
        /// <param name="dexLicense">The DEX license containing the features</param>
        /// <param name="name">The ID of the feature</param>
        /// <returns>The amount of the feature, or 0 if not found</returns>
        public int GetFeatureAmount(DexLicenseData dexLicense, string name)
        {
            // A missing feature list, an empty name or no matching id all give 0. Otherwise the
            // matching feature's Amount is returned.
            if (dexLicense?.Features == null || string.IsNullOrEmpty(name))
            {
                return 0;
            }

            return dexLicense.Features.Find(c => c.Id.Equals(name, StringComparison.InvariantCultureIgnoreCase))?.Amount ?? 0;
        }

        /// <summary>
        /// Gets the license type from the license type
        /// </summary>
        /// <param name="dexLicense">The DEX license containing the license type</param>
        /// <returns>The license type</returns>
        public eLicenseType GetLicenseTypeByAmountType(DexLicenseData dexLicense)
        {
            return GetAmountType(dexLicense?.AmountType);
        }

        /// <summary>
        /// Gets the license type from the license type
        /// </summary>
        /// <param name="amountType">The DEX license type</param>
        /// <returns>The license type</returns>
        public eLicenseType GetAmountType(string amountType)
        {
            // Null and any unrecognised value, including "vmware", fall back to Concurrent.
            if (amountType == null)
            {
                return eLicenseType.Concurrent;
            }

            switch (amountType.ToLower())
            {
                case "named":
                    return eLicenseType.Named;
                case "concurrent":
                    return eLicenseType.Concurrent;
                default:
                    return eLicenseType.Concurrent;
            }
        }

        /// <summary>
        /// Counts whole days between the dates, truncated: a start now and an end ten and a half
        /// days later give 10. An end before the start, or either date at MaxValue, returns 0,
        /// which is how an open-ended expiry shows up.
        /// </summary>
        public int GetPeriodInDates(DateTime startDate, DateTime endDate)
        {
            if(startDate == DateTime.MaxValue || endDate == DateTime.MaxValue)
            {
                return 0;
            }
            if (startDate > endDate)
            {
                return 0;
            }
            return (int)(endDate - startDate).TotalDays;
        }

        /// <summary>
        /// Gets whether the feature is present in the license
        /// </summary>
        /// <param name="dexLicense">The DEX license containing the features</param>
        /// <param name="name">The ID of the feature</param>
        /// <returns>IsActive (true or false)</returns>
        public bool GetFeatureIsActive(DexLicenseData dexLicense, string name)
        {
            // A feature with the given id only has to be present; its Amount is not consulted.
            if (dexLicense?.Features == null || string.IsNullOrEmpty(name))
            {
                return false;
            }

            return dexLicense.Features.Find(c => c.Id.Equals(name, StringComparison.InvariantCultureIgnoreCase)) != null;
        }

        private string ResolveLicenseClass(bool isDexNamedLicense)
        {
            return isDexNamedLicense ? "C" : "E";
        }

        /// <summary>
        /// Parsing uses DateTime.TryParse, which follows the current culture's rules.
        /// </summary>
        private DateTime ParseExpirationDate(string expireDate)
        {
            if (string.IsNullOrWhiteSpace(expireDate))
            {
                return DateTime.MaxValue;
            }

            DateTime parsedExpireDate;
            return DateTime.TryParse(expireDate, out parsedExpireDate)
                ? parsedExpireDate
                : DateTime.MaxValue;
        }
    }
}
