/*
 * Data contract request that adds a single user token string to the base request.
 */
using System.Runtime.Serialization;

namespace UserManagement.DataContracts {

    [DataContract]
    public class ValidateTokenResetPasswordRequest : BaseRequest {

        [DataMember]
        public string UserToken { get; set; }
    }
}
