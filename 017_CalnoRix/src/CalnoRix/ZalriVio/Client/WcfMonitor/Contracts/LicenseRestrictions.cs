/*
 * Carries a license state as one data contract: the session grade, class name, login mode, free
 * and trial flags, expiry warnings, and flags for crossed limits.
 */
using System.Runtime.Serialization;
using UserManagement.DataContracts;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class LicenseRestrictions
    {
        [DataMember]
        public int SessionsGrade { get; set; }

        [DataMember]
        public string ClassFriendlyName { get; set; }

        [DataMember]
        public OnlineStatus LoginMode { get; set; }

        [DataMember]
        public bool IsFreeLicense { get; set; }

        [DataMember]
        public bool IsInTrialMode { get; set; }

        [DataMember]
        public bool IsSessionsLimitCrossed { get; set; }

        [DataMember]
        public bool IsTrialAboutToExpire { get; set; }

        [DataMember]
        public bool IsLicenseAboutToExpire { get; set; }

        /// <summary>
        /// The limit and its IsGPServersLimitCrossed flag are set separately; nothing here compares
        /// them.
        /// </summary>
        [DataMember]
        public int GPServersLimit { get; set; }

        [DataMember]
        public bool IsGPServersLimitCrossed { get; set; }

        /// <summary>
        /// Like the other crossed-limit flags, this is only carried as given and is never worked
        /// out from a count here.
        /// </summary>
        [DataMember]
        public bool IsCrossedNetscalerLimit { get; set; }

        [DataMember]
        public bool IsCrossedLinuxLimit { get; set; }
    }
}
