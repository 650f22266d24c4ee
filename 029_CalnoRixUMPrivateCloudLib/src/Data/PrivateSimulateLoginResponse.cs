/*
 * Result of a simulated login: the user account, license, log-off reason and organization
 * configuration, plus optional new-version data.
 */
using UserManagement.DataContracts;
using UserManagement.DataContracts.Organization;
using License.WS.Shared.DataContracts;
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateSimulateLoginResponse : PrivateBaseResponse
    {
        /// <summary>
        /// User Account 정보
        /// </summary>  
        [DataMember]
        public UserAccount UserAccount { get; set; }
        /// <summary>
        /// 새로운 버전이 있을 경우에만 설정된다.
        /// </summary> 
        [DataMember]
        public NewVersionInfo NewVersion { get; set; }

        [DataMember]
        public LicenseInfo LicenseInfo { get; set; }

        /// <summary>
        /// A sender that never sets LogOffReason serializes the default value of its type.
        /// </summary>
        [DataMember]
        public LogOffReason LogOffReason { get; set; }

        [DataMember]
        public OrgConfigInfo OrgConfigInfo { get; set; }
    }

}
