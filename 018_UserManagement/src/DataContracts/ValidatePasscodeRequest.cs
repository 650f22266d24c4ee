/*
 * Data contract request that carries an email and a passcode. It also carries a flag named
 * ShouldUpdateSF, environment hash info, a new password, a previous email and an app version.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class ValidatePasscodeRequest : BaseRequest {

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Passcode { get; set; }

        [DataMember]
        public bool ShouldUpdateSF { get; set; }

        [DataMember]
        public EnvironmentHashInfo oEnvironmentHashInfo { get; set; }

        [DataMember]
        public string NewPassword { get; set; }

        [DataMember]
        public string OldEmail { get; set; }

        /// <summary>
        /// Without an explicit name the wire member is appVersion, which differs in case from
        /// AppVersion in other requests.
        /// </summary>
        [DataMember]
        public string appVersion { get; set; }
    }
}
