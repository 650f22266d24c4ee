/*
 * Response contract that adds the token string JWTToken to the members inherited from
 * PrivateBaseResponse.
 */
using System.Runtime.Serialization;

namespace CalnoRix.UMPrivateCloud.Lib.Data
{
    [DataContract]
    public class PrivateGetJWTTokenResponse : PrivateBaseResponse
    {
        private string _JWTToken;

        [DataMember]
        public string JWTToken
        {
            get { return _JWTToken; }
            set { _JWTToken = value; }
        }
    }
}
