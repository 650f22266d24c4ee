using System;
using System.Runtime.Serialization;

namespace License.WS.Shared.DataContracts
{
    /// <summary>
    /// The licence an organization holds, as the licence service hands it to the client: its
    /// class, units, expiry and trial dates, the capacity each managed object takes and the
    /// features it allows. Restrictions carries the licence table in the service's encrypted form.
    /// </summary>
    [DataContract]
    public class LicenseInfo
    {
        [DataMember]
        public string LicenseId { get; set; }
        [DataMember]
        public string LicenseSFId { get; set; }
        [DataMember]
        public string LicenseVersion { get; set; }
        [DataMember]
        public string LicenseClass { get; set; }
        /// <summary>
        /// The class the licence falls back to when it is not given free.
        /// </summary>
        [DataMember]
        public string LicenseClassIfNotGetFree { get; set; }
        [DataMember]
        public int Quantity { get; set; }
        [DataMember]
        public int LicenseUnits { get; set; }
        [DataMember]
        public int NamedUserUnits { get; set; }
        [DataMember]
        public DateTime LicenseExpireAt { get; set; }
        [DataMember]
        public DateTime TrialPeriodExpirationDate { get; set; }
        /// <summary>
        /// Days before the licence's expiry from which the user is warned.
        /// </summary>
        [DataMember]
        public int PeriodBeforeLicenseIsExpire { get; set; }
        /// <summary>
        /// Days before the trial's expiry from which the user is warned.
        /// </summary>
        [DataMember]
        public int PeriodBeforeTrialIsExpire { get; set; }
        [DataMember]
        public string UserEmail { get; set; }
        [DataMember]
        public string CompanyName { get; set; }
        [DataMember]
        public string Restrictions { get; set; }
        [DataMember]
        public bool EnforceMaxUserAmount { get; set; }
        [DataMember]
        public int VMCoefficient { get; set; }
        [DataMember]
        public int CloudCoefficient { get; set; }
        [DataMember]
        public int ManagedServersCoefficient { get; set; }
        [DataMember]
        public int ManagedVMSCoefficient { get; set; }
        [DataMember]
        public int NetScalerRestrictions { get; set; }
        [DataMember]
        public int InsightsHistoryDepth { get; set; }
        [DataMember]
        public int LinuxRestrictions { get; set; }
        [DataMember]
        public bool AutomatedActions { get; set; }
        [DataMember]
        public DateTime AutomatedActionsTrialExpiration { get; set; }
        [DataMember]
        public bool SolveEnabled { get; set; }
        [DataMember]
        public bool IsSolveTrialModeEverUsed { get; set; }
        [DataMember]
        public DateTime SolveTrialExpiration { get; set; }
        [DataMember]
        public bool IsIgnoreSolVE { get; set; }
        [DataMember]
        public bool ClientMetricsEnabled { get; set; }
        [DataMember]
        public DateTime ClientMetricsTrialExpiration { get; set; }
        [DataMember]
        public bool IsSizingRecommendations { get; set; }
        [DataMember]
        public bool DisableGetSessionScreenshot { get; set; }
        [DataMember]
        public bool DisableActiveAppBrowserUrl { get; set; }
    }
}
