/*
 * Reply carrying the issued JWT as a string, which is null when the element is absent.
 */
using System.Runtime.Serialization;


namespace UserManagement.DataContracts
{
    [DataContract]
    public class GetJWTTokenResponse : BaseResponse
    {
        public GetJWTTokenResponse() : base() { }

        [DataMember]
        public string JWTToken { get; set; }
    }

}
