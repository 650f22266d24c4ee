/*
 * Response contract for a simulated log-in on top of BaseResponse. It returns the user account,
 * activation state and remaining activation time, new version data, screenshot restriction,
 * license, log-off reason, organization configuration and upload statistics, plus an import flag,
 * a report count, a JWT string and environment and infrastructure guid strings.
 */
using License.WS.Shared.DataContracts;
using System;
using System.Runtime.Serialization;
using UserManagement.DataContracts.Organization;
using LibUserManagement.DataContracts.Organization;

namespace UserManagement.DataContracts
{
    [DataContract]
    public class SimulateLogInResponse : BaseResponse
    {
        #region CTOR
        public SimulateLogInResponse()
            : base()
        {
        }
        #endregion

        #region DataMembers
        [DataMember]
        public UserAccount UserAccount { get; set; }

        [DataMember]
        public bool AccountActivated { get; set; }

        /// <summary>
        /// A TimeSpan cannot be null, so when the server leaves it unset the client reads
        /// TimeSpan.Zero.
        /// </summary>
        [DataMember]
        public TimeSpan TimeLeftForActivation { get; set; }

        [DataMember]
        public NewVersionInfo NewVersion { get; set; }

        [DataMember]
        public ScreenshotRestriction EnvironmentScreenshotRestriction { get; set; }

        [DataMember]
        public string EnvironmentGuid { get; set; }

        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }

        [DataMember]
        public LogOffReason LogOffReason { get; set; }

        [DataMember]
        public OrgConfigInfo OrgConfigInfo { get; set; }

        [DataMember]
        public DataUploadStatistics DataUploadStatistics { get; set; }

        /// <summary>
        /// Value-type members such as this flag and ReportsAvailableCount come back as false and 0
        /// when they are unset, so those values cannot be told apart from real answers.
        /// </summary>
        [DataMember]
        public Boolean WasDataImported { get; set; }

        [DataMember]
        public Int32 ReportsAvailableCount { get; set; }

        [DataMember]
        public string JwtToken { get; set; }

        [DataMember]
        public string OrgInfraGuid { get; set; }
        #endregion
    }
}
